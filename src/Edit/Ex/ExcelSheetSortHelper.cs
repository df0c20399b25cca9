using System.Collections.Generic;
using System.Linq;
using DradeLin.Common.Configuration;
using DradeLin.Common.Log;
using DradeLin.Runtime.Cybelor.Model;
using DradeLin.Runtime.Cybelor.Util;

namespace DradeLin.Runtime.Cybelor.Edit.Ex
{
    /// <summary>
    /// 表モード帳票処理プラグインユーティリティクラス
    /// </summary>
    public class ExcelSheetSortHelper
    {
        protected ILogger logger = LoggerFactory.GetLogger(typeof(ExcelSheetSortHelper).FullName, false);
        
        /// <summary>
        /// Returns the same list instance untouched when there are no break keys, so callers may
        /// get back their own list rather than a copy.
        /// </summary>
        public List<PageInfo> SortPages(List<PageInfo> allPageInfo, List<string> breakItemIdList)
        {
            if (breakItemIdList == null || breakItemIdList.Count == 0)
            {
                return allPageInfo;
            }

            // ログ出力
            if (SystemConfig.LogConfig.DefaultLoggerDebugTrace) 
            {
                foreach(PageInfo pageInfo in allPageInfo)
                {
                    logger.DebugFormat("PageInfo【ソート前】: {0}", pageInfo.ToString());
                }
            }

            // Stays null until the first break key sets it; the loop runs at least once because an
            // empty key list has already returned.
            IOrderedEnumerable<PageInfo> sortedPages = null;
            bool isFirst = true;

            // 最小ReportIndexを取得
            var minReportIndex = allPageInfo.Min(p => p.ReportIndex);

            // 概要部のページ情報のみ取得
            var overviewPages = allPageInfo.Where(p => p.ReportIndex == minReportIndex).ToList();

            foreach (string breakId in breakItemIdList)
            {
                if (isFirst)
                {
                    if (IsBreakItemAscending(overviewPages, breakId))
                    {
                        // A page without the key sorts as null, and NullValueLastComparer places
                        // nulls after every value.
                        sortedPages = allPageInfo.OrderBy(pi => pi.BreakInfo.ContainsKey(breakId) ? pi.BreakInfo[breakId] : null, new NullValueLastComparer());
                    }
                    else
                    {
                        // OrderByDescending inverts the comparer, so in descending order null
                        // pages come first.
                        sortedPages = allPageInfo.OrderByDescending(pi => pi.BreakInfo.ContainsKey(breakId) ? pi.BreakInfo[breakId] : null, new NullValueLastComparer());
                    }
                    isFirst = false;
                }
                else
                {
                    if (IsBreakItemAscending(overviewPages, breakId))
                    {
                        sortedPages = sortedPages.ThenBy(pi => pi.BreakInfo.ContainsKey(breakId) ? pi.BreakInfo[breakId] : null, new NullValueLastComparer());
                    }
                    else
                    {
                        sortedPages = sortedPages.ThenByDescending(pi => pi.BreakInfo.ContainsKey(breakId) ? pi.BreakInfo[breakId] : null, new NullValueLastComparer());
                    }
                }
            }
            // ReportIndex is the final tie-breaker, so pages with equal break values keep their
            // report order.
            sortedPages = sortedPages.ThenBy(pi => pi.ReportIndex);

            var sortedList = sortedPages.ToList();

            // ログ出力
            if (SystemConfig.LogConfig.DefaultLoggerDebugTrace)
            {
                foreach (PageInfo pageInfo in sortedList)
                {
                    logger.DebugFormat("PageInfo【ソート後】: {0}", pageInfo.ToString());
                }
            }

            return sortedList;
        }

        /// <summary>
        /// 昇順にソートされている場合はTrue、降順にソートされている場合はFalseを返します。
        /// </summary>
        /// <param name="pageInfoList"></param>
        /// <param name="breakItemId"></param>
        /// <returns></returns>
        private bool IsBreakItemAscending(List<PageInfo> pageInfoList, string breakItemId)
        {
            for (int i = 0; i < pageInfoList.Count - 1; i++)
            {
                var breakInfo = pageInfoList[i].BreakInfo.ContainsKey(breakItemId) ? pageInfoList[i].BreakInfo[breakItemId] : null;
                var breakInfoNext = pageInfoList[i + 1].BreakInfo.ContainsKey(breakItemId) ? pageInfoList[i + 1].BreakInfo[breakItemId] : null;
                if (breakInfo == null && breakInfoNext != null)
                {
                    // NULLが先頭にある場合は降順。
                    return false;
                }
                if (breakInfo != null && breakInfoNext == null)
                {
                    // NULLが末尾にある場合は昇順。
                    return true;
                }
                if (breakInfo == null && breakInfoNext == null)
                {
                    continue;
                }

                // どちらもNULL値ではない場合
                var comparable = breakInfo as System.IComparable;
                var comparableNext = breakInfoNext as System.IComparable;

                // Both values must implement IComparable with compatible types; otherwise this
                // throws.
                int result = comparable.CompareTo(comparableNext);
                if (result < 0)
                {
                    return true;
                }

                if (result > 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// null値を常に末尾にソートするためのコンパレータです。
        /// </summary>
        private class NullValueLastComparer : IComparer<object>
        {
            /// <summary>
            /// Null counts as greater than any value, so an ascending sort puts nulls last. Two
            /// nulls are equal.
            /// </summary>
            public int Compare(object obj1, object obj2)
            {
                if (obj1 == null && obj2 == null)
                {
                    return 0;
                }
                if (obj1 == null && obj2 != null)
                {
                    return 1;
                }
                if (obj1 != null && obj2 == null)
                {
                    return -1;
                }

                // どちらもNULLではない場合
                var comparable = obj1 as System.IComparable;
                var comparableNext = obj2 as System.IComparable;

                // Non-null values must implement IComparable with compatible types, or this
                // throws.
                return comparable.CompareTo(comparableNext);
            }
        }

    }
}
