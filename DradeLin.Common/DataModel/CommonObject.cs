using System;
using System.Data;
using DradeLin.Common.Consts.Enums;

namespace DradeLin.Common.DataModel
{
    /// <summary>
    /// An object definition.
    /// </summary>
    [Serializable]
    public class CommonObject : DataSet
    {
        /// <summary>
        /// The table is registered as "ObjectItem", the name the ObjectItem getter looks up. If the
        /// names differ, the getter returns null.
        /// </summary>
        public CommonObject()
        {
            DataSetName = "CommonObject";
            Tables.Add(new ObjectItemDataTable());
        }

        public ObjectItemDataTable ObjectItem
        {
            get { return (ObjectItemDataTable)Tables["ObjectItem"]; }
        }

        #region ObjectItem
        /// <summary>Values of an object, in order.</summary>
        [Serializable]
        public class ObjectItemDataTable : TypedTable<ObjectItemRow>
        {
            public ObjectItemDataTable() : base("ObjectItem")
            {
                // ObjectItemKey is what DataTransfer.QueryColumnKey holds when the data source is
                // an object definition.
                AddColumn("ObjectItemKey", typeof(string));
                AddColumn("ItemId", typeof(string));
                AddColumn("ItemName", typeof(string));
                AddColumn("DataType", typeof(DataType));
                // Column names must match the strings the row properties pass to Get and Set.
                AddColumn("SortOrder", typeof(int));
            }
        }

        /// <summary>A row of ObjectItem.</summary>
        public class ObjectItemRow : TypedRow
        {
            public ObjectItemRow(DataRowBuilder builder) : base(builder) { }

            public string ObjectItemKey { get { return Get<string>("ObjectItemKey"); } set { Set("ObjectItemKey", value); } }

            public string ItemId { get { return Get<string>("ItemId"); } set { Set("ItemId", value); } }

            public string ItemName { get { return Get<string>("ItemName"); } set { Set("ItemName", value); } }

            public DataType DataType { get { return Get<DataType>("DataType"); } set { Set("DataType", value); } }

            /// <summary>One-based value number.</summary>
            public int SortOrder { get { return Get<int>("SortOrder"); } set { Set("SortOrder", value); } }
        }
        #endregion
    }
}
