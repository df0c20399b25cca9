-- Sample data and queries for the QueryController jobs: customers (joined to SAMPLE_ORDER) and the
-- queries Q_QRY_ORDER, Q_QRY_BIG and Q_QRY_NONOTE (the same definitions as the files under
-- sample/projects/SAMPLE/server/query/; rows as described at the top of 20_repository.sql), and
-- Q_QRY_GROUP, kept in the database only.

-- Customers of SAMPLE_ORDER; C004 has a note, so Q_QRY_NONOTE leaves it out.
CREATE TABLE SAMPLE_CUSTOMER (
    CUSTOMER_CODE VARCHAR(10) NOT NULL PRIMARY KEY,
    CUSTOMER_NAME VARCHAR(100) NOT NULL,
    NOTE VARCHAR(100)
);
INSERT INTO SAMPLE_CUSTOMER (CUSTOMER_CODE, CUSTOMER_NAME, NOTE) VALUES
('C001', 'Aoba Trading', NULL),
('C002', 'Smith, "Jr." & Co', NULL),
('C003', 'Kita Works', NULL),
('C004', 'Minami Foods', 'Closed');

-- Query Q_QRY_ORDER (REPO_KIND 1)
-- Query: QueryType, LockKind, StoredName, StoredRefCursorName, PluginFlg, PluginAssemblyName, PluginClassName
INSERT INTO LB_REPOSITORY_DATA (PROJECT_ID, REPO_KIND, REPO_ID, DATATABLE_ID, ROW_NO, VAL1, VAL2, VAL3, VAL4, VAL5, VAL6, VAL7) VALUES
('SAMPLE', '1', 'Q_QRY_ORDER', 'Query', 0, '0', '0', NULL, NULL, '0', NULL, NULL);
-- QueryItem: QueryColumnKey, QueryColumnNo, TableId, TableAlias, ColumnId, ColumnAlias, FormatString, GroupKey, SortKey, SortKey2, SortKey3, SortKey4, SortKey5
INSERT INTO LB_REPOSITORY_DATA (PROJECT_ID, REPO_KIND, REPO_ID, DATATABLE_ID, ROW_NO, VAL1, VAL2, VAL3, VAL4, VAL5, VAL6, VAL7, VAL8, VAL9, VAL10, VAL11, VAL12, VAL13) VALUES
('SAMPLE', '1', 'Q_QRY_ORDER', 'QueryItem', 0, 'ORDER_ID', '1', 'SAMPLE_ORDER', 'O', 'ORDER_ID', NULL, NULL, '0', '1', '2', '0', '0', '0'),
('SAMPLE', '1', 'Q_QRY_ORDER', 'QueryItem', 1, 'CUSTOMER_CODE', '2', 'SAMPLE_ORDER', 'O', 'CUSTOMER_CODE', NULL, NULL, '0', '0', '0', '0', '0', '0'),
('SAMPLE', '1', 'Q_QRY_ORDER', 'QueryItem', 2, 'CUSTOMER_NAME', '3', 'SAMPLE_CUSTOMER', 'C', 'CUSTOMER_NAME', NULL, NULL, '0', '0', '0', '0', '0', '0'),
('SAMPLE', '1', 'Q_QRY_ORDER', 'QueryItem', 3, 'AMOUNT', '4', 'SAMPLE_ORDER', 'O', 'AMOUNT', NULL, NULL, '0', '0', '-1', '0', '0', '0');
-- QueryTable: QueryTableKey, TableNo, TableId, TableAlias, SubQueryId, LockFlg, LockColumnId
INSERT INTO LB_REPOSITORY_DATA (PROJECT_ID, REPO_KIND, REPO_ID, DATATABLE_ID, ROW_NO, VAL1, VAL2, VAL3, VAL4, VAL5, VAL6, VAL7) VALUES
('SAMPLE', '1', 'Q_QRY_ORDER', 'QueryTable', 0, 'T1', '1', 'SAMPLE_ORDER', 'O', NULL, '1', 'ORDER_ID'),
('SAMPLE', '1', 'Q_QRY_ORDER', 'QueryTable', 1, 'T2', '2', 'SAMPLE_CUSTOMER', 'C', NULL, '0', NULL);
-- QueryCondition: ConditionNo, DependConditionNo, ConditionOperator, JoinType, QueryId, LeftQueryTableKey, LeftTableId, LeftTableAlias, LeftColumnId, LeftFormatString, CompareOperator, CompareValueType, ParameterId, RequiredFlg, FixedValue, RightQueryId, RightQueryTableKey, RightTableId, RightTableAlias, RightColumnId, RightFormatString, SubQueryId
INSERT INTO LB_REPOSITORY_DATA (PROJECT_ID, REPO_KIND, REPO_ID, DATATABLE_ID, ROW_NO, VAL1, VAL2, VAL3, VAL4, VAL5, VAL6, VAL7, VAL8, VAL9, VAL10, VAL11, VAL12, VAL13, VAL14, VAL15, VAL16, VAL17, VAL18, VAL19, VAL20, VAL21, VAL22) VALUES
('SAMPLE', '1', 'Q_QRY_ORDER', 'QueryCondition', 0, '1', '1', '0', '1', 'Q_QRY_ORDER', 'T1', 'SAMPLE_ORDER', 'O', 'CUSTOMER_CODE', NULL, '0', '2', NULL, '0', NULL, 'Q_QRY_ORDER', 'T2', 'SAMPLE_CUSTOMER', 'C', 'CUSTOMER_CODE', NULL, NULL),
('SAMPLE', '1', 'Q_QRY_ORDER', 'QueryCondition', 1, '2', '2', '0', '0', 'Q_QRY_ORDER', 'T1', 'SAMPLE_ORDER', 'O', 'CUSTOMER_CODE', NULL, '11', '3', NULL, '0', NULL, NULL, NULL, NULL, NULL, NULL, NULL, 'Q_QRY_NONOTE'),
('SAMPLE', '1', 'Q_QRY_ORDER', 'QueryCondition', 2, '3', '3', '0', '0', 'Q_QRY_ORDER', 'T1', 'SAMPLE_ORDER', 'O', 'CUSTOMER_CODE', NULL, '0', '0', 'P_CUSTOMER', '0', NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL),
('SAMPLE', '1', 'Q_QRY_ORDER', 'QueryCondition', 3, '4', '4', '0', '0', 'Q_QRY_ORDER', 'T1', 'SAMPLE_ORDER', 'O', 'CATEGORY', NULL, '1', '0', 'P_NOT_CATEGORY', '0', NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL),
('SAMPLE', '1', 'Q_QRY_ORDER', 'QueryCondition', 4, '5', '5', '0', '0', 'Q_QRY_ORDER', 'T1', 'SAMPLE_ORDER', 'O', 'AMOUNT', NULL, '2', '0', 'P_MIN', '0', NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL),
('SAMPLE', '1', 'Q_QRY_ORDER', 'QueryCondition', 5, '6', '6', '0', '0', 'Q_QRY_ORDER', 'T1', 'SAMPLE_ORDER', 'O', 'AMOUNT', NULL, '4', '0', 'P_MAX', '0', NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL),
('SAMPLE', '1', 'Q_QRY_ORDER', 'QueryCondition', 6, '7', '7', '0', '0', 'Q_QRY_ORDER', 'T1', 'SAMPLE_ORDER', 'O', 'CUSTOMER_CODE', NULL, '11', '0', 'P_CODES', '0', NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL),
('SAMPLE', '1', 'Q_QRY_ORDER', 'QueryCondition', 7, '8', '8', '0', '0', 'Q_QRY_ORDER', 'T1', 'SAMPLE_ORDER', 'O', 'CATEGORY', NULL, '12', '0', 'P_NOT_CATEGORIES', '0', NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL),
('SAMPLE', '1', 'Q_QRY_ORDER', 'QueryCondition', 8, '9', '9', '0', '0', 'Q_QRY_ORDER', 'T1', 'SAMPLE_ORDER', 'O', 'ORDER_DATE', NULL, '13', '0', 'P_DATES', '0', NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL),
('SAMPLE', '1', 'Q_QRY_ORDER', 'QueryCondition', 9, '10', '10', '0', '0', 'Q_QRY_ORDER', 'T2', 'SAMPLE_CUSTOMER', 'C', 'CUSTOMER_NAME', NULL, '8', '0', 'P_NAME_FRONT', '0', NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL),
('SAMPLE', '1', 'Q_QRY_ORDER', 'QueryCondition', 10, '11', '11', '0', '0', 'Q_QRY_ORDER', 'T2', 'SAMPLE_CUSTOMER', 'C', 'CUSTOMER_NAME', NULL, '9', '0', 'P_NAME_REAR', '0', NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL),
('SAMPLE', '1', 'Q_QRY_ORDER', 'QueryCondition', 11, '12', '12', '0', '0', 'Q_QRY_ORDER', 'T2', 'SAMPLE_CUSTOMER', 'C', 'CUSTOMER_NAME', NULL, '10', '0', 'P_NAME_PART', '0', NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL);

