/*
 * Expands report data into an Excel workbook by driving a report builder through the detail events
 * configured for the current report event. Init loads the detail events for each occurrence unit
 * and may overlay a user-customized layout. It then resolves summary and break item IDs, and
 * either creates the workbook and builder or reuses them when the same report repeats. ProcRecord
 * is called once per data record and fires data-start, break-before, record, break-after and
 * data-end events in that order; each passes through OutputData, which checks conditions, runs the
 * pre and post edit hooks, moves the builder's position, transfers cells and sums amounts.
 * Page-start and page-end events run from the builder's page handlers, and pageInfoList keeps each
 * page's break values and name so pages can later be reordered with MovePages.
 */
namespace DradeLin.Runtime.Cybelor.Edit.Ex {
    using DradeLin.Common.Configuration;
    using DradeLin.Common.Configuration.Server.Azure;
    using DradeLin.Common.Consts;
    using DradeLin.Common.Consts.Enums;
    using DradeLin.Common.Data;
    using DradeLin.Common.DataModel;
    using DradeLin.Common.Exceptions;
    using DradeLin.Common.Log;
    using DradeLin.Common.Resources;
    using DradeLin.Common.Util;
    using DradeLin.Runtime.Cybelor.Edit.Ex.ReportBuilder;
    using DradeLin.Runtime.Cybelor.Exceptions;
    using DradeLin.Runtime.Cybelor.Model;
    using DradeLin.Runtime.Cybelor.Model.Input;
    using DradeLin.Runtime.Cybelor.Model.Output;
    using DradeLin.Runtime.Cybelor.UserReport;
    using DradeLin.Runtime.Cybelor.UserReport.Customize;
    using DradeLin.Runtime.Cybelor.Util;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Text;
    using System.Text.RegularExpressions;
    using DataSourceRow = DradeLin.Common.DataModel.ReportRepository.DataSourceRow;
    using DataTransferRow = DradeLin.Common.DataModel.ReportRepository.DataTransferRow;
    using ExcelReportEventRow = DradeLin.Common.DataModel.ReportRepository.ExcelReportEventRow;
    using ReportDetailEventRow = DradeLin.Common.DataModel.ReportRepository.ReportDetailEventRow;
    using ReportEventRow = DradeLin.Common.DataModel.ReportRepository.ReportEventRow;

    /// <summary>
    /// Derived plugins can override the four virtual Pre/Post edit hooks at the end to cancel or
    /// adjust each detail event's output; the base hooks let every event through and do nothing
    /// afterwards. Init must run before ProcRecord, and Terminate hands termination on to the
    /// builder.
    /// </summary>
    public class BaseDataEditExPlugin : BaseDataEditPlugin {

        /// <summary>
        /// Created by InitReportBuilder from a type loaded at runtime and kept across Init calls
        /// when the same report repeats; its Context carries the position, page index and
        /// first/last-event flags that most methods here read or set.
        /// </summary>
        protected BaseReportBuilder builder;

        protected ILogger logger = LoggerFactory.GetLogger(typeof(BaseDataEditExPlugin).FullName, false);

        /// <summary>
        /// True only while ProcFrequencyEvent is replaying record events, so overriding hooks can
        /// tell a replayed record from a real one.
        /// </summary>
        protected bool IsFrequencyEvent { get; private set; }

        /// <summary>
        /// One entry per builder page index, added after the builder adds a page; each entry keeps
        /// that page's name, the break item values seen on it and whether its page-end events have
        /// run.
        /// </summary>
        public List<PageInfo> pageInfoList = new List<PageInfo>();

        /// <summary>
        /// Deferred queries built by LoadDetailEvents: the repository table is fixed when Init
        /// builds them, but the filter and sort run again on each enumeration.
        /// </summary>
        private IEnumerable<ReportDetailEventRow> pageStartEvts;
        private IEnumerable<ReportDetailEventRow> pageEndEvts;
        private IEnumerable<ReportDetailEventRow> dataStartEvts;
        private IEnumerable<ReportDetailEventRow> dataEndEvts;
        private IEnumerable<ReportDetailEventRow> recordEvts;
        private IEnumerable<ReportDetailEventRow> breakBeforeFirstEvts;
        private IEnumerable<ReportDetailEventRow> breakBeforeAfterEvts;
        private IEnumerable<ReportDetailEventRow> breakAfterEvts;
        /// <summary>
        /// One entry per summary item of the current event; SetAmount feeds entries whose
        /// SummaryDetailEventId matches the detail event just output, and GetAmount reads and
        /// resets them.
        /// </summary>
        private List<EventSummaryInfo> summaryInfo;

        /// <summary>
        /// Break item IDs in SortOrder, added only by SetBreakItemValues calls made while this list
        /// is still empty; later calls add only to the per-page BreakInfo.
        /// </summary>
        public List<string> breakItemIdList = new List<string>();

        /// <summary>
        /// Cache of parsed format strings, created on first use and matched to a DataTransferRow by
        /// reference, so each row's format text is parsed once per plugin instance.
        /// </summary>
        private List<ProcessFormatInfo> processFormatInfoList;

        /// <summary>
        /// Set when a Break page control fires after a record; ProcRecord adds the page at the
        /// start of the next record, and ProcPageEndEvent skips its final sweep of earlier pages
        /// while it is set.
        /// </summary>
        private bool addNewPageFlg = false;

        /// <summary>
        /// Holds the frequency event found by InitEventContext; ProcFrequencyEvent asks it when to
        /// replay record events and resets its counter afterwards.
        /// </summary>
        private EventContext evtContext;

        /// <summary>
        /// Report ID seen by the previous Init; when Init runs again with an open workbook and the
        /// same ID, the builder is reused instead of rebuilt.
        /// </summary>
        private string prevReportId = null;

        /// <summary>
        /// The order of these steps matters: the event lists are built first, the customize step
        /// may replace ReportRepository, InitItemKeyId rewrites summary and break item IDs in that
        /// repository, and InitSummaryInfo then copies the rewritten SummaryItemId values, so
        /// swapping the last two would keep unresolved IDs.
        /// </summary>
        public override void Init() {
            pageStartEvts = LoadDetailEvents(EventOccurUnit.PageStart);
            pageEndEvts = LoadDetailEvents(EventOccurUnit.PageEnd);
            dataStartEvts = LoadDetailEvents(EventOccurUnit.DataStart);
            dataEndEvts = LoadDetailEvents(EventOccurUnit.DataEnd);
            recordEvts = LoadDetailEvents(EventOccurUnit.Record);
            breakAfterEvts = LoadDetailEvents(EventOccurUnit.BreakAfter);
            breakBeforeFirstEvts = LoadDetailEvents(EventOccurUnit.BreakBeforeFirst);
            breakBeforeAfterEvts = LoadDetailEvents(EventOccurUnit.BreakBeforeAfter);

            InitUserCustomizeRepository();
            InitItemKeyId();
            InitSummaryInfo();
            InitEventContext();

            // With no workbook yet, one is created from RepositoryData, given the shared
            // CommonData and opened before the builder is loaded, because InitReportBuilder hands
            // FileObject to the builder.
            if (this.FileObject == null) {
                // Normal Init
                this.FileObject = ExcelReportFileObjectFactory.Create(this.RepositoryData);
                this.FileObject.CommonData = this.CommonData;
                this.FileObject.Open();

                this.InitReportBuilder();
                this.builder.AddNewPage(null);

            }
            else {

                // Same report ID as the previous Init with the workbook still open: the existing
                // builder is kept, its context is rewound to page index 0 and this event's detail
                // start cell, and IsFirstEvent is cleared, so page-start events run only when the
                // builder flags a new page for multi output.
                if (this.prevReportId == base.ReportId) {
                    // Repeat case
                    this.builder.Context.IsFirstEvent = false;
                    // Set the context information.
                    ExcelReportEventRow detailEvent = this.ReportRepository.ExcelReportEvent.SingleOrDefault(
                        d => d.ReportId == this.ReportId && d.EventId == this.DataObject.DataInfo.ReportEvent.EventId);

                    this.builder.Context.PageIndex = 0;
                    this.builder.Context.DetailStartPosType = detailEvent.DetailStartPosType;
                    this.builder.Context.DetailStartPosRow = detailEvent.Row;
                    this.builder.Context.DetailStartPosCol = detailEvent.Col;
                    this.builder.Context.IsFirstPrint = true;
                    // Recomputed for the new data object; page-end events are written only when
                    // this is the last data object for the report.
                    this.builder.Context.IsLastEvent = this.IsLastDataObject();

                }
                else {

                    // Initialize with combine records.
                    this.InitReportBuilder();
                }
                // Both the repeat path and the new-builder path add a page to the workbook already
                // opened by an earlier Init.
                this.builder.AddNewPage(null);
            }
            // Remembered for the repeat check on the next Init.
            this.prevReportId = base.ReportId;
        }

