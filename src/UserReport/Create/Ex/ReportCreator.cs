using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;

using DradeLin.Common.Model;
using DradeLin.Common.Log;
using DradeLin.Common.Consts;
using DradeLin.Common.Consts.Enums;
using DradeLin.Common.Data;
using DradeLin.Common.Db;
using DradeLin.Common.Repository;
using DradeLin.Common.Util.Db;
using DradeLin.Common.Util;
using DradeLin.Common.Util.Lock;
using DradeLin.Common.Exceptions;
using DradeLin.Common.DataModel;
using DradeLin.Common.Configuration;
using DradeLin.Common.Report.Def;
using DradeLin.Common.Resources;

using DradeLin.Runtime.Cybelor.Model.Input;
using DradeLin.Runtime.Cybelor.Model.Output;
using DradeLin.Runtime.Cybelor.UserReport.Customize.Ex;

using System.Data;
using DradeLin.Common.Util.Repository;
using DradeLin.Runtime.Cybelor.Util;

namespace DradeLin.Runtime.Cybelor.UserReport.Create.Ex
{
    /// <summary>
    /// User report processing class
    /// </summary>
    public class ReportCreator
    {
        // Repository management method
        private RepositoryManageType manageType;

        // Configuration file
        private BaseConfigFileObject excelFileObject;
        // Configuration file reader
        private BaseReportConfigReader excelReportConfigReader;
        // Repository map accessor
        private IRepositoryMapAccessor mapAccessor;
        // Repository reader/writer
        private IRepositoryWriter dataWriter;

        /// <summary>
        /// Logger
        /// </summary>
        protected ILogger logger = LoggerFactory.GetLogger(typeof(ReportCreator).FullName, false);

        /// <summary>
        /// Constructor of the user report creation class.
        /// </summary>
        public ReportCreator()
        {
        }

        /// <summary>
        /// Registers the user report.
        /// </summary>
        /// <param name="userReportInfo">User report information</param>
        /// <returns>Registration result</returns>
        public UserReportResult CreateReport(UserReportInfo userReportInfo)
        {
            logger.Info("ReportCreator#CreateReport start");

            UserReportResult result = new UserReportResult();

            // Validate the parameter.
            Validate(userReportInfo);
            logger.Debug("UserReportInfo: " + userReportInfo.ToString());

            if (!string.IsNullOrEmpty(userReportInfo.ProjectId))
            {
                // The project id is kept in thread-local storage and ProjectConfigManager reads it
                // from there. When the id is null or empty, whatever id the thread already holds
                // is used.
                ThreadLocalStorage.PROJECT_ID = userReportInfo.ProjectId;
            }

            // Loads the project configuration before ProjectPath and ProjectId are read by the
            // backup and the registration.
            ProjectConfigManager.GetProjectConfig();

            try
            {
                // The lock covers backup, registration and restore, so no other caller changes the
                // project while a snapshot may be copied back over it. 10000d is passed as the
                // lock's wait limit.
                using (RepositoryFileLock fileLock = RepositoryFileLock.Create(userReportInfo.ProjectId, null, null, 10000d))
                {
                    // When the lock is not obtained, E92229 is thrown and nothing in the project
                    // has been touched yet.
                    if (!fileLock.GetLock())
                    {
                        // Lack of the lock occurs error.
                        throw new ListApplicationException("E92229");
                    }

                    string backupDir = null;
                    try
                    {
                        // Backs up the project folder just before the registration of the user report.
                        backupDir = BackupProject();

                        // Register the user report.
                        logger.Debug("Reading configuration file");
                        InitializeConfigFileObject(userReportInfo);
                        InitializeConfigReader();
                        excelReportConfigReader.Read();

                        // If configuration file reading causes error, shows error message.
                        if (excelReportConfigReader.ErrorList.Count > 0)
                        {
                            foreach (string err in excelReportConfigReader.ErrorList)
                            {
                                result.AddErrorDetails(err);
                                logger.Error("Configuration error: " + err);
                            }

                            logger.Info("ReportCreator#CreateReport end");
                            // Returning here still goes through the finally block, so the backup
                            // is deleted. A read error yields a result that carries errors rather
                            // than an exception.
                            return result;
                        }

                        logger.Debug("Registering the user report.");

                        RepositoryData repoData = excelReportConfigReader.RepoData;
                        // ProjectInfo[0] is taken to be the only project entry, and its manage
                        // type decides between DB and file registration.
                        manageType = ProjectConfigManager.GetProjectConfig().ProjectInfo[0].RepositoryManageType;
                        mapAccessor = RepositoryMapAccessorFactory.GetAccessor();
                        dataWriter = RepositoryWriterFactory.GetDbWriter();

                        // Validate the reportId of the repository with reportId got from the file name 
                        // of layout and reportId entered by the user.
                        string id = repoData.ReportRepositoryList[0].Basical[0].ReportId;
                        // Only one error code is returned. If the id is already registered and
                        // also differs from the user's id, E92225 replaces E92224.
                        string errCode = this.ValidateReportId(id, userReportInfo.ReportId);
                        if (string.IsNullOrEmpty(errCode))
                        {
                            if (manageType == RepositoryManageType.Db)
                            {
                                this.DoDbRegister(userReportInfo, repoData);
                            }
                            else
                            {
                                // Register the user report.
                                DoFileRegister(userReportInfo, repoData);
                            }
                        }
                        else
                        {
                            // Error message shows only one.
                            string errMsg = MessageManager.GetMessage(errCode);
                            logger.Error("Validate report ID error: " + errMsg);
                            result.AddErrorDetails(errMsg);
                        }
                    }
                    catch (Exception)
                    {
                        // A null backupDir means the project folder did not exist when the backup
                        // was taken, so there is nothing to restore from.
                        if (!string.IsNullOrEmpty(backupDir))
                        {
                            string projectDir = ProjectConfigManager.ProjectPath;
                            // Restore replaces the project folder with the snapshot, undoing
                            // partial writes to the map, repository files and templates before the
                            // exception is rethrown.
                            Directory.Delete(projectDir, true);
                            FileUtil.CopyDirectory(backupDir, projectDir, string.Empty, Word.Backup, Word.Restore, true);
                        }

                        throw;
                    }
                    finally
                    {
                        // Deletes backup folder.
                        DeleteBackupDir(backupDir);
                    }
                }

                logger.Info("ReportCreator#CreateReport end");
                return result;
            }
            catch (Exception e)
            {
                logger.Info("ReportCreator#CreateReport abort");
                logger.Log(e);
                // Exceptions that are not BaseListException are wrapped in E99006, so callers only
                // ever see the list exception hierarchy.
                if (!(e is BaseListException))
                {
                    throw new ListSystemException(e, "E99006");
                }

                throw;
            }
        }