-- Query Q_QRY_BIG (REPO_KIND 1)
-- Query: QueryType, LockKind, StoredName, StoredRefCursorName, PluginFlg, PluginAssemblyName, PluginClassName
INSERT INTO LB_REPOSITORY_DATA (PROJECT_ID, REPO_KIND, REPO_ID, DATATABLE_ID, ROW_NO, VAL1, VAL2, VAL3, VAL4, VAL5, VAL6, VAL7) VALUES
('SAMPLE', '1', 'Q_QRY_BIG', 'Query', 0, '0', '0', NULL, NULL, '0', NULL, NULL);
-- QueryItem: QueryColumnKey, QueryColumnNo, TableId, TableAlias, ColumnId, ColumnAlias, FormatString, GroupKey, SortKey, SortKey2, SortKey3, SortKey4, SortKey5
INSERT INTO LB_REPOSITORY_DATA (PROJECT_ID, REPO_KIND, REPO_ID, DATATABLE_ID, ROW_NO, VAL1, VAL2, VAL3, VAL4, VAL5, VAL6, VAL7, VAL8, VAL9, VAL10, VAL11, VAL12, VAL13) VALUES
('SAMPLE', '1', 'Q_QRY_BIG', 'QueryItem', 0, 'CUSTOMER_CODE', '1', 'SAMPLE_ORDER', 'O', 'CUSTOMER_CODE', NULL, NULL, '0', '1', '0', '0', '0', '0');
-- QueryTable: QueryTableKey, TableNo, TableId, TableAlias, SubQueryId, LockFlg, LockColumnId
INSERT INTO LB_REPOSITORY_DATA (PROJECT_ID, REPO_KIND, REPO_ID, DATATABLE_ID, ROW_NO, VAL1, VAL2, VAL3, VAL4, VAL5, VAL6, VAL7) VALUES
('SAMPLE', '1', 'Q_QRY_BIG', 'QueryTable', 0, 'T1', '1', 'SAMPLE_ORDER', 'O', NULL, '0', NULL);
-- QueryCondition: ConditionNo, DependConditionNo, ConditionOperator, JoinType, QueryId, LeftQueryTableKey, LeftTableId, LeftTableAlias, LeftColumnId, LeftFormatString, CompareOperator, CompareValueType, ParameterId, RequiredFlg, FixedValue, RightQueryId, RightQueryTableKey, RightTableId, RightTableAlias, RightColumnId, RightFormatString, SubQueryId
INSERT INTO LB_REPOSITORY_DATA (PROJECT_ID, REPO_KIND, REPO_ID, DATATABLE_ID, ROW_NO, VAL1, VAL2, VAL3, VAL4, VAL5, VAL6, VAL7, VAL8, VAL9, VAL10, VAL11, VAL12, VAL13, VAL14, VAL15, VAL16, VAL17, VAL18, VAL19, VAL20, VAL21, VAL22) VALUES
('SAMPLE', '1', 'Q_QRY_BIG', 'QueryCondition', 0, '1', '1', '0', '0', 'Q_QRY_BIG', 'T1', 'SAMPLE_ORDER', 'O', 'AMOUNT', NULL, '3', '0', 'P_BIG', '0', NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL);
-- QueryUnion: UnionKind, UnionQueryId
INSERT INTO LB_REPOSITORY_DATA (PROJECT_ID, REPO_KIND, REPO_ID, DATATABLE_ID, ROW_NO, VAL1, VAL2) VALUES
('SAMPLE', '1', 'Q_QRY_BIG', 'QueryUnion', 0, '1', 'Q_QRY_NONOTE');

