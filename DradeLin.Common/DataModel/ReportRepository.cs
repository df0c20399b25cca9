using System;
using System.Data;
using DradeLin.Common.Consts.Enums;

namespace DradeLin.Common.DataModel
{
    /// <summary>
    /// A report definition.
    /// </summary>
    [Serializable]
    public class ReportRepository : DataSet
    {
        /// <summary>
        /// Each of the fourteen tables is registered under the name its getter below looks up. A
        /// renamed table makes that getter return null rather than throw.
        /// </summary>
        public ReportRepository()
        {
            DataSetName = "ReportRepository";
            Tables.Add(new BasicalDataTable());
            Tables.Add(new DataSourceDataTable());
            Tables.Add(new DataTransferDataTable());
            Tables.Add(new ReportSectionDataTable());
            Tables.Add(new ReportItemDataTable());
            Tables.Add(new ReportEventDataTable());
            Tables.Add(new ReportDetailEventDataTable());
            Tables.Add(new ExcelBasicalDataTable());
            Tables.Add(new ExcelReportEventDataTable());
            Tables.Add(new EventSummaryItemDataTable());
            Tables.Add(new EventBreakItemDataTable());
            Tables.Add(new EventConditionDataTable());
            Tables.Add(new MultiFormDataTable());
            Tables.Add(new ListBatchDataTable());
        }

        public BasicalDataTable Basical
        {
            // The cast assumes the constructor added this table, and the getters make no other
            // check.
            get { return (BasicalDataTable)Tables["Basical"]; }
        }

        public DataSourceDataTable DataSource
        {
            get { return (DataSourceDataTable)Tables["DataSource"]; }
        }

        public DataTransferDataTable DataTransfer
        {
            get { return (DataTransferDataTable)Tables["DataTransfer"]; }
        }

        public ReportSectionDataTable ReportSection
        {
            get { return (ReportSectionDataTable)Tables["ReportSection"]; }
        }

        public ReportItemDataTable ReportItem
        {
            get { return (ReportItemDataTable)Tables["ReportItem"]; }
        }

        public ReportEventDataTable ReportEvent
        {
            get { return (ReportEventDataTable)Tables["ReportEvent"]; }
        }

        public ReportDetailEventDataTable ReportDetailEvent
        {
            get { return (ReportDetailEventDataTable)Tables["ReportDetailEvent"]; }
        }

        public ExcelBasicalDataTable ExcelBasical
        {
            get { return (ExcelBasicalDataTable)Tables["ExcelBasical"]; }
        }

        public ExcelReportEventDataTable ExcelReportEvent
        {
            get { return (ExcelReportEventDataTable)Tables["ExcelReportEvent"]; }
        }

        public EventSummaryItemDataTable EventSummaryItem
        {
            get { return (EventSummaryItemDataTable)Tables["EventSummaryItem"]; }
        }

        public EventBreakItemDataTable EventBreakItem
        {
            get { return (EventBreakItemDataTable)Tables["EventBreakItem"]; }
        }

        public EventConditionDataTable EventCondition
        {
            get { return (EventConditionDataTable)Tables["EventCondition"]; }
        }

        public MultiFormDataTable MultiForm
        {
            get { return (MultiFormDataTable)Tables["MultiForm"]; }
        }

        public ListBatchDataTable ListBatch
        {
            get { return (ListBatchDataTable)Tables["ListBatch"]; }
        }

