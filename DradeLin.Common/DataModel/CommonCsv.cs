using System;
using System.Data;
using DradeLin.Common.Consts.Enums;

namespace DradeLin.Common.DataModel
{
    /// <summary>
    /// A CSV definition.
    /// </summary>
    [Serializable]
    public class CommonCsv : DataSet
    {
        /// <summary>
        /// Each table registers under the name passed to its base constructor, and the Csv and
        /// CsvItem getters look up those same names.
        /// </summary>
        public CommonCsv()
        {
            DataSetName = "CommonCsv";
            Tables.Add(new CsvDataTable());
            Tables.Add(new CsvItemDataTable());
        }

        public CsvDataTable Csv
        {
            // The indexer returns null for an unknown name, so a renamed table makes this getter
            // return null rather than throw.
            get { return (CsvDataTable)Tables["Csv"]; }
        }

        public CsvItemDataTable CsvItem
        {
            get { return (CsvItemDataTable)Tables["CsvItem"]; }
        }

        #region Csv
        /// <summary>The CSV file's settings (one row).</summary>
        [Serializable]
        public class CsvDataTable : TypedTable<CsvRow>
        {
            public CsvDataTable() : base("Csv")
            {
                // Column names here must equal the strings the row properties pass to Get and Set.
                AddColumn("CaptionRow", typeof(bool));
                AddColumn("Encoding", typeof(Encoding));
                AddColumn("Delimiter", typeof(Delimiter));
            }
        }

        /// <summary>A row of Csv.</summary>
        public class CsvRow : TypedRow
        {
            public CsvRow(DataRowBuilder builder) : base(builder) { }

            /// <summary>The first line holds captions.</summary>
            public bool CaptionRow { get { return Get<bool>("CaptionRow"); } set { Set("CaptionRow", value); } }

            public Encoding Encoding { get { return Get<Encoding>("Encoding"); } set { Set("Encoding", value); } }

            public Delimiter Delimiter { get { return Get<Delimiter>("Delimiter"); } set { Set("Delimiter", value); } }
        }
        #endregion

        #region CsvItem
        /// <summary>Fields of a line, in order.</summary>
        [Serializable]
        public class CsvItemDataTable : TypedTable<CsvItemRow>
        {
            public CsvItemDataTable() : base("CsvItem")
            {
                // CsvItemKey is the key that DataTransfer.QueryColumnKey holds when the data
                // source is a CSV definition.
                AddColumn("CsvItemKey", typeof(string));
                AddColumn("ItemId", typeof(string));
                AddColumn("ItemName", typeof(string));
                AddColumn("DataType", typeof(DataType));
                AddColumn("SortOrder", typeof(int));
            }
        }

        /// <summary>A row of CsvItem.</summary>
        public class CsvItemRow : TypedRow
        {
            public CsvItemRow(DataRowBuilder builder) : base(builder) { }

            public string CsvItemKey { get { return Get<string>("CsvItemKey"); } set { Set("CsvItemKey", value); } }

            public string ItemId { get { return Get<string>("ItemId"); } set { Set("ItemId", value); } }

            public string ItemName { get { return Get<string>("ItemName"); } set { Set("ItemName", value); } }

            public DataType DataType { get { return Get<DataType>("DataType"); } set { Set("DataType", value); } }

            /// <summary>One-based field number.</summary>
            public int SortOrder { get { return Get<int>("SortOrder"); } set { Set("SortOrder", value); } }

            /// <summary>
            /// Lets a caller tell an unset field number from a set one before reading SortOrder.
            /// </summary>
            public bool IsSortOrderNull() { return IsNull("SortOrder"); }
        }
        #endregion
    }
}
