-- Sample data of the Azure job (tests/DradeLin.Runtime.Cybelor.Tests/Azure): report SAMPLE_AZ_01, which
-- reads CSV CSV_GEN_ORDER (sample/sql/30_generate.sql) and prints with List Creator form SAMPLE01. The same
-- definition is in sample/projects/SAMPLE/server/report/; the rows are laid out as in 20_repository.sql.

-- Report SAMPLE_AZ_01 (REPO_KIND 0)
-- Basical: ReportId, ReportName, RequiredFlg, NoDataGenerate, GenerateMethod, CsvTargetFlg, ListBatchTargetFlg, AxelTargetFlg, DBConnectId, FlgUpdateFlg, FlgUpdateQueryId, PluginFlg, PluginAssemblyName, PluginClassName, PluginPreProcUseFlg, PluginPostProcUseFlg, PluginEditLcUseFlg, PluginEditExUseFlg
INSERT INTO LB_REPOSITORY_DATA (PROJECT_ID, REPO_KIND, REPO_ID, DATATABLE_ID, ROW_NO, VAL1, VAL2, VAL3, VAL4, VAL5, VAL6, VAL7, VAL8, VAL9, VAL10, VAL11, VAL12, VAL13, VAL14, VAL15, VAL16, VAL17, VAL18) VALUES
('SAMPLE', '0', 'SAMPLE_AZ_01', 'Basical', 0, 'SAMPLE_AZ_01', 'Azure sample: CSV data source', '0', '1', '0', '1', '1', '0', NULL, '0', NULL, '0', NULL, NULL, '0', '0', '0', '0');
-- DataSource: DataSourceId, DataSourceType, DefaultFlg, CacheFlg, NoDataCheckFlg, MaxRecordCheckFlg, MaxRecord
INSERT INTO LB_REPOSITORY_DATA (PROJECT_ID, REPO_KIND, REPO_ID, DATATABLE_ID, ROW_NO, VAL1, VAL2, VAL3, VAL4, VAL5, VAL6, VAL7) VALUES
('SAMPLE', '0', 'SAMPLE_AZ_01', 'DataSource', 0, 'CSV_GEN_ORDER', '1', '1', '0', '0', '0', '0');
-- DataTransfer: EventId, DetailEventId, SectionId, ItemId, TransferType, DataSourceId, QueryColumnKey, QueryColumnNo, TransItemId, ParameterId, FixedValue, ImageType, ImageFitFrame, DisplayFlg, ConvertFormatString, ConvertFormatStringForRuntime
INSERT INTO LB_REPOSITORY_DATA (PROJECT_ID, REPO_KIND, REPO_ID, DATATABLE_ID, ROW_NO, VAL1, VAL2, VAL3, VAL4, VAL5, VAL6, VAL7, VAL8, VAL9, VAL10, VAL11, VAL12, VAL13, VAL14, VAL15, VAL16) VALUES
('SAMPLE', '0', 'SAMPLE_AZ_01', 'DataTransfer', 0, NULL, NULL, NULL, 'ORDER_ID', '1', 'CSV_GEN_ORDER', 'ORDER_ID', '1', NULL, NULL, NULL, '0', '0', '1', NULL, NULL),
('SAMPLE', '0', 'SAMPLE_AZ_01', 'DataTransfer', 1, NULL, NULL, NULL, 'CUSTOMER_CODE', '1', 'CSV_GEN_ORDER', 'CUSTOMER_CODE', '2', NULL, NULL, NULL, '0', '0', '1', NULL, NULL),
('SAMPLE', '0', 'SAMPLE_AZ_01', 'DataTransfer', 2, NULL, NULL, NULL, 'ITEM_NAME', '1', 'CSV_GEN_ORDER', 'ITEM_NAME', '3', NULL, NULL, NULL, '0', '0', '1', NULL, NULL),
('SAMPLE', '0', 'SAMPLE_AZ_01', 'DataTransfer', 3, NULL, NULL, NULL, 'AMOUNT', '1', 'CSV_GEN_ORDER', 'AMOUNT', '4', NULL, NULL, NULL, '0', '0', '1', NULL, NULL);
-- ListBatch: FormDefinitionName
INSERT INTO LB_REPOSITORY_DATA (PROJECT_ID, REPO_KIND, REPO_ID, DATATABLE_ID, ROW_NO, VAL1) VALUES
('SAMPLE', '0', 'SAMPLE_AZ_01', 'ListBatch', 0, 'SAMPLE01');