        #region Basical
        /// <summary>The report's settings (one row).</summary>
        [Serializable]
        public class BasicalDataTable : TypedTable<BasicalRow>
        {
            public BasicalDataTable() : base("Basical")
            {
                // Keep ReportId and ReportName as the first and second columns, because the output
                // history takes VAL1 and VAL2 by that order.
                AddColumn("ReportId", typeof(string));
                AddColumn("ReportName", typeof(string));
                // This RequiredFlg belongs to this report alone. A MultiForm row carries a
                // separate RequiredFlg for each report listed with it.
                AddColumn("RequiredFlg", typeof(bool));
                AddColumn("NoDataGenerate", typeof(NoDataReportGenerate));
                AddColumn("GenerateMethod", typeof(GenerateMethod));
                // The three target flags are set per report. List Creator batch and AXEL output
                // also have project switches, ProjectInfo.UseListBatch and UseListBatchEx.
                AddColumn("CsvTargetFlg", typeof(bool));
                AddColumn("ListBatchTargetFlg", typeof(bool));
                AddColumn("AxelTargetFlg", typeof(bool));
                // The column is spelled DBConnectId, unlike DbConnectId in ProjectConfig. The
                // property passes the same spelling, so both must change together.
                AddColumn("DBConnectId", typeof(string));
                // FlgUpdateQueryId names a flag-update query, which is built from QueryUpdateItem
                // and QueryUpdateConditionItem rows. It goes with FlgUpdateFlg.
                AddColumn("FlgUpdateFlg", typeof(bool));
                AddColumn("FlgUpdateQueryId", typeof(string));
                // PluginAssemblyName and PluginClassName name the plug-in that PluginFlg turns on,
                // and the four Use flags sit beside them.
                AddColumn("PluginFlg", typeof(bool));
                AddColumn("PluginAssemblyName", typeof(string));
                AddColumn("PluginClassName", typeof(string));
                AddColumn("PluginPreProcUseFlg", typeof(bool));
                AddColumn("PluginPostProcUseFlg", typeof(bool));
                AddColumn("PluginEditLcUseFlg", typeof(bool));
                AddColumn("PluginEditExUseFlg", typeof(bool));
            }
        }

        /// <summary>A row of Basical.</summary>
        public class BasicalRow : TypedRow
        {
            public BasicalRow(DataRowBuilder builder) : base(builder) { }

            /// <summary>Report ID (stored first: the output history joins VAL1).</summary>
            public string ReportId { get { return Get<string>("ReportId"); } set { Set("ReportId", value); } }

            /// <summary>Report name (stored second: the output history reads VAL2).</summary>
            public string ReportName { get { return Get<string>("ReportName"); } set { Set("ReportName", value); } }

            /// <summary>A multi-form run fails when this report has no data.</summary>
            public bool RequiredFlg { get { return Get<bool>("RequiredFlg"); } set { Set("RequiredFlg", value); } }

            public NoDataReportGenerate NoDataGenerate { get { return Get<NoDataReportGenerate>("NoDataGenerate"); } set { Set("NoDataGenerate", value); } }

            public GenerateMethod GenerateMethod { get { return Get<GenerateMethod>("GenerateMethod"); } set { Set("GenerateMethod", value); } }

            /// <summary>The report may be output as CSV.</summary>
            public bool CsvTargetFlg { get { return Get<bool>("CsvTargetFlg"); } set { Set("CsvTargetFlg", value); } }

            /// <summary>The report may be output by List Creator batch.</summary>
            public bool ListBatchTargetFlg { get { return Get<bool>("ListBatchTargetFlg"); } set { Set("ListBatchTargetFlg", value); } }

            /// <summary>The report may be output by AXEL.</summary>
            public bool AxelTargetFlg { get { return Get<bool>("AxelTargetFlg"); } set { Set("AxelTargetFlg", value); } }

            /// <summary>Data connection of the report; empty for the project's default.</summary>
            public string DBConnectId { get { return Get<string>("DBConnectId"); } set { Set("DBConnectId", value); } }

            /// <summary>A flag update runs after the report.</summary>
            public bool FlgUpdateFlg { get { return Get<bool>("FlgUpdateFlg"); } set { Set("FlgUpdateFlg", value); } }

            /// <summary>Query of the flag update.</summary>
            public string FlgUpdateQueryId { get { return Get<string>("FlgUpdateQueryId"); } set { Set("FlgUpdateQueryId", value); } }

            /// <summary>The report has a plug-in factory.</summary>
            public bool PluginFlg { get { return Get<bool>("PluginFlg"); } set { Set("PluginFlg", value); } }

            public string PluginAssemblyName { get { return Get<string>("PluginAssemblyName"); } set { Set("PluginAssemblyName", value); } }

            public string PluginClassName { get { return Get<string>("PluginClassName"); } set { Set("PluginClassName", value); } }

            public bool PluginPreProcUseFlg { get { return Get<bool>("PluginPreProcUseFlg"); } set { Set("PluginPreProcUseFlg", value); } }

