using System;
using System.Data;
using DradeLin.Common.Consts.Enums;

namespace DradeLin.Common.DataModel
{
    /// <summary>
    /// A query definition.
    /// </summary>
    [Serializable]
    public class CommonQuery : DataSet
    {
        /// <summary>
        /// Each of the seven tables is registered under the name its getter below looks up. A
        /// renamed table makes that getter return null.
        /// </summary>
        public CommonQuery()
        {
            DataSetName = "CommonQuery";
            Tables.Add(new QueryDataTable());
            Tables.Add(new QueryItemDataTable());
            Tables.Add(new QueryTableDataTable());
            Tables.Add(new QueryConditionDataTable());
            Tables.Add(new QueryUnionDataTable());
            Tables.Add(new QueryUpdateConditionItemDataTable());
            Tables.Add(new QueryUpdateItemDataTable());
        }

        public QueryDataTable Query
        {
            get { return (QueryDataTable)Tables["Query"]; }
        }

        public QueryItemDataTable QueryItem
        {
            get { return (QueryItemDataTable)Tables["QueryItem"]; }
        }

        public QueryTableDataTable QueryTable
        {
            get { return (QueryTableDataTable)Tables["QueryTable"]; }
        }

        public QueryConditionDataTable QueryCondition
        {
            get { return (QueryConditionDataTable)Tables["QueryCondition"]; }
        }

        public QueryUnionDataTable QueryUnion
        {
            get { return (QueryUnionDataTable)Tables["QueryUnion"]; }
        }

        public QueryUpdateConditionItemDataTable QueryUpdateConditionItem
        {
            get { return (QueryUpdateConditionItemDataTable)Tables["QueryUpdateConditionItem"]; }
        }

        public QueryUpdateItemDataTable QueryUpdateItem
        {
            get { return (QueryUpdateItemDataTable)Tables["QueryUpdateItem"]; }
        }

        #region Query
        /// <summary>The query's settings (one row).</summary>
        [Serializable]
        public class QueryDataTable : TypedTable<QueryRow>
        {
            public QueryDataTable() : base("Query")
            {
                AddColumn("QueryType", typeof(QueryType));
                // LockKind applies to the whole query, while locking per table is held in
                // QueryTable's LockFlg and LockColumnId.
                AddColumn("LockKind", typeof(QueryLockKind));
                AddColumn("StoredName", typeof(string));
                AddColumn("StoredRefCursorName", typeof(string));
                // The plug-in assembly and class names go with PluginFlg, as the same three
                // columns do on a report's Basical row.
                AddColumn("PluginFlg", typeof(bool));
                AddColumn("PluginAssemblyName", typeof(string));
                AddColumn("PluginClassName", typeof(string));
            }
        }

        /// <summary>A row of Query.</summary>
        public class QueryRow : TypedRow
        {
            public QueryRow(DataRowBuilder builder) : base(builder) { }

            public QueryType QueryType { get { return Get<QueryType>("QueryType"); } set { Set("QueryType", value); } }

            public QueryLockKind LockKind { get { return Get<QueryLockKind>("LockKind"); } set { Set("LockKind", value); } }

            public string StoredName { get { return Get<string>("StoredName"); } set { Set("StoredName", value); } }

            public string StoredRefCursorName { get { return Get<string>("StoredRefCursorName"); } set { Set("StoredRefCursorName", value); } }

            public bool PluginFlg { get { return Get<bool>("PluginFlg"); } set { Set("PluginFlg", value); } }

            public string PluginAssemblyName { get { return Get<string>("PluginAssemblyName"); } set { Set("PluginAssemblyName", value); } }

            public string PluginClassName { get { return Get<string>("PluginClassName"); } set { Set("PluginClassName", value); } }
        }
        #endregion

