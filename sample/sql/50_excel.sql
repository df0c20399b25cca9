-- Sample data of the Excel jobs (tests/DradeLin.Runtime.Cybelor.Tests/Excel): query Q_EX_ORDER (every
-- SAMPLE_ORDER row by customer), report SAMPLE_EX_01 (an order list, a page per customer: a header with an
-- image, a customer header with the customer's total, order rows with a tax formula and the template's
-- amount-plus-tax cell formula, the customer total, the grand total, a page footer) and SAMPLE_EX_02
-- (customer totals, a page each, output with SAMPLE_EX_01 as its second form). Their template is sample/projects/SAMPLE/server/layout/SAMPLE_EX.xlsx (a sheet per
-- report; workbook names mark the sections and items). The same definitions are in
-- sample/projects/SAMPLE/server/{report|query}/; the rows are laid out as in 20_repository.sql.

-- Query Q_EX_ORDER (REPO_KIND 1)
-- Query: QueryType, LockKind, StoredName, StoredRefCursorName, PluginFlg, PluginAssemblyName, PluginClassName
INSERT INTO LB_REPOSITORY_DATA (PROJECT_ID, REPO_KIND, REPO_ID, DATATABLE_ID, ROW_NO, VAL1, VAL2, VAL3, VAL4, VAL5, VAL6, VAL7) VALUES
('SAMPLE', '1', 'Q_EX_ORDER', 'Query', 0, '0', '0', NULL, NULL, '0', NULL, NULL);
-- QueryItem: QueryColumnKey, QueryColumnNo, TableId, TableAlias, ColumnId, ColumnAlias, FormatString, GroupKey, SortKey, SortKey2, SortKey3, SortKey4, SortKey5
INSERT INTO LB_REPOSITORY_DATA (PROJECT_ID, REPO_KIND, REPO_ID, DATATABLE_ID, ROW_NO, VAL1, VAL2, VAL3, VAL4, VAL5, VAL6, VAL7, VAL8, VAL9, VAL10, VAL11, VAL12, VAL13) VALUES
('SAMPLE', '1', 'Q_EX_ORDER', 'QueryItem', 0, 'ORDER_ID', '1', 'SAMPLE_ORDER', 'O', 'ORDER_ID', NULL, NULL, '0', '2', '0', '0', '0', '0'),
('SAMPLE', '1', 'Q_EX_ORDER', 'QueryItem', 1, 'CUSTOMER_CODE', '2', 'SAMPLE_ORDER', 'O', 'CUSTOMER_CODE', NULL, NULL, '0', '1', '0', '0', '0', '0'),
('SAMPLE', '1', 'Q_EX_ORDER', 'QueryItem', 2, 'CUSTOMER_NAME', '3', 'SAMPLE_ORDER', 'O', 'CUSTOMER_NAME', NULL, NULL, '0', '0', '0', '0', '0', '0'),
('SAMPLE', '1', 'Q_EX_ORDER', 'QueryItem', 3, 'AMOUNT', '4', 'SAMPLE_ORDER', 'O', 'AMOUNT', NULL, NULL, '0', '0', '0', '0', '0', '0'),
('SAMPLE', '1', 'Q_EX_ORDER', 'QueryItem', 4, 'ORDER_DATE', '5', 'SAMPLE_ORDER', 'O', 'ORDER_DATE', NULL, NULL, '0', '0', '0', '0', '0', '0');
-- QueryTable: QueryTableKey, TableNo, TableId, TableAlias, SubQueryId, LockFlg, LockColumnId
INSERT INTO LB_REPOSITORY_DATA (PROJECT_ID, REPO_KIND, REPO_ID, DATATABLE_ID, ROW_NO, VAL1, VAL2, VAL3, VAL4, VAL5, VAL6, VAL7) VALUES
('SAMPLE', '1', 'Q_EX_ORDER', 'QueryTable', 0, 'T1', '1', 'SAMPLE_ORDER', 'O', NULL, '0', NULL);