            public bool PluginPostProcUseFlg { get { return Get<bool>("PluginPostProcUseFlg"); } set { Set("PluginPostProcUseFlg", value); } }

            public bool PluginEditLcUseFlg { get { return Get<bool>("PluginEditLcUseFlg"); } set { Set("PluginEditLcUseFlg", value); } }

            public bool PluginEditExUseFlg { get { return Get<bool>("PluginEditExUseFlg"); } set { Set("PluginEditExUseFlg", value); } }
        }
        #endregion

        #region DataSource
        /// <summary>The report's data sources; a source's ID is the ID of its query, CSV or object definition.</summary>
        [Serializable]
        public class DataSourceDataTable : TypedTable<DataSourceRow>
        {
            public DataSourceDataTable() : base("DataSource")
            {
                // ReportEvent and DataTransfer rows name a data source by this ID.
                AddColumn("DataSourceId", typeof(string));
                AddColumn("DataSourceType", typeof(DataSourceType));
                AddColumn("DefaultFlg", typeof(bool));
                AddColumn("CacheFlg", typeof(bool));
                AddColumn("NoDataCheckFlg", typeof(bool));
                // The check flags are separate columns from MaxRecord, so a limit can be stored
                // while its check is off.
                AddColumn("MaxRecordCheckFlg", typeof(bool));
                AddColumn("MaxRecord", typeof(int));
            }
        }

        /// <summary>A row of DataSource.</summary>
        public class DataSourceRow : TypedRow
        {
            public DataSourceRow(DataRowBuilder builder) : base(builder) { }

            public string DataSourceId { get { return Get<string>("DataSourceId"); } set { Set("DataSourceId", value); } }

            public DataSourceType DataSourceType { get { return Get<DataSourceType>("DataSourceType"); } set { Set("DataSourceType", value); } }

            /// <summary>The report's main data.</summary>
            public bool DefaultFlg { get { return Get<bool>("DefaultFlg"); } set { Set("DefaultFlg", value); } }

            /// <summary>The data is read into a cached table.</summary>
            public bool CacheFlg { get { return Get<bool>("CacheFlg"); } set { Set("CacheFlg", value); } }

            public bool NoDataCheckFlg { get { return Get<bool>("NoDataCheckFlg"); } set { Set("NoDataCheckFlg", value); } }

            public bool MaxRecordCheckFlg { get { return Get<bool>("MaxRecordCheckFlg"); } set { Set("MaxRecordCheckFlg", value); } }

            public int MaxRecord { get { return Get<int>("MaxRecord"); } set { Set("MaxRecord", value); } }
        }
        #endregion

        #region DataTransfer
        /// <summary>What each output item takes, in output order.</summary>
        [Serializable]
        public class DataTransferDataTable : TypedTable<DataTransferRow>
        {
            public DataTransferDataTable() : base("DataTransfer")
            {
                // A row is placed by EventId, DetailEventId, SectionId and ItemId, the same keys
                // that ReportDetailEvent and ReportItem use for that event and item.
                AddColumn("EventId", typeof(string));
                AddColumn("DetailEventId", typeof(string));
                AddColumn("SectionId", typeof(string));
                AddColumn("ItemId", typeof(string));
                // TransferType sits beside several value fields: DataSourceId with QueryColumnKey
                // and QueryColumnNo, TransItemId, ParameterId and FixedValue.
                AddColumn("TransferType", typeof(TransferType));
                AddColumn("DataSourceId", typeof(string));
                AddColumn("QueryColumnKey", typeof(string));
                // QueryColumnNo is one-based, so the third column of the data is 3, at zero-based
                // index 2.
                AddColumn("QueryColumnNo", typeof(int));
                AddColumn("TransItemId", typeof(string));
                AddColumn("ParameterId", typeof(string));
                // Fixed values are comma separated, so "A,B" holds two values, and no single value
                // can contain a comma.
                AddColumn("FixedValue", typeof(string));
                AddColumn("ImageType", typeof(ImageType));
                AddColumn("ImageFitFrame", typeof(bool));
                AddColumn("DisplayFlg", typeof(bool));
                // ConvertFormatString and ConvertFormatStringForRuntime are kept in separate
                // columns, so the two formats may differ.
                AddColumn("ConvertFormatString", typeof(string));
                AddColumn("ConvertFormatStringForRuntime", typeof(string));
            }
        }

