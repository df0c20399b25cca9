-- Report SAMPLE_CONN_01 (REPO_KIND 0): report SAMPLE01's query with a header section and a UCX form, for
-- UCX output. The same definition is in sample/projects/SAMPLE/server/report/SAMPLE_CONN_01.xml; the
-- columns are as in 20_repository.sql.
-- Basical: ReportId, ReportName, RequiredFlg, NoDataGenerate, GenerateMethod, CsvTargetFlg, ListBatchTargetFlg, AxelTargetFlg, DBConnectId, FlgUpdateFlg, FlgUpdateQueryId, PluginFlg, PluginAssemblyName, PluginClassName, PluginPreProcUseFlg, PluginPostProcUseFlg, PluginEditLcUseFlg, PluginEditExUseFlg
INSERT INTO LB_REPOSITORY_DATA (PROJECT_ID, REPO_KIND, REPO_ID, DATATABLE_ID, ROW_NO, VAL1, VAL2, VAL3, VAL4, VAL5, VAL6, VAL7, VAL8, VAL9, VAL10, VAL11, VAL12, VAL13, VAL14, VAL15, VAL16, VAL17, VAL18) VALUES
('SAMPLE', '0', 'SAMPLE_CONN_01', 'Basical', 0, 'SAMPLE_CONN_01', 'Sample order list (UCX)', '0', '1', '0', '1', '1', '0', NULL, '0', NULL, '0', NULL, NULL, '0', '0', '0', '0');
-- DataSource: DataSourceId, DataSourceType, DefaultFlg, CacheFlg, NoDataCheckFlg, MaxRecordCheckFlg, MaxRecord
INSERT INTO LB_REPOSITORY_DATA (PROJECT_ID, REPO_KIND, REPO_ID, DATATABLE_ID, ROW_NO, VAL1, VAL2, VAL3, VAL4, VAL5, VAL6, VAL7) VALUES
('SAMPLE', '0', 'SAMPLE_CONN_01', 'DataSource', 0, 'Q_SAMPLE01', '0', '1', '1', '1', '0', '0');
-- DataTransfer: EventId, DetailEventId, SectionId, ItemId, TransferType, DataSourceId, QueryColumnKey, QueryColumnNo, TransItemId, ParameterId, FixedValue, ImageType, ImageFitFrame, DisplayFlg, ConvertFormatString, ConvertFormatStringForRuntime
INSERT INTO LB_REPOSITORY_DATA (PROJECT_ID, REPO_KIND, REPO_ID, DATATABLE_ID, ROW_NO, VAL1, VAL2, VAL3, VAL4, VAL5, VAL6, VAL7, VAL8, VAL9, VAL10, VAL11, VAL12, VAL13, VAL14, VAL15, VAL16) VALUES
('SAMPLE', '0', 'SAMPLE_CONN_01', 'DataTransfer', 0, NULL, NULL, NULL, 'ORDER_ID', '1', 'Q_SAMPLE01', 'ORDER_ID', '1', NULL, NULL, NULL, '0', '0', '1', NULL, NULL),
('SAMPLE', '0', 'SAMPLE_CONN_01', 'DataTransfer', 1, NULL, NULL, NULL, 'CUSTOMER_NAME', '1', 'Q_SAMPLE01', 'CUSTOMER_NAME', '3', NULL, NULL, NULL, '0', '0', '1', NULL, NULL),
('SAMPLE', '0', 'SAMPLE_CONN_01', 'DataTransfer', 2, NULL, NULL, NULL, 'AMOUNT', '1', 'Q_SAMPLE01', 'AMOUNT', '4', NULL, NULL, NULL, '0', '0', '1', NULL, NULL);
-- ReportSection: SectionId, ListBatchUseFlg, SortOrder
INSERT INTO LB_REPOSITORY_DATA (PROJECT_ID, REPO_KIND, REPO_ID, DATATABLE_ID, ROW_NO, VAL1, VAL2, VAL3) VALUES
('SAMPLE', '0', 'SAMPLE_CONN_01', 'ReportSection', 0, 'DETAIL', '1', '1');
-- ReportItem: SectionId, ItemId, ItemName, SortOrder
INSERT INTO LB_REPOSITORY_DATA (PROJECT_ID, REPO_KIND, REPO_ID, DATATABLE_ID, ROW_NO, VAL1, VAL2, VAL3, VAL4) VALUES
('SAMPLE', '0', 'SAMPLE_CONN_01', 'ReportItem', 0, 'DETAIL', 'ORDER_ID', 'Order', '1'),
('SAMPLE', '0', 'SAMPLE_CONN_01', 'ReportItem', 1, 'DETAIL', 'CUSTOMER_NAME', 'Customer', '2'),
('SAMPLE', '0', 'SAMPLE_CONN_01', 'ReportItem', 2, 'DETAIL', 'AMOUNT', 'Amount', '3');
-- ListBatch: FormDefinitionName
INSERT INTO LB_REPOSITORY_DATA (PROJECT_ID, REPO_KIND, REPO_ID, DATATABLE_ID, ROW_NO, VAL1) VALUES
('SAMPLE', '0', 'SAMPLE_CONN_01', 'ListBatch', 0, 'SAMPLE_CONN_01.frm');
