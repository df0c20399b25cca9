using System;
using System.Data;

namespace DradeLin.Common.DataModel
{
    /// <summary>
    /// Base of the typed tables of the definition DataSets: rows by index, a row count, and
    /// rows of the table's own row type.
    /// </summary>
    /// <typeparam name="TRow">row type, with a constructor taking a DataRowBuilder</typeparam>
    [Serializable]
    public abstract class TypedTable<TRow> : TypedTableBase<TRow> where TRow : DataRow
    {
        protected TypedTable(string tableName)
        {
            TableName = tableName;
        }

        public TRow this[int index]
        {
            get { return (TRow)Rows[index]; }
        }

        public int Count
        {
            get { return Rows.Count; }
        }

        /// <summary>
        /// Adds a column; enum values are kept as numbers.
        /// </summary>
        protected DataColumn AddColumn(string name, Type type)
        {
            return Columns.Add(name, type.IsEnum ? typeof(int) : type);
        }

        protected override Type GetRowType()
        {
            return typeof(TRow);
        }

        protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
        {
            return (TRow)Activator.CreateInstance(typeof(TRow), builder);
        }

        protected override DataTable CreateInstance()
        {
            return (DataTable)Activator.CreateInstance(GetType());
        }
    }

    /// <summary>
    /// Base of the typed rows: typed reads of a column, where DBNull reads as the type's default.
    /// </summary>
    public abstract class TypedRow : DataRow
    {
        protected TypedRow(DataRowBuilder builder) : base(builder)
        {
        }

        protected T Get<T>(string column)
        {
            object value = this[column];
            if (value == DBNull.Value)
            {
                return default(T);
            }
            Type type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            return type.IsEnum ? (T)Enum.ToObject(type, value) : (T)value;
        }

        protected void Set(string column, object value)
        {
            this[column] = value == null ? DBNull.Value : (value is Enum ? Convert.ToInt32(value) : value);
        }
    }
}