-- Query Q_QRY_NONOTE (REPO_KIND 1)
-- Query: QueryType, LockKind, StoredName, StoredRefCursorName, PluginFlg, PluginAssemblyName, PluginClassName
INSERT INTO LB_REPOSITORY_DATA (PROJECT_ID, REPO_KIND, REPO_ID, DATATABLE_ID, ROW_NO, VAL1, VAL2, VAL3, VAL4, VAL5, VAL6, VAL7) VALUES
('SAMPLE', '1', 'Q_QRY_NONOTE', 'Query', 0, '0', '0', NULL, NULL, '0', NULL, NULL);
-- QueryItem: QueryColumnKey, QueryColumnNo, TableId, TableAlias, ColumnId, ColumnAlias, FormatString, GroupKey, SortKey, SortKey2, SortKey3, SortKey4, SortKey5
INSERT INTO LB_REPOSITORY_DATA (PROJECT_ID, REPO_KIND, REPO_ID, DATATABLE_ID, ROW_NO, VAL1, VAL2, VAL3, VAL4, VAL5, VAL6, VAL7, VAL8, VAL9, VAL10, VAL11, VAL12, VAL13) VALUES
('SAMPLE', '1', 'Q_QRY_NONOTE', 'QueryItem', 0, 'CUSTOMER_CODE', '1', 'SAMPLE_CUSTOMER', 'N', 'CUSTOMER_CODE', NULL, NULL, '0', '0', '0', '0', '0', '0');
-- QueryTable: QueryTableKey, TableNo, TableId, TableAlias, SubQueryId, LockFlg, LockColumnId
INSERT INTO LB_REPOSITORY_DATA (PROJECT_ID, REPO_KIND, REPO_ID, DATATABLE_ID, ROW_NO, VAL1, VAL2, VAL3, VAL4, VAL5, VAL6, VAL7) VALUES
('SAMPLE', '1', 'Q_QRY_NONOTE', 'QueryTable', 0, 'T1', '1', 'SAMPLE_CUSTOMER', 'N', NULL, '0', NULL);
-- QueryCondition: ConditionNo, DependConditionNo, ConditionOperator, JoinType, QueryId, LeftQueryTableKey, LeftTableId, LeftTableAlias, LeftColumnId, LeftFormatString, CompareOperator, CompareValueType, ParameterId, RequiredFlg, FixedValue, RightQueryId, RightQueryTableKey, RightTableId, RightTableAlias, RightColumnId, RightFormatString, SubQueryId
INSERT INTO LB_REPOSITORY_DATA (PROJECT_ID, REPO_KIND, REPO_ID, DATATABLE_ID, ROW_NO, VAL1, VAL2, VAL3, VAL4, VAL5, VAL6, VAL7, VAL8, VAL9, VAL10, VAL11, VAL12, VAL13, VAL14, VAL15, VAL16, VAL17, VAL18, VAL19, VAL20, VAL21, VAL22) VALUES
('SAMPLE', '1', 'Q_QRY_NONOTE', 'QueryCondition', 0, '1', '1', '0', '0', 'Q_QRY_NONOTE', 'T1', 'SAMPLE_CUSTOMER', 'N', 'NOTE', NULL, '6', '1', NULL, '0', NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL);

