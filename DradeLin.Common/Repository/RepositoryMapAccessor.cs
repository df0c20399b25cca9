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
using DradeLin.Common.Resources;
using DradeLin.Common.Util;

namespace DradeLin.Common.Repository
{
    /// <summary>
    /// The repository map: in files, the XML of a RepositoryMap DataSet at
    /// {ProjectPath}/{RUNTIME_RIPOSITORY_MAP_FILE}; in the database, the table LB_REPOSITORY_MAP
    /// (PROJECT_ID, REPO_ID, EXECUTE_TYPE, SUB_NO, SUB_ID, SUB_KIND).
    /// </summary>
    public class RepositoryMapAccessor : IRepositoryMapAccessor
    {
        #region File
        public List<RepositoryMapItem> Read()
        {
            string path = MapFilePath;
            RepositoryMap map = new RepositoryMap();
            if (File.Exists(path))
            {
                map.ReadXml(path, XmlReadMode.IgnoreSchema);
            }
            return ToItems(map.MapItem.Select(r => Tuple.Create(r.RepositoryId, r.ExecuteType, r.SubId, r.SubKind)));
        }

        public List<RepositoryMapItem> Read(List<string> reportIds, List<string> queryIds, List<string> csvKeys, List<string> objectIds, List<string> parameterKeys)
        {
            return Filter(Read(), reportIds, queryIds, csvKeys, objectIds, parameterKeys);
        }

        public void Write(List<RepositoryMapItem> items)
        {
            WriteFile(Read().Where(old => !items.Any(i => i.Id == old.Id)).Concat(items));
        }

        /// <summary>Removes an entry from the map file.</summary>
        internal void Delete(string id)
        {
            WriteFile(Read().Where(old => old.Id != id));
        }

        private static string MapFilePath
        {
            get { return Path.Combine(ProjectConfigManager.ProjectPath, PJPath.RUNTIME_RIPOSITORY_MAP_FILE); }
        }

        private static void WriteFile(IEnumerable<RepositoryMapItem> items)
        {
            RepositoryMap map = new RepositoryMap();
            foreach (RepositoryMapItem item in items)
            {
                foreach (KeyValuePair<string, RepoKind> sub in item.SubItems)
                {
                    RepositoryMap.MapItemRow row = (RepositoryMap.MapItemRow)map.MapItem.NewRow();
                    row.RepositoryId = item.Id;
                    row.ExecuteType = item.ExecuteType;
                    row.SubId = sub.Key;
                    row.SubKind = sub.Value;
                    map.MapItem.Rows.Add(row);
                }
            }
            FileUtil.WriteXml(MapFilePath, string.Empty, map, Word.Repository);
        }
        #endregion

        #region Database
        public List<RepositoryMapItem> Read(List<string> reportIds, List<string> queryIds, List<string> csvKeys, List<string> objectIds, List<string> parameterKeys, DbConnect dbConnect)
        {
            return Filter(Read(dbConnect), reportIds, queryIds, csvKeys, objectIds, parameterKeys);
        }

        public void Write(List<RepositoryMapItem> items, DbConnect dbConnect)
        {
            using (TransactionManager manager = new TransactionManager(dbConnect))
            {
                manager.Begin();
                RepositoryTable table = new RepositoryTable(manager.DbConnect);
                foreach (RepositoryMapItem item in items)
                {
                    Delete(item.Id, manager.DbConnect);
                    for (int i = 0; i < item.SubItems.Count; i++)
                    {
                        using (IDbCommand cmd = table.CreateCommand(
                            "INSERT INTO LB_REPOSITORY_MAP (PROJECT_ID, REPO_ID, EXECUTE_TYPE, SUB_NO, SUB_ID, SUB_KIND) VALUES ({0}PROJECT_ID, {0}REPO_ID, {0}EXECUTE_TYPE, {0}SUB_NO, {0}SUB_ID, {0}SUB_KIND)", null, null))
                        {
                            table.BindParameter(cmd, "REPO_ID", item.Id);
                            table.BindParameter(cmd, "EXECUTE_TYPE", (int)item.ExecuteType);
                            table.BindParameter(cmd, "SUB_NO", i);
                            table.BindParameter(cmd, "SUB_ID", item.SubItems[i].Key);
                            table.BindParameter(cmd, "SUB_KIND", (int)item.SubItems[i].Value);
                            cmd.ExecuteNonQuery();
                        }
                    }
                }
                manager.Commit();
            }
        }

        /// <summary>All entries of the database's map.</summary>
        internal List<RepositoryMapItem> Read(DbConnect dbConnect)
        {
            var rows = new List<Tuple<string, RuntimeExecuteType, string, RepoKind>>();
            using (ConnectionManager manager = new ConnectionManager(dbConnect))
            {
                manager.Begin();
                using (IDbCommand cmd = new RepositoryTable(manager.DbConnect).CreateCommand(
                    "SELECT REPO_ID, EXECUTE_TYPE, SUB_ID, SUB_KIND FROM LB_REPOSITORY_MAP WHERE PROJECT_ID = {0}PROJECT_ID ORDER BY REPO_ID, SUB_NO", null, null))
                using (IDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        rows.Add(Tuple.Create(reader.GetString(0), (RuntimeExecuteType)Convert.ToInt32(reader.GetValue(1)),
                            reader.GetString(2), (RepoKind)Convert.ToInt32(reader.GetValue(3))));
                    }
                }
            }
            return ToItems(rows);
        }

        /// <summary>Removes an entry from the database's map (on an open connection).</summary>
        internal void Delete(string id, DbConnect dbConnect)
        {
            RepositoryTable table = new RepositoryTable(dbConnect);
            using (IDbCommand cmd = table.CreateCommand(
                "DELETE FROM LB_REPOSITORY_MAP WHERE PROJECT_ID = {0}PROJECT_ID AND REPO_ID = {0}REPO_ID", null, null))
            {
                table.BindParameter(cmd, "REPO_ID", id);
                cmd.ExecuteNonQuery();
            }
        }
        #endregion

        /// <summary>Groups (ID, execute type, sub ID, sub kind) rows into entries, in order.</summary>
        private static List<RepositoryMapItem> ToItems(IEnumerable<Tuple<string, RuntimeExecuteType, string, RepoKind>> rows)
        {
            var items = new List<RepositoryMapItem>();
            foreach (var row in rows)
            {
                RepositoryMapItem item = items.FirstOrDefault(i => i.Id == row.Item1);
                if (item == null)
                {
                    item = new RepositoryMapItem(row.Item1, row.Item2);
                    items.Add(item);
                }
                item.AddSubItem(row.Item3, row.Item4);
            }
            return items;
        }

        /// <summary>The entries holding a definition of a kind whose key is in that kind's list.</summary>
        private static List<RepositoryMapItem> Filter(List<RepositoryMapItem> items, params List<string>[] keysByKind)
        {
            return items.Where(i => i.SubItems.Any(s => keysByKind[(int)s.Value].Contains(s.Key))).ToList();
        }
    }
}
