/*
 * Holds the position and page-break state of one report page: the report and page indexes, the
 * page name, whether the page-end event runs, and a dictionary of break-condition values. ToString
 * writes every field, for logging.
 */
using System;
using System.Collections.Generic;
using System.Text;
using DradeLin.Common.Util;


namespace DradeLin.Runtime.Cybelor.Edit.Ex
{
    public class PageInfo
    {
        /// <summary>
        /// The constructor creates this map empty, so it starts non-null, but the BreakInfo setter
        /// can replace it with any reference.
        /// </summary>
        private Dictionary<string, Object> breakInfo;

        public PageInfo()
        {
            breakInfo = new Dictionary<string, Object>();
        }

        /// <summary>
        /// レポートインデックス
        /// </summary>
        public int ReportIndex { get; set; }

        /// <summary>
        /// ページ名
        /// </summary>
        public string PageName { get; set; }

        /// <summary>
        /// ページインデックス
        /// </summary>
        public int PageIndex { get; set; }

        /// <summary>
        /// ページ終了判定
        /// </summary>
        public bool DoPageEndEvent { get; set; }

        /// <summary>
        /// ブレーク条件情報
        /// </summary>
        public Dictionary<string, Object> BreakInfo
        {
            get { return breakInfo; }
            // Replaces the stored dictionary itself instead of copying entries, so the caller's
            // dictionary and this page share one map.
            set { breakInfo = value; }
        }

        /// <summary>
        /// ブレーク条件情報設定要否
        /// </summary>
        public bool IsBreakInfoSet { get; set; }

        /// <summary>
        /// Appends each property in declaration order through ToStrUtil, with the break dictionary
        /// written last.
        /// </summary>
        public override string ToString()
        {
            StringBuilder buff = new StringBuilder();
            ToStrUtil.ForObject(buff, ReportIndex, "ReportIndex", false);
            ToStrUtil.ForStr(buff, PageName, "PageName", false);
            ToStrUtil.ForObject(buff, PageIndex, "PageIndex", false);
            ToStrUtil.ForBool(buff, DoPageEndEvent, "DoPageEndEvent", false);
            ToStrUtil.ForBool(buff, IsBreakInfoSet, "IsBreakInfoSet", false);
            ToStrUtil.ForDic<string, object>(buff, BreakInfo, "BreakInfo");
            return buff.ToString();
        }
    }
}