        /// <summary>
        /// Validates parameters for CreateReport().
        /// </summary>
        /// <param name="userReportInfo">User report information</param>
        private void Validate(UserReportInfo userReportInfo)
        {
            if (userReportInfo == null)
            {
                throw new ArgumentException(MessageManager.GetMessage("E92200", new string[] { Word.UserReportInfo }));
            }

            // Required check for the report id.
            if (!ValidateUtil.ValidateRequired(userReportInfo.ReportId))
            {
                throw new ArgumentException(MessageManager.GetMessage("E92201",
                    new string[] { Word.UserReportInfo, Word.ReportId }));
            }

            // Single-byte character check for report id.
            if (!ValidateUtil.ValidateAllHankaku(userReportInfo.ReportId))
            {
                throw new ArgumentException(MessageManager.GetMessage("E92207", new string[] { Word.ReportId }));
            }

            // Max length check of report id.
            if (!ValidateUtil.ValidateMaxLength(userReportInfo.ReportId, 30, false))
            {
                throw new ArgumentException(MessageManager.GetMessage("E92231", new string[] { Word.ReportId }));
            }

            // The filename valid check of report id.
            if (!ValidateUtil.ValidateInvalidFilenameChars(userReportInfo.ReportId))
            {
                throw new ArgumentException(MessageManager.GetMessage("E92232", new string[] { Word.ReportId }));
            }

            // Required check for the uploading template.
            if (userReportInfo.UploadTemplatePath == null || userReportInfo.UploadTemplatePath.Count == 0)
            {
                throw new ArgumentException(MessageManager.GetMessage("E92208"));
            }

            // The key is "TEMPLATE" not exist in the dictionary.
            if (!userReportInfo.UploadTemplatePath.Keys.Contains(UserReportInfo.TEMPLATE))
            {
                throw new ArgumentException(MessageManager.GetMessage("E92208"));
            }

            // The key is "CONFIG" not exist in the dictionary.
            if (!userReportInfo.UploadTemplatePath.Keys.Contains(UserReportInfo.CONFIG))
            {
                throw new ArgumentException(MessageManager.GetMessage("E92208"));
            }

            // Validate the existence.
            string path;
            // The existence check covers every entry, including the language variants, so a
            // missing file is caught before the lock is taken and the backup is made.
            foreach (KeyValuePair<string, string> pair in userReportInfo.UploadTemplatePath)
            {
                path = pair.Value;
                if (!File.Exists(path))
                {
                    throw new ArgumentException(MessageManager.GetMessage("E92209", new string[] { pair.Key }));
                }
            }
        }

        /// <summary>
        /// Initializes the configuration file.
        /// </summary>
        /// <param name="userReportInfo">User report information</param>
        private void InitializeConfigFileObject(UserReportInfo userReportInfo)
        {
            excelFileObject = ExcelConfigFileObjectFactory.Create(
                userReportInfo.UploadTemplatePath[UserReportInfo.CONFIG]);
            excelFileObject.UserReportInfo = userReportInfo;
        }

