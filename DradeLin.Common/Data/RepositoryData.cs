using System.Collections.Generic;
using DradeLin.Common.DataModel;

namespace DradeLin.Common.Data
{
    /// <summary>
    /// The definitions a run uses: its reports and the queries, CSV, object and parameter
    /// definitions they name, each keyed by its ID.
    /// </summary>
    public class RepositoryData
    {
        /// <summary>The reports; the first is the one the run was asked for.</summary>
        public List<ReportRepository> ReportRepositoryList { get; set; } = new List<ReportRepository>();

        /// <summary>Queries by query ID.</summary>
        public Dictionary<string, CommonQuery> QueryDic { get; set; } = new Dictionary<string, CommonQuery>();

        /// <summary>CSV definitions by CSV ID.</summary>
        public Dictionary<string, CommonCsv> CsvDic { get; set; } = new Dictionary<string, CommonCsv>();

        /// <summary>Object definitions by object ID.</summary>
        public Dictionary<string, CommonObject> ObjectDic { get; set; } = new Dictionary<string, CommonObject>();

        /// <summary>Parameter definitions by parameter key.</summary>
        public Dictionary<string, CommonParameter> ParameterDic { get; set; } = new Dictionary<string, CommonParameter>();
    }
}
