using System;
using System.Data;
using DradeLin.Common.Consts.Enums;

namespace DradeLin.Common.DataModel
{
    /// <summary>
    /// The repository map file: per registered report, the definitions registered with it.
    /// </summary>
    [Serializable]
    public class RepositoryMap : DataSet
    {
        public RepositoryMap()
        {
            DataSetName = "RepositoryMap";
            // The MapItem property finds this table by the name passed to the base constructor, so
            // both must stay "MapItem".
            Tables.Add(new MapItemDataTable());
        }

        public MapItemDataTable MapItem
        {
            get { return (MapItemDataTable)Tables["MapItem"]; }
        }

        #region MapItem
        /// <summary>One definition registered with a report, in order.</summary>
        [Serializable]
        public class MapItemDataTable : TypedTable<MapItemRow>
        {
            public MapItemDataTable() : base("MapItem")
            {
                // MapItemRow reads and writes these columns by name, so renaming a column here
                // means renaming the matching string in the row accessors.
                AddColumn("RepositoryId", typeof(string));
                AddColumn("ExecuteType", typeof(RuntimeExecuteType));
                AddColumn("SubId", typeof(string));
                AddColumn("SubKind", typeof(RepoKind));
            }
        }

        /// <summary>A row of MapItem.</summary>
        public class MapItemRow : TypedRow
        {
            public MapItemRow(DataRowBuilder builder) : base(builder) { }

            /// <summary>ID of the registered report.</summary>
            public string RepositoryId { get { return Get<string>("RepositoryId"); } set { Set("RepositoryId", value); } }

            public RuntimeExecuteType ExecuteType { get { return Get<RuntimeExecuteType>("ExecuteType"); } set { Set("ExecuteType", value); } }

            /// <summary>
            /// SubKind uses the same RepoKind values the repository writer stores definitions
            /// under, telling which kind of definition SubId names.
            /// </summary>
            public string SubId { get { return Get<string>("SubId"); } set { Set("SubId", value); } }

            public RepoKind SubKind { get { return Get<RepoKind>("SubKind"); } set { Set("SubKind", value); } }
        }
        #endregion
    }
}