        /// <summary>
        /// Initializes the configuration file reader.
        /// </summary>
        private void InitializeConfigReader()
        {
            this.excelReportConfigReader = (BaseReportConfigReader)AssemblyLoader.Load(
                AppSettingsKey.LIBRARY_PATH, "DradeLin.Runtime.Reporting.Axel.dll",
                "DradeLin.Runtime.Reporting.Axel.UserReport.Create.CreateReportConfigReader");
            this.excelReportConfigReader.FileObject = excelFileObject;
        }

        /// <summary>
        /// Validates the report id.
        /// </summary>
        /// <param name="reportId">Repository Id</param>
        /// <param name="userReportId">User input report Id</param>
        /// <returns>The error code. If normal, returns an empty string.</returns>
        private string ValidateReportId(string reportId, string userReportId)
        {
            string errCode = string.Empty;

            // Check the repository with the same reportId is existent.
            if (this.IsReportRepositoryExisting(reportId))
            {
                errCode = "E92224";
            }

            // Check report id with user input report id.
            reportId = reportId.ToLower();
            if (!reportId.Equals(userReportId.ToLower()))
            {
                errCode = "E92225";
            }

            return errCode;
        }

        /// <summary>
        /// Executes for registration to db.
        /// </summary>
        /// <param name="userReportInfo">User report information</param>
        /// <param name="repoData">Registration excel data</param>
        private void DoDbRegister(UserReportInfo userReportInfo, RepositoryData repoData)
        {
            logger.Debug("ReportCreator#DoDbRegister start");

            // User report of the repository map is in the specified data.
            DbConnect dbConn = DbUtil.GetDbConnect(ProjectConfigManager.GetDefaultDbConnectionInfo().DbConnectId);
            // The map row and the repository data are written in one transaction. The template
            // copy runs before Commit, so a copy failure rolls back both DB writes.
            using (TransactionManager txManager = new TransactionManager(dbConn))
            {
                txManager.Begin();
                try
                {
                    // CreateRepositoryMap runs before any write. It throws E92228 on a duplicate
                    // CSV key and drops parameter keys that already exist from repoData, which
                    // changes what dataWriter then writes.
                    mapAccessor.Write(new List<RepositoryMapItem>() { this.CreateRepositoryMap(repoData) }, dbConn);

                    // Registers the repository excel.
                    dataWriter.Write(repoData, dbConn);
                    this.CopyExcelTemplates(userReportInfo, repoData.ReportRepositoryList[0].ExcelBasical[0].TemplateFileName);
                    txManager.Commit();
                }
                catch
                {
                    txManager.Rollback();
                    throw;
                }
            }

            logger.Debug("ReportCreator#DoDbRegister end");
        }

        /// <summary>
        /// Executes for registration to file.
        /// </summary>
        /// <param name="userReportInfo">User report information</param>
        /// <param name="repoData">Registration excel data</param>
        private void DoFileRegister(UserReportInfo userReportInfo, RepositoryData repoData)
        {
            logger.Debug("ReportCreator#DoFileRegister start");

            List<RepositoryMapItem> mapItemList = new List<RepositoryMapItem>();

            // User report of the repository map is existent in the specified data.
            string mapFilePath = Path.Combine(ProjectConfigManager.ProjectPath,
                PJPath.RUNTIME_RIPOSITORY_MAP_FILE);
            // The map is only updated when the map file already exists, so a project without one
            // gets repository files but no map entry.
            if (File.Exists(mapFilePath))
            {
                mapItemList = mapAccessor.Read();
                // CreateRepositoryMap must run before RegisterRepository, because it removes
                // already-registered parameters from repoData.ParameterDic.
                mapItemList.Add(this.CreateRepositoryMap(repoData));
                mapAccessor.Write(mapItemList);
            }

            // Registers the repository excel.
            RegisterRepository(repoData);
            this.CopyExcelTemplates(userReportInfo, repoData.ReportRepositoryList[0].ExcelBasical[0].TemplateFileName);

            logger.Debug("ReportCreator#DoFileRegister end");
        }

        /// <summary>
        /// Registers repository.
        /// </summary>
        /// <param name="repoData">User input repository</param>
        private void RegisterRepository(RepositoryData repoData)
        {
            // Registers the repository excel.
            foreach (ReportRepository repository in repoData.ReportRepositoryList)
            {
                this.SaveRepository(repository, repository.Basical[0].ReportId, RepoKind.Excel);
            }

            // Registers the repository CSV.
            foreach (KeyValuePair<string, CommonCsv> pair in repoData.CsvDic)
            {
                this.SaveRepository(pair.Value, pair.Key, RepoKind.Csv);
            }

            // Registers the parameter.
            if (repoData.ParameterDic.Count > 0)
            {
                this.RegisterParameters(repoData);
            }
        }

