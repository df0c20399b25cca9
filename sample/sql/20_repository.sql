-- Repository definitions of the SAMPLE project kept in the database (LB_REPOSITORY_DATA). They are
-- the same definitions as the files under sample/projects/SAMPLE/server/ (the DataSet XML of each
-- definition). One row per row of a DataSet table: REPO_KIND is the RepoKind number (0 report,
-- 1 query, 2 CSV, 3 object, 4 parameter), REPO_ID the definition ID, DATATABLE_ID the table,
-- ROW_NO the row's position; VALn holds the table's n-th column (the comment above each INSERT
-- names them) as text: booleans '1'/'0', enums their number, NULL for an unset column.

-- Report SAMPLE01 (REPO_KIND 0)
-- Basical: ReportId, ReportName, RequiredFlg, NoDataGenerate, GenerateMethod, CsvTargetFlg, ListBatchTargetFlg, AxelTargetFlg, DBConnectId, FlgUpdateFlg, FlgUpdateQueryId, PluginFlg, PluginAssemblyName, PluginClassName, PluginPreProcUseFlg, PluginPostProcUseFlg, PluginEditLcUseFlg, PluginEditExUseFlg
INSERT INTO LB_REPOSITORY_DATA (PROJECT_ID, REPO_KIND, REPO_ID, DATATABLE_ID, ROW_NO, VAL1, VAL2, VAL3, VAL4, VAL5, VAL6, VAL7, VAL8, VAL9, VAL10, VAL11, VAL12, VAL13, VAL14, VAL15, VAL16, VAL17, VAL18) VALUES
('SAMPLE', '0', 'SAMPLE01', 'Basical', 0, 'SAMPLE01', 'Sample order list', '0', '1', '0', '1', '1', '0', NULL, '0', NULL, '0', NULL, NULL, '0', '0', '0', '0');
-- DataSource: DataSourceId, DataSourceType, DefaultFlg, CacheFlg, NoDataCheckFlg, MaxRecordCheckFlg, MaxRecord
INSERT INTO LB_REPOSITORY_DATA (PROJECT_ID, REPO_KIND, REPO_ID, DATATABLE_ID, ROW_NO, VAL1, VAL2, VAL3, VAL4, VAL5, VAL6, VAL7) VALUES
('SAMPLE', '0', 'SAMPLE01', 'DataSource', 0, 'Q_SAMPLE01', '0', '1', '1', '1', '0', '0');
-- DataTransfer: EventId, DetailEventId, SectionId, ItemId, TransferType, DataSourceId, QueryColumnKey, QueryColumnNo, TransItemId, ParameterId, FixedValue, ImageType, ImageFitFrame, DisplayFlg, ConvertFormatString, ConvertFormatStringForRuntime
INSERT INTO LB_REPOSITORY_DATA (PROJECT_ID, REPO_KIND, REPO_ID, DATATABLE_ID, ROW_NO, VAL1, VAL2, VAL3, VAL4, VAL5, VAL6, VAL7, VAL8, VAL9, VAL10, VAL11, VAL12, VAL13, VAL14, VAL15, VAL16) VALUES
('SAMPLE', '0', 'SAMPLE01', 'DataTransfer', 0, NULL, NULL, NULL, 'ORDER_ID', '1', 'Q_SAMPLE01', 'ORDER_ID', '1', NULL, NULL, NULL, '0', '0', '1', NULL, NULL),
('SAMPLE', '0', 'SAMPLE01', 'DataTransfer', 1, NULL, NULL, NULL, 'CUSTOMER_CODE', '1', 'Q_SAMPLE01', 'CUSTOMER_CODE', '2', NULL, NULL, NULL, '0', '0', '1', NULL, NULL),
('SAMPLE', '0', 'SAMPLE01', 'DataTransfer', 2, NULL, NULL, NULL, 'CUSTOMER_NAME', '1', 'Q_SAMPLE01', 'CUSTOMER_NAME', '3', NULL, NULL, NULL, '0', '0', '1', NULL, NULL),
('SAMPLE', '0', 'SAMPLE01', 'DataTransfer', 3, NULL, NULL, NULL, 'AMOUNT', '1', 'Q_SAMPLE01', 'AMOUNT', '4', NULL, NULL, NULL, '0', '0', '1', NULL, NULL),
('SAMPLE', '0', 'SAMPLE01', 'DataTransfer', 4, NULL, NULL, NULL, 'ORDER_DATE', '1', 'Q_SAMPLE01', 'ORDER_DATE', '5', NULL, NULL, NULL, '0', '0', '1', NULL, NULL),
('SAMPLE', '0', 'SAMPLE01', 'DataTransfer', 5, NULL, NULL, NULL, 'CATEGORY', '1', 'Q_SAMPLE01', 'CATEGORY', '6', NULL, NULL, NULL, '0', '0', '1', NULL, NULL);
-- ListBatch: FormDefinitionName
INSERT INTO LB_REPOSITORY_DATA (PROJECT_ID, REPO_KIND, REPO_ID, DATATABLE_ID, ROW_NO, VAL1) VALUES
('SAMPLE', '0', 'SAMPLE01', 'ListBatch', 0, 'SAMPLE01');

