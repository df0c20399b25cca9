using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using DradeLin.Common.Configuration;
using DradeLin.Common.Consts;
using DradeLin.Common.Consts.Enums;
using DradeLin.Common.DataModel;
using DradeLin.Common.Db;
using DradeLin.Common.Report.Def;
using DradeLin.Common.Repository;

namespace DradeLin.Common.Util.Repository
{
    /// <summary>
    /// The user reports of the current project: the reports registered in its repository map.
    /// </summary>
    public static class UserReportRepositoryUtil
    {
        /// <summary>
        /// The reports registered under a map entry (the user report and those output with it).
        /// </summary>
        /// <param name="userReportKey">ID of the map entry (the user report's ID)</param>
        public static List<ReportInfo> GetUserReportInfo(string userReportKey)
        {
            return ReadMap().Where(i => i.Id == userReportKey)
                .SelectMany(i => i.SubItems).Where(s => s.Value == RepoKind.Excel)
                .Select(s => NewInfo(s.Key, true)).ToList();
        }

        /// <summary>
        /// Every report of the project, in ID order; UserReportFlg tells the registered ones.
        /// </summary>
        public static List<ReportInfo> GetAllReportInfo()
        {
            var ids = new List<string>();
            if (IsDb)
            {
                using (ConnectionManager manager = new ConnectionManager(null))
                {
                    manager.Begin();
                    string sql = "SELECT DISTINCT REPO_ID FROM LB_REPOSITORY_DATA WHERE PROJECT_ID = {0}PROJECT_ID AND REPO_KIND = {0}REPO_KIND";
                    RepositoryTable table = new RepositoryTable(manager.DbConnect);
                    using (IDbCommand cmd = table.CreateCommand(sql, null, null))
                    {
                        table.BindParameter(cmd, "REPO_KIND", ((int)RepoKind.Excel).ToString());
                        using (IDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                ids.Add(reader.GetString(0));
                            }
                        }
                    }
                }
            }
            else
            {
                string dir = Path.GetDirectoryName(FileRepositoryLoader.GetPath(RepoKind.Excel, ""));
                if (Directory.Exists(dir))
                {
                    ids.AddRange(Directory.GetFiles(dir, "*" + PJPath.REPOSITORY_EXTENDSION).Select(Path.GetFileNameWithoutExtension));
                }
            }
            var userIds = new HashSet<string>(ReadMap().SelectMany(i => i.SubItems).Where(s => s.Value == RepoKind.Excel).Select(s => s.Key));
            return ids.OrderBy(id => id, StringComparer.Ordinal).Select(id => NewInfo(id, userIds.Contains(id))).ToList();
        }

        /// <summary>
        /// Deletes a user report: the report and CSV definitions registered with it, its map
        /// entry and the templates of its reports in the layout folder. Parameters stay, since
        /// other reports may share them.
        /// </summary>
        public static void DeleteUserReport(string reportId)
        {
            RepositoryMapAccessor accessor = new RepositoryMapAccessor();
            BaseRepositoryLoader loader = RepositoryLoaderFactory.GetLoader(true);
            var templates = new List<string>();
            if (IsDb)
            {
                using (TransactionManager manager = new TransactionManager(null))
                {
                    manager.Begin();
                    RepositoryTable table = new RepositoryTable(manager.DbConnect);
                    foreach (KeyValuePair<string, RepoKind> sub in Registered(accessor.Read(manager.DbConnect), reportId))
                    {
                        AddTemplate(templates, loader, sub, manager.DbConnect);
                        table.Delete(sub.Value, sub.Key);
                    }
                    accessor.Delete(reportId, manager.DbConnect);
                    manager.Commit();
                }
            }
            else
            {
                List<KeyValuePair<string, RepoKind>> subs = Registered(accessor.Read(), reportId);
                foreach (KeyValuePair<string, RepoKind> sub in subs)
                {
                    AddTemplate(templates, loader, sub, null);
                    File.Delete(FileRepositoryLoader.GetPath(sub.Value, sub.Key));
                }
                if (subs.Count > 0)
                {
                    accessor.Delete(reportId);
                }
            }
            templates.ForEach(File.Delete);
        }

        /// <summary>
        /// Adds the path of the template in the layout folder that a registered report names, if
        /// it is a report that names one, and of its culture variants there (&lt;base&gt;_&lt;culture&gt;&lt;ext&gt;;
        /// a _Config workbook is none).
        /// </summary>
        private static void AddTemplate(List<string> templates, BaseRepositoryLoader loader, KeyValuePair<string, RepoKind> sub, DbConnect db)
        {
            ReportRepository report = new ReportRepository();
            if (sub.Value == RepoKind.Excel && loader.Read(sub.Value, sub.Key, report, db)
                && report.ExcelBasical.Count > 0 && !string.IsNullOrEmpty(report.ExcelBasical[0].TemplateFileName))
            {
                string layout = Path.Combine(ProjectConfigManager.ProjectPath, PJPath.PROJECT_SERVER_LAYOUT);
                string name = report.ExcelBasical[0].TemplateFileName;
                templates.Add(Path.Combine(layout, name));
                templates.AddRange(Directory.GetFiles(layout, Path.GetFileNameWithoutExtension(name) + "_*" + Path.GetExtension(name))
                    .Where(f => !Path.GetFileName(f).Contains("_Config.")));
            }
        }

        private static bool IsDb
        {
            get { return ProjectConfigManager.GetProjectInfo().RepositoryManageType == RepositoryManageType.Db; }
        }

        private static List<RepositoryMapItem> ReadMap()
        {
            RepositoryMapAccessor accessor = new RepositoryMapAccessor();
            return IsDb ? accessor.Read((DbConnect)null) : accessor.Read();
        }

        /// <summary>The report and CSV definitions registered with a map entry.</summary>
        private static List<KeyValuePair<string, RepoKind>> Registered(List<RepositoryMapItem> map, string reportId)
        {
            return map.Where(i => i.Id == reportId).SelectMany(i => i.SubItems).Where(s => s.Value != RepoKind.Parameter).ToList();
        }

        private static ReportInfo NewInfo(string reportId, bool userReport)
        {
            return new ReportInfo { ProjectId = ProjectConfigManager.ProjectId, ReportId = reportId, UserReportFlg = userReport };
        }
    }
}