        #region QueryItem
        /// <summary>Selected columns.</summary>
        [Serializable]
        public class QueryItemDataTable : TypedTable<QueryItemRow>
        {
            public QueryItemDataTable() : base("QueryItem")
            {
                // QueryColumnKey is the key that DataTransfer.QueryColumnKey and
                // QueryUpdateConditionItem.QueryColumnKey point at.
                AddColumn("QueryColumnKey", typeof(string));
                // QueryColumnNo is one-based, so the third selected column has 3 and sits at
                // reader index 2.
                AddColumn("QueryColumnNo", typeof(int));
                AddColumn("TableId", typeof(string));
                AddColumn("TableAlias", typeof(string));
                AddColumn("ColumnId", typeof(string));
                AddColumn("ColumnAlias", typeof(string));
                // As an example of FormatString, a format of UPPER({@1}) wraps the column in
                // UPPER.
                AddColumn("FormatString", typeof(string));
                // GroupKey and the five SortKey columns hold positions, with 0 for none. Items A,
                // B and C with GroupKey 2, 0 and 1 give GROUP BY C, A, and B is left out.
                AddColumn("GroupKey", typeof(int));
                AddColumn("SortKey", typeof(int));
                // SortKey2 to SortKey5 follow SortKey's rule for sort patterns 2 to 5, so each
                // item carries one position per pattern.
                AddColumn("SortKey2", typeof(int));
                AddColumn("SortKey3", typeof(int));
                AddColumn("SortKey4", typeof(int));
                AddColumn("SortKey5", typeof(int));
            }
        }

        /// <summary>A row of QueryItem.</summary>
        public class QueryItemRow : TypedRow
        {
            public QueryItemRow(DataRowBuilder builder) : base(builder) { }

            public string QueryColumnKey { get { return Get<string>("QueryColumnKey"); } set { Set("QueryColumnKey", value); } }

            /// <summary>One-based position in the select list.</summary>
            public int QueryColumnNo { get { return Get<int>("QueryColumnNo"); } set { Set("QueryColumnNo", value); } }

            public string TableId { get { return Get<string>("TableId"); } set { Set("TableId", value); } }

            public string TableAlias { get { return Get<string>("TableAlias"); } set { Set("TableAlias", value); } }

            public string ColumnId { get { return Get<string>("ColumnId"); } set { Set("ColumnId", value); } }

            public string ColumnAlias { get { return Get<string>("ColumnAlias"); } set { Set("ColumnAlias", value); } }

            /// <summary>Column format; {@1} stands for the column.</summary>
            public string FormatString { get { return Get<string>("FormatString"); } set { Set("FormatString", value); } }

            /// <summary>GROUP BY position; 0 for none.</summary>
            public int GroupKey { get { return Get<int>("GroupKey"); } set { Set("GroupKey", value); } }

            /// <summary>ORDER BY position of sort pattern 1; 0 for none.</summary>
            public int SortKey { get { return Get<int>("SortKey"); } set { Set("SortKey", value); } }

            public int SortKey2 { get { return Get<int>("SortKey2"); } set { Set("SortKey2", value); } }

            public int SortKey3 { get { return Get<int>("SortKey3"); } set { Set("SortKey3", value); } }

            public int SortKey4 { get { return Get<int>("SortKey4"); } set { Set("SortKey4", value); } }

            public int SortKey5 { get { return Get<int>("SortKey5"); } set { Set("SortKey5", value); } }
        }
        #endregion

        #region QueryTable
        /// <summary>Tables of the FROM clause.</summary>
        [Serializable]
        public class QueryTableDataTable : TypedTable<QueryTableRow>
        {
            public QueryTableDataTable() : base("QueryTable")
            {
                // QueryTableKey is the key that QueryCondition.LeftQueryTableKey and
                // RightQueryTableKey refer to.
                AddColumn("QueryTableKey", typeof(string));
                AddColumn("TableNo", typeof(int));
                AddColumn("TableId", typeof(string));
                AddColumn("TableAlias", typeof(string));
                AddColumn("SubQueryId", typeof(string));
                // LockFlg and LockColumnId are set per table, beside the query-wide LockKind on
                // Query.
                AddColumn("LockFlg", typeof(bool));
                AddColumn("LockColumnId", typeof(string));
            }
        }

        /// <summary>A row of QueryTable.</summary>
        public class QueryTableRow : TypedRow
        {
            public QueryTableRow(DataRowBuilder builder) : base(builder) { }

            public string QueryTableKey { get { return Get<string>("QueryTableKey"); } set { Set("QueryTableKey", value); } }

            public int TableNo { get { return Get<int>("TableNo"); } set { Set("TableNo", value); } }

            public string TableId { get { return Get<string>("TableId"); } set { Set("TableId", value); } }