-- Query Q_QRY_GROUP (REPO_KIND 1): the order total of each customer, GROUP BY CUSTOMER_CODE.
INSERT INTO LB_REPOSITORY_DATA (PROJECT_ID, REPO_KIND, REPO_ID, DATATABLE_ID, ROW_NO, VAL1, VAL2, VAL3, VAL4, VAL5, VAL6, VAL7) VALUES
('SAMPLE', '1', 'Q_QRY_GROUP', 'Query', 0, '0', '0', NULL, NULL, '0', NULL, NULL);
INSERT INTO LB_REPOSITORY_DATA (PROJECT_ID, REPO_KIND, REPO_ID, DATATABLE_ID, ROW_NO, VAL1, VAL2, VAL3, VAL4, VAL5, VAL6, VAL7, VAL8, VAL9, VAL10, VAL11, VAL12, VAL13) VALUES
('SAMPLE', '1', 'Q_QRY_GROUP', 'QueryItem', 0, 'CUSTOMER_CODE', '1', 'SAMPLE_ORDER', 'O', 'CUSTOMER_CODE', NULL, NULL, '1', '1', '0', '0', '0', '0'),
('SAMPLE', '1', 'Q_QRY_GROUP', 'QueryItem', 1, 'TOTAL', '2', 'SAMPLE_ORDER', 'O', 'AMOUNT', 'TOTAL', 'SUM({@1})', '0', '0', '0', '0', '0', '0');
INSERT INTO LB_REPOSITORY_DATA (PROJECT_ID, REPO_KIND, REPO_ID, DATATABLE_ID, ROW_NO, VAL1, VAL2, VAL3, VAL4, VAL5, VAL6, VAL7) VALUES
('SAMPLE', '1', 'Q_QRY_GROUP', 'QueryTable', 0, 'T1', '1', 'SAMPLE_ORDER', 'O', NULL, '0', NULL);