        /// <summary>
        /// Saves repository as xml file.
        /// </summary>
        /// <param name="dataSet">DataSet data</param>
        /// <param name="id">Repository Id</param>
        /// <param name="repoKind">Repository kind</param>
        private void SaveRepository(DataSet dataSet, string id, RepoKind repoKind)
        {
            string path = null;

            string kind = string.Empty;
            string projectPath = ProjectConfigManager.ProjectPath;
            switch (repoKind)
            {
                case RepoKind.Excel:
                    path = Path.Combine(projectPath, PJPath.PROJECT_SERVER_REPORT);
                    kind = Word.Report;
                    break;
                case RepoKind.Csv:
                    path = Path.Combine(projectPath, PJPath.PROJECT_SERVER_CSV);
                    kind = Word.Csv;
                    break;
                default:
                    break;
            }

            // With repoKind Excel and id "R01", the file goes to the report folder as "R01"
            // followed by the repository extension. Any other kind leaves path null.
            string filePath = Path.Combine(path, id + PJPath.REPOSITORY_EXTENDSION);
            FileUtil.WriteXml(filePath, id, dataSet, kind);
        }

        /// <summary>
        /// Registers parameters.
        /// </summary>
        /// <param name="repoData">List of input repository</param>
        private void RegisterParameters(RepositoryData repoData)
        {
            string projectPath = ProjectConfigManager.ProjectPath;
            string parameterPath = Path.Combine(projectPath, PJPath.PROJECT_SERVER_PARAMETER);
            string filePath = Path.Combine(parameterPath,
                PJPath.RUNTIME_COMMON_PARAMETER_FILE + PJPath.REPOSITORY_EXTENDSION);

            // Parameter of the registered file repository
            CommonParameter registParameter = new CommonParameter();
            // New parameter rows are appended to the common parameter file when it exists.
            // Otherwise a new file is started with only the uploaded rows.
            if (File.Exists(filePath))
            {
                registParameter = (CommonParameter)FileUtil.ReadXml(RepoKind.Parameter,
                    filePath, string.Empty, Word.Parameter);
            }

            // Registers the new parameter to a memory map.
            CommonParameter newParameter;
            CommonParameter.ParameterRow newRow;
            foreach (string key in repoData.ParameterDic.Keys)
            {
                newParameter = repoData.ParameterDic[key];
                newRow = registParameter.Parameter.NewParameterRow();
                // Only row 0 of each uploaded parameter set is copied. Its columns must match the
                // common parameter table, since ItemArray is assigned positionally.
                newRow.ItemArray = newParameter.Parameter[0].ItemArray;
                registParameter.Parameter.AddParameterRow(newRow);
            }

            FileUtil.WriteXml(filePath, string.Empty,
                registParameter, Word.Parameter);
        }

        /// <summary>
        /// Checks the repository indicated by the report Id is registered.
        /// </summary>
        /// <param name="reportId">ReportId of the repository</param>
        /// <returns>If it is registered, return true.</returns>
        private bool IsReportRepositoryExisting(string reportId)
        {
            // A report that is not a user report (not in the map) holds the ID as well.
            if (UserReportRepositoryUtil.GetAllReportInfo().Any(r => r.ReportId == reportId))
            {
                return true;
            }

            List<RepositoryMapItem> mapList = new List<RepositoryMapItem>();

            if (manageType == RepositoryManageType.File)
            {
                // If the repository map does not exist, return false.
                string mapPath = Path.Combine(ProjectConfigManager.ProjectPath,
                    PJPath.RUNTIME_RIPOSITORY_MAP_FILE);
                if (!File.Exists(mapPath))
                {
                    return false;
                }

                // Reads the repository map.
                mapList = mapAccessor.Read(new List<string>() { reportId },
                    new List<string>(), new List<string>(), new List<string>(), new List<string>());
            }
            else if (manageType == RepositoryManageType.Db)
            {
                // Reads the repository map.
                ProjectConfig.DbConnectInfoRow dbRow = ProjectConfigManager.GetDefaultDbConnectionInfo();
                DbConnect dbConn = DbUtil.GetDbConnect(dbRow.DbConnectId);
                using (ConnectionManager cmgr = new ConnectionManager(dbConn))
                {
                    // The connection is opened only to read the map, and it is disposed when the
                    // using block ends.
                    cmgr.Begin();
                    mapList = mapAccessor.Read(new List<string>() { reportId },
                        new List<string>(), new List<string>(), new List<string>(), new List<string>(), cmgr.DbConnect);
                }
            }

            // In file mode a missing map means no user report exists yet. With any other manage type
            // the list stays empty and the result is false.
            return mapList.Count() > 0;
        }