            public string TableAlias { get { return Get<string>("TableAlias"); } set { Set("TableAlias", value); } }

            /// <summary>Query whose SQL stands for the table.</summary>
            public string SubQueryId { get { return Get<string>("SubQueryId"); } set { Set("SubQueryId", value); } }

            public bool LockFlg { get { return Get<bool>("LockFlg"); } set { Set("LockFlg", value); } }

            public string LockColumnId { get { return Get<string>("LockColumnId"); } set { Set("LockColumnId", value); } }
        }
        #endregion

        #region QueryCondition
        /// <summary>Conditions of the WHERE clause and the joins.</summary>
        [Serializable]
        public class QueryConditionDataTable : TypedTable<QueryConditionRow>
        {
            public QueryConditionDataTable() : base("QueryCondition")
            {
                // Conditions are numbered, and DependConditionNo holds a number of the same kind,
                // which ties one condition to another.
                AddColumn("ConditionNo", typeof(int));
                AddColumn("DependConditionNo", typeof(int));
                AddColumn("ConditionOperator", typeof(ConditionOperator));
                AddColumn("JoinType", typeof(JoinType));
                AddColumn("QueryId", typeof(string));
                // The Left columns name the left operand by table key, table, alias, column and
                // format, the same set QueryItem uses. The Right columns mirror them.
                AddColumn("LeftQueryTableKey", typeof(string));
                AddColumn("LeftTableId", typeof(string));
                AddColumn("LeftTableAlias", typeof(string));
                AddColumn("LeftColumnId", typeof(string));
                AddColumn("LeftFormatString", typeof(string));
                AddColumn("CompareOperator", typeof(CompareOperator));
                AddColumn("CompareValueType", typeof(CompareValueType));
                AddColumn("ParameterId", typeof(string));
                AddColumn("RequiredFlg", typeof(bool));
                AddColumn("FixedValue", typeof(string));
                AddColumn("RightQueryId", typeof(string));
                AddColumn("RightQueryTableKey", typeof(string));
                AddColumn("RightTableId", typeof(string));
                AddColumn("RightTableAlias", typeof(string));
                AddColumn("RightColumnId", typeof(string));
                AddColumn("RightFormatString", typeof(string));
                AddColumn("SubQueryId", typeof(string));
            }
        }

        /// <summary>A row of QueryCondition.</summary>
        public class QueryConditionRow : TypedRow
        {
            public QueryConditionRow(DataRowBuilder builder) : base(builder) { }

            public int ConditionNo { get { return Get<int>("ConditionNo"); } set { Set("ConditionNo", value); } }

            public int DependConditionNo { get { return Get<int>("DependConditionNo"); } set { Set("DependConditionNo", value); } }

            public ConditionOperator ConditionOperator { get { return Get<ConditionOperator>("ConditionOperator"); } set { Set("ConditionOperator", value); } }

            public JoinType JoinType { get { return Get<JoinType>("JoinType"); } set { Set("JoinType", value); } }

            public string QueryId { get { return Get<string>("QueryId"); } set { Set("QueryId", value); } }

            public string LeftQueryTableKey { get { return Get<string>("LeftQueryTableKey"); } set { Set("LeftQueryTableKey", value); } }

            public string LeftTableId { get { return Get<string>("LeftTableId"); } set { Set("LeftTableId", value); } }

            public string LeftTableAlias { get { return Get<string>("LeftTableAlias"); } set { Set("LeftTableAlias", value); } }

            public string LeftColumnId { get { return Get<string>("LeftColumnId"); } set { Set("LeftColumnId", value); } }

            public string LeftFormatString { get { return Get<string>("LeftFormatString"); } set { Set("LeftFormatString", value); } }

            public CompareOperator CompareOperator { get { return Get<CompareOperator>("CompareOperator"); } set { Set("CompareOperator", value); } }

            public CompareValueType CompareValueType { get { return Get<CompareValueType>("CompareValueType"); } set { Set("CompareValueType", value); } }

            public string ParameterId { get { return Get<string>("ParameterId"); } set { Set("ParameterId", value); } }

            public bool RequiredFlg { get { return Get<bool>("RequiredFlg"); } set { Set("RequiredFlg", value); } }