        /// <summary>A row of DataTransfer.</summary>
        public class DataTransferRow : TypedRow
        {
            public DataTransferRow(DataRowBuilder builder) : base(builder) { }

            public string EventId { get { return Get<string>("EventId"); } set { Set("EventId", value); } }

            public string DetailEventId { get { return Get<string>("DetailEventId"); } set { Set("DetailEventId", value); } }

            public string SectionId { get { return Get<string>("SectionId"); } set { Set("SectionId", value); } }

            public string ItemId { get { return Get<string>("ItemId"); } set { Set("ItemId", value); } }

            public TransferType TransferType { get { return Get<TransferType>("TransferType"); } set { Set("TransferType", value); } }

            public string DataSourceId { get { return Get<string>("DataSourceId"); } set { Set("DataSourceId", value); } }

            /// <summary>Key of the query, CSV or object item.</summary>
            public string QueryColumnKey { get { return Get<string>("QueryColumnKey"); } set { Set("QueryColumnKey", value); } }

            /// <summary>One-based column number in the data.</summary>
            public int QueryColumnNo { get { return Get<int>("QueryColumnNo"); } set { Set("QueryColumnNo", value); } }

            public string TransItemId { get { return Get<string>("TransItemId"); } set { Set("TransItemId", value); } }

            public string ParameterId { get { return Get<string>("ParameterId"); } set { Set("ParameterId", value); } }

            /// <summary>Fixed values, comma separated.</summary>
            public string FixedValue { get { return Get<string>("FixedValue"); } set { Set("FixedValue", value); } }

            public ImageType ImageType { get { return Get<ImageType>("ImageType"); } set { Set("ImageType", value); } }

            public bool ImageFitFrame { get { return Get<bool>("ImageFitFrame"); } set { Set("ImageFitFrame", value); } }

            public bool DisplayFlg { get { return Get<bool>("DisplayFlg"); } set { Set("DisplayFlg", value); } }

            public string ConvertFormatString { get { return Get<string>("ConvertFormatString"); } set { Set("ConvertFormatString", value); } }

            public string ConvertFormatStringForRuntime { get { return Get<string>("ConvertFormatStringForRuntime"); } set { Set("ConvertFormatStringForRuntime", value); } }
        }
        #endregion

        #region ReportSection
        /// <summary>Sections of the report layout.</summary>
        [Serializable]
        public class ReportSectionDataTable : TypedTable<ReportSectionRow>
        {
            public ReportSectionDataTable() : base("ReportSection")
            {
                // SectionId is the key that ReportItem, ReportDetailEvent and DataTransfer rows
                // use to name a section.
                AddColumn("SectionId", typeof(string));
                // ListBatchUseFlg is set per section, beside the report-wide ListBatchTargetFlg on
                // Basical.
                AddColumn("ListBatchUseFlg", typeof(bool));
                AddColumn("SortOrder", typeof(int));
            }
        }

        /// <summary>A row of ReportSection.</summary>
        public class ReportSectionRow : TypedRow
        {
            public ReportSectionRow(DataRowBuilder builder) : base(builder) { }

            public string SectionId { get { return Get<string>("SectionId"); } set { Set("SectionId", value); } }

            public bool ListBatchUseFlg { get { return Get<bool>("ListBatchUseFlg"); } set { Set("ListBatchUseFlg", value); } }

            public int SortOrder { get { return Get<int>("SortOrder"); } set { Set("SortOrder", value); } }
        }
        #endregion

        #region ReportItem
        /// <summary>Items of the report layout's sections.</summary>
        [Serializable]
        public class ReportItemDataTable : TypedTable<ReportItemRow>
        {
            public ReportItemDataTable() : base("ReportItem")
            {
                // DataTransfer names an item by the same pair of SectionId and ItemId.
                AddColumn("SectionId", typeof(string));
                AddColumn("ItemId", typeof(string));
                AddColumn("ItemName", typeof(string));
                AddColumn("SortOrder", typeof(int));
            }
        }

