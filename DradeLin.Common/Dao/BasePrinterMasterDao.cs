using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using DradeLin.Common.Configuration;
using DradeLin.Common.Consts.Enums;
using DradeLin.Common.Db;
using DradeLin.Common.Model;
using DradeLin.Common.Util.Db;

namespace DradeLin.Common.Dao
{
    /// <summary>
    /// Reads the project's printer master (LB_PRINTER_MASTER).
    /// </summary>
    public class BasePrinterMasterDao : BaseDao
    {
        /// <summary>
        /// DAO on the given database and connection.
        /// </summary>
        public BasePrinterMasterDao(Database database, DbConnect dbConnect) : base(database, dbConnect)
        {
        }

        /// <summary>
        /// Printers set up for a report, of one kind of output when given; deleted rows excluded.
        /// </summary>
        public List<PrinterMasterData> FindByReportId(string reportId, PrintDiv? printDiv)
        {
            // The condition must start with AND and end with a space, because Find places it
            // between the project filter and the delete filter or ORDER BY. Find also turns each
            // {0} into the bind character.
            string sql = "AND REPORT_ID = {0}REPORT_ID " + (printDiv.HasValue ? "AND PRINT_DIV = {0}PRINT_DIV " : "");
            return Find(sql, true, cmd =>
            {
                BindParameter(cmd, "REPORT_ID", reportId);
                // Bind PRINT_DIV only when the SQL above includes it, so the command text and its
                // parameters stay in step.
                if (printDiv.HasValue)
                {
                    // The enum is bound as its integer, which is the form Find reads back from
                    // column 2.
                    BindParameter(cmd, "PRINT_DIV", (int)printDiv.Value);
                }
            });
        }

        /// <summary>
        /// Printers with the given IDs; with deleteFlg, logically deleted rows are excluded.
        /// </summary>
        public List<PrinterMasterData> FindByPrimaryKeyList(List<string> printerIdList, bool deleteFlg)
        {
            // An IN list with no items is not valid SQL, so an empty list returns an empty result
            // without running a query. A null list throws here.
            if (printerIdList.Count == 0)
            {
                return new List<PrinterMasterData>();
            }
            StringBuilder sql = new StringBuilder("AND PRINTER_ID IN (");
            for (int i = 0; i < printerIdList.Count; i++)
            {
                // Each ID gets its own numbered parameter. Three IDs give "{0}PRINTER_ID0,
                // {0}PRINTER_ID1, {0}PRINTER_ID2", and the loop below must bind exactly those
                // names.
                sql.Append(i == 0 ? "" : ", ").Append("{0}PRINTER_ID" + i);
            }
            return Find(sql.Append(") ").ToString(), deleteFlg, cmd =>
            {
                for (int i = 0; i < printerIdList.Count; i++)
                {
                    BindParameter(cmd, "PRINTER_ID" + i, printerIdList[i]);
                }
            });
        }

        /// <summary>
        /// Runs the select of the project's printers with the given condition, in printer ID order.
        /// </summary>
        private List<PrinterMasterData> Find(string condition, bool deleteFlg, Action<IDbCommand> bind)
        {
            // The reader indexes below follow this select list, so a column added or moved here
            // must be changed there too.
            string sql = "SELECT PRINTER_ID, REPORT_ID, PRINT_DIV, PHYSICAL_PRINTER_NAME, HOST_NAME,"
                + " LOCAL_PRINT_PRINTER_DIALOG, OWF_PREVIEW FROM LB_PRINTER_MASTER WHERE PROJECT_ID = {0}PROJECT_ID "
                + condition + (deleteFlg ? "AND DELETE_FLG = '0' " : "") + "ORDER BY PRINTER_ID";
            List<PrinterMasterData> list = new List<PrinterMasterData>();
            using (IDbCommand cmd = DbConnect.Connection.CreateCommand())
            {
                // string.Format replaces every {0}, so a condition holding any other unescaped
                // brace would make Format throw.
                InitDbCommand(cmd, string.Format(sql, bindChar), baseLogger);
                BindParameter(cmd, "PROJECT_ID", ProjectConfigManager.ProjectId);
                bind(cmd);
                using (IDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // PRINT_DIV comes back as a decimal and is narrowed to int before the enum
                        // cast. A number that no PrintDiv member has still casts without error.
                        list.Add(new PrinterMasterData()
                        {
                            PrinterId = DbUtil.GetString(reader, 0),
                            ReportId = DbUtil.GetString(reader, 1),
                            PrintDiv = (PrintDiv)(int)DbUtil.GetDecimal(reader, 2),
                            PhysicalPrinterName = DbUtil.GetString(reader, 3),
                            HostName = DbUtil.GetString(reader, 4),
                            LocalPrintPrinterDialog = DbUtil.GetBoolean(reader, 5),
                            OwfPreview = DbUtil.GetBoolean(reader, 6)
                        });
                    }
                }
            }
            return list;
        }
    }
}