        /// <summary>
        /// Creates repository map of the user report.
        /// </summary>
        /// <param name="repoData">List of input repository</param>
        /// <returns>Repository map of the user report</returns>
        private RepositoryMapItem CreateRepositoryMap(RepositoryData repoData)
        {
            string id = repoData.ReportRepositoryList[0].Basical[0].ReportId;
            RepositoryMapItem repoMap = new RepositoryMapItem(id, RuntimeExecuteType.PrintReport);

            // A key list of the parameter repository which exists already
            List<string> existsKeyList = new List<string>();

            // Excel repository
            foreach (ReportRepository report in repoData.ReportRepositoryList)
            {
                repoMap.AddSubItem(report.Basical[0].ReportId, RepoKind.Excel);
            }

            // CSV repository
            foreach (string key in repoData.CsvDic.Keys)
            {
                // The csvKey and paramKey arguments are turned into empty lists when null or
                // empty, so each call filters on just one kind of key.
                if (this.IsCsvParamExistent(key, null))
                {
                    throw new ListApplicationException("E92228");
                }

                repoMap.AddSubItem(key, RepoKind.Csv);
            }

            // Parameter repository
            foreach (string key in repoData.ParameterDic.Keys)
            {
                if (this.IsCsvParamExistent(null, key))
                {
                    existsKeyList.Add(key);
                }

                repoMap.AddSubItem(key, RepoKind.Parameter);
            }

            // If the parameter repository with the same key is existent already, skip the registration.
            foreach (string key in existsKeyList)
            {
                repoData.ParameterDic.Remove(key);
            }

            return repoMap;
        }