        /// <summary>A row of ReportItem.</summary>
        public class ReportItemRow : TypedRow
        {
            public ReportItemRow(DataRowBuilder builder) : base(builder) { }

            public string SectionId { get { return Get<string>("SectionId"); } set { Set("SectionId", value); } }

            public string ItemId { get { return Get<string>("ItemId"); } set { Set("ItemId", value); } }

            public string ItemName { get { return Get<string>("ItemName"); } set { Set("ItemName", value); } }

            public int SortOrder { get { return Get<int>("SortOrder"); } set { Set("SortOrder", value); } }
        }
        #endregion

        #region ReportEvent
        /// <summary>Report events.</summary>
        [Serializable]
        public class ReportEventDataTable : TypedTable<ReportEventRow>
        {
            public ReportEventDataTable() : base("ReportEvent")
            {
                // EventId is the key that ReportDetailEvent, DataTransfer, ExcelReportEvent and
                // the event item tables name. DataSourceId names a DataSource row.
                AddColumn("EventId", typeof(string));
                AddColumn("DataSourceId", typeof(string));
                AddColumn("OccurFactor", typeof(EventOccurFactor));
                AddColumn("SortOrder", typeof(int));
            }
        }

        /// <summary>A row of ReportEvent.</summary>
        public class ReportEventRow : TypedRow
        {
            public ReportEventRow(DataRowBuilder builder) : base(builder) { }

            public string EventId { get { return Get<string>("EventId"); } set { Set("EventId", value); } }

            public string DataSourceId { get { return Get<string>("DataSourceId"); } set { Set("DataSourceId", value); } }

            public EventOccurFactor OccurFactor { get { return Get<EventOccurFactor>("OccurFactor"); } set { Set("OccurFactor", value); } }

            public int SortOrder { get { return Get<int>("SortOrder"); } set { Set("SortOrder", value); } }
        }
        #endregion

        #region ReportDetailEvent
        /// <summary>Detail events of the report events.</summary>
        [Serializable]
        public class ReportDetailEventDataTable : TypedTable<ReportDetailEventRow>
        {
            public ReportDetailEventDataTable() : base("ReportDetailEvent")
            {
                // Detail events carry ReportId and EventId, though ReportEvent rows carry no
                // ReportId. A detail event belongs to the event with its EventId.
                AddColumn("ReportId", typeof(string));
                AddColumn("EventId", typeof(string));
                AddColumn("DetailEventId", typeof(string));
                AddColumn("OccurUnit", typeof(EventOccurUnit));
                AddColumn("SectionId", typeof(string));
                AddColumn("PageControlType", typeof(PageControlType));
                AddColumn("PrintControlType", typeof(PrintControlType));
                AddColumn("Frequency", typeof(int));
                // UseCondition goes with the EventCondition rows that share this row's EventId and
                // DetailEventId.
                AddColumn("UseCondition", typeof(bool));
                AddColumn("SummaryEventId", typeof(string));
                AddColumn("SortOrder", typeof(int));
            }
        }

        /// <summary>A row of ReportDetailEvent.</summary>
        public class ReportDetailEventRow : TypedRow
        {
            public ReportDetailEventRow(DataRowBuilder builder) : base(builder) { }

            public string ReportId { get { return Get<string>("ReportId"); } set { Set("ReportId", value); } }

            public string EventId { get { return Get<string>("EventId"); } set { Set("EventId", value); } }

            public string DetailEventId { get { return Get<string>("DetailEventId"); } set { Set("DetailEventId", value); } }

            public EventOccurUnit OccurUnit { get { return Get<EventOccurUnit>("OccurUnit"); } set { Set("OccurUnit", value); } }

            public string SectionId { get { return Get<string>("SectionId"); } set { Set("SectionId", value); } }

            public PageControlType PageControlType { get { return Get<PageControlType>("PageControlType"); } set { Set("PageControlType", value); } }

            public PrintControlType PrintControlType { get { return Get<PrintControlType>("PrintControlType"); } set { Set("PrintControlType", value); } }

            public int Frequency { get { return Get<int>("Frequency"); } set { Set("Frequency", value); } }