        private bool IsLastDataObject() {
            // Takes the last DataInfo in the container whose ReportId matches; Enumerable.Last
            // throws if there is none. With entries A(R1), B(R2), C(R1) and report R1, only C's
            // data object counts as last.
            DataInfo lastDataInfo = this.CommonData.DataObjectContainer.DataInfoList.Last(
                di => di.ReportId == base.ReportId
            );

            return lastDataInfo.Equals(DataObject.DataInfo);
        }

        /// <summary>
        /// User Customize super-imposition
        /// </summary>
        private void InitUserCustomizeRepository() {

            // Without a customize key the report's own repository and template are used unchanged.
            string customizeKey = this.InputData.UserCustomizeKey;
            if (string.IsNullOrEmpty(customizeKey)) {
                // there is nothing to do.
                return;
            }

            logger.Debug("Initialization for User Customize");

            // Get the path of user defined setting file.
            // The setting file is excel file.  
            var parentPath = Path.Combine(ProjectConfigManager.ProjectPath, PJPath.PROJECT_SERVER_CUSTOM_LAYOUT);
            // The customize folder is the report's folder under the project's custom layout path
            // plus the key, for example <project>/<custom layout>/R1/K1 for report R1 and key K1.
            var sourceDir = Path.Combine(parentPath, this.ReportId);
            var targetDir = Path.Combine(sourceDir, customizeKey);
            // A key that resolves outside the report folder or to the folder itself, such as one
            // containing .., fails IsSubDirectoryOf and is handled like a missing folder: both
            // throw the same ListApplicationException.
            if (!IsSubDirectoryOf(sourceDir, targetDir) || !Directory.Exists(targetDir)) {
                logger.DebugFormat("Target customize key directory does not exists. {0}", targetDir);
                throw new ListApplicationException("E92230");
            }

            // For report R1 the file looked for is R1_Config.xlsx inside the key folder.
            string configPath = Path.Combine(targetDir, string.Format("{0}_Config.xlsx", this.InputData.ReportId));

            // Without a config file the repository is kept as is, and only the template name check
            // below applies.
            if (File.Exists(configPath)) {

                // Create file object file.
                var configFileObject = this.CreateConfigFileObject(configPath);

                // Configuration loader
                var configReader = this.LoadConfigReader(configFileObject);
                // A fresh RepositoryData holding just the current ReportRepository and empty
                // dictionaries is given to the reader, so Read applies the custom layout to that
                // one repository, whose entry 0 then replaces this.ReportRepository.
                RepositoryData repositoryData = new RepositoryData();
                repositoryData.ReportRepositoryList = new List<ReportRepository>();
                repositoryData.QueryDic = new Dictionary<string, CommonQuery>();
                repositoryData.CsvDic = new Dictionary<string, CommonCsv>();
                repositoryData.ObjectDic = new Dictionary<string, CommonObject>();
                repositoryData.ParameterDic = new Dictionary<string, CommonParameter>();

                repositoryData.ReportRepositoryList.Add(this.ReportRepository);
                configReader.RepoData = repositoryData;

                configReader.Read();

                // Replacement of custom layout setting
                this.ReportRepository = configReader.RepoData.ReportRepositoryList[0];
            }

            // correct template file name.
            string templateFileName = this.ReportRepository.ExcelBasical[0].TemplateFileName;
            // If the configured template is not in the key folder, the first file there with the
            // same base name is used when it has an Excel extension: with Sales.xlsx missing and
            // Sales.xlsm present, TemplateFileName becomes Sales.xlsm. If nothing matches, the
            // configured name stays.
            if (!File.Exists(Path.Combine(targetDir, templateFileName))) {

                string pattern = string.Format("{0}.*", Path.GetFileNameWithoutExtension(templateFileName));
                string[] foundFiles = Directory.GetFiles(targetDir, pattern);
                if (foundFiles.Length > 0 && ExcelUtil.IsExcelExtension(foundFiles[0])) {
                    this.ReportRepository.ExcelBasical[0].TemplateFileName = Path.GetFileName(foundFiles[0]);
                }
            }
        }

