-- Sample data of the generation jobs (tests/DradeLin.Runtime.Cybelor.Tests/Generate and Azure): the reports
-- SAMPLE_GEN_CSV (a CSV data source; List Creator form SAMPLE01), SAMPLE_GEN_OBJ (an object data source) and
-- SAMPLE_GEN_PLUGIN (the test plug-in factory and a flag update), with their definitions. The same
-- definitions are in sample/projects/SAMPLE/server/{report|query|csv|object}/; the rows are laid out as in
-- 20_repository.sql.

-- Orders read by query Q_GEN_ORDER; Q_GEN_FLG sets PRINTED_FLG of the rows a report output.
CREATE TABLE SAMPLE_GEN_ORDER (
    ORDER_ID INTEGER NOT NULL PRIMARY KEY,
    CUSTOMER_CODE VARCHAR(10) NOT NULL,
    ITEM_NAME VARCHAR(100) NOT NULL,
    AMOUNT NUMERIC(10, 2) NOT NULL,
    PRINTED_FLG CHAR(1) NOT NULL
);
INSERT INTO SAMPLE_GEN_ORDER (ORDER_ID, CUSTOMER_CODE, ITEM_NAME, AMOUNT, PRINTED_FLG) VALUES
(1, 'G001', 'Pencil', 120.00, '0'),
(2, 'G002', 'Note, A4', 350.50, '0'),
(3, 'G001', 'Eraser', 80.00, '0'),
(4, 'G002', 'Ruler', 42.25, '0');