-- Report SAMPLE_EX_01 (REPO_KIND 0)
-- Basical: ReportId, ReportName, RequiredFlg, NoDataGenerate, GenerateMethod, CsvTargetFlg, ListBatchTargetFlg, AxelTargetFlg, DBConnectId, FlgUpdateFlg, FlgUpdateQueryId, PluginFlg, PluginAssemblyName, PluginClassName, PluginPreProcUseFlg, PluginPostProcUseFlg, PluginEditLcUseFlg, PluginEditExUseFlg
INSERT INTO LB_REPOSITORY_DATA (PROJECT_ID, REPO_KIND, REPO_ID, DATATABLE_ID, ROW_NO, VAL1, VAL2, VAL3, VAL4, VAL5, VAL6, VAL7, VAL8, VAL9, VAL10, VAL11, VAL12, VAL13, VAL14, VAL15, VAL16, VAL17, VAL18) VALUES
('SAMPLE', '0', 'SAMPLE_EX_01', 'Basical', 0, 'SAMPLE_EX_01', 'Sample Excel order list', '0', '1', '0', '0', '0', '0', NULL, '0', NULL, '0', NULL, NULL, '0', '0', '0', '0');
-- DataSource: DataSourceId, DataSourceType, DefaultFlg, CacheFlg, NoDataCheckFlg, MaxRecordCheckFlg, MaxRecord
INSERT INTO LB_REPOSITORY_DATA (PROJECT_ID, REPO_KIND, REPO_ID, DATATABLE_ID, ROW_NO, VAL1, VAL2, VAL3, VAL4, VAL5, VAL6, VAL7) VALUES
('SAMPLE', '0', 'SAMPLE_EX_01', 'DataSource', 0, 'Q_EX_ORDER', '0', '1', '1', '1', '0', '0');
-- DataTransfer: EventId, DetailEventId, SectionId, ItemId, TransferType, DataSourceId, QueryColumnKey, QueryColumnNo, TransItemId, ParameterId, FixedValue, ImageType, ImageFitFrame, DisplayFlg, ConvertFormatString, ConvertFormatStringForRuntime
INSERT INTO LB_REPOSITORY_DATA (PROJECT_ID, REPO_KIND, REPO_ID, DATATABLE_ID, ROW_NO, VAL1, VAL2, VAL3, VAL4, VAL5, VAL6, VAL7, VAL8, VAL9, VAL10, VAL11, VAL12, VAL13, VAL14, VAL15, VAL16) VALUES
('SAMPLE', '0', 'SAMPLE_EX_01', 'DataTransfer', 0, 'EV1', 'P1', 'HEAD', 'TITLE', '4', NULL, NULL, '0', NULL, NULL, 'Order list', '0', '0', '1', NULL, NULL),
('SAMPLE', '0', 'SAMPLE_EX_01', 'DataTransfer', 1, 'EV1', 'P1', 'HEAD', 'LOGO', '4', NULL, NULL, '0', NULL, NULL, 'logo.png', '1', '1', '1', NULL, NULL),
('SAMPLE', '0', 'SAMPLE_EX_01', 'DataTransfer', 2, 'EV1', 'B1', 'GHEAD', 'CUSTOMER', '7', NULL, NULL, '0', NULL, NULL, NULL, '0', '0', '1', '{1,,CUSTOMER_CODE} {1,,CUSTOMER_NAME}', '{1,,CUSTOMER_CODE} {1,,CUSTOMER_NAME}'),
('SAMPLE', '0', 'SAMPLE_EX_01', 'DataTransfer', 3, 'EV1', 'B1', 'GHEAD', 'TOTAL', '6', 'Q_EX_ORDER', NULL, '0', 'AMOUNT', NULL, NULL, '0', '0', '1', NULL, NULL),
('SAMPLE', '0', 'SAMPLE_EX_01', 'DataTransfer', 4, 'EV1', 'R1', 'DETAIL', 'NO', '5', NULL, NULL, '0', NULL, NULL, NULL, '0', '0', '1', NULL, NULL),
('SAMPLE', '0', 'SAMPLE_EX_01', 'DataTransfer', 5, 'EV1', 'R1', 'DETAIL', 'ORDER_ID', '1', 'Q_EX_ORDER', 'ORDER_ID', '0', 'ORDER_ID', NULL, NULL, '0', '0', '1', NULL, NULL),
('SAMPLE', '0', 'SAMPLE_EX_01', 'DataTransfer', 6, 'EV1', 'R1', 'DETAIL', 'ORDER_DATE', '1', 'Q_EX_ORDER', 'ORDER_DATE', '0', 'ORDER_DATE', NULL, NULL, '0', '0', '1', NULL, NULL),
('SAMPLE', '0', 'SAMPLE_EX_01', 'DataTransfer', 7, 'EV1', 'R1', 'DETAIL', 'AMOUNT', '1', 'Q_EX_ORDER', 'AMOUNT', '0', 'AMOUNT', NULL, NULL, '0', '0', '1', NULL, NULL),
('SAMPLE', '0', 'SAMPLE_EX_01', 'DataTransfer', 8, 'EV1', 'R1', 'DETAIL', 'TAX', '8', NULL, NULL, '0', NULL, NULL, NULL, '0', '0', '1', '[@ROUND|{1,,AMOUNT}*0.1|0]', '[@ROUND|{1,,AMOUNT}*0.1|0]'),
('SAMPLE', '0', 'SAMPLE_EX_01', 'DataTransfer', 9, 'EV1', 'A1', 'GTOTAL', 'TOTAL', '6', 'Q_EX_ORDER', NULL, '0', 'AMOUNT', NULL, NULL, '0', '0', '1', NULL, NULL),
('SAMPLE', '0', 'SAMPLE_EX_01', 'DataTransfer', 10, 'EV1', 'E1', 'TOTAL', 'TOTAL', '6', 'Q_EX_ORDER', NULL, '0', 'AMOUNT', NULL, NULL, '0', '0', '1', NULL, NULL),
('SAMPLE', '0', 'SAMPLE_EX_01', 'DataTransfer', 11, 'EV1', 'F1', 'FOOT', 'NOTE', '4', NULL, NULL, '0', NULL, NULL, 'End of page', '0', '0', '1', NULL, NULL);
-- ReportEvent: EventId, DataSourceId, OccurFactor, SortOrder
INSERT INTO LB_REPOSITORY_DATA (PROJECT_ID, REPO_KIND, REPO_ID, DATATABLE_ID, ROW_NO, VAL1, VAL2, VAL3, VAL4) VALUES
('SAMPLE', '0', 'SAMPLE_EX_01', 'ReportEvent', 0, 'EV1', 'Q_EX_ORDER', '1', '1');
-- ReportDetailEvent: ReportId, EventId, DetailEventId, OccurUnit, SectionId, PageControlType, PrintControlType, Frequency, UseCondition, SummaryEventId, SortOrder
INSERT INTO LB_REPOSITORY_DATA (PROJECT_ID, REPO_KIND, REPO_ID, DATATABLE_ID, ROW_NO, VAL1, VAL2, VAL3, VAL4, VAL5, VAL6, VAL7, VAL8, VAL9, VAL10, VAL11) VALUES
('SAMPLE', '0', 'SAMPLE_EX_01', 'ReportDetailEvent', 0, 'SAMPLE_EX_01', 'EV1', 'P1', '0', 'HEAD', '0', '3', '0', '0', NULL, '1'),
('SAMPLE', '0', 'SAMPLE_EX_01', 'ReportDetailEvent', 1, 'SAMPLE_EX_01', 'EV1', 'B1', '6', 'GHEAD', '0', '1', '0', '0', 'R1', '2'),
('SAMPLE', '0', 'SAMPLE_EX_01', 'ReportDetailEvent', 2, 'SAMPLE_EX_01', 'EV1', 'R1', '4', 'DETAIL', '0', '1', '0', '0', NULL, '3'),
('SAMPLE', '0', 'SAMPLE_EX_01', 'ReportDetailEvent', 3, 'SAMPLE_EX_01', 'EV1', 'A1', '5', 'GTOTAL', '1', '1', '0', '0', 'R1', '4'),
('SAMPLE', '0', 'SAMPLE_EX_01', 'ReportDetailEvent', 4, 'SAMPLE_EX_01', 'EV1', 'E1', '3', 'TOTAL', '0', '1', '0', '0', 'R1', '5'),
('SAMPLE', '0', 'SAMPLE_EX_01', 'ReportDetailEvent', 5, 'SAMPLE_EX_01', 'EV1', 'F1', '1', 'FOOT', '0', '1', '0', '0', NULL, '6');
-- ExcelBasical: TemplateFileName
INSERT INTO LB_REPOSITORY_DATA (PROJECT_ID, REPO_KIND, REPO_ID, DATATABLE_ID, ROW_NO, VAL1) VALUES
('SAMPLE', '0', 'SAMPLE_EX_01', 'ExcelBasical', 0, 'SAMPLE_EX.xlsx');
-- ExcelReportEvent: ReportId, EventId, DetailStartPosType, Row, Col
INSERT INTO LB_REPOSITORY_DATA (PROJECT_ID, REPO_KIND, REPO_ID, DATATABLE_ID, ROW_NO, VAL1, VAL2, VAL3, VAL4, VAL5) VALUES
('SAMPLE', '0', 'SAMPLE_EX_01', 'ExcelReportEvent', 0, 'SAMPLE_EX_01', 'EV1', '1', '0', '0');
-- EventSummaryItem: ReportId, EventId, DetailEventId, SummaryItemKey, SummaryItemId, AllAmountFlg
INSERT INTO LB_REPOSITORY_DATA (PROJECT_ID, REPO_KIND, REPO_ID, DATATABLE_ID, ROW_NO, VAL1, VAL2, VAL3, VAL4, VAL5, VAL6) VALUES
('SAMPLE', '0', 'SAMPLE_EX_01', 'EventSummaryItem', 0, 'SAMPLE_EX_01', 'EV1', 'B1', 'AMOUNT', 'AMOUNT', '0'),
('SAMPLE', '0', 'SAMPLE_EX_01', 'EventSummaryItem', 1, 'SAMPLE_EX_01', 'EV1', 'A1', 'AMOUNT', 'AMOUNT', '0'),
('SAMPLE', '0', 'SAMPLE_EX_01', 'EventSummaryItem', 2, 'SAMPLE_EX_01', 'EV1', 'E1', 'AMOUNT', 'AMOUNT', '1');
-- EventBreakItem: ReportId, EventId, DetailEventId, BreakItemKey, BreakItemId, SortOrder
INSERT INTO LB_REPOSITORY_DATA (PROJECT_ID, REPO_KIND, REPO_ID, DATATABLE_ID, ROW_NO, VAL1, VAL2, VAL3, VAL4, VAL5, VAL6) VALUES
('SAMPLE', '0', 'SAMPLE_EX_01', 'EventBreakItem', 0, 'SAMPLE_EX_01', 'EV1', 'B1', 'CUSTOMER_CODE', 'CUSTOMER_CODE', '1'),
('SAMPLE', '0', 'SAMPLE_EX_01', 'EventBreakItem', 1, 'SAMPLE_EX_01', 'EV1', 'A1', 'CUSTOMER_CODE', 'CUSTOMER_CODE', '2');