        /// <summary>
        /// Determines whether the path lies below the base directory.
        /// </summary>
        private static bool IsSubDirectoryOf(string baseDir, string path) {
            // Both paths are made absolute and given exactly one trailing separator, so the prefix
            // match respects whole folder names, and the length check rejects the base folder
            // itself; case is ignored. Base C:\L\R1 with C:\L\R1\K gives true, with C:\L\R1 gives
            // false because the lengths are equal, and with C:\L\R10 gives false because C:\L\R10\
            // does not start with C:\L\R1\.
            char[] separators = new[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
            string basePath = Path.GetFullPath(baseDir).TrimEnd(separators) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path).TrimEnd(separators) + Path.DirectorySeparatorChar;
            return fullPath.Length > basePath.Length
                && fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Generates object that reads the file.
        /// </summary>
        private BaseConfigFileObject CreateConfigFileObject(string configPath) {

            // The reader gets a file object whose UserReportInfo lists this config file under the
            // CONFIG key.
            var fileObject = ExcelConfigFileObjectFactory.Create(configPath);

            UserReportInfo customizeInfo = new UserReportInfo();
            customizeInfo.AddUploadTemplatePath(UserReportInfo.CONFIG, configPath);
            fileObject.UserReportInfo = customizeInfo;
            return fileObject;
        }

        /// <summary>
        /// Generate object of the read configuration file.
        /// </summary>
        private BaseReportConfigReader LoadConfigReader(BaseConfigFileObject configFileObject) {

            // The reader type is loaded by name from a library under the LIBRARY_PATH setting; the
            // cast throws InvalidCastException if the loaded object is not a
            // BaseReportConfigReader.
            var configReader = (BaseReportConfigReader)AssemblyLoader.Load(AppSettingsKey.LIBRARY_PATH,
                "DradeLin.Runtime.Reporting.Axel.dll",
                "DradeLin.Runtime.Reporting.Axel.UserReport.Customize.CustomReportConfigReader");

            configReader.FileObject = configFileObject;
            return configReader;
        }

        /// <summary>
        /// Convert the item ID of the summary target and break item to the ID of column alias from the customize layout.
        /// </summary>
        private void InitItemKeyId() {

            // Covers only the summary and break items of the current event and overwrites their
            // item IDs in place in ReportRepository, so later lookups by SummaryItemId and
            // BreakItemId see the resolved names.
            string eventId = this.DataObject.DataInfo.ReportEvent.EventId;

            foreach (var sumItem in this.ReportRepository.EventSummaryItem.Where(d => d.ReportId == this.ReportId && d.EventId == eventId)) {
                ReportEventRow evt = this.ReportRepository.ReportEvent.SingleOrDefault(e => e.EventId == sumItem.EventId);
                string itemId = this.GetItemIdFromItemKey(evt.DataSourceId, sumItem.SummaryItemKey, sumItem.SummaryItemId);
                sumItem.SummaryItemId = itemId;
            }
            foreach (var brkItem in this.ReportRepository.EventBreakItem.Where(d => d.ReportId == this.ReportId && d.EventId == eventId)) {
                ReportEventRow evt = this.ReportRepository.ReportEvent.SingleOrDefault(e => e.EventId == brkItem.EventId);
                string itemId = this.GetItemIdFromItemKey(evt.DataSourceId, brkItem.BreakItemKey, brkItem.BreakItemId);
                brkItem.BreakItemId = itemId;
            }
        }

        /// <summary>
        /// The item key is obtained from the query item key, and if any, the columns alias is taken from the custom query item.
        /// </summary>
        private string GetItemIdFromItemKey(string dataSourceId, string itemKey, string defItemId) {

            string itemId = null;
            // Only a Database data source whose first query is neither plugin-driven nor Custom
            // maps the key through its query items: key K1 whose query column has alias AMT gives
            // AMT, and an empty alias keeps defItemId. Other data source types and plugin or
            // custom queries keep defItemId.
            DataSourceRow dsRow = this.ReportRepository.DataSource.SingleOrDefault(d => d.DataSourceId == dataSourceId);
            if (dsRow.DataSourceType == DataSourceType.Database) {
                CommonQuery q = RepositoryData.QueryDic[dsRow.DataSourceId];
                if (!(q.Query[0].PluginFlg || q.Query[0].QueryType == QueryType.Custom)) {
                    // Replace with query item key
                    CommonQuery.QueryItemRow qItmRow = q.QueryItem.SingleOrDefault(i => i.QueryColumnKey == itemKey);
                    itemId = string.IsNullOrEmpty(qItmRow.ColumnAlias) ? defItemId : qItmRow.ColumnAlias;
                }
                else {
                    itemId = defItemId;
                }
            }
            else {
                itemId = defItemId;
            }
            return itemId;
        }

        /// <summary>
        /// Builds one summary entry per summary item of the current event, taking
        /// SummaryDetailEventId from the owning detail event's SummaryEventId; SetAmount adds to an
        /// entry when that detail event is output.
        /// </summary>
        private void InitSummaryInfo() {

            this.summaryInfo = new List<EventSummaryInfo>();
            string eventId = this.DataObject.DataInfo.ReportEvent.EventId;
            foreach (var sumItem in this.ReportRepository.EventSummaryItem.Where(d => d.ReportId == this.ReportId && d.EventId == eventId)) {
                ReportDetailEventRow detailEvent = this.ReportRepository.ReportDetailEvent.SingleOrDefault(de => de.EventId == sumItem.EventId && de.DetailEventId == sumItem.DetailEventId);
                this.summaryInfo.Add(new EventSummaryInfo {
                    EventId = sumItem.EventId,
                    DetailEventId = sumItem.DetailEventId,
                    ItemId = sumItem.SummaryItemId,
                    SummaryDetailEventId = detailEvent.SummaryEventId,
                    IsAllAmount = sumItem.AllAmountFlg
                });
            }
        }

        /// <summary>
        /// Initializes the object managing the frequency event.
        /// </summary>
        private void InitEventContext() {
            // Looks for the current event's Record-level detail event with Frequency above zero;
            // SingleOrDefault allows at most one such row and throws on more. Without one,
            // ExistFrequencyEvent stays false and the frequency fields are left unset.
            this.evtContext = new EventContext();

            ReportDetailEventRow freqEvt = this.ReportRepository.ReportDetailEvent.SingleOrDefault(
                d => d.ReportId == this.ReportId &&
                d.EventId == this.DataObject.DataInfo.ReportEvent.EventId &&
                d.OccurUnit == EventOccurUnit.Record && d.Frequency > 0);

            this.evtContext.ExistFrequencyEvent = freqEvt is ReportDetailEventRow;

            if (freqEvt is ReportDetailEventRow) {
                this.evtContext.FrequencyEventId = freqEvt.EventId;
                this.evtContext.FrequencyDetailEventId = freqEvt.DetailEventId;
                this.evtContext.FrequencyCount = freqEvt.Frequency;
            }
        }

        /// <summary>
        /// Loads the report builder and initializes it.
        /// </summary>
        private void InitReportBuilder() {

            // A new builder is loaded by type name, its page handlers are attached, and its
            // report, shared data, workbook and first/last-event flags are set before
            // builder.Init, so they are available from the start.
            this.builder = (BaseReportBuilder)AssemblyLoader.Load(AppSettingsKey.LIBRARY_PATH,
                "DradeLin.Runtime.Reporting.Axel.dll",
                "DradeLin.Runtime.Reporting.Axel.Edit.ReportBuilder.ExcelReportBuilder");

            this.builder.PreAddedNewPage += this.Builder_PreAddedNewPage;
            this.builder.AddedNewPage += this.Builder_AddedNewPage;
            this.builder.ReportId = this.ReportId;
            this.builder.CommonData = this.CommonData;
            this.builder.FileObject = this.FileObject;
            this.builder.Context.IsFirstEvent = true;
            this.builder.Context.IsLastEvent = this.IsLastDataObject();
            this.builder.Init();
        }

        /// <summary>
        /// Handler for the builder's PreAddedNewPage event: writes the page-end events of the
        /// current page unless PageIndex is still 0.
        /// </summary>
        void Builder_PreAddedNewPage() {

            if (this.builder.Context.PageIndex > 0) {
                this.ProcPageEndEvent();
            }

        }

        /// <summary>
        /// Handler for AddedNewPage: page-start events are output before AddPageInfo, so for a page
        /// index seen for the first time no PageInfo exists yet while they run and they record no
        /// break values.
        /// </summary>
        void Builder_AddedNewPage(string pageName) {

            this.ProcPageStartEvent();

            this.AddPageInfo(pageName);
        }

        private void AddPageInfo(string pageName) {

            // Adds an entry only for a page index not yet in the list; an existing entry keeps its
            // name and break values.
            var pageInfo = this.pageInfoList.SingleOrDefault(p => p.PageIndex == this.builder.Context.PageIndex);
            if (pageInfo == null) {
                pageInfo = new PageInfo {
                    PageIndex = this.builder.Context.PageIndex,
                    DoPageEndEvent = false,
                    PageName = pageName,
                    IsBreakInfoSet = false,
                };
                this.pageInfoList.Add(pageInfo);
            }
        }

        /// <summary>
        /// Called once per data record: a deferred page is added first, then data-start (first
        /// record only), break-before-first, record, break-before-after and break-after events run;
        /// on the last record a pending frequency replay, data-end events, final summary values and
        /// page-end events follow.
        /// </summary>
        public override void ProcRecord() {

            if (this.addNewPageFlg) {
                this.builder.AddNewPage(null);
                this.addNewPageFlg = false;
            }

            if (this.DataObject.IsFirstRecord) {
                // Data Start
                this.ProcDataStartEvent();
            }

            // Break before first
            this.ProcBreakBeforeFirstEvent();

            // Record
            this.ProcRecordEvent();

            // Break before after
            this.ProcBreakBeforeAfterEvent();

            // Break
            this.ProcBreakAfterEvent();
            if (this.DataObject.IsLastRecord) {

                // With no data-end events, a pending frequency replay is checked here with no
                // current event; otherwise OutputData does that check for each data-end event.
                if (this.dataEndEvts.Count() == 0) {
                    this.ProcFrequencyEvent(null, true);
                }

                // DatatEnd
                this.ProcDataEndEvent();

                foreach (var eventSumInfo in this.summaryInfo) {

                    // Summaries registered with RegistSummaryPosition for all-amount output still
                    // have queued positions here, and PutLastSummaryValue fills them now that the
                    // last record has been summed.
                    if (eventSumInfo.PositionQueueCount > 0) {
                        this.builder.PutLastSummaryValue(eventSumInfo);
                    }
                }

                this.ProcPageEndEvent();
            }
        }

        /// <summary>
        /// PageStart Event 
        /// </summary>
        private void ProcPageStartEvent() {

            // The condition reduces to IsFirstEvent or IsNewPageForMulti; after the page-start
            // events, MoveDetailStartPosition sets the builder to where detail output begins.
            if (this.builder.Context.IsFirstEvent || (!this.builder.Context.IsFirstEvent && this.builder.Context.IsNewPageForMulti)) {

                foreach (ReportDetailEventRow detailEvent in this.pageStartEvts) {
                    logger.DebugEventInfo(detailEvent);

                    this.OutputData(detailEvent, this.PreEditPage, this.PostEditPage, true);
                }

                this.builder.MoveDetailStartPosition();
            }
        }

        /// <summary>
        /// Page-end events are written only for the last data object of the report, and the current
        /// page is then marked done.
        /// </summary>
        private void ProcPageEndEvent() {

            // PageEnd
            if (this.builder.Context.IsLastEvent) {

                foreach (ReportDetailEventRow detailEvent in this.pageEndEvts) {
                    logger.DebugEventInfo(detailEvent);

                    this.OutputDataForPageEnd(detailEvent, this.PreEditPage, this.PostEditPage);
                }

                // Single throws if the current page index has no PageInfo entry.
                PageInfo pageInfo = this.pageInfoList.Single(p => p.PageIndex == this.builder.Context.PageIndex);
                pageInfo.DoPageEndEvent = true;

                // On the last record with no page pending, earlier pages that never ran their
                // page-end events get them now, each made active with SetActivePage first. With
                // pages 0, 1 and 2 and only page 2 done, pages 0 and 1 are filled in that order.
                if (!this.addNewPageFlg && this.DataObject.IsLastRecord) {
                    foreach (PageInfo pi in this.pageInfoList) {

                        if (!pi.DoPageEndEvent) {

                            pi.DoPageEndEvent = true;
                            this.builder.SetActivePage(pi.PageIndex);
                            // PageEnd
                            foreach (ReportDetailEventRow detailEvent in this.pageEndEvts) {
                                logger.DebugEventInfo(detailEvent);

                                this.OutputDataForPageEnd(detailEvent, this.PreEditPage, this.PostEditPage);
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Data has started. 
        /// </summary>
        private void ProcDataStartEvent() {

            // Runs on the first record of the data object, through the record-level hooks.
            foreach (ReportDetailEventRow detailEvent in this.dataStartEvts) {
                logger.DebugEventInfo(detailEvent);
                this.OutputData(detailEvent, this.PreEditRecord, this.PostEditRecord, true);
            }
        }

        /// <summary>
        /// Do processing at the start of the sub-report.
        /// </summary>
        private void ProcBreakBeforeFirstEvent() {

            // Fires on the first record and whenever any break item of the detail event differs
            // from the previous record.
            foreach (ReportDetailEventRow detailEvent in this.breakBeforeFirstEvts) {

                if (this.CheckBreakBeforeEventOccur(detailEvent)) {
                    logger.DebugEventInfo(detailEvent);

                    this.OutputData(detailEvent, this.PreEditRecord, this.PostEditRecord, true);
                }
            }

        }

        /// <summary>
        /// Do processing at record data output.
        /// </summary>
        private void ProcRecordEvent(bool transferData = true) {

            // transferData is false only when ProcFrequencyEvent replays these events: positions
            // still move, but no cells are written and no amounts are summed.
            foreach (ReportDetailEventRow detailEvent in this.recordEvts) {
                logger.DebugEventInfo(detailEvent);

                this.OutputData(detailEvent, this.PreEditRecord, this.PostEditRecord, transferData);
            }
        }

        /// <summary>
        /// A method to process the frequency event.
        /// </summary>
        private void ProcFrequencyEvent(ReportDetailEventRow currentDetailEvent, bool transferData) {

            // Check whether transfer data or not.
            if (transferData && this.evtContext.OccurFrequencyEvent(currentDetailEvent)) {
                // When the context reports the frequency reached, the record events are replayed
                // FrequencyEventCount times without data and the counter is reset. The replay
                // passes transferData false, so the nested OutputData calls return from this
                // method at once and cannot start another replay.
                this.IsFrequencyEvent = true;
                for (int i = 0; i < this.evtContext.FrequencyEventCount; i++) {
                    this.ProcRecordEvent(transferData: false);
                }
                this.evtContext.InitFrequencyEventCounter();
                this.IsFrequencyEvent = false;
            }
        }

        /// <summary>
        /// Perform processing at the end of the subreport, immediately after the headline section.
        /// </summary>
        private void ProcBreakBeforeAfterEvent() {

            // Uses the same break test as break-before-first but runs after the record events, so
            // its output follows the record.
            foreach (var detailEvent in this.breakBeforeAfterEvts) {

                if (this.CheckBreakBeforeEventOccur(detailEvent)) {
                    logger.DebugEventInfo(detailEvent);

                    this.OutputData(detailEvent, this.PreEditRecord, this.PostEditRecord, true);
                }
            }
        }

        /// <summary>
        /// Do processing at the end of the subreport.
        /// </summary>
        private void ProcBreakAfterEvent() {

            // Fires on the last record and whenever any break item differs from the next record,
            // closing the group that the current record ends.
            foreach (var detailEvent in this.breakAfterEvts) {

                if (this.CheckBreakAfterEventOccur(detailEvent)) {
                    logger.DebugEventInfo(detailEvent);

                    this.OutputData(detailEvent, this.PreEditRecord, this.PostEditRecord, true);
                }
            }
        }

        /// <summary>
        /// Data has finished.
        /// </summary>
        private void ProcDataEndEvent() {

            // Runs on the last record, after the break-after events.
            foreach (ReportDetailEventRow detailEvent in this.dataEndEvts) {
                logger.DebugEventInfo(detailEvent);

                this.OutputData(detailEvent, this.PreEditRecord, this.PostEditRecord, true);
            }
        }

        /// <summary>
        /// Every condition of the detail event must match, each parameter value compared as a
        /// string with FixedValue, and the first mismatch cancels the event. Convert.ToString turns
        /// a null parameter into an empty string; parameter 1 against fixed 1 passes, while 01
        /// against 1 cancels. With UseCondition off or no condition rows the event runs.
        /// </summary>
        private bool CheckEventCondition(ReportDetailEventRow row) {

            var condRet = true;

            logger.DebugFormat("Use DetailEventCondition={0}", row.UseCondition.ToString());

            if (row.UseCondition) {

                var evtConds =
                    from ec in this.ReportRepository.EventCondition
                    where ec.EventId == row.EventId && ec.DetailEventId == row.DetailEventId
                    select ec;

                foreach (var evtCond in evtConds) {

                    string pvalue = Convert.ToString(
                        this.CommonData.InputData.GetParameter(evtCond.ParameterItemId));

                    logger.DebugFormat("Cond ParameterId=[{0}] ParameterValue=[{1}] EventConditionFixedValue=[{2}]",
                        evtCond.ParameterItemId, pvalue, evtCond.FixedValue);

                    if (pvalue != evtCond.FixedValue) {

                        logger.DebugFormat("Event(EventId={0} DetailEventId={1}) is canceled by EventCondition.", row.EventId, row.DetailEventId);
                        condRet = false;
                        break;
                    }
                }
            }

            return condRet;
        }

        /// <summary>
        /// Values are compared as strings, so the number 1 and the text 1 count as equal; the first
        /// record breaks without comparing.
        /// </summary>
        private bool CheckBreakBeforeEventOccur(ReportDetailEventRow row) {
            return this.CheckBreakEventOccur(row, breakItemId => {

                if (this.DataObject.IsFirstRecord)
                {
                    return true;
                }

                string curData = Convert.ToString(this.DataObject.GetCurrentData(breakItemId));
                string preData = Convert.ToString(this.DataObject.GetPrevData(breakItemId));
                if (curData != preData)
                {
                    return true;
                }
                return false;
            });
        }

        /// <summary>
        /// Mirror of the before check that looks at the next record; the last record breaks without
        /// comparing.
        /// </summary>
        private bool CheckBreakAfterEventOccur(ReportDetailEventRow row) {
            return this.CheckBreakEventOccur(row, breakItemId => {

                if (this.DataObject.IsLastRecord) {
                    return true;
                }

                string curData = Convert.ToString(this.DataObject.GetCurrentData(breakItemId));
                string nxtData = Convert.ToString(this.DataObject.GetNextData(breakItemId));
                if (curData != nxtData) {
                    return true;
                }
                return false;
            });
        }

        /// <summary>
        /// Returns true as soon as one break item of the detail event triggers checkFunc; a detail
        /// event with no break items never breaks.
        /// </summary>
        private bool CheckBreakEventOccur(ReportDetailEventRow row, Func<string, bool> checkFunc) {

            bool isBreak = false;

            var evtBrkItms =
                from item in this.ReportRepository.EventBreakItem
                where item.EventId == row.EventId && item.DetailEventId == row.DetailEventId
                select item;

            foreach (var evtBrkItem in evtBrkItms) {
                var breakItemId = evtBrkItem.BreakItemId;
                isBreak = checkFunc(breakItemId);
                if (isBreak) {
                    break;
                }
            }

            return isBreak;
        }

        /// <summary>
        /// Returns the summary item's current Amount and resets it through ResetAmount, so the next
        /// output of that item starts over.
        /// </summary>
        private decimal GetAmount(string eventId, string detailEventId, string summaryItemId) {
            EventSummaryInfo si = this.summaryInfo.SingleOrDefault(s => s.EventId == eventId && s.DetailEventId == detailEventId && s.ItemId == summaryItemId);
            var ret = si == null ? 0 : si.Amount;
            si.ResetAmount();
            return ret;
        }

        /// <summary>
        /// For every summary entry tied to this detail event, the current value of its item is
        /// converted to decimal and handed to the entry's SetAmount; Convert.ToDecimal turns null
        /// into 0 and throws FormatException on non-numeric text.
        /// </summary>
        private void SetAmount(string detailEventId) {

            foreach (var s in this.summaryInfo) {

                if (s.SummaryDetailEventId == detailEventId) {
                    object val = this.DataObject.GetCurrentData(s.ItemId);
                    decimal amount = Convert.ToDecimal(val);
                    s.SetAmount(amount);
                }
            }
        }

        /// <summary>
        /// 明細イベントをもとに、ReportBuilderから定義を参照しAxelRuntimeにデータをセットします
        /// </summary>
        private void OutputData(ReportDetailEventRow currentDetailEvent,
                Func<DataObject, ReportDetailEventRow, bool> prePluginProc,
                Action<DataObject, ReportDetailEventRow> postPluginProc,
                bool transferData = true) {

            // IsPageEvent is set from the event's OccurFactor and saved, then restored after the
            // pre hook, break-before page control and post hook, any of which may change it.
            logger.DebugFormat("{0} Started.", MethodBase.GetCurrentMethod().Name);

            var evtRow = this.ReportRepository.ReportEvent.Single(e => e.EventId == currentDetailEvent.EventId);
            this.builder.Context.IsPageEvent = evtRow.OccurFactor == EventOccurFactor.Event;
            var isPageEvent = this.builder.Context.IsPageEvent;

            // A failed condition returns before the frequency check, hooks, output and summing, so
            // the event has no effect at all.
            if (!this.CheckEventCondition(currentDetailEvent)) {
                // do not anything
                return;
            }

            // check frequency event
            this.ProcFrequencyEvent(currentDetailEvent, transferData);

            // A false result from the pre hook skips break values, printing and page control, but
            // the post hook, page name refresh and summing below still run.
            bool isOutput = prePluginProc(this.DataObject, currentDetailEvent);
            this.builder.Context.IsPageEvent = isPageEvent;

            if (isOutput) {

                // Break-before page control applies from the second record on, so the first group
                // starts on the current page.
                if (currentDetailEvent.OccurUnit == EventOccurUnit.BreakBeforeFirst
                    && currentDetailEvent.PageControlType != PageControlType.None
                     && !this.DataObject.IsFirstRecord) {

                    this.ControlPageForBreakBefore(currentDetailEvent);
                    this.builder.Context.IsPageEvent = isPageEvent;
                }

                // Setting break value
                var pageInfo = this.pageInfoList.SingleOrDefault(p => p.PageIndex == this.builder.Context.PageIndex && p.IsBreakInfoSet == false);
                // The first output event on a page whose break values are not yet set records
                // them.
                if (pageInfo != null) {
                    this.SetBreakItemValues(currentDetailEvent, pageInfo);
                }

                // Print
                this.ControlPrint(currentDetailEvent, transferData);

                // Page control
                if ((currentDetailEvent.OccurUnit == EventOccurUnit.Record
                    || currentDetailEvent.OccurUnit == EventOccurUnit.BreakAfter)
                    && currentDetailEvent.PageControlType != PageControlType.None
                    && !this.DataObject.IsLastRecord) {

                    // Record and break-after page control runs after printing and is skipped on
                    // the last record, so no page, page break or line is added after the final
                    // data.
                    this.ControlPageForBreakAfter(currentDetailEvent);

                }

            }
            else {
                logger.DebugFormat("Event(EventId={0} DetailEventId={1}) is canceled by PreEditPlugin", currentDetailEvent.EventId, currentDetailEvent.DetailEventId);
            }

            postPluginProc(this.DataObject, currentDetailEvent);
            this.builder.Context.IsPageEvent = isPageEvent;

            // The page entry takes the builder's active page name, which output or hooks may have
            // changed.
            var currentPageInfo = this.pageInfoList.Where(pi => pi.PageIndex == this.builder.Context.PageIndex)
                                              .SingleOrDefault();
            if (currentPageInfo != null) {
                this.UpdatePageInfoPageName(currentPageInfo, this.builder.ActivePageName);
            }

            // set summary amount
            if (transferData) {
                // Replayed frequency records skip this, so they are not counted in the summaries.
                this.SetAmount(currentDetailEvent.DetailEventId);
            }

            logger.DebugFormat("{0} End.", MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Handling of data for page output end event
        /// </summary>
        private void OutputDataForPageEnd(ReportDetailEventRow currentDetailEvent,
            Func<DataObject, ReportDetailEventRow, bool> prePluginProc,
            Action<DataObject, ReportDetailEventRow> postPluginProc) {

            // Like OutputData but without frequency replay, break values or page control: a
            // printing event adds its page-end section and transfers data, and amounts are summed
            // whatever the pre hook returned.
            logger.DebugFormat("{0} Started.", MethodBase.GetCurrentMethod().Name);

            var evtRow = this.ReportRepository.ReportEvent.Single(e => e.EventId == currentDetailEvent.EventId);
            this.builder.Context.IsPageEvent = evtRow.OccurFactor == EventOccurFactor.Event;

            if (!this.CheckEventCondition(currentDetailEvent)) {
                // do not anything
                return;
            }

            bool isOutput = prePluginProc(this.DataObject, currentDetailEvent);
            if (isOutput) {

                if (currentDetailEvent.PrintControlType != PrintControlType.None) {

                    this.builder.AddPageEnd(currentDetailEvent.SectionId);

                    this.TransferData(currentDetailEvent, this.DataObject);
                }
            }
            else {
                logger.DebugFormat("Event(EventId={0} DetailEventId={1}) is canceled by PreEditPlugin", currentDetailEvent.EventId, currentDetailEvent.DetailEventId);
            }

            postPluginProc(this.DataObject, currentDetailEvent);

            var pageInfo = this.pageInfoList.Where(pi => pi.PageIndex == this.builder.Context.PageIndex)
                                              .SingleOrDefault();

            if (pageInfo != null) {
                this.UpdatePageInfoPageName(pageInfo, this.builder.ActivePageName);
            }

            this.SetAmount(currentDetailEvent.DetailEventId);

            logger.DebugFormat("{0} End.", MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Looks at every break item of the event, not only this detail event, in SortOrder, and
        /// keeps those whose detail event uses PageControlType.Break; each item's current value is
        /// stored once per page. The page is marked set even if nothing was stored, so later events
        /// on it do not try again.
        /// </summary>
        private void SetBreakItemValues(ReportDetailEventRow currentDetailEvent, PageInfo pageInfo) {

            bool firstBreakInfoSet = this.breakItemIdList.Count == 0;

            var evtBrkItems = from item in this.ReportRepository.EventBreakItem
                              where item.EventId == currentDetailEvent.EventId
                              orderby item.SortOrder
                              select item;

            foreach (var eventBreakItem in evtBrkItems) {
                // ページ毎に今回処理中のイベント対象である分岐キーを収集
                var breakEvent = from ev in this.ReportRepository.ReportDetailEvent
                                 where ev.EventId == eventBreakItem.EventId && ev.DetailEventId == eventBreakItem.DetailEventId
                                 select ev;

                if (breakEvent.Count() > 0 && breakEvent.First().PageControlType == PageControlType.Break) {
                    string breakItemId = eventBreakItem.BreakItemId;

                    object value = this.DataObject.GetCurrentData(breakItemId);

                    if (!pageInfo.BreakInfo.ContainsKey(breakItemId)) {
                        pageInfo.BreakInfo.Add(breakItemId, value);
                        if (firstBreakInfoSet) {
                            this.breakItemIdList.Add(breakItemId);
                        }
                    }
                }
            }

            pageInfo.IsBreakInfoSet = true;

        }

        private void UpdatePageInfoPageName(PageInfo pageInfo, string newPageName) {
            // Replaces the entry's name only when it differs.
            if (pageInfo.PageName != newPageName) {
                var index = this.pageInfoList.IndexOf(pageInfo);
                pageInfo.PageName = newPageName;
                this.pageInfoList[index] = pageInfo;
            }
        }

        /// <summary>
        /// 分岐ページ制御を実施します
        /// </summary>
        private void ControlPageForBreakBefore(ReportDetailEventRow currentDetailEvent) {

            // Runs before printing: Break adds a new page at once, PageBreak puts a page break
            // after the previous block and BreakLine starts a new line. For PageBreak with
            // RowIndex 10 and PrevHeight 3 the break goes at row 13, column 0; with RightFoward
            // printing the column is ColumnIndex plus PrevWidth.
            if (currentDetailEvent.PageControlType == PageControlType.Break) {

                this.builder.AddNewPage(null);

            }
            else if (currentDetailEvent.PageControlType == PageControlType.PageBreak) {

                var col = 0;
                if (currentDetailEvent.PrintControlType == PrintControlType.RightFoward) {
                    col = this.builder.Context.ColumnIndex + this.builder.Context.PrevWidth;
                }
                var row = this.builder.Context.RowIndex + this.builder.Context.PrevHeight;
                this.builder.AddPageBreak(col, row);

            }
            else if (currentDetailEvent.PageControlType == PageControlType.BreakLine) {
                this.builder.AddNewLine();
            }

        }

        /// <summary>
        /// プリントコントロールを実施します
        /// </summary>
        private void ControlPrint(ReportDetailEventRow currentDetailEvent, bool transferData) {

            // Down, RightFoward and Reprint first add a new row, a new column or a template copy
            // for the section; data is written only when transferData is set and PrintControlType
            // is not None, so a None event neither moves nor writes.
            if (currentDetailEvent.PrintControlType == PrintControlType.Down) {
                this.builder.AddNewRow(currentDetailEvent.SectionId, true);
            }
            else if (currentDetailEvent.PrintControlType == PrintControlType.RightFoward) {
                this.builder.AddNewColumn(currentDetailEvent.SectionId, true);
            }
            else if (currentDetailEvent.PrintControlType == PrintControlType.Reprint) {
                this.builder.CopyTemplate(currentDetailEvent.SectionId, true, true);
            }

            if (transferData && currentDetailEvent.PrintControlType != PrintControlType.None) {
                // print.
                this.TransferData(currentDetailEvent, this.DataObject);
            }

        }

        /// <summary>
        /// Same controls as the break-before version, except that Break only sets addNewPageFlg so
        /// the page is added at the next ProcRecord.
        /// </summary>
        private void ControlPageForBreakAfter(ReportDetailEventRow currentDetailEvent) {

            if (currentDetailEvent.PageControlType == PageControlType.Break) {

                // ページを跨ってデータが出力されるのを防ぐため、現在は生成せず、
                // 必死ページ終了後に生成する
                addNewPageFlg = true;

            }
            else if (currentDetailEvent.PageControlType == PageControlType.PageBreak) {

                var col = 0;
                if (currentDetailEvent.PrintControlType == PrintControlType.RightFoward) {
                    col = this.builder.Context.ColumnIndex + this.builder.Context.PrevWidth;
                }
                var row = this.builder.Context.RowIndex + this.builder.Context.PrevHeight;
                this.builder.AddPageBreak(col, row);

            }
            else if (currentDetailEvent.PageControlType == PageControlType.BreakLine) {
                this.builder.AddNewLine();
            }

        }

        /// <summary>
        /// PageStart and PageEnd events are taken from every event in the repository, other units
        /// only from the current data object's event; each set is ordered by SortOrder.
        /// </summary>
        private IEnumerable<ReportDetailEventRow> LoadDetailEvents(EventOccurUnit occurUnit) {

            if (occurUnit == EventOccurUnit.PageStart || occurUnit == EventOccurUnit.PageEnd)
            {

                return from de in ReportRepository.ReportDetailEvent
                        where de.OccurUnit == occurUnit
                        orderby de.SortOrder
                        select de;
            }

            return from de in ReportRepository.ReportDetailEvent
                   where de.EventId == DataObject.DataInfo.ReportEvent.EventId &&
                         de.OccurUnit == occurUnit
                   orderby de.SortOrder
                   select de;


        }

        /// <summary>
        /// データ転記
        /// Excelの明細定義に従ってデータを転記します。
        /// </summary>
        public void TransferData(ReportDetailEventRow detailEvent, DataObject dataObject) {

            // Writes every visible transfer row of the detail event's section; rows of type None
            // are skipped.
            logger.DebugFormat("{0} Started.", MethodBase.GetCurrentMethod().Name);

            var targetTransRows = from trans in this.ReportRepository.DataTransfer
                                  where trans.EventId == detailEvent.EventId
                                    && trans.DetailEventId == detailEvent.DetailEventId
                                    && trans.SectionId == detailEvent.SectionId
                                  select trans;

            foreach (var transRow in targetTransRows) {

                if (transRow.DisplayFlg && transRow.TransferType != TransferType.None) {

                    // Amount rows with IsAllAmount only register the cell, which
                    // PutLastSummaryValue fills on the last record; otherwise the current amount
                    // is written, through PutBeforeSummaryValue for DataStart and BreakBeforeFirst
                    // events, which run before the record events in ProcRecord.
                    if (transRow.TransferType == TransferType.Amount) {

                        var si = this.summaryInfo.SingleOrDefault(s => s.EventId == detailEvent.EventId && s.DetailEventId == detailEvent.DetailEventId && s.ItemId == transRow.TransItemId);

                        if (si.IsAllAmount) {
                            this.builder.RegistSummaryPosition(detailEvent.SectionId, transRow.ItemId, si);
                        }
                        else {

                            var amountVal = this.GetTransferredData(detailEvent, transRow);

                            if (detailEvent.OccurUnit == EventOccurUnit.DataStart || detailEvent.OccurUnit == EventOccurUnit.BreakBeforeFirst) {
                                this.builder.PutBeforeSummaryValue(detailEvent.SectionId, transRow.ItemId, si, amountVal);
                            }
                            else {
                                this.builder.PutValue(detailEvent.SectionId, transRow.ItemId, amountVal);
                            }
                        }
                    }
                    else {

                        var dataVal = this.GetTransferredData(detailEvent, transRow);

                        // Only ImageType None and File are written; File treats the value as an
                        // image path.
                        switch (transRow.ImageType) {
                            case ImageType.None:
                                this.builder.PutValue(detailEvent.SectionId, transRow.ItemId, dataVal);
                                break;
                            case ImageType.File:
                                var filePath = Convert.ToString(dataVal);
                                this.builder.PutImage(detailEvent.SectionId, transRow.ItemId, filePath, transRow.ImageFitFrame);
                                break;
                        }
                    }
                }
            }

            logger.DebugFormat("{0} End.", MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Data values come from DataObject only when the row's data source is the one being
        /// processed; otherwise GetTransferredData returns null.
        /// </summary>
        private bool IsSameDataSourceId(DataTransferRow transRow) {
            return transRow.DataSourceId == this.DataObject.DataSourceId;
        }

        private bool IsSameDataSourceId(string dataSourceId) {
            return dataSourceId == this.DataObject.DataSourceId;
        }

        /// <summary>
        /// Returns the transfer data.
        /// </summary>
        /// <param name="transRow"></param>
        private object GetTransferredData(ReportDetailEventRow detailEvent, DataTransferRow transRow) {

            // Data, RowNumber and Amount yield null when DataObject has no rows. Errors from
            // format and formula evaluation are rethrown as ReportingSystemException in
            // ExcelExpansion mode, while a ReportingSystemException already raised passes through
            // unchanged.
            object ret = null;
            switch (transRow.TransferType) {
                case TransferType.Parameter:
                    ret = this.GetParameter(transRow.ParameterId);
                    break;
                case TransferType.Data:
                    if (this.DataObject.HasRows && this.IsSameDataSourceId(transRow)) {
                        ret = this.DataObject.GetCurrentData(transRow.TransItemId);
                    }
                    break;
                case TransferType.RowNumber:
                    if (this.DataObject.HasRows) {
                        ret = this.GetRowNum();
                    }
                    break;
                case TransferType.Amount:
                    if (this.DataObject.HasRows) {
                        ret = this.GetAmount(transRow.EventId, transRow.DetailEventId, transRow.TransItemId);
                    }
                    break;
                case TransferType.Scala:
                    ret = this.GetScalaData(transRow.DataSourceId, transRow.TransItemId);
                    break;
                case TransferType.Format:
                    try {
                        ret = this.ProcessFormat(detailEvent, transRow);
                    }
                    catch (ReportingSystemException) {
                        throw;
                    }
                    catch (Exception ex) {
                        var rex = new ReportingSystemException(ex, "E50215", Word.ConvertFormatString, transRow.ConvertFormatString);
                        rex.RuntimeMode = RuntimeMode.ExcelExpansion;
                        throw rex;
                    }
                    break;
                case TransferType.Formula:
                    try {
                        ret = this.ProcessFormula(detailEvent, transRow);
                    }
                    catch (ReportingSystemException) {
                        throw;
                    }
                    catch (Exception ex) {
                        var rex = new ReportingSystemException(ex, "E50215", Word.FormulaString, transRow.ConvertFormatString);
                        rex.RuntimeMode = RuntimeMode.ExcelExpansion;
                        throw rex;
                    }
                    break;
                case TransferType.Value:
                    ret = this.GetFixedValue(transRow);
                    break;
            }

            return ret;
        }

        /// <summary>
        /// Process the format string.
        /// </summary>
        private string ProcessFormat(ReportDetailEventRow detailEvent, DataTransferRow transRow, string formatter = null) {

            // Format strings are parsed once per transfer row and evaluated on every call with
            // current values; formatter is passed only by ProcessFormula.
            if (processFormatInfoList == null) {
                this.processFormatInfoList = new List<ProcessFormatInfo>();
            }

            var fmtInf = this.processFormatInfoList.SingleOrDefault(pi => object.ReferenceEquals(pi.TransferRow, transRow));
            if (fmtInf == null) {
                fmtInf = this.GetProcessFormatInfo(transRow.ConvertFormatStringForRuntime);
                fmtInf.TransferRow = transRow;
                this.processFormatInfoList.Add(fmtInf);
            }

            var evtRow = this.ReportRepository.ReportEvent.Single(evt => evt.EventId == detailEvent.EventId);
            return this.GetProcessFormatInfoValue(evtRow, fmtInf, formatter);
        }

        /// <summary>
        /// Gets the process format information.
        /// </summary>
        /// <param name="formatStr"></param>
        private ProcessFormatInfo GetProcessFormatInfo(string formatStr) {

            // Each {...} placeholder is replaced in the template by its position and registered as
            // an item in the same order, so item i fills {i}. Inside, @TIMESTAMP,fmt adds a
            // timestamp item; otherwise the parts are type, data source, item and an optional
            // default, with type written as the TransferType number. Total {T,DS1,AMT,0}, with T
            // the number of TransferType.Data, becomes Total {0} with one data item AMT defaulting
            // to 0.
            ProcessFormatInfo fmtInf = new ProcessFormatInfo();

            var formatStr_tmpl = formatStr;
            var fmtSb = new StringBuilder(formatStr);

            int beginIdx = formatStr.IndexOf("{");
            int paramCount = 0;
            while (beginIdx > -1) {

                // Each found placeholder is removed from the working copy so the next search finds
                // the following one, while fmtSb keeps the full text and receives the numbered
                // form.
                int endIdx = formatStr.IndexOf("}");
                var targetStr = formatStr.Substring(beginIdx, endIdx - beginIdx + 1);
                var innerTargetStr = targetStr.Substring(1, targetStr.Length - 2);
                fmtSb.Replace("{" + innerTargetStr + "}", "{" + paramCount + "}");

                formatStr = formatStr.Remove(beginIdx, endIdx - beginIdx + 1);

                var @params = innerTargetStr.Split(',');

                if ("@TIMESTAMP" == @params[0].Trim()) {
                    fmtInf.AddTimestampItem(@params[1].Trim());
                    
                } else {

                // Non-timestamp placeholders need at least type, data source and item; fewer parts
                // throw with the whole format text.
                if (@params.Length < 3) {
                    var rex = new ReportingSystemException("E50211", Word.ConvertFormatString, formatStr_tmpl);
                    rex.RuntimeMode = RuntimeMode.ExcelExpansion;
                    throw rex;
                }

                var transferType = @params[0].Trim();
                var scalaDataSourceId = @params[1].Trim();
                var itemId = @params[2].Trim();
                string defaultValue = null;
                if (@params.Length == 4) {
                    defaultValue = @params[3].Trim();
                }

                // The data source part is used only for Scala items.
                if (((int)TransferType.Parameter).ToString() == transferType) {
                    fmtInf.AddParameterItem(itemId, defaultValue);
                }
                else if (((int)TransferType.Data).ToString() == transferType) {
                    fmtInf.AddDataItem(itemId, defaultValue);
                }
                else if (((int)TransferType.Scala).ToString() == transferType) {
                    fmtInf.AddScalaDataItem(scalaDataSourceId, itemId, defaultValue);
                }
            }

                beginIdx = formatStr.IndexOf("{");
                paramCount++;
            }

            fmtInf.FormatStringTmpl = fmtSb.ToString();

            return fmtInf;
        }

        /// <summary>
        /// 変換対象書式から変換文字列を生成します。
        /// </summary>
        private string GetProcessFormatInfoValue(ReportEventRow eventRow, ProcessFormatInfo fmtInf, string formatter) {

            // Builds one argument per item: timestamps from GetDateTimeNow, other items from the
            // parameter, current record or scalar source, falling back to the item's default when
            // empty. Data items are read only when there are rows and the event's data source is
            // the current one.
            var argAry = new object[fmtInf.ItemCount];
            for (int i = 0; i < fmtInf.ItemCount; i++) {

                var item = fmtInf.GetItem(i);
                string val = null;

                if(item.IsTimeStamp){
                    argAry[i] = GetDateTimeNow().ToString(item.TimestampFormat);

                } else {
                    switch (item.TransferType) {
                        case TransferType.Parameter:
                            var param = Convert.ToString(InputData.GetParameter(item.ParameterId));
                            val = string.IsNullOrEmpty(param) ? item.DefaultValue : param;
                            break;
                        case TransferType.Data:
                            if (this.DataObject.HasRows && this.IsSameDataSourceId(eventRow.DataSourceId)) {
                                var data = Convert.ToString(this.DataObject.GetCurrentData(item.ItemId));
                                val = string.IsNullOrEmpty(data) ? item.DefaultValue : data;
                            }
                            break;
                        case TransferType.Scala:
                            var scalaData = Convert.ToString(this.GetScalaData(item.DataSourceId, item.ItemId));
                            val = string.IsNullOrEmpty(scalaData) ? item.DefaultValue : scalaData;
                            break;
                    }

                    if (formatter != null && !decimal.TryParse(val, out _)) {
                        throw new ReportingSystemException("E50218", fmtInf.TransferRow.EventId,
                            fmtInf.TransferRow.DetailEventId,
                            fmtInf.TransferRow.SectionId,
                            fmtInf.TransferRow.ItemId,
                            fmtInf.TransferRow.ConvertFormatStringForRuntime,
                            item.ToString(),
                            val);
                    }

                    argAry[i] = string.IsNullOrEmpty(formatter) ? val : string.Format(formatter, val);    
                }
            }

            return string.Format(fmtInf.FormatStringTmpl, argAry);
        }

        /// <summary>
        /// Format the formula and operate
        /// </summary>
        private decimal ProcessFormula(ReportDetailEventRow detailEvent, DataTransferRow transRow) {

            // The formatted expression may hold function blocks [name|expression|digits]; each is
            // computed, rounded, wrapped as a decimal and put back through numbered placeholders
            // before the whole expression is computed. [@ROUND|Convert(2.345,
            // System.Decimal)*2|1]+1 becomes {0}+1, the block rounds 4.69 to 4.7, and Convert(4.7,
            // System.Decimal)+1 is computed.
            decimal ret = 0;
            var argAry = new List<object>();

            // 0. 書式文を生成
            var evalStr = this.ProcessFormat(detailEvent, transRow, formatter: "Convert({0}, System.Decimal)");

            var sb = new StringBuilder(evalStr);

            // 1. 関数部分の評価
            int fncIdx = evalStr.IndexOf("[");
            // Without a function block the formatted expression is computed as is.
            if (fncIdx == -1) {
                ret = ReportBuilderUtil.Compute(evalStr);
            }
            else {

                int paramCount = 0;
                while (fncIdx > -1) {

                    int endFncIdx = evalStr.IndexOf("]");
                    var fncStr = evalStr.Substring(fncIdx, endFncIdx - fncIdx + 1);
                    var innerFncStr = fncStr.Substring(1, fncStr.Length - 2);

                    sb.Replace("[" + innerFncStr + "]", "{" + paramCount + "}");

                    evalStr = evalStr.Remove(fncIdx, endFncIdx - fncIdx + 1);

                    var fncArgs = innerFncStr.Split('|');

                    object val = null;

                    var fncName = fncArgs[0].Trim();
                    var fncVal = fncArgs[1].Trim();
                    var fncDgt = fncArgs[2].Trim();

                    // A block needs a non-empty expression and a numeric digits part, and only
                    // @ROUND, @ROUNDUP and @ROUNDDOWN are accepted; other names throw.
                    if (string.IsNullOrEmpty(fncVal)) {
                        throw new ReportingSystemException("E50214");
                    }
                    if (string.IsNullOrEmpty(fncDgt) || !decimal.TryParse(fncDgt, out _)) {
                        throw new ReportingSystemException("E50213", fncDgt);
                    }

                    if (fncName == "@ROUND") {
                        val = Math.Round(ReportBuilderUtil.Compute(fncVal), Convert.ToInt32(fncDgt));
                    }
                    else if (fncName == "@ROUNDUP") {
                        val = ReportBuilderUtil.RoundUp(ReportBuilderUtil.Compute(fncVal), Convert.ToInt32(fncDgt));
                    }
                    else if (fncName == "@ROUNDDOWN") {
                        val = ReportBuilderUtil.RoundDown(ReportBuilderUtil.Compute(fncVal), Convert.ToInt32(fncDgt));
                    }
                    else {
                        throw new ReportingSystemException("E50212", fncName);
                    }

                    // The rounded result is wrapped as a decimal so the final computation keeps
                    // decimal arithmetic.
                    argAry.Add(string.Format("Convert({0}, System.Decimal)", val));

                    fncIdx = evalStr.IndexOf("[");
                    paramCount++;
                }

                string resolvedEvalStr = string.Format(sb.ToString(), argAry.ToArray());

                // 2. DataTable.Computeにより、計算実施。
                ret = ReportBuilderUtil.Compute(resolvedEvalStr);
            }


            return ret;
        }

        public void MovePages(List<PageInfo> sortedPageInfoList) {

            // Pages are placed in list order at consecutive indexes starting from the lowest
            // current index among them: pages at 3, 5 and 4 listed as B, C, A end with B at 3, C
            // at 4 and A at 5.
            var minPageIndex = sortedPageInfoList.Min(pi => this.builder.GetPageIndex(pi.PageName));
            for (var i = 0; i < sortedPageInfoList.Count; i++) {
                var newIndex = i + minPageIndex;
                PageInfo info = sortedPageInfoList[i];
                this.builder.MovePage(info.PageName, newIndex);
            }
        }

        public DateTime GetDateTimeNow() {

            // Outside Azure the local clock is used. Otherwise the offset must look like +HHMM or
            // -HHMM with hours up to 23 and minutes up to 59, and it is added to or subtracted
            // from UtcNow: +0900 gives UTC plus 9 hours, and -0530 gives UTC minus 5 hours 30
            // minutes. Any other text throws.
            if (!AppSettingsUtil.IsAzurePlatfrom()) {
                return DateTime.Now;
            }

            // The input's TimeZone takes precedence over the Azure config default; with neither
            // set, the local clock is used.
            string offset = string.IsNullOrEmpty(this.CommonData.InputData.TimeZone) ? ServerLibAzureConfig.Common.TimeZone :
                this.CommonData.InputData.TimeZone;

            if (string.IsNullOrEmpty(offset)) {
                return DateTime.Now;
            }

            DateTime utcNow = DateTime.UtcNow;

            Regex regex = new Regex(@"^[+,-]0[0-9][0-5][0-9]$|^[+,-]1[0-9][0-5][0-9]$|^[+,-]2[0-3][0-5][0-9]");
            offset = offset.Trim();

            Match match = regex.Match(offset);

            if (match.Success) {
                var op = match.Value.Substring(0, 1);
                double hour = double.Parse(match.Value.Substring(1, 2));
                double min = double.Parse(match.Value.Substring(3, 2));
                if (op == "+") {
                    utcNow = utcNow.AddHours(hour);
                    utcNow = utcNow.AddMinutes(min);
                } else {
                    utcNow = utcNow.AddHours(hour * -1);
                    utcNow = utcNow.AddMinutes(min * -1);
                }
            } else {
                throw new ReportingSystemException("E90034", offset);
            }

            return utcNow;
        }

        /// <summary>
        /// Does nothing when no builder was created.
        /// </summary>
        public void Terminate() {
            if (this.builder != null) {
                this.builder.Terminate();
            }
        }

        /// <summary>
        /// Page hook: returning false skips output of a page-start or page-end event, while the
        /// post hook still runs.
        /// </summary>
        public virtual bool PreEditPage(DataObject dataObject, ReportDetailEventRow currentDetailEvent) {
            return true;
        }

        public virtual void PostEditPage(DataObject dataObject, ReportDetailEventRow currentDetailEvent) {
        }

        /// <summary>
        /// Record hook for data, break and record events: returning false skips printing and page
        /// control for that event, though its amounts are still summed.
        /// </summary>
        public virtual bool PreEditRecord(DataObject dataObject, ReportDetailEventRow currentDetailEvent) {
            return true;
        }

        public virtual void PostEditRecord(DataObject dataObject, ReportDetailEventRow currentDetailEvent) {
        }
    }
}
