-- Sample printer master rows of the SAMPLE project: printer IDs that a print request of the
-- sample report SAMPLE01 can name (PRINT_DIV: 2 = Pdf, 3 = Excel, 4 = PrinterName).
INSERT INTO LB_PRINTER_MASTER (PROJECT_ID, PRINTER_ID, REPORT_ID, PRINT_DIV, PHYSICAL_PRINTER_NAME, HOST_NAME, LOCAL_PRINT_PRINTER_DIALOG, OWF_PREVIEW) VALUES
('SAMPLE', 'PRN_PDF', 'SAMPLE01', 2, NULL, NULL, '0', '0'),
('SAMPLE', 'PRN_EXCEL', 'SAMPLE01', 3, NULL, NULL, '0', '0'),
('SAMPLE', 'PRN_OFFICE', 'SAMPLE01', 4, 'OfficePrinter', 'printhost', '1', '0');
