using System;
using System.Data;

namespace DradeLin.Common.DataModel
{
    /// <summary>
    /// The common parameter definitions.
    /// </summary>
    [Serializable]
    public class CommonParameter : DataSet
    {
        public CommonParameter()
        {
            DataSetName = "CommonParameter";
            Tables.Add(new ParameterDataTable());
        }

        public ParameterDataTable Parameter
        {
            get { return (ParameterDataTable)Tables["Parameter"]; }
        }

        #region Parameter
        /// <summary>Parameters.</summary>
        [Serializable]
        public class ParameterDataTable : TypedTable<ParameterRow>
        {
            public ParameterDataTable() : base("Parameter")
            {
                // ParameterRow defines no properties for these columns, so they are read by these
                // names.
                AddColumn("ParameterKey", typeof(string));
                AddColumn("ParameterId", typeof(string));
                AddColumn("ParameterName", typeof(string));
            }

            /// <summary>
            /// The cast holds only if the table builds rows of its own row type.
            /// </summary>
            public ParameterRow NewParameterRow() { return (ParameterRow)NewRow(); }

            /// <summary>
            /// The row must come from NewParameterRow on this table, because ADO.NET rejects a row
            /// that belongs to another table.
            /// </summary>
            public void AddParameterRow(ParameterRow row) { Rows.Add(row); }
        }

        /// <summary>A row of Parameter.</summary>
        public class ParameterRow : TypedRow
        {
            public ParameterRow(DataRowBuilder builder) : base(builder) { }
        }
        #endregion
    }
}