-- Report SAMPLE_EX_02 (REPO_KIND 0)
-- Basical: ReportId, ReportName, RequiredFlg, NoDataGenerate, GenerateMethod, CsvTargetFlg, ListBatchTargetFlg, AxelTargetFlg, DBConnectId, FlgUpdateFlg, FlgUpdateQueryId, PluginFlg, PluginAssemblyName, PluginClassName, PluginPreProcUseFlg, PluginPostProcUseFlg, PluginEditLcUseFlg, PluginEditExUseFlg
INSERT INTO LB_REPOSITORY_DATA (PROJECT_ID, REPO_KIND, REPO_ID, DATATABLE_ID, ROW_NO, VAL1, VAL2, VAL3, VAL4, VAL5, VAL6, VAL7, VAL8, VAL9, VAL10, VAL11, VAL12, VAL13, VAL14, VAL15, VAL16, VAL17, VAL18) VALUES
('SAMPLE', '0', 'SAMPLE_EX_02', 'Basical', 0, 'SAMPLE_EX_02', 'Sample Excel customer totals', '0', '1', '0', '0', '0', '0', NULL, '0', NULL, '0', NULL, NULL, '0', '0', '0', '0');
-- DataSource: DataSourceId, DataSourceType, DefaultFlg, CacheFlg, NoDataCheckFlg, MaxRecordCheckFlg, MaxRecord
INSERT INTO LB_REPOSITORY_DATA (PROJECT_ID, REPO_KIND, REPO_ID, DATATABLE_ID, ROW_NO, VAL1, VAL2, VAL3, VAL4, VAL5, VAL6, VAL7) VALUES
('SAMPLE', '0', 'SAMPLE_EX_02', 'DataSource', 0, 'Q_EX_ORDER', '0', '1', '1', '1', '0', '0');
-- DataTransfer: EventId, DetailEventId, SectionId, ItemId, TransferType, DataSourceId, QueryColumnKey, QueryColumnNo, TransItemId, ParameterId, FixedValue, ImageType, ImageFitFrame, DisplayFlg, ConvertFormatString, ConvertFormatStringForRuntime
INSERT INTO LB_REPOSITORY_DATA (PROJECT_ID, REPO_KIND, REPO_ID, DATATABLE_ID, ROW_NO, VAL1, VAL2, VAL3, VAL4, VAL5, VAL6, VAL7, VAL8, VAL9, VAL10, VAL11, VAL12, VAL13, VAL14, VAL15, VAL16) VALUES
('SAMPLE', '0', 'SAMPLE_EX_02', 'DataTransfer', 0, 'EV1', 'A1', 'CUSTOMER', 'CUSTOMER_CODE', '1', 'Q_EX_ORDER', 'CUSTOMER_CODE', '0', 'CUSTOMER_CODE', NULL, NULL, '0', '0', '1', NULL, NULL),
('SAMPLE', '0', 'SAMPLE_EX_02', 'DataTransfer', 1, 'EV1', 'A1', 'CUSTOMER', 'CUSTOMER_NAME', '1', 'Q_EX_ORDER', 'CUSTOMER_NAME', '0', 'CUSTOMER_NAME', NULL, NULL, '0', '0', '1', NULL, NULL),
('SAMPLE', '0', 'SAMPLE_EX_02', 'DataTransfer', 2, 'EV1', 'A1', 'CUSTOMER', 'TOTAL', '6', 'Q_EX_ORDER', NULL, '0', 'AMOUNT', NULL, NULL, '0', '0', '1', NULL, NULL);
-- ReportEvent: EventId, DataSourceId, OccurFactor, SortOrder
INSERT INTO LB_REPOSITORY_DATA (PROJECT_ID, REPO_KIND, REPO_ID, DATATABLE_ID, ROW_NO, VAL1, VAL2, VAL3, VAL4) VALUES
('SAMPLE', '0', 'SAMPLE_EX_02', 'ReportEvent', 0, 'EV1', 'Q_EX_ORDER', '1', '1');
-- ReportDetailEvent: ReportId, EventId, DetailEventId, OccurUnit, SectionId, PageControlType, PrintControlType, Frequency, UseCondition, SummaryEventId, SortOrder
INSERT INTO LB_REPOSITORY_DATA (PROJECT_ID, REPO_KIND, REPO_ID, DATATABLE_ID, ROW_NO, VAL1, VAL2, VAL3, VAL4, VAL5, VAL6, VAL7, VAL8, VAL9, VAL10, VAL11) VALUES
('SAMPLE', '0', 'SAMPLE_EX_02', 'ReportDetailEvent', 0, 'SAMPLE_EX_02', 'EV1', 'R1', '4', NULL, '0', '0', '0', '0', NULL, '1'),
('SAMPLE', '0', 'SAMPLE_EX_02', 'ReportDetailEvent', 1, 'SAMPLE_EX_02', 'EV1', 'A1', '5', 'CUSTOMER', '1', '1', '0', '0', 'R1', '2');
-- ExcelBasical: TemplateFileName
INSERT INTO LB_REPOSITORY_DATA (PROJECT_ID, REPO_KIND, REPO_ID, DATATABLE_ID, ROW_NO, VAL1) VALUES
('SAMPLE', '0', 'SAMPLE_EX_02', 'ExcelBasical', 0, 'SAMPLE_EX.xlsx');
-- ExcelReportEvent: ReportId, EventId, DetailStartPosType, Row, Col
INSERT INTO LB_REPOSITORY_DATA (PROJECT_ID, REPO_KIND, REPO_ID, DATATABLE_ID, ROW_NO, VAL1, VAL2, VAL3, VAL4, VAL5) VALUES
('SAMPLE', '0', 'SAMPLE_EX_02', 'ExcelReportEvent', 0, 'SAMPLE_EX_02', 'EV1', '0', '0', '0');
-- EventSummaryItem: ReportId, EventId, DetailEventId, SummaryItemKey, SummaryItemId, AllAmountFlg
INSERT INTO LB_REPOSITORY_DATA (PROJECT_ID, REPO_KIND, REPO_ID, DATATABLE_ID, ROW_NO, VAL1, VAL2, VAL3, VAL4, VAL5, VAL6) VALUES
('SAMPLE', '0', 'SAMPLE_EX_02', 'EventSummaryItem', 0, 'SAMPLE_EX_02', 'EV1', 'A1', 'AMOUNT', 'AMOUNT', '0');
-- EventBreakItem: ReportId, EventId, DetailEventId, BreakItemKey, BreakItemId, SortOrder
INSERT INTO LB_REPOSITORY_DATA (PROJECT_ID, REPO_KIND, REPO_ID, DATATABLE_ID, ROW_NO, VAL1, VAL2, VAL3, VAL4, VAL5, VAL6) VALUES
('SAMPLE', '0', 'SAMPLE_EX_02', 'EventBreakItem', 0, 'SAMPLE_EX_02', 'EV1', 'A1', 'CUSTOMER_CODE', 'CUSTOMER_CODE', '1');
-- MultiForm: MultiFormReportId, RequiredFlg
INSERT INTO LB_REPOSITORY_DATA (PROJECT_ID, REPO_KIND, REPO_ID, DATATABLE_ID, ROW_NO, VAL1, VAL2) VALUES
('SAMPLE', '0', 'SAMPLE_EX_02', 'MultiForm', 0, 'SAMPLE_EX_01', '1');