-- Query Q_SAMPLE01 (REPO_KIND 1)
-- Query: QueryType, LockKind, StoredName, StoredRefCursorName, PluginFlg, PluginAssemblyName, PluginClassName
INSERT INTO LB_REPOSITORY_DATA (PROJECT_ID, REPO_KIND, REPO_ID, DATATABLE_ID, ROW_NO, VAL1, VAL2, VAL3, VAL4, VAL5, VAL6, VAL7) VALUES
('SAMPLE', '1', 'Q_SAMPLE01', 'Query', 0, '0', '0', NULL, NULL, '0', NULL, NULL);
-- QueryItem: QueryColumnKey, QueryColumnNo, TableId, TableAlias, ColumnId, ColumnAlias, FormatString, GroupKey, SortKey, SortKey2, SortKey3, SortKey4, SortKey5
INSERT INTO LB_REPOSITORY_DATA (PROJECT_ID, REPO_KIND, REPO_ID, DATATABLE_ID, ROW_NO, VAL1, VAL2, VAL3, VAL4, VAL5, VAL6, VAL7, VAL8, VAL9, VAL10, VAL11, VAL12, VAL13) VALUES
('SAMPLE', '1', 'Q_SAMPLE01', 'QueryItem', 0, 'ORDER_ID', '1', 'SAMPLE_ORDER', 'O', 'ORDER_ID', NULL, NULL, '0', '1', '0', '0', '0', '0'),
('SAMPLE', '1', 'Q_SAMPLE01', 'QueryItem', 1, 'CUSTOMER_CODE', '2', 'SAMPLE_ORDER', 'O', 'CUSTOMER_CODE', NULL, NULL, '0', '0', '0', '0', '0', '0'),
('SAMPLE', '1', 'Q_SAMPLE01', 'QueryItem', 2, 'CUSTOMER_NAME', '3', 'SAMPLE_ORDER', 'O', 'CUSTOMER_NAME', NULL, NULL, '0', '0', '0', '0', '0', '0'),
('SAMPLE', '1', 'Q_SAMPLE01', 'QueryItem', 3, 'AMOUNT', '4', 'SAMPLE_ORDER', 'O', 'AMOUNT', NULL, NULL, '0', '0', '0', '0', '0', '0'),
('SAMPLE', '1', 'Q_SAMPLE01', 'QueryItem', 4, 'ORDER_DATE', '5', 'SAMPLE_ORDER', 'O', 'ORDER_DATE', NULL, NULL, '0', '0', '0', '0', '0', '0'),
('SAMPLE', '1', 'Q_SAMPLE01', 'QueryItem', 5, 'CATEGORY', '6', 'SAMPLE_ORDER', 'O', 'CATEGORY', NULL, NULL, '0', '0', '0', '0', '0', '0');
-- QueryTable: QueryTableKey, TableNo, TableId, TableAlias, SubQueryId, LockFlg, LockColumnId
INSERT INTO LB_REPOSITORY_DATA (PROJECT_ID, REPO_KIND, REPO_ID, DATATABLE_ID, ROW_NO, VAL1, VAL2, VAL3, VAL4, VAL5, VAL6, VAL7) VALUES
('SAMPLE', '1', 'Q_SAMPLE01', 'QueryTable', 0, 'T1', '1', 'SAMPLE_ORDER', 'O', NULL, '0', NULL);
-- QueryCondition: ConditionNo, DependConditionNo, ConditionOperator, JoinType, QueryId, LeftQueryTableKey, LeftTableId, LeftTableAlias, LeftColumnId, LeftFormatString, CompareOperator, CompareValueType, ParameterId, RequiredFlg, FixedValue, RightQueryId, RightQueryTableKey, RightTableId, RightTableAlias, RightColumnId, RightFormatString, SubQueryId
INSERT INTO LB_REPOSITORY_DATA (PROJECT_ID, REPO_KIND, REPO_ID, DATATABLE_ID, ROW_NO, VAL1, VAL2, VAL3, VAL4, VAL5, VAL6, VAL7, VAL8, VAL9, VAL10, VAL11, VAL12, VAL13, VAL14, VAL15, VAL16, VAL17, VAL18, VAL19, VAL20, VAL21, VAL22) VALUES
('SAMPLE', '1', 'Q_SAMPLE01', 'QueryCondition', 0, '1', '1', '0', '0', 'Q_SAMPLE01', 'T1', 'SAMPLE_ORDER', 'O', 'CUSTOMER_CODE', NULL, '0', '0', 'P_CUSTOMER', '1', NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL);