            public bool UseCondition { get { return Get<bool>("UseCondition"); } set { Set("UseCondition", value); } }

            public string SummaryEventId { get { return Get<string>("SummaryEventId"); } set { Set("SummaryEventId", value); } }

            public int SortOrder { get { return Get<int>("SortOrder"); } set { Set("SortOrder", value); } }
        }
        #endregion

        #region ExcelBasical
        /// <summary>The report's Excel settings (one row).</summary>
        [Serializable]
        public class ExcelBasicalDataTable : TypedTable<ExcelBasicalRow>
        {
            public ExcelBasicalDataTable() : base("ExcelBasical")
            {
                AddColumn("TemplateFileName", typeof(string));
            }
        }

        /// <summary>A row of ExcelBasical.</summary>
        public class ExcelBasicalRow : TypedRow
        {
            public ExcelBasicalRow(DataRowBuilder builder) : base(builder) { }

            public string TemplateFileName { get { return Get<string>("TemplateFileName"); } set { Set("TemplateFileName", value); } }
        }
        #endregion

        #region ExcelReportEvent
        /// <summary>Excel settings of the report events.</summary>
        [Serializable]
        public class ExcelReportEventDataTable : TypedTable<ExcelReportEventRow>
        {
            public ExcelReportEventDataTable() : base("ExcelReportEvent")
            {
                AddColumn("ReportId", typeof(string));
                AddColumn("EventId", typeof(string));
                // DetailStartPosType is stored with Row and Col, and this table sets no base or
                // range for either number.
                AddColumn("DetailStartPosType", typeof(DetailStartPosType));
                AddColumn("Row", typeof(int));
                AddColumn("Col", typeof(int));
            }
        }

        /// <summary>A row of ExcelReportEvent.</summary>
        public class ExcelReportEventRow : TypedRow
        {
            public ExcelReportEventRow(DataRowBuilder builder) : base(builder) { }

            public string ReportId { get { return Get<string>("ReportId"); } set { Set("ReportId", value); } }

            public string EventId { get { return Get<string>("EventId"); } set { Set("EventId", value); } }

            public DetailStartPosType DetailStartPosType { get { return Get<DetailStartPosType>("DetailStartPosType"); } set { Set("DetailStartPosType", value); } }

            public int Row { get { return Get<int>("Row"); } set { Set("Row", value); } }

            public int Col { get { return Get<int>("Col"); } set { Set("Col", value); } }
        }
        #endregion

        #region EventSummaryItem
        /// <summary>Summed items of the events.</summary>
        [Serializable]
        public class EventSummaryItemDataTable : TypedTable<EventSummaryItemRow>
        {
            public EventSummaryItemDataTable() : base("EventSummaryItem")
            {
                // The summed, break and condition rows are tied to their detail event by EventId
                // and DetailEventId. EventCondition rows carry no ReportId.
                AddColumn("ReportId", typeof(string));
                AddColumn("EventId", typeof(string));
                AddColumn("DetailEventId", typeof(string));
                AddColumn("SummaryItemKey", typeof(string));
                AddColumn("SummaryItemId", typeof(string));
                AddColumn("AllAmountFlg", typeof(bool));
            }
        }

        /// <summary>A row of EventSummaryItem.</summary>
        public class EventSummaryItemRow : TypedRow
        {
            public EventSummaryItemRow(DataRowBuilder builder) : base(builder) { }

            public string ReportId { get { return Get<string>("ReportId"); } set { Set("ReportId", value); } }

            public string EventId { get { return Get<string>("EventId"); } set { Set("EventId", value); } }

            public string DetailEventId { get { return Get<string>("DetailEventId"); } set { Set("DetailEventId", value); } }

            public string SummaryItemKey { get { return Get<string>("SummaryItemKey"); } set { Set("SummaryItemKey", value); } }

            public string SummaryItemId { get { return Get<string>("SummaryItemId"); } set { Set("SummaryItemId", value); } }

            public bool AllAmountFlg { get { return Get<bool>("AllAmountFlg"); } set { Set("AllAmountFlg", value); } }
        }
        #endregion

