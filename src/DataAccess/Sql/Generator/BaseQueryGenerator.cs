/*
 * Builds SQL text from a CommonQuery definition. GenerateQuery appends SELECT, FROM, WHERE, GROUP
 * BY, UNION, ORDER BY and lock phrases in that order, and wraps union or grouped count queries in
 * an outer COUNT(*). GenerateSelect must run first because it fills groupByList and orderByList,
 * which the GROUP BY and ORDER BY builders read, and dependCondition carries an open parenthesis
 * group across GenerateCondition calls. Subqueries and unions are built recursively by fresh
 * generators from GetNewInstance, and their parameter operators are merged into
 * ParameterOperatorList. Lock text, update SQL and generator creation are left to
 * database-specific subclasses.
 */
using DradeLin.Runtime.Cybelor.DataAccess.Sql.Generator.Lib;
using DradeLin.Common.Configuration.Server;
using DradeLin.Common.Consts.Enums;
using DradeLin.Common.DataModel;
using DradeLin.Common.Exceptions;
using DradeLin.Common.Log;
using DradeLin.Common.Resources;
using DradeLin.Runtime.Cybelor.Model;
using DradeLin.Runtime.Cybelor.Model.Input;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DradeLin.Runtime.Cybelor.DataAccess.Sql.Generator
{
    /// <summary>
    /// クエリジェネレータ(SQL)の抽象クラスです。
    /// </summary>
    public abstract class BaseQueryGenerator
    {
        /// <summary>
        /// Used by GetSubQueryString to log each nested subquery or union build together with its
        /// SQL text.
        /// </summary>
        private ILogger logger = LoggerFactory.GetLogger(typeof(BaseQueryGenerator).FullName, false);

        /// <summary>
        /// 生成するクエリー情報
        /// </summary>
        protected Dictionary<string, CommonQuery> queryDic;

        /// <summary>
        /// 生成するクエリー情報
        /// </summary>
        protected CommonQuery query;

        /// <summary>
        /// The query info
        /// </summary>
        protected QueryInfo queryInfo;

        /// <summary>
        /// 入力データ
        /// </summary>
        protected InputData inputData;

        /// <summary>
        /// 生成するクエリの種別
        /// </summary>
        protected QueryType queryType;

        /// <summary>
        /// ORDER BY句用のリスト
        /// </summary>
        protected SortedList<int, CommonQuery.QueryItemRow> orderByList;

        /// <summary>
        /// GROUP BY句用のリスト
        /// </summary>
        protected SortedList<int, CommonQuery.QueryItemRow> groupByList;

        /// <summary>
        /// データベース
        /// </summary>
        protected Database database;

        /// <summary>
        /// 副問い合わせフラグ
        /// </summary>
        private bool subQueryFlg;

        /// <summary>
        /// テーブル結合フレーズを使用するか
        /// </summary>
        protected bool useJoinPhrase;

        /// <summary>
        /// 生成したクエリに含まれるパラメータ演算子のリスト
        /// </summary>
        public List<ParameterOperator> ParameterOperatorList { get; set; }

        /// <summary>
        /// 取得するカラムのキーリスト
        /// </summary>
        public List<string> ColumnKeyList { get; set; }

        /// <summary>
        /// 親子検索条件の扱いフラグ
        /// </summary>
        private bool dependCondition;

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseQueryGenerator"/> class.
        /// </summary>
        /// <param name="queryDic">The query dic.</param>
        /// <param name="query">The query.</param>
        /// <param name="queryInfo">The query info.</param>
        /// <param name="inputData">The input data.</param>
        public BaseQueryGenerator(IDictionary<string, CommonQuery> queryDic, CommonQuery query, QueryInfo queryInfo, InputData inputData)
        {
            // The cast requires the caller to pass a concrete Dictionary; GenerateUpdate looks up
            // the update-condition query here.
            this.queryDic = (Dictionary<string, CommonQuery>)queryDic;
            this.query = query;
            this.queryInfo = queryInfo;
            this.inputData = inputData;

            // These collections start empty per instance. GenerateSelect fills the two sorted
            // lists and GetSubQueryString appends nested parameter operators; nothing here clears
            // them again, so their contents accumulate across calls on the same instance.
            ParameterOperatorList = new List<ParameterOperator>();
            orderByList = new SortedList<int, CommonQuery.QueryItemRow>();
            groupByList = new SortedList<int, CommonQuery.QueryItemRow>();
        }

        /// <summary>
        /// クエリ文字列を生成して返します。
        /// </summary>
        /// <param name="queryType">生成するクエリの種別</param>
        /// <returns>クエリ文字列</returns>
        public string GenerateQuery(QueryType queryType)
        {
            // Stored because GenerateTable reads it to decide whether SQL Server lock text is
            // added per table.
            this.queryType = queryType;

            StringBuilder query = new StringBuilder();
            query.Append("SELECT ");
            // GenerateSelect also fills groupByList and orderByList, so it must run before
            // GenerateGroupBy and GenerateOrderBy below. The update variant fills neither, which
            // matches GROUP BY and ORDER BY being emitted only for Select.
            query.Append(queryType == QueryType.Select ? GenerateSelect() : GenerateSelectUpdate());
            query.Append(" FROM ");
            // With useJoinPhrase false, tables are listed comma-separated and every condition,
            // joins included, goes to WHERE. With true, join conditions move into ON clauses.
            query.Append(useJoinPhrase ? GenerateFromUseJoin() : GenerateFromNotUseJoin());
            // GenerateWhere runs after the FROM builder, and both reset dependCondition at their
            // start, so a parenthesis group left open in ON terms cannot leak into WHERE.
            String whereClause = GenerateWhere();

            // WHERE
            if (whereClause.Length != 0)
            {
                query.Append(" WHERE ");
                query.Append(whereClause);
            }

            // GROUP BY
            if (queryType == QueryType.Select)
            {
                String groupByClause = GenerateGroupBy();
                if (groupByClause.Length != 0)
                {
                    query.Append(" GROUP BY ");
                    query.Append(groupByClause);
                }
            }

            // UNION
            query.Append(GenerateUnionQuery());

            // ORDER BY
            if (queryType == QueryType.Select)
            {
                // The ! applies to the nullable flag first, so a null CountQuery gives null and ??
                // turns it into true. Null and false both count as a normal query, and only true
                // skips ORDER BY.
                if (!queryInfo.CountQuery ?? true)
                {
                    String orderByClause = GenerateOrderBy();
                    if (orderByClause.Length != 0)
                    {
                        query.Append(" ORDER BY ");
                        query.Append(orderByClause);
                    }
                }
            }

            // LOCK
            if (queryType == QueryType.Select)
            {
                if (queryInfo.LockKind != QueryLockKind.NoLock)
                {
                    // Lock phrases are added to the whole query only for non-count selects whose
                    // lock kind is not NoLock; subclasses decide the text.
                    if (!queryInfo.CountQuery ?? true) GenerateLock(query);
                }
            }

            // UNION（件数取得の場合）
            if (queryInfo.CountQuery ?? false)
            {
                // When unions or GROUP BY items exist, GenerateSelect returned real columns instead
                // of COUNT(*), so the whole query is wrapped and counted as one derived table here.
                if (this.query.QueryUnion.Count > 0 || this.query.QueryItem.Any(r => r.GroupKey != 0))
                {
                        // Example: a union query becomes SELECT COUNT(*) FROM (SELECT a FROM t
                        // UNION SELECT a FROM u ) COUNT_TBL, which counts the combined rows; a
                        // grouped query is wrapped the same way, so it counts groups.
                        query.Insert(0, "SELECT COUNT(*) FROM (");
                        query.Append(" ) COUNT_TBL");
                }
            }

            return query.ToString();
        }

        #region SELECT句
        /// <summary>
        /// SELECT句を生成します。
        /// 副問い合わせの場合はSELECT句自体を返します。
        /// 問合せ種別がCOUNTの場合はSELECT COUNT(*) FROM～ となるので、SELECT COUNT(*)を返します。
        /// </summary>
        /// <returns>SELECT句文字列</returns>
        protected String GenerateSelect()
        {
            // 副問い合わせならSELECT句、問合せ種別がCOUNTならSELECT COUNT(*)を生成
            if (queryInfo.CountQuery ?? false)
            {
                // A subquery, union or grouped query must return columns even under a count query;
                // COUNT(*) is emitted only at the outermost, non-union, ungrouped level.
                if (!subQueryFlg && query.QueryUnion.Count == 0 && !query.QueryItem.Any(r => r.GroupKey != 0))
                {
                    // This branch returns only when no item has a GroupKey, so skipping the loop
                    // below loses no GROUP BY entries; ORDER BY is skipped for count queries
                    // anyway.
                    return "COUNT(*)";
                }
            }

            // SELECT句はSELECT COUNT(*)を除き、問合せ種別に関わらず生成する
            StringBuilder select = new StringBuilder();
            // Columns are emitted in QueryColumnNo order, regardless of the row order in the
            // definition.
            foreach (CommonQuery.QueryItemRow queryItem in query.QueryItem.OrderBy(r => r.QueryColumnNo))
            {
                if (select.Length != 0)
                {
                    select.Append(", ");
                }
                // The trailing empty argument fills {@2} in a format, so a format using only {@1}
                // wraps the column: FormatString SUM({@1}) on T.AMT gives SUM(T.AMT), and an empty
                // format gives T.AMT unchanged.
                String column = GetFormatString(queryItem.FormatString, GetColumn(queryItem.TableAlias, queryItem.TableId, queryItem.ColumnId), "");
                select.Append(column);
                String columnAlias = queryItem.ColumnAlias;
                if (!string.IsNullOrEmpty(columnAlias))
                {
                    select.Append(" ");
                    select.Append(columnAlias);
                }
                if (queryItem.GroupKey != 0)
                {
                    // GroupKey values must be distinct across items, since SortedList.Add throws
                    // ArgumentException on a duplicate key. The key order later decides the GROUP
                    // BY order.
                    groupByList.Add(queryItem.GroupKey, queryItem);
                }
                int sortKey = GetSortKey(queryItem, queryInfo.SortPattern);
                if (sortKey != 0)
                {
                    if (sortKey < 0)
                    {
                        // The sign only marks descending order, and GenerateOrderBy calls
                        // GetSortKey again to add DESC. SortKey -2 is stored under 2, so a 2 on
                        // one item and a -2 on another would collide in Add.
                        sortKey *= -1; // ソート番号は無視するため符号反転
                    }
                    orderByList.Add(sortKey, queryItem);
                }
            }
            return select.ToString();
        }

        /// <summary>
        /// UPDATE検索用のSELECT句を生成します
        /// </summary>
        /// <returns>updateSelect</returns>
        protected String GenerateSelectUpdate()
        {
            StringBuilder updateSelect = new StringBuilder();
            foreach (CommonQuery.QueryItemRow queryItem in query.QueryItem.OrderBy(r => r.QueryColumnNo))
            {
                // ColumnKeyList must be set before this runs. GenerateUpdate assigns it on the
                // update-condition generator, so only the columns chosen for update are selected.
                if (ColumnKeyList.Contains(queryItem.QueryColumnKey))
                {
                    if (updateSelect.Length != 0)
                    {
                        updateSelect.Append(", ");
                    }
                    String column = GetFormatString(queryItem.FormatString, GetColumn(queryItem.TableAlias, queryItem.TableId, queryItem.ColumnId), "");
                    updateSelect.Append(column);
                    String columnAlias = queryItem.ColumnAlias;
                    if (!string.IsNullOrEmpty(columnAlias))
                    {
                        updateSelect.Append(" ");
                        updateSelect.Append(columnAlias);
                    }
                }
            }
            return updateSelect.ToString();
        }

        #endregion

        #region FROM句

        /// <summary>
        /// 結合するテーブルのキーを返します。
        /// 同じテーブルを重複して結合することがないように引数joinedListを確認して返します。
        /// </summary>
        /// <param name="queryCondition">結合する条件</param>
        /// <param name="joinedList">結合済みのリスト</param>
        /// <returns>結合するテーブルのキー</returns>
        private String GetJoinTableKey(CommonQuery.QueryConditionRow queryCondition, List<String> joinedList)
        {
            // For inner and WHERE joins, either side may be the newly joined table: with joined
            // {A}, condition A=B joins B, and B=A also joins B through its left side. Outer joins
            // only ever join the right table. Null means the table is already joined and no JOIN
            // is emitted; any returned key is recorded in joinedList.
            String key = null;
            // 内部結合（INNER JOIN/JOIN）の場合
            if (queryCondition.JoinType == JoinType.InnerJoin || queryCondition.JoinType == JoinType.Where)
            {
                // 右のテーブルが結合済みの場合
                if (joinedList.Contains(queryCondition.RightQueryTableKey))
                {
                    // 左のテーブルが結合済みかによって返すテーブルキーを決める
                    if (joinedList.Contains(queryCondition.LeftQueryTableKey))
                    {
                        // Both sides are already joined, so the condition adds only a term to an
                        // existing ON clause.
                        return null;
                    }
                    else
                    {
                        key = queryCondition.LeftQueryTableKey;
                    }
                }
            }
            // 右のテーブルを結合する場合
            if (key == null)
            {
                if (joinedList.Contains(queryCondition.RightQueryTableKey))
                {
                    return null;
                }
                else
                {
                    key = queryCondition.RightQueryTableKey;
                }
            }
            joinedList.Add(key);
            return key;
        }

        /// <summary>
        /// FROM句を生成します（LEFT OUTER JOINを使用しない）
        /// </summary>
        /// <returns>FROM句文字列</returns>
        protected String GenerateFromNotUseJoin() 
        {
            StringBuilder from = new StringBuilder();
            // Tables are comma-separated in TableNo order, for example T1 A, T2 B, with no join
            // keywords; relations between the tables must come from WHERE conditions.
            foreach (CommonQuery.QueryTableRow queryTable in query.QueryTable.OrderBy(r => r.TableNo))
            {
                if (from.Length != 0)
                {
                    from.Append(", ");
                }
                from.Append(GenerateTable(queryTable));
            }
            return from.ToString();
        }

        /// <summary>
        /// 結合フレーズを使用してFROM句を生成します
        /// </summary>
        /// <returns>FROM句文字列</returns>
        protected String GenerateFromUseJoin()
        {
            // Reset because GenerateCondition below opens and closes parenthesis groups using this
            // flag.
            this.dependCondition = false;
            StringBuilder from = new StringBuilder();
            List<String> joinedList = new List<String>();
            String leftQueryTableKey = null;
            String rightQueryTableKey = null;

            // FROM条件生成
            foreach (CommonQuery.QueryConditionRow queryCondition in query.QueryCondition.OrderBy(r => r.ConditionNo))
            {
                // Only join-value conditions or conditions with a non-WHERE join type belong to
                // FROM. GenerateWhere applies the exact complement of this test and the next one,
                // so each condition lands in exactly one place.
                if (queryCondition.CompareValueType == CompareValueType.JoinValue || queryCondition.JoinType != JoinType.Where)
                {
                    // 2テーブル以上で使わない場合は除く
                    if (string.IsNullOrEmpty(queryCondition.RightQueryId) || queryCondition.QueryId == queryCondition.RightQueryId)
                    {
                        if (from.Length == 0)
                        {
                            // The left table of the first qualifying condition opens the FROM text
                            // and counts as joined. If its key matches no table, FROM stays empty
                            // until a later condition finds one.
                            var queryTable = query.QueryTable.FirstOrDefault(r => r.QueryTableKey == queryCondition.LeftQueryTableKey);
                            if (queryTable != null)
                            {
                                from.Append(GenerateTable(queryTable));
                                joinedList.Add(queryCondition.LeftQueryTableKey);
                            }
                        }

                        Boolean firstOnTerm = false;
                        if (queryCondition.CompareValueType == CompareValueType.JoinValue)
                        {
                            // A new JOIN starts only when the left/right table pair changes.
                            // Consecutive conditions on the same pair become extra AND/OR terms of
                            // the same ON, for example A.X = B.X AND A.Y = B.Y.
                            if (leftQueryTableKey != queryCondition.LeftQueryTableKey || rightQueryTableKey != queryCondition.RightQueryTableKey)
                            {
                                // 結合テーブル取得
                                String key = GetJoinTableKey(queryCondition, joinedList);
                                if (key != null)
                                {
                                    var queryTable = query.QueryTable.FirstOrDefault(r => r.QueryTableKey == key);
                                    if (queryTable != null)
                                    {
                                        // 内部結合（INNER JOIN/JOIN）
                                        if (queryCondition.JoinType == JoinType.InnerJoin || queryCondition.JoinType == JoinType.Where)
                                        {
                                            // A join value whose JoinType is Where is rendered as
                                            // an INNER JOIN.
                                            from.Append(" INNER JOIN ");
                                        }
                                        // 左外部結合（LEFT OUTER JOIN）
                                        else if (queryCondition.JoinType == JoinType.LeftOuterJoin)
                                        {
                                            from.Append(" LEFT OUTER JOIN ");
                                        }
                                        // 右外部結合（RIGHT OUTER JOIN）
                                        else if (queryCondition.JoinType == JoinType.RightOuterJoin)
                                        {
                                            from.Append(" RIGHT OUTER JOIN ");
                                        }
                                        from.Append(GenerateTable(queryTable));
                                        from.Append(" ON ");
                                        // firstOnTerm marks the first term after ON, so
                                        // GenerateCondition adds no leading AND/OR there.
                                        firstOnTerm = true;
                                        leftQueryTableKey = queryCondition.LeftQueryTableKey;
                                        rightQueryTableKey = queryCondition.RightQueryTableKey;
                                    }
                                }
                            }
                        }

                        // With firstOnTerm false, the condition is prefixed with AND or OR and
                        // joins the current ON clause. Non-join conditions that reach here, such
                        // as a fixed value on an outer join type, attach to the ON of the latest
                        // join.
                        from.Append(GenerateCondition(queryCondition, firstOnTerm));
                    }
                }
            }

            // FROM条件が生成されていない場合はNotUseJoinメソッドを使用
            if (from.Length == 0)
            {
                // No condition qualified for FROM, so the plain comma list is used instead.
                return GenerateFromNotUseJoin();
            }

            return from.ToString();
        }

        /// <summary>
        /// FROM句のフレーズを生成します
        /// </summary>
        /// <param name="queryTable">クエリテーブル</param>
        /// <returns>FROM句のフレーズ</returns>
        private String GenerateTable(CommonQuery.QueryTableRow queryTable)
        {
            StringBuilder from = new StringBuilder();
            // A table row with a SubQueryId becomes a parenthesized nested SELECT built by a fresh
            // generator; otherwise TableId is used as the table name. The alias follows either
            // form.
            if (!string.IsNullOrEmpty(queryTable.SubQueryId))
            {
                // 副問い合わせ
                from.Append("(" + GetSubQueryString(queryTable.SubQueryId) + " )");
            }
            else
            {
                from.Append(queryTable.TableId);
            }
            String alias = queryTable.TableAlias;
            if (!string.IsNullOrEmpty(alias))
            {
                from.Append(" ");
                from.Append(alias);
            }

            // Oracleの場合は関係ない
            if (database == Database.SqlServer && queryType == QueryType.Select)
            {
                // The !CountQuery ?? true test treats a null CountQuery as a normal query, as in
                // GenerateQuery, so SQL Server per-table lock text from GetLock is added only for
                // non-count selects.
                if (!queryInfo.CountQuery ?? true)
                {
                    from.Append(GetLock(queryTable));
                }
            }

            return from.ToString();
        }

        #endregion

        #region WHERE句
        /// <summary>
        /// WHERE句を生成します
        /// </summary>
        /// <returns>WHERE句文字列</returns>
        protected String GenerateWhere()
        {
            StringBuilder where = new StringBuilder();
            this.dependCondition = false;
            // The first condition actually emitted gets no AND/OR. A skipped condition returns an
            // empty string, so the next one still counts as first.
            foreach (CommonQuery.QueryConditionRow queryCondition in query.QueryCondition.OrderBy(r => r.ConditionNo))
            {
                // Without join phrases, every condition goes here. With them, only non-join WHERE
                // conditions and conditions referring to another query id remain; && binds tighter
                // than ||, so the two alternatives are tested separately.
                if (!useJoinPhrase || (queryCondition.CompareValueType != CompareValueType.JoinValue && queryCondition.JoinType == JoinType.Where
                    || queryCondition.QueryId != queryCondition.RightQueryId && !string.IsNullOrEmpty(queryCondition.RightQueryId)))
                {
                    where.Append(GenerateCondition(queryCondition, where.Length == 0));
                }
            }
            return where.ToString();
        }

        /// <summary>
        /// 検索条件式を生成して返します。
        /// </summary>
        /// <param name="queryCondition">クエリ条件</param>
        /// <param name="first">先頭の検索条件式の場合はtrue</param>
        /// <returns>検索条件式文字列</returns>
        private String GenerateCondition(CommonQuery.QueryConditionRow queryCondition, Boolean first)
        {
            // An optional parameter that has no values removes its condition, so the same
            // definition yields a shorter WHERE clause when inputs are left empty.
            StringBuilder condition = new StringBuilder();

            // 検索条件のパラメータが未指定ならスキップ
            if (queryCondition.CompareValueType == CompareValueType.ParameterValue && inputData.GetParameterSize(queryCondition.ParameterId) == 0)
            {
                // 検索条件の必須入力項目がフラグが立っている場合はエラー
                if (queryCondition.RequiredFlg)
                {
                    // A missing required parameter stops generation entirely, and no partial SQL
                    // is returned.
                    throw new ListSystemException("E92083", queryCondition.ParameterId);   // 必須エラー
                }
                // A skipped condition that closes an open group still closes its parenthesis.
                if (dependCondition && queryCondition.ConditionNo == queryCondition.DependConditionNo)
                {
                    dependCondition = false;
                    // Example: in a group closed by condition 3, if condition 3's parameter is
                    // empty, the group is still closed with " )" so the earlier terms stay
                    // balanced.
                    return " )";
                }
                return "";
            }

            // 先頭の検索条件でない場合は論理演算子を先頭に付ける
            if (!first)
            {
                // Any operator other than Or yields AND.
                condition.Append(queryCondition.ConditionOperator == ConditionOperator.Or ? " OR " : " AND ");
            }

            // 比較演算子インスタンス生成
            BaseOperator compareOperator = OperatorFactory.GetCompareOperator(database, queryCondition.CompareOperator);

            // 左辺
            String left = GenerateWhereLeft(queryCondition, compareOperator);

            // 右辺
            String right = GenerateWhereRight(queryCondition, compareOperator);

            if (!dependCondition)
            {
                if (queryCondition.ConditionNo != queryCondition.DependConditionNo)
                {
                    // A condition whose ConditionNo differs from its DependConditionNo opens a
                    // group that stays open until a condition whose two numbers are equal.
                    // Conditions 1, 2 and 3, all with DependConditionNo 3, give (c1 AND c2 AND c3
                    // ), while a lone condition with equal numbers gets no parentheses.
                    condition.Append("(");
                    dependCondition = true;
                }
            }

            condition.Append(left.ToString());
            condition.Append(" ");
            condition.Append(compareOperator.ToString());
            // The right side already starts with a space when it is non-empty, so the text reads
            // left, operator, right.
            condition.Append(right.ToString());

            if (dependCondition)
            {
                if (queryCondition.ConditionNo == queryCondition.DependConditionNo)
                {
                    condition.Append(" )");
                    dependCondition = false;
                }
            }

            return condition.ToString();
        }

        /// <summary>
        /// WHERE句の左辺を生成します
        /// </summary>
        /// <param name="queryCondition">クエリ条件情報</param>
        /// <param name="compareOperator">比較演算子</param>
        /// <returns>WHERE句の左辺の文字列</returns>
        protected String GenerateWhereLeft(CommonQuery.QueryConditionRow queryCondition, BaseOperator compareOperator)
        {
            // 外部結合用の記号（(+)）付与（SQLServerでは使用しないのでOracleのみ）
            String outerJoinString = "";
            // The Oracle (+) marker is used only without join phrases. For a right outer join it
            // goes on the left column, and GenerateWhereRight puts it on the right side for a left
            // outer join.
            if (database == Database.Oracle && compareOperator.OuterJoin && queryCondition.JoinType == JoinType.RightOuterJoin && !useJoinPhrase)
            {
                outerJoinString = " (+)";
            }

            // 書式指定の情報を使って値の配置を決定する
            return GetFormatString(queryCondition.LeftFormatString, GetColumn(queryCondition.LeftTableAlias, queryCondition.LeftTableId, queryCondition.LeftColumnId) + outerJoinString, "");
        }

        /// <summary>
        /// WHERE句の右辺を生成します
        /// </summary>
        /// <param name="queryCondition">クエリ条件情報</param>
        /// <param name="compareOperator">比較演算子</param>
        /// <returns>WHERE句の右辺の文字列</returns>
        protected String GenerateWhereRight(CommonQuery.QueryConditionRow queryCondition, BaseOperator compareOperator)
        {
            StringBuilder right = new StringBuilder();
            if (queryCondition.CompareValueType == CompareValueType.ParameterValue)
            {
                // 演算子にパラメータ指定を行う
                compareOperator.CreatePhraseByParameter(right, queryCondition.ParameterId, inputData.GetParameterList(queryCondition.ParameterId));
                // WHERE句に含まれるパラメータ演算子のリストに追加
                ParameterOperatorList.Add(new ParameterOperator(queryCondition.ParameterId, compareOperator));
            }
            else if (queryCondition.CompareValueType == CompareValueType.FixedValue)
            {
                // 演算子に固定値指定を行う
                compareOperator.CreatePhraseByFixedValue(right, queryCondition.FixedValue);
            }
            else if (queryCondition.CompareValueType == CompareValueType.JoinValue)
            {
                // 演算子に結合値指定を行う
                String alias = queryCondition.RightTableAlias;
                if (string.IsNullOrEmpty(alias))
                {
                    // Without an alias, the right column is qualified by the table id, as in
                    // GetColumn.
                    alias = queryCondition.RightTableId;
                }
                compareOperator.CreatePhraseByJoinValue(right, alias, queryCondition.RightColumnId);
            }
            else if (queryCondition.CompareValueType == CompareValueType.SubQuery)
            {
                // 副問い合わせを演算子に指定する
                right.Append("(" + GetSubQueryString(queryCondition.SubQueryId) + " )");
            }

            // 外部結合用の記号（(+)）付与（SQLServerでは使用しないのでOracleのみ）
            String outerJoinString = "";
            // This mirrors the left-side rule: the marker follows the right value for a left outer
            // join.
            if (database == Database.Oracle && compareOperator.OuterJoin && queryCondition.JoinType == JoinType.LeftOuterJoin && !useJoinPhrase)
            {
                outerJoinString = " (+)";
            }

            // The right format works like the left one; for example, format UPPER({@1}) wraps the
            // rendered value.
            String rightString = GetFormatString(queryCondition.RightFormatString, right.ToString() + outerJoinString, "");

            if (!string.IsNullOrEmpty(rightString))
            {
                // When nothing was rendered, no space is added either.
                return " " + rightString;
            }
            else
            {
                return "";
            }
        }

        #endregion

        #region GROUP BY句

        /// <summary>
        /// GROUP BY句を生成します
        /// </summary>
        /// <returns>GroupBy句文字列</returns>
        protected String GenerateGroupBy()
        {
            StringBuilder groupBy = new StringBuilder();
            // SortedList enumerates in ascending GroupKey order, so items with GroupKey 2 and 1
            // put the key-1 column first, regardless of the select order.
            foreach (CommonQuery.QueryItemRow queryItem in groupByList.Values)
            {
                if (groupBy.Length != 0)
                {
                    groupBy.Append(", ");
                }
                groupBy.Append(GetFormatString(queryItem.FormatString, GetColumn(queryItem.TableAlias, queryItem.TableId, queryItem.ColumnId), ""));
            }
            return groupBy.ToString();
        }

        #endregion

        #region ORDER BY句

        /// <summary>
        /// ORDER BY句を生成します
        /// </summary>
        /// <returns>ORDER BY句文字列</returns>
        protected String GenerateOrderBy()
        {
            StringBuilder orderBy = new StringBuilder();
            foreach (CommonQuery.QueryItemRow queryItem in orderByList.Values)
            {
                if (orderBy.Length != 0)
                {
                    orderBy.Append(", ");
                }
                // The column alias is preferred so the ORDER BY names the selected expression.
                // Without an alias, the column is rendered with its format and, when unions exist,
                // without a table prefix.
                String orderColumn = queryItem.ColumnAlias;
                if (string.IsNullOrEmpty(orderColumn))
                {
                    orderColumn = GetFormatString(queryItem.FormatString, GetColumn(queryItem.TableAlias, queryItem.TableId, queryItem.ColumnId, true), "");
                }
                orderBy.Append(orderColumn);

                // The sign of the original sort key, made positive in GenerateSelect, decides DESC
                // here; for example, SortKey -1 sorts first and descending.
                if (GetSortKey(queryItem, queryInfo.SortPattern) < 0)
                {
                    orderBy.Append(" DESC ");
                }
            }
            return orderBy.ToString();
        }

        #endregion

        #region UNIONフレーズ

        /// <summary>
        /// UNION句を生成します。
        /// </summary>
        /// <returns>クエリー文字列</returns>
        protected String GenerateUnionQuery()
        {
            StringBuilder union = new StringBuilder();

            // UNION句を生成
            foreach (CommonQuery.QueryUnionRow queryUnion in query.QueryUnion)
            {
                // UnionKind.Union gives UNION, and every other kind gives UNION ALL. Each member
                // is a full nested select appended after GROUP BY and before ORDER BY, so the
                // ORDER BY applies to the combined result.
                union.Append(queryUnion.UnionKind == UnionKind.Union ? " UNION " : " UNION ALL ");
                union.Append(GetSubQueryString(queryUnion.UnionQueryId));
            }
            return union.ToString();
        }

        #endregion

        /// <summary>
        /// クエリIDを指定し、副問い合わせに指定するクエリ情報をビルドしてクエリー文字列を返します。
        /// </summary>
        /// <param name="queryId">問い合わせID</param>
        /// <returns>クエリー文字列</returns>
        private String GetSubQueryString(String queryId)
        {
            logger.Info(MessageManager.GetMessage("I00202", 
                Word.SubQuery + "/Union", 
                queryId));

            // The nested generator comes from the subclass. subQueryFlg makes it return real
            // columns even when its query info marks a count query.
            BaseQueryGenerator qb = this.GetNewInstance(queryId);
            qb.subQueryFlg = true;
            String sql = qb.GenerateQuery(QueryType.Select);
            logger.Sql(string.Format("{0}/Union:{1}:{2}", Word.SubQuery, queryId, sql));
            // Nested parameter operators are appended after the outer ones collected so far, which
            // keeps the list in the order generation reaches them.
            ParameterOperatorList.AddRange(qb.ParameterOperatorList);   // 副問い合わせで生成したパラメータ演算子情報をセット
            return sql;
        }

        /// <summary>
        /// UPDATE用のクエリ文字列を生成します。
        /// </summary>
        /// <returns>クエリー文字列</returns>
        public String GenerateUpdate()
        {
            // 更新条件のクエリ情報
            CommonQuery updateQuery = queryDic[query.QueryUpdateConditionItem[0].UpdateConditionQueryId]; // 1件しか来ないので固定

            // 検索結果取得カラムの中から更新対象となるカラムを設定する
            BaseQueryGenerator updateConditionQueryGenerator = this.GetNewInstance(query.QueryUpdateConditionItem[0].UpdateConditionQueryId);
            // The three lists stay index-aligned: entry i of each describes the same
            // update-condition item. Only QueryUpdateConditionItem index 0 supplies the query id,
            // so at least one row is required.
            List<String> columnList = new List<String>();
            List<String> aliasList = new List<String>();
            List<String> columnKeyList = new List<String>();
            foreach (CommonQuery.QueryItemRow queryItem in updateQuery.QueryItem)
            {
                //  取得項目の中から更新対象を選ぶ
                if (query.QueryUpdateConditionItem.FirstOrDefault(r => r.QueryColumnKey == queryItem.QueryColumnKey) != null)
                {
                    columnList.Add(queryItem.ColumnId);
                    aliasList.Add(queryItem.ColumnAlias);
                    columnKeyList.Add(queryItem.QueryColumnKey);
                }
            }
            // This restricts the other generator's GenerateSelectUpdate to the chosen columns
            // before the subclass builds the UPDATE.
            updateConditionQueryGenerator.ColumnKeyList = columnKeyList;
            // クラスメンバにセットされているクエリィ情報を使って文字列を生成する
            return GenerateUpdateSql(updateConditionQueryGenerator, columnList, aliasList);
        }

        /// <summary>
        /// UPDATEクエリを生成します
        /// </summary>
        /// <param name="updateConditionQueryGenerator">更新条件のクエリジェネレータ</param>
        /// <param name="columnList">更新対象のカラムのリスト</param>
        /// <param name="aliasList">更新対象のカラムエイリアスのリスト</param>
        /// <returns>UPDATEクエリ文字列</returns>
        public abstract String GenerateUpdateSql(BaseQueryGenerator updateConditionQueryGenerator, List<String> columnList, List<String> aliasList);

        /// <summary>
        /// ロック文字列を生成して返します。
        /// </summary>
        /// <param name="queryTable">クエリテーブル</param>
        /// <returns>ロック文字列</returns>
        protected abstract String GetLock(CommonQuery.QueryTableRow queryTable);

        /// <summary>
        /// サブクエリで使用するクエリジェネレータのインスタンスを生成して返します。
        /// </summary>
        /// <param name="queryId">クエリID</param>
        /// <returns>クエリジェネレータのインスタンス</returns>
        protected abstract BaseQueryGenerator GetNewInstance(String queryId);

        /// <summary>
        /// クエリにロックフレーズを生成します
        /// </summary>
        /// <param name="query">クエリ文字列</param>
        protected abstract void GenerateLock(StringBuilder query);

        /// <summary>
        /// カラム情報を指定して入力ダイアログに指定したカラム表示用の文字列を生成して返します。
        /// </summary>
        /// <param name="tableAlias">テーブルエイリアス</param>
        /// <param name="tableId">テーブルID</param>
        /// <param name="columnId">カラムID</param>
        /// <returns>生成した文字列</returns>
        private String GetColumn(String tableAlias, String tableId, String columnId)
        {
            // Callers outside ORDER BY always keep the table prefix.
            return GetColumn(tableAlias, tableId, columnId, false);
        }

        /// <summary>
        /// カラム情報を指定して入力ダイアログに指定したカラム表示用の文字列を生成して返します。
        /// </summary>
        /// <param name="tableAlias">テーブルエイリアス</param>
        /// <param name="tableId">テーブルID</param>
        /// <param name="columnId">カラムID</param>
        /// <param name="orderBy">ORDER BY用の場合はtrue</param>
        /// <returns>生成した文字列</returns>
        private String GetColumn(String tableAlias, String tableId, String columnId, Boolean orderBy)
        {
            StringBuilder result = new StringBuilder();
            String tableName = tableAlias;
            // The alias takes precedence over the table id: alias A, table T_X and column CD give
            // A.CD, and with neither, the result is only CD.
            if (string.IsNullOrEmpty(tableName))
            {
                tableName = tableId;
            }
            if (!string.IsNullOrEmpty(tableName))
            {
                // ORDER BYの場合はUNIONを使用している場合は指定できないので除外
                if (!orderBy || query.QueryUnion.Count <= 0)
                {
                    result.Append(tableName);
                    result.Append(".");
                }
            }
            result.Append(columnId);

            return result.ToString();
        }

        /// <summary>
        /// 入力カラム編集文字列を指定してカラム文字列を整形して返します。
        /// </summary>
        /// <param name="format">入力カラム編集文字列</param>
        /// <param name="column">カラム文字列</param>
        /// <returns>整形後のカラム文字列</returns>
        private String GetFormatString(String format, params String[] column)
        {
            if (string.IsNullOrEmpty(format))
            {
                // An empty format returns the first argument unchanged, and any later arguments
                // are ignored.
                return column[0];
            }
            for (int i = 0; i < column.Length; i++)
            {
                // Each {@n} is replaced by argument n, counting from 1, and every occurrence is
                // replaced. Callers pass an empty second argument, so {@2} disappears.
                format = format.Replace("{@" + (i + 1) + "}", column[i]);
            }
            return format;
        }

        /// <summary>
        /// ソートキーを取得します。
        /// </summary>
        /// <param name="item">クエリアイテム</param>
        /// <param name="sortPattern">ソートパターン</param>
        private int GetSortKey(CommonQuery.QueryItemRow item, String sortPattern)
        {
            int sortKey = 0;
            if (!string.IsNullOrEmpty(sortPattern))
            {
                // Patterns "1" to "5" pick SortKey to SortKey5. A null, empty or any other pattern
                // gives 0, which means the item is not sorted.
                switch (sortPattern)
                {
                    case "1":
                        sortKey = item.SortKey;
                        break;
                    case "2":
                        sortKey = item.SortKey2;
                        break;
                    case "3":
                        sortKey = item.SortKey3;
                        break;
                    case "4":
                        sortKey = item.SortKey4;
                        break;
                    case "5":
                        sortKey = item.SortKey5;
                        break;
                    default:
                        break;
                }
            }
            return sortKey;
        }
    }
}
