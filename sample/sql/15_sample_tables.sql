-- Sample data tables that the sample queries read.

-- Orders: read by query Q_SAMPLE01 (report SAMPLE01). Customer C002's name holds a comma and quotes.
CREATE TABLE SAMPLE_ORDER (
    ORDER_ID INTEGER NOT NULL PRIMARY KEY,
    CUSTOMER_CODE VARCHAR(10) NOT NULL,
    CUSTOMER_NAME VARCHAR(100) NOT NULL,
    AMOUNT NUMERIC(10, 2) NOT NULL,
    ORDER_DATE VARCHAR(10) NOT NULL,
    CATEGORY VARCHAR(20) NOT NULL
);
INSERT INTO SAMPLE_ORDER (ORDER_ID, CUSTOMER_CODE, CUSTOMER_NAME, AMOUNT, ORDER_DATE, CATEGORY) VALUES
(1, 'C001', 'Aoba Trading', 1200.00, '2024/04/01', 'BOOK'),
(2, 'C002', 'Smith, "Jr." & Co', 350.50, '2024/04/02', 'FOOD'),
(3, 'C001', 'Aoba Trading', 80.00, '2024/04/03', 'FOOD'),
(4, 'C003', 'Kita Works', 15000.00, '2024/04/05', 'TOOL'),
(5, 'C002', 'Smith, "Jr." & Co', 42.25, '2024/04/08', 'BOOK'),
(6, 'C001', 'Aoba Trading', 999.99, '2024/04/10', 'TOOL'),
(7, 'C004', 'Minami Foods', 230.00, '2024/04/11', 'FOOD'),
(8, 'C003', 'Kita Works', 7.50, '2024/04/15', 'BOOK'),
(9, 'C002', 'Smith, "Jr." & Co', 610.00, '2024/04/20', 'TOOL'),
(10, 'C004', 'Minami Foods', 1500.00, '2024/04/30', 'FOOD');