        /// <summary>
        /// Determines whether CSV/parameter repository exists.
        /// </summary>
        /// <param name="csvKey">CSV key</param>
        /// <param name="paramKey">Parameter key</param>
        /// <returns>If it is existent, returns true.</returns>
        private bool IsCsvParamExistent(string csvKey, string paramKey)
        {
            List<RepositoryMapItem> repoMapList = new List<RepositoryMapItem>();

            List<string> csvKeyList = string.IsNullOrEmpty(csvKey) ? new List<string>() : new List<string>() { csvKey };
            List<string> paramKeyList = string.IsNullOrEmpty(paramKey) ? new List<string>() : new List<string>() { paramKey };

            if (manageType == RepositoryManageType.Db)
            {
                DbConnect dbConn = DbUtil.GetDbConnect(ProjectConfigManager.GetDefaultDbConnectionInfo().DbConnectId);
                using (TransactionManager txManager = new TransactionManager(dbConn))
                {
                    // The transaction is only begun to make the read. It is neither committed nor
                    // rolled back before being disposed.
                    txManager.Begin();
                    repoMapList = RepositoryMapAccessorFactory.GetAccessor().Read(
                        new List<string>(), new List<string>(), csvKeyList, new List<string>(), paramKeyList, dbConn);
                }
            }
            else if (manageType == RepositoryManageType.File)
            {
                // If the repository map does not exist, return false.
                string mapPath = Path.Combine(ProjectConfigManager.ProjectPath,
                    PJPath.RUNTIME_RIPOSITORY_MAP_FILE);
                if (File.Exists(mapPath))
                {
                    repoMapList = RepositoryMapAccessorFactory.GetAccessor().Read(
                        new List<string>(), new List<string>(), csvKeyList, new List<string>(), paramKeyList);
                }
            }

            if (repoMapList.Count == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Copies the excel templates to the project folder.
        /// </summary>
        /// <param name="userReportInfo">User report information</param>
        /// <param name="templateName">Template file name of the user report repository</param>
        private void CopyExcelTemplates(UserReportInfo userReportInfo, string templateName)
        {
            List<string> registedPaths = new List<string>();

            // Copies template.
            string tempTemplatePath = userReportInfo.UploadTemplatePath[UserReportInfo.TEMPLATE];
            string projectPath = ProjectConfigManager.ProjectPath;
            string layoutRoot = Path.Combine(projectPath, PJPath.PROJECT_SERVER_LAYOUT);

            // Confirms uploaded template name and report ID.
            string uploadReportName = Path.GetFileName(tempTemplatePath);
            string destTemplatePath = Path.Combine(layoutRoot, uploadReportName);

            // The comparison ignores case. For example, "Sales.xlsx" in the repository matches an
            // upload named "sales.XLSX".
            templateName = templateName.ToLower();
            if (!templateName.Equals(uploadReportName.ToLower()))
            {
                throw new ListApplicationException("E92226");
            }

            // Validates existence of a template.
            if (File.Exists(destTemplatePath))
            {
                throw new ListApplicationException("E92227");
            }

            // Template.
            FileUtil.Copy(tempTemplatePath, destTemplatePath, String.Empty, Word.Template);
            registedPaths.Add(destTemplatePath);

            // If a language variant is rejected or fails to copy, every file already copied in
            // this call is deleted, including the main template. The outer restore still covers
            // the rest.
            try
            {
                // Copies the template corresponding to the language.
                // Skips for TEMPLATE and CONFIG key.
                string tempfilePath;
                string fileName;
                string destPath;
                // Every key other than TEMPLATE and CONFIG is treated as a culture name and names
                // a language variant of the template.
                foreach (string key in userReportInfo.UploadTemplatePath.Keys.Where(
                    k => k != UserReportInfo.TEMPLATE && k != UserReportInfo.CONFIG))
                {
                    tempfilePath = userReportInfo.UploadTemplatePath[key];
                    fileName = Path.GetFileName(tempfilePath);
                    destPath = Path.Combine(layoutRoot, fileName);

                    // Confirms uploaded file name and language file.
                    this.ValidateCulture(key, fileName, userReportInfo.UploadTemplatePath[UserReportInfo.TEMPLATE]);

                    FileUtil.Copy(tempfilePath, destPath, String.Empty, Word.Template, true);
                    registedPaths.Add(destPath);
                }
            }
            catch (Exception)
            {
                foreach (string path in registedPaths)
                {
                    if (File.Exists(path))
                    {
                        File.Delete(path);
                    }
                }

                throw;
            }
        }

        /// <summary>
        /// Confirms corresponding between file name of template and language file, or file extension.
        /// </summary>
        /// <param name="culture">Culture</param>
        /// <param name="fileName">File name</param>
        /// <param name="templateName">Master template</param>
        private void ValidateCulture(string culture, string fileName, string templateName)
        {
            string strippedName = Path.GetFileNameWithoutExtension(fileName).ToLower();
            string strippedTempName = Path.GetFileNameWithoutExtension(templateName);
            // With template "Sales.xlsx" and culture "en-US", the expected variant is
            // "sales_en-us", and the variant file must also end in ".xlsx".
            string culturedName = String.Format("{0}_{1}", strippedTempName, culture).ToLower();

            if (!culturedName.Equals(strippedName))
            {
                throw new ListApplicationException("E92212", new string[] { culture });
            }

            string extension = Path.GetExtension(fileName).ToLower();
            string templateExtension = Path.GetExtension(templateName).ToLower();

            if (!extension.Equals(templateExtension))
            {
                throw new ListApplicationException("E92213");
            }
        }

        /// <summary>
        /// Gets list of user report information.
        /// </summary>
        /// <param name="projectId">Project ID</param>
        /// <param name="userReportKey">User report base repository key</param>
        /// <param name="withCustomizeKeys">flag of acquiring customize report key</param>
        /// <returns>List of user report information</returns>
        public List<ReportInfo> GetUserReportList(string projectId, string userReportKey, bool withCustomizeKeys)
        {
            logger.Info("ReportCreator#GetUserReportList start");
            logger.DebugFormat("Project ID = {0}, UserReportKey = {1}, WithCustomizeKeys = {2}",
                projectId, userReportKey, withCustomizeKeys);
            try
            {
                if (!string.IsNullOrEmpty(projectId))
                {
                    ThreadLocalStorage.PROJECT_ID = projectId;
                }

                ProjectConfigManager.GetProjectConfig();

                List<ReportInfo> result = UserReportRepositoryUtil.GetUserReportInfo(userReportKey);

                if (withCustomizeKeys)
                {
                    this.DoGetCustomizeKeyList(result);
                }

                logger.Info("ReportCreator#GetUserReportList end");
                return result;
            }
            catch (Exception e)
            {
                logger.Info("ReportCreator#GetUserReportList abort");
                logger.Log(e);
                if (!(e is BaseListException))
                {
                    throw new ListSystemException(e, "E99006");
                }

                throw;
            }
        }

        /// <summary>
        /// Gets list of user report information.
        /// </summary>
        /// <param name="projectId">Project ID</param>
        /// <param name="userReportKey">User report base repository key</param>
        /// <returns>List of user report information</returns>
        public List<ReportInfo> GetUserReportList(string projectId, string userReportKey)
        {
            return this.GetUserReportList(projectId, userReportKey, false);
        }

        /// <summary>
        /// Gets list of user report information.
        /// </summary>
        /// <param name="userReportKey">User report base repository key</param>
        /// <param name="withCustomizeKeys">flag of acquiring customize report key</param>
        /// <returns>List of user report information</returns>
        public List<ReportInfo> GetUserReportList(string userReportKey, bool withCustomizeKeys)
        {
            return this.GetUserReportList(null, userReportKey, withCustomizeKeys);
        }

        /// <summary>
        /// Gets list of user report information.
        /// </summary>
        /// <param name="userReportKey">User report base repository key</param>
        /// <returns>List of user report information</returns>
        public List<ReportInfo> GetUserReportList(string userReportKey)
        {
            return this.GetUserReportList(null, userReportKey, false);
        }

        /// <summary>
        /// Gets list of report information
        /// </summary>
        ///<param name="projectId">Project ID</param>
        /// <param name="withCustomizeKeys">Mode for get customize report info list</param>
        /// <returns>list of report information</returns>
        public List<ReportInfo> GetAllReportList(string projectId, bool withCustomizeKeys)
        {
            logger.Info("ReportCreator#GetAllReportList start");
            logger.DebugFormat("Project ID = {0}, WithCustomizeKeys = {1}", projectId, withCustomizeKeys);
            try
            {
                if (!string.IsNullOrEmpty(projectId))
                {
                    ThreadLocalStorage.PROJECT_ID = projectId;
                }

                ProjectConfigManager.GetProjectConfig();

                List<ReportInfo> result = UserReportRepositoryUtil.GetAllReportInfo();
                if (withCustomizeKeys)
                {
                    DoGetCustomizeKeyList(result);
                }

                logger.Info("ReportCreator#GetAllReportList end");
                return result;
            }
            catch (Exception e)
            {
                logger.Info("ReportCreator#GetAllReportList abort");
                logger.Log(e);
                if (!(e is BaseListException))
                {
                    throw new ListSystemException(e, "E99006");
                }

                throw;
            }
        }

        /// <summary>
        /// Gets list of report information
        /// </summary>
        ///<returns>list of report information</returns>
        public List<ReportInfo> GetAllReportList()
        {
            return this.GetAllReportList(null, false);
        }

        /// <summary>
        /// Gets list of report information
        /// </summary>
        ///<param name="projectId">Project ID</param>
        /// <returns>list of report information</returns>
        public List<ReportInfo> GetAllReportList(string projectId)
        {
            return this.GetAllReportList(projectId, false);
        }

        /// <summary>
        /// Gets list of report information
        /// </summary>
        /// <param name="withCustomizeKeys">Mode for get customize report info list</param>
        /// <returns>list of report information</returns>
        public List<ReportInfo> GetAllReportList(bool withCustomizeKeys)
        {
            return this.GetAllReportList(null, withCustomizeKeys);
        }

        /// <summary>
        /// Gets list of report information
        /// </summary>
        /// <param name="projectId">Project ID</param>
        /// <param name="withCustomizeKeys">Mode for get customize report info list</param>
        /// <returns>list of report information</returns>
        public List<ReportInfo> GetAllUserReportList(string projectId, bool withCustomizeKeys)
        {
            logger.Info("ReportCreator#GetAllUserReportList start");
            logger.DebugFormat("Project ID = {0}, WithCustomizeKeys = {1}", projectId, withCustomizeKeys);
            try
            {
                if (!string.IsNullOrEmpty(projectId))
                {
                    ThreadLocalStorage.PROJECT_ID = projectId;
                }

                ProjectConfigManager.GetProjectConfig();

                List<ReportInfo> all = UserReportRepositoryUtil.GetAllReportInfo();
                // Only entries whose UserReportFlg is set are kept, which filters the full list
                // down to user-defined reports.
                List<ReportInfo> result = all.Where(r => r.UserReportFlg).ToList();

                if (withCustomizeKeys)
                {
                    DoGetCustomizeKeyList(result);
                }

                logger.Info("ReportCreator#GetAllUserReportList end");
                return result;
            }
            catch (Exception e)
            {
                logger.Info("ReportCreator#GetAllUserReportList abort");
                logger.Log(e);
                if (!(e is BaseListException))
                {
                    throw new ListSystemException(e, "E99006");
                }

                throw;
            }
        }

        /// <summary>
        /// Gets list of report information
        /// </summary>
        /// <param name="projectId">Project id.</param>
        /// <returns>list of report information</returns>
        public List<ReportInfo> GetAllUserReportList(string projectId)
        {
            return this.GetAllUserReportList(projectId, false);
        }

        /// <summary>
        /// Gets list of report information
        /// </summary>
        /// <param name="withCustomizeKeys">Mode for get customize report info list</param>
        /// <returns>list of report information</returns>
        public List<ReportInfo> GetAllUserReportList(bool withCustomizeKeys)
        {
            return this.GetAllUserReportList(null, withCustomizeKeys);
        }

        /// <summary>
        /// Gets list of report information
        /// </summary>
        /// <returns>list of report info</returns>
        public List<ReportInfo> GetAllUserReportList()
        {
            return this.GetAllUserReportList(null, false);
        }

        /// <summary>
        /// Gets customize key list of each user report.
        /// </summary>
        /// <param name="reportInfoList">ReportInfo list.</param>
        private void DoGetCustomizeKeyList(List<ReportInfo> reportInfoList)
        {
            logger.Debug("Getting customize keys of the following reports");

            ReportCustomizer customizer = new ReportCustomizer();
            // Set customize key for reportInfo.
            for (int i = 0; i < reportInfoList.Count; i++)
            {
                // Keys are looked up per report, using each report's own ProjectId, which is not
                // necessarily the project set in thread-local storage.
                List<string> customizeKeyList = customizer.GetCustomizedReportKeyList(reportInfoList[i].ProjectId, reportInfoList[i].ReportId);
                reportInfoList[i].CustomizeKeys = customizeKeyList;
            }
        }

        /// <summary>
        /// Delete User report
        /// </summary>
        /// <param name="projectId">Project Id</param>
        /// <param name="reportId">Target reportId</param>
        /// <returns>True:success, False:failure</returns>
        public bool DeleteUserReport(string projectId, string reportId)
        {
            logger.Info("ReportCreator#DeleteUserReport start");

            try
            {
                if (!string.IsNullOrEmpty(projectId))
                {
                    ThreadLocalStorage.PROJECT_ID = projectId;
                }

                ProjectConfigManager.GetProjectConfig();

                using (RepositoryFileLock fileLock = RepositoryFileLock.Create(projectId, null, null, 10000d))
                {
                    if (!fileLock.GetLock())
                    {
                        // Lack of the lock occurs error.
                        throw new ListApplicationException("E92229");
                    }

                    string backupDir = null;
                    try
                    {
                        // Backups the project folder.
                        backupDir = BackupProject();

                        // The user report is deleted first, then its customisations. A failure in
                        // either step restores the backup.
                        UserReportRepositoryUtil.DeleteUserReport(reportId);

                        // Customized report repository
                        ReportCustomizer customizer = new ReportCustomizer();
                        customizer.DoDeleteCustomizedReport(reportId, null);

                        logger.Info("ReportCreator#DeleteUserReport end");
                        return true;
                    }
                    catch (Exception)
                    {
                        if (!string.IsNullOrEmpty(backupDir))
                        {
                            string projectDir = ProjectConfigManager.ProjectPath;
                            FileUtil.CopyDirectory(backupDir, projectDir, string.Empty, Word.Backup, Word.Restore, true);
                        }

                        throw;
                    }
                    finally
                    {
                        // Deletes backup folder.
                        DeleteBackupDir(backupDir);
                    }
                }
            }
            catch (Exception e)
            {
                logger.Info("ReportCreator#DeleteUserReport abort");
                logger.Log(e);
                // Unlike the other public methods, failures here are only logged and reported as
                // false. Nothing is rethrown.
                return false;
            }
        }

        /// <summary>
        /// Delete User report
        /// </summary>
        /// <param name="reportId">Target reportId</param>
        /// <returns>True:success, False:failure</returns>
        public bool DeleteUserReport(string reportId)
        {
            return this.DeleteUserReport(null, reportId);
        }


        /// <summary>
        /// Backs up the project folder.
        /// </summary>
        /// <returns>Back up target project folder path.</returns>
        private string BackupProject()
        {
            string dirPath = PathUtilWrapper.GetDirPath(AppSettingsKey.PROJECT_ROOT_PATH, PJPath.PROJECT_DIR);
            string projectPath = ProjectConfigManager.ProjectPath;

            // Back up folder name will be [yyyyMMddHHmmssfff_projectId].
            StringBuilder sb = new StringBuilder();
            // With the millisecond timestamp and the project id, the folder name looks like
            // "20240101093015123_P1". Two backups taken within the same millisecond would share a
            // name.
            sb.Append(DateTime.Now.ToString("yyyyMMddHHmmssfff"));
            sb.AppendFormat("_{0}", ProjectConfigManager.ProjectId);

            if (Directory.Exists(projectPath))
            {
                string backupRootDir = Path.Combine(dirPath, PJPath.PROJECT_ROOT_WORK_DIR);
                string backupDir = Path.Combine(backupRootDir, sb.ToString());
                // The backup is placed under the work folder of the projects root, outside the
                // project folder itself, so that the restore does not copy the backup into itself.
                FileUtil.CopyDirectory(projectPath, backupDir, String.Empty, Word.Backup, Word.Make, false);

                return backupDir;
            }

            // Returning null tells the callers to skip both the restore and the backup deletion.
            return null;
        }

        /// <summary>
        /// Deletes backup dir.
        /// </summary>
        /// <param name="backupDir">Backup dir.</param>
        private void DeleteBackupDir(string backupDir)
        {
            if (string.IsNullOrEmpty(backupDir))
            {
                return;
            }

            try
            {
                // Releases the read-only attribute from all files and subfolders in the backup folder.
                FileUtil.ClearReadOnlyRecursive(backupDir, string.Empty, Word.Backup);

                // Deletes project files and folders in the backup folder.
                FileUtil.DeleteDir(backupDir, String.Empty, Word.Backup, true);

                // Deletes backup folder.
                Directory.Delete(backupDir, true);
            }
            catch (Exception)
            {
                logger.Warn(MessageManager.GetMessage("E60003",
                    new string[] { Word.Backup, string.Empty, Word.Delete }));
            }
        }
    }
}