-- Definitions (REPO_KIND 0 report, 1 query, 2 CSV, 3 object), one INSERT per DataSet table; the
-- columns of the tables that 20_repository.sql also fills are named there.
-- Basical
INSERT INTO LB_REPOSITORY_DATA (PROJECT_ID, REPO_KIND, REPO_ID, DATATABLE_ID, ROW_NO, VAL1, VAL2, VAL3, VAL4, VAL5, VAL6, VAL7, VAL8, VAL9, VAL10, VAL11, VAL12, VAL13, VAL14, VAL15, VAL16, VAL17, VAL18) VALUES
('SAMPLE', '0', 'SAMPLE_GEN_CSV', 'Basical', 0, 'SAMPLE_GEN_CSV', 'Generate sample: CSV data source', '0', '1', '0', '1', '1', '0', NULL, '0', NULL, '0', NULL, NULL, '0', '0', '0', '0'),
('SAMPLE', '0', 'SAMPLE_GEN_OBJ', 'Basical', 0, 'SAMPLE_GEN_OBJ', 'Generate sample: object data source', '0', '1', '1', '1', '0', '0', NULL, '0', NULL, '0', NULL, NULL, '0', '0', '0', '0'),
('SAMPLE', '0', 'SAMPLE_GEN_PLUGIN', 'Basical', 0, 'SAMPLE_GEN_PLUGIN', 'Generate sample: plug-ins and flag update', '0', '1', '0', '1', '0', '0', NULL, '1', 'Q_GEN_FLG', '1', 'DradeLin.Runtime.Cybelor.TestPlugin.dll', 'DradeLin.Runtime.Cybelor.TestPlugin.TestPluginFactory', '1', '1', '1', '0');
-- DataSource
INSERT INTO LB_REPOSITORY_DATA (PROJECT_ID, REPO_KIND, REPO_ID, DATATABLE_ID, ROW_NO, VAL1, VAL2, VAL3, VAL4, VAL5, VAL6, VAL7) VALUES
('SAMPLE', '0', 'SAMPLE_GEN_CSV', 'DataSource', 0, 'CSV_GEN_ORDER', '1', '1', '0', '0', '1', '3'),
('SAMPLE', '0', 'SAMPLE_GEN_OBJ', 'DataSource', 0, 'OBJ_GEN_ORDER', '2', '1', '1', '0', '0', '0'),
('SAMPLE', '0', 'SAMPLE_GEN_PLUGIN', 'DataSource', 0, 'Q_GEN_ORDER', '0', '1', '0', '0', '0', '0');
-- DataTransfer
INSERT INTO LB_REPOSITORY_DATA (PROJECT_ID, REPO_KIND, REPO_ID, DATATABLE_ID, ROW_NO, VAL1, VAL2, VAL3, VAL4, VAL5, VAL6, VAL7, VAL8, VAL9, VAL10, VAL11, VAL12, VAL13, VAL14, VAL15, VAL16) VALUES
('SAMPLE', '0', 'SAMPLE_GEN_CSV', 'DataTransfer', 0, NULL, NULL, NULL, 'ORDER_ID', '1', 'CSV_GEN_ORDER', 'ORDER_ID', '1', NULL, NULL, NULL, '0', '0', '1', NULL, NULL),
('SAMPLE', '0', 'SAMPLE_GEN_CSV', 'DataTransfer', 1, NULL, NULL, NULL, 'CUSTOMER_CODE', '1', 'CSV_GEN_ORDER', 'CUSTOMER_CODE', '2', NULL, NULL, NULL, '0', '0', '1', NULL, NULL),
('SAMPLE', '0', 'SAMPLE_GEN_CSV', 'DataTransfer', 2, NULL, NULL, NULL, 'ITEM_NAME', '1', 'CSV_GEN_ORDER', 'ITEM_NAME', '3', NULL, NULL, NULL, '0', '0', '1', NULL, NULL),
('SAMPLE', '0', 'SAMPLE_GEN_CSV', 'DataTransfer', 3, NULL, NULL, NULL, 'AMOUNT', '1', 'CSV_GEN_ORDER', 'AMOUNT', '4', NULL, NULL, NULL, '0', '0', '1', NULL, NULL),
('SAMPLE', '0', 'SAMPLE_GEN_OBJ', 'DataTransfer', 0, NULL, NULL, NULL, 'ORDER_ID', '1', 'OBJ_GEN_ORDER', 'ORDER_ID', '1', NULL, NULL, NULL, '0', '0', '1', NULL, NULL),
('SAMPLE', '0', 'SAMPLE_GEN_OBJ', 'DataTransfer', 1, NULL, NULL, NULL, 'CUSTOMER_CODE', '1', 'OBJ_GEN_ORDER', 'CUSTOMER_CODE', '2', NULL, NULL, NULL, '0', '0', '1', NULL, NULL),
('SAMPLE', '0', 'SAMPLE_GEN_OBJ', 'DataTransfer', 2, NULL, NULL, NULL, 'ITEM_NAME', '1', 'OBJ_GEN_ORDER', 'ITEM_NAME', '3', NULL, NULL, NULL, '0', '0', '1', NULL, NULL),
('SAMPLE', '0', 'SAMPLE_GEN_OBJ', 'DataTransfer', 3, NULL, NULL, NULL, 'AMOUNT', '1', 'OBJ_GEN_ORDER', 'AMOUNT', '4', NULL, NULL, NULL, '0', '0', '1', NULL, NULL),
('SAMPLE', '0', 'SAMPLE_GEN_PLUGIN', 'DataTransfer', 0, NULL, NULL, NULL, 'ORDER_ID', '1', 'Q_GEN_ORDER', 'ORDER_ID', '1', NULL, NULL, NULL, '0', '0', '1', NULL, NULL),
('SAMPLE', '0', 'SAMPLE_GEN_PLUGIN', 'DataTransfer', 1, NULL, NULL, NULL, 'CUSTOMER_CODE', '1', 'Q_GEN_ORDER', 'CUSTOMER_CODE', '2', NULL, NULL, NULL, '0', '0', '1', NULL, NULL),
('SAMPLE', '0', 'SAMPLE_GEN_PLUGIN', 'DataTransfer', 2, NULL, NULL, NULL, 'ITEM_NAME', '1', 'Q_GEN_ORDER', 'ITEM_NAME', '3', NULL, NULL, NULL, '0', '0', '1', NULL, NULL),
('SAMPLE', '0', 'SAMPLE_GEN_PLUGIN', 'DataTransfer', 3, NULL, NULL, NULL, 'AMOUNT', '1', 'Q_GEN_ORDER', 'AMOUNT', '4', NULL, NULL, NULL, '0', '0', '1', NULL, NULL);
-- ListBatch
INSERT INTO LB_REPOSITORY_DATA (PROJECT_ID, REPO_KIND, REPO_ID, DATATABLE_ID, ROW_NO, VAL1) VALUES
('SAMPLE', '0', 'SAMPLE_GEN_CSV', 'ListBatch', 0, 'SAMPLE01');
-- Csv: CaptionRow, Encoding, Delimiter
INSERT INTO LB_REPOSITORY_DATA (PROJECT_ID, REPO_KIND, REPO_ID, DATATABLE_ID, ROW_NO, VAL1, VAL2, VAL3) VALUES
('SAMPLE', '2', 'CSV_GEN_ORDER', 'Csv', 0, '1', '0', '0');
-- CsvItem: CsvItemKey, ItemId, ItemName, DataType, SortOrder
INSERT INTO LB_REPOSITORY_DATA (PROJECT_ID, REPO_KIND, REPO_ID, DATATABLE_ID, ROW_NO, VAL1, VAL2, VAL3, VAL4, VAL5) VALUES
('SAMPLE', '2', 'CSV_GEN_ORDER', 'CsvItem', 0, 'ORDER_ID', 'ORDER_ID', 'Order', '3', '1'),
('SAMPLE', '2', 'CSV_GEN_ORDER', 'CsvItem', 1, 'CUSTOMER_CODE', 'CUSTOMER_CODE', 'Customer', '0', '2'),
('SAMPLE', '2', 'CSV_GEN_ORDER', 'CsvItem', 2, 'ITEM_NAME', 'ITEM_NAME', 'Item', '0', '3'),
('SAMPLE', '2', 'CSV_GEN_ORDER', 'CsvItem', 3, 'AMOUNT', 'AMOUNT', 'Amount', '2', '4');
-- ObjectItem: ObjectItemKey, ItemId, ItemName, DataType, SortOrder
INSERT INTO LB_REPOSITORY_DATA (PROJECT_ID, REPO_KIND, REPO_ID, DATATABLE_ID, ROW_NO, VAL1, VAL2, VAL3, VAL4, VAL5) VALUES
('SAMPLE', '3', 'OBJ_GEN_ORDER', 'ObjectItem', 0, 'ORDER_ID', 'ORDER_ID', 'Order', '3', '1'),
('SAMPLE', '3', 'OBJ_GEN_ORDER', 'ObjectItem', 1, 'CUSTOMER_CODE', 'CUSTOMER_CODE', 'Customer', '0', '2'),
('SAMPLE', '3', 'OBJ_GEN_ORDER', 'ObjectItem', 2, 'ITEM_NAME', 'ITEM_NAME', 'Item', '0', '3'),
('SAMPLE', '3', 'OBJ_GEN_ORDER', 'ObjectItem', 3, 'AMOUNT', 'AMOUNT', 'Amount', '2', '4'),
('SAMPLE', '3', 'OBJ_GEN_ORDER', 'ObjectItem', 4, 'ORDERED_AT', 'ORDERED_AT', 'Ordered at', '5', '5');
-- Query
INSERT INTO LB_REPOSITORY_DATA (PROJECT_ID, REPO_KIND, REPO_ID, DATATABLE_ID, ROW_NO, VAL1, VAL2, VAL3, VAL4, VAL5, VAL6, VAL7) VALUES
('SAMPLE', '1', 'Q_GEN_FLG', 'Query', 0, '3', '0', NULL, NULL, '0', NULL, NULL),
('SAMPLE', '1', 'Q_GEN_ORDER', 'Query', 0, '0', '0', NULL, NULL, '0', NULL, NULL);
-- QueryUpdateConditionItem: UpdateConditionQueryId, QueryColumnKey
INSERT INTO LB_REPOSITORY_DATA (PROJECT_ID, REPO_KIND, REPO_ID, DATATABLE_ID, ROW_NO, VAL1, VAL2) VALUES
('SAMPLE', '1', 'Q_GEN_FLG', 'QueryUpdateConditionItem', 0, 'Q_GEN_ORDER', 'ORDER_ID');
-- QueryUpdateItem: UpdateTableId, UpdateColumnId, UpdateValue
INSERT INTO LB_REPOSITORY_DATA (PROJECT_ID, REPO_KIND, REPO_ID, DATATABLE_ID, ROW_NO, VAL1, VAL2, VAL3) VALUES
('SAMPLE', '1', 'Q_GEN_FLG', 'QueryUpdateItem', 0, 'SAMPLE_GEN_ORDER', 'PRINTED_FLG', '''1''');
-- QueryItem
INSERT INTO LB_REPOSITORY_DATA (PROJECT_ID, REPO_KIND, REPO_ID, DATATABLE_ID, ROW_NO, VAL1, VAL2, VAL3, VAL4, VAL5, VAL6, VAL7, VAL8, VAL9, VAL10, VAL11, VAL12, VAL13) VALUES
('SAMPLE', '1', 'Q_GEN_ORDER', 'QueryItem', 0, 'ORDER_ID', '1', 'SAMPLE_GEN_ORDER', 'G', 'ORDER_ID', NULL, NULL, '0', '1', '0', '0', '0', '0'),
('SAMPLE', '1', 'Q_GEN_ORDER', 'QueryItem', 1, 'CUSTOMER_CODE', '2', 'SAMPLE_GEN_ORDER', 'G', 'CUSTOMER_CODE', NULL, NULL, '0', '0', '0', '0', '0', '0'),
('SAMPLE', '1', 'Q_GEN_ORDER', 'QueryItem', 2, 'ITEM_NAME', '3', 'SAMPLE_GEN_ORDER', 'G', 'ITEM_NAME', NULL, NULL, '0', '0', '0', '0', '0', '0'),
('SAMPLE', '1', 'Q_GEN_ORDER', 'QueryItem', 3, 'AMOUNT', '4', 'SAMPLE_GEN_ORDER', 'G', 'AMOUNT', NULL, NULL, '0', '0', '0', '0', '0', '0');
-- QueryTable
INSERT INTO LB_REPOSITORY_DATA (PROJECT_ID, REPO_KIND, REPO_ID, DATATABLE_ID, ROW_NO, VAL1, VAL2, VAL3, VAL4, VAL5, VAL6, VAL7) VALUES
('SAMPLE', '1', 'Q_GEN_ORDER', 'QueryTable', 0, 'T1', '1', 'SAMPLE_GEN_ORDER', 'G', NULL, '0', NULL);
-- QueryCondition
INSERT INTO LB_REPOSITORY_DATA (PROJECT_ID, REPO_KIND, REPO_ID, DATATABLE_ID, ROW_NO, VAL1, VAL2, VAL3, VAL4, VAL5, VAL6, VAL7, VAL8, VAL9, VAL10, VAL11, VAL12, VAL13, VAL14, VAL15, VAL16, VAL17, VAL18, VAL19, VAL20, VAL21, VAL22) VALUES
('SAMPLE', '1', 'Q_GEN_ORDER', 'QueryCondition', 0, '1', '1', '0', '0', 'Q_GEN_ORDER', 'T1', 'SAMPLE_GEN_ORDER', 'G', 'CUSTOMER_CODE', NULL, '0', '0', 'P_CUSTOMER', '1', NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL);
