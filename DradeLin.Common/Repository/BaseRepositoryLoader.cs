using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DradeLin.Common.Consts.Enums;
using DradeLin.Common.Data;
using DradeLin.Common.DataModel;
using DradeLin.Common.Db;
using DradeLin.Common.Exceptions;
using DradeLin.Common.Resources;

namespace DradeLin.Common.Repository
{
    /// <summary>
    /// Loads the definitions a run needs from where the project keeps its repository.
    /// </summary>
    public abstract class BaseRepositoryLoader
    {
        /// <summary>
        /// Loads a report, the reports it is output with (MultiForm, in order, after it) and the
        /// query, CSV and object definitions their data sources name (keyed by data source ID),
        /// with the queries those queries name and the flag-update queries.
        /// </summary>
        /// <param name="reportId">report ID</param>
        /// <param name="executeType">what the run executes (the definitions loaded are the same)</param>
        /// <param name="dbConnect">repository connection; null for the project's default</param>
        /// <exception cref="ListSystemException">E90071 when a definition does not exist</exception>
        public RepositoryData Load(string reportId, RuntimeExecuteType executeType, DbConnect dbConnect)
        {
            return Run(dbConnect, db =>
            {
                RepositoryData data = new RepositoryData();
                ReportRepository main = Get<ReportRepository>(RepoKind.Excel, reportId, db);
                data.ReportRepositoryList.Add(main);
                foreach (ReportRepository.MultiFormRow form in main.MultiForm)
                {
                    data.ReportRepositoryList.Add(Get<ReportRepository>(RepoKind.Excel, form.MultiFormReportId, db));
                }
                foreach (ReportRepository report in data.ReportRepositoryList)
                {
                    foreach (ReportRepository.DataSourceRow source in report.DataSource)
                    {
                        string id = source.DataSourceId;
                        if (source.DataSourceType == DataSourceType.Database)
                        {
                            AddQuery(data, id, db);
                        }
                        else if (source.DataSourceType == DataSourceType.Csv)
                        {
                            if (!data.CsvDic.ContainsKey(id))
                            {
                                data.CsvDic.Add(id, Get<CommonCsv>(RepoKind.Csv, id, db));
                            }
                        }
                        else if (!data.ObjectDic.ContainsKey(id))
                        {
                            data.ObjectDic.Add(id, Get<CommonObject>(RepoKind.Object, id, db));
                        }
                    }
                    if (report.Basical[0].FlgUpdateFlg)
                    {
                        AddQuery(data, report.Basical[0].FlgUpdateQueryId, db);
                    }
                }
                return data;
            });
        }

        /// <summary>
        /// Loads queries, with the queries they name.
        /// </summary>
        /// <param name="queryIds">query IDs</param>
        /// <param name="executeType">what the run executes (the definitions loaded are the same)</param>
        /// <param name="dbConnect">repository connection; null for the project's default</param>
        /// <exception cref="ListSystemException">E90071 when a definition does not exist</exception>
        public RepositoryData Load(List<string> queryIds, RuntimeExecuteType executeType, DbConnect dbConnect)
        {
            return Run(dbConnect, db =>
            {
                RepositoryData data = new RepositoryData();
                foreach (string id in queryIds)
                {
                    AddQuery(data, id, db);
                }
                return data;
            });
        }

        /// <summary>
        /// Runs a load with the connection it reads through.
        /// </summary>
        protected virtual RepositoryData Run(DbConnect dbConnect, Func<DbConnect, RepositoryData> load)
        {
            return load(dbConnect);
        }

        /// <summary>
        /// Reads a definition into the DataSet; false when it does not exist.
        /// </summary>
        protected internal abstract bool Read(RepoKind kind, string id, DataSet dataSet, DbConnect dbConnect);

        private T Get<T>(RepoKind kind, string id, DbConnect db) where T : DataSet, new()
        {
            T dataSet = new T();
            if (!Read(kind, id, dataSet, db))
            {
                string word = kind == RepoKind.Excel ? Word.Report : kind == RepoKind.Query ? Word.Query : kind == RepoKind.Csv ? Word.Csv : Word.Object;
                throw new ListSystemException("E90071", word, id);
            }
            return dataSet;
        }

        /// <summary>
        /// Adds a query and, in turn, its sub-queries, union queries and update-condition query.
        /// </summary>
        private void AddQuery(RepositoryData data, string queryId, DbConnect db)
        {
            if (data.QueryDic.ContainsKey(queryId))
            {
                return;
            }
            CommonQuery query = Get<CommonQuery>(RepoKind.Query, queryId, db);
            data.QueryDic.Add(queryId, query);
            IEnumerable<string> named = query.QueryTable.Select(r => r.SubQueryId)
                .Concat(query.QueryCondition.Select(r => r.SubQueryId))
                .Concat(query.QueryUnion.Select(r => r.UnionQueryId))
                .Concat(query.QueryUpdateConditionItem.Select(r => r.UpdateConditionQueryId));
            foreach (string id in named.Where(s => !string.IsNullOrEmpty(s)))
            {
                AddQuery(data, id, db);
            }
        }
    }
}