            public string FixedValue { get { return Get<string>("FixedValue"); } set { Set("FixedValue", value); } }

            public string RightQueryId { get { return Get<string>("RightQueryId"); } set { Set("RightQueryId", value); } }

            public string RightQueryTableKey { get { return Get<string>("RightQueryTableKey"); } set { Set("RightQueryTableKey", value); } }

            public string RightTableId { get { return Get<string>("RightTableId"); } set { Set("RightTableId", value); } }

            public string RightTableAlias { get { return Get<string>("RightTableAlias"); } set { Set("RightTableAlias", value); } }

            public string RightColumnId { get { return Get<string>("RightColumnId"); } set { Set("RightColumnId", value); } }

            public string RightFormatString { get { return Get<string>("RightFormatString"); } set { Set("RightFormatString", value); } }

            /// <summary>Query whose SQL is the right side.</summary>
            public string SubQueryId { get { return Get<string>("SubQueryId"); } set { Set("SubQueryId", value); } }
        }
        #endregion

        #region QueryUnion
        /// <summary>Queries joined by UNION, in order.</summary>
        [Serializable]
        public class QueryUnionDataTable : TypedTable<QueryUnionRow>
        {
            public QueryUnionDataTable() : base("QueryUnion")
            {
                // Rows are kept in union order. UnionKind says which UNION form joins the query
                // named by UnionQueryId.
                AddColumn("UnionKind", typeof(UnionKind));
                AddColumn("UnionQueryId", typeof(string));
            }
        }

        /// <summary>A row of QueryUnion.</summary>
        public class QueryUnionRow : TypedRow
        {
            public QueryUnionRow(DataRowBuilder builder) : base(builder) { }

            public UnionKind UnionKind { get { return Get<UnionKind>("UnionKind"); } set { Set("UnionKind", value); } }

            public string UnionQueryId { get { return Get<string>("UnionQueryId"); } set { Set("UnionQueryId", value); } }
        }
        #endregion

        #region QueryUpdateConditionItem
        /// <summary>Condition of a flag-update query.</summary>
        [Serializable]
        public class QueryUpdateConditionItemDataTable : TypedTable<QueryUpdateConditionItemRow>
        {
            public QueryUpdateConditionItemDataTable() : base("QueryUpdateConditionItem")
            {
                // Each row pairs the condition query with one QueryColumnKey, so several key
                // columns take several rows.
                AddColumn("UpdateConditionQueryId", typeof(string));
                AddColumn("QueryColumnKey", typeof(string));
            }
        }

        /// <summary>A row of QueryUpdateConditionItem.</summary>
        public class QueryUpdateConditionItemRow : TypedRow
        {
            public QueryUpdateConditionItemRow(DataRowBuilder builder) : base(builder) { }

            /// <summary>Query whose rows select the rows to update.</summary>
            public string UpdateConditionQueryId { get { return Get<string>("UpdateConditionQueryId"); } set { Set("UpdateConditionQueryId", value); } }

            public string QueryColumnKey { get { return Get<string>("QueryColumnKey"); } set { Set("QueryColumnKey", value); } }
        }
        #endregion

        #region QueryUpdateItem
        /// <summary>What a flag-update query sets.</summary>
        [Serializable]
        public class QueryUpdateItemDataTable : TypedTable<QueryUpdateItemRow>
        {
            public QueryUpdateItemDataTable() : base("QueryUpdateItem")
            {
                // UpdateValue is stored as text, whatever the type of the column that
                // UpdateColumnId names.
                AddColumn("UpdateTableId", typeof(string));
                AddColumn("UpdateColumnId", typeof(string));
                AddColumn("UpdateValue", typeof(string));
            }
        }

        /// <summary>A row of QueryUpdateItem.</summary>
        public class QueryUpdateItemRow : TypedRow
        {
            public QueryUpdateItemRow(DataRowBuilder builder) : base(builder) { }

            public string UpdateTableId { get { return Get<string>("UpdateTableId"); } set { Set("UpdateTableId", value); } }

            public string UpdateColumnId { get { return Get<string>("UpdateColumnId"); } set { Set("UpdateColumnId", value); } }

            public string UpdateValue { get { return Get<string>("UpdateValue"); } set { Set("UpdateValue", value); } }
        }
        #endregion
    }
}
