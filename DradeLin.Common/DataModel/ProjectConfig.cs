using System;
using System.Data;
using DradeLin.Common.Consts.Enums;

namespace DradeLin.Common.DataModel
{
    /// <summary>
    /// Project settings: the project's database and repository, and its database connections.
    /// </summary>
    [Serializable]
    public class ProjectConfig : DataSet
    {
        /// <summary>
        /// Both tables register under the names that the ProjectInfo and DbConnectInfo getters look
        /// up. A renamed table makes its getter return null.
        /// </summary>
        public ProjectConfig()
        {
            DataSetName = "ProjectConfig";
            Tables.Add(new ProjectInfoDataTable());
            Tables.Add(new DbConnectInfoDataTable());
        }

        public ProjectInfoDataTable ProjectInfo
        {
            get { return (ProjectInfoDataTable)Tables["ProjectInfo"]; }
        }

        public DbConnectInfoDataTable DbConnectInfo
        {
            get { return (DbConnectInfoDataTable)Tables["DbConnectInfo"]; }
        }

        #region ProjectInfo
        [Serializable]
        public class ProjectInfoDataTable : TypedTable<ProjectInfoRow>
        {
            public ProjectInfoDataTable() : base("ProjectInfo")
            {
                // Column names must equal the strings the row properties pass to Get and Set.
                AddColumn("ProjectId", typeof(string));
                AddColumn("Database", typeof(Database));
                AddColumn("RepositoryManageType", typeof(RepositoryManageType));
                // DefaultDbConnectId must match the DbConnectId of a DbConnectInfo row. A report
                // whose Basical.DBConnectId is empty uses it.
                AddColumn("DefaultDbConnectId", typeof(string));
                AddColumn("Lang", typeof(Lang));
                // These project-level switches pair with each report's ListBatchTargetFlg and
                // AxelTargetFlg on Basical.
                AddColumn("UseListBatch", typeof(bool));
                AddColumn("UseListBatchEx", typeof(bool));
            }
        }

        public class ProjectInfoRow : TypedRow
        {
            public ProjectInfoRow(DataRowBuilder builder) : base(builder) { }

            public string ProjectId { get { return Get<string>("ProjectId"); } set { Set("ProjectId", value); } }

            public Database Database { get { return Get<Database>("Database"); } set { Set("Database", value); } }

            public RepositoryManageType RepositoryManageType { get { return Get<RepositoryManageType>("RepositoryManageType"); } set { Set("RepositoryManageType", value); } }

            /// <summary>DbConnectId of the project's default connection.</summary>
            public string DefaultDbConnectId { get { return Get<string>("DefaultDbConnectId"); } set { Set("DefaultDbConnectId", value); } }

            public Lang Lang { get { return Get<Lang>("Lang"); } set { Set("Lang", value); } }

            /// <summary>List Creator batch output is available.</summary>
            public bool UseListBatch { get { return Get<bool>("UseListBatch"); } set { Set("UseListBatch", value); } }

            /// <summary>AXEL output is available.</summary>
            public bool UseListBatchEx { get { return Get<bool>("UseListBatchEx"); } set { Set("UseListBatchEx", value); } }
        }
        #endregion

        #region DbConnectInfo
        [Serializable]
        public class DbConnectInfoDataTable : TypedTable<DbConnectInfoRow>
        {
            public DbConnectInfoDataTable() : base("DbConnectInfo")
            {
                // DbConnectId is the key that other settings name: DefaultDbConnectId here, and
                // DBConnectId on a report's Basical row.
                AddColumn("DbConnectId", typeof(string));
                // DataProvider is stored as text rather than as the enum, so a misspelt member
                // name is accepted when it is set.
                AddColumn("DataProvider", typeof(string));
                AddColumn("ConnectionString", typeof(string));
            }
        }

        public class DbConnectInfoRow : TypedRow
        {
            public DbConnectInfoRow(DataRowBuilder builder) : base(builder) { }

            public string DbConnectId { get { return Get<string>("DbConnectId"); } set { Set("DbConnectId", value); } }

            /// <summary>Name of the DataProvider member (for example Npgsql).</summary>
            public string DataProvider { get { return Get<string>("DataProvider"); } set { Set("DataProvider", value); } }

            public string ConnectionString { get { return Get<string>("ConnectionString"); } set { Set("ConnectionString", value); } }
        }
        #endregion
    }
}