        #region EventBreakItem
        /// <summary>Break items of the events.</summary>
        [Serializable]
        public class EventBreakItemDataTable : TypedTable<EventBreakItemRow>
        {
            public EventBreakItemDataTable() : base("EventBreakItem")
            {
                AddColumn("ReportId", typeof(string));
                AddColumn("EventId", typeof(string));
                AddColumn("DetailEventId", typeof(string));
                AddColumn("BreakItemKey", typeof(string));
                AddColumn("BreakItemId", typeof(string));
                // SortOrder orders the break items, while the summed items have no such column.
                AddColumn("SortOrder", typeof(int));
            }
        }

        /// <summary>A row of EventBreakItem.</summary>
        public class EventBreakItemRow : TypedRow
        {
            public EventBreakItemRow(DataRowBuilder builder) : base(builder) { }

            public string ReportId { get { return Get<string>("ReportId"); } set { Set("ReportId", value); } }

            public string EventId { get { return Get<string>("EventId"); } set { Set("EventId", value); } }

            public string DetailEventId { get { return Get<string>("DetailEventId"); } set { Set("DetailEventId", value); } }

            public string BreakItemKey { get { return Get<string>("BreakItemKey"); } set { Set("BreakItemKey", value); } }

            public string BreakItemId { get { return Get<string>("BreakItemId"); } set { Set("BreakItemId", value); } }

            public int SortOrder { get { return Get<int>("SortOrder"); } set { Set("SortOrder", value); } }
        }
        #endregion

        #region EventCondition
        /// <summary>Conditions of the detail events.</summary>
        [Serializable]
        public class EventConditionDataTable : TypedTable<EventConditionRow>
        {
            public EventConditionDataTable() : base("EventCondition")
            {
                AddColumn("EventId", typeof(string));
                AddColumn("DetailEventId", typeof(string));
                AddColumn("ParameterItemId", typeof(string));
                AddColumn("FixedValue", typeof(string));
            }
        }

        /// <summary>A row of EventCondition.</summary>
        public class EventConditionRow : TypedRow
        {
            public EventConditionRow(DataRowBuilder builder) : base(builder) { }

            public string EventId { get { return Get<string>("EventId"); } set { Set("EventId", value); } }

            public string DetailEventId { get { return Get<string>("DetailEventId"); } set { Set("DetailEventId", value); } }

            public string ParameterItemId { get { return Get<string>("ParameterItemId"); } set { Set("ParameterItemId", value); } }

            public string FixedValue { get { return Get<string>("FixedValue"); } set { Set("FixedValue", value); } }
        }
        #endregion

        #region MultiForm
        /// <summary>Other reports output with this one, in order.</summary>
        [Serializable]
        public class MultiFormDataTable : TypedTable<MultiFormRow>
        {
            public MultiFormDataTable() : base("MultiForm")
            {
                // Rows are kept in output order. MultiFormReportId names another report's
                // ReportId, and RequiredFlg applies to that report.
                AddColumn("MultiFormReportId", typeof(string));
                AddColumn("RequiredFlg", typeof(bool));
            }
        }

        /// <summary>A row of MultiForm.</summary>
        public class MultiFormRow : TypedRow
        {
            public MultiFormRow(DataRowBuilder builder) : base(builder) { }

            public string MultiFormReportId { get { return Get<string>("MultiFormReportId"); } set { Set("MultiFormReportId", value); } }

            public bool RequiredFlg { get { return Get<bool>("RequiredFlg"); } set { Set("RequiredFlg", value); } }
        }
        #endregion

        #region ListBatch
        /// <summary>The report's List Creator settings (one row).</summary>
        [Serializable]
        public class ListBatchDataTable : TypedTable<ListBatchRow>
        {
            public ListBatchDataTable() : base("ListBatch")
            {
                AddColumn("FormDefinitionName", typeof(string));
            }
        }

        /// <summary>A row of ListBatch.</summary>
        public class ListBatchRow : TypedRow
        {
            public ListBatchRow(DataRowBuilder builder) : base(builder) { }

            public string FormDefinitionName { get { return Get<string>("FormDefinitionName"); } set { Set("FormDefinitionName", value); } }
        }
        #endregion
    }
}
