using System.Collections.Generic;
using System.Linq;
using DradeLin.Runtime.Cybelor.DataAccess;
using DradeLin.Runtime.Cybelor.Edit.Csv;
using DradeLin.Runtime.Cybelor.Model.Output;
using DradeLin.Runtime.Cybelor.Plugin;

namespace DradeLin.Runtime.Cybelor.TestPlugin
{
    /// <summary>
    /// The plug-ins of the sample report SAMPLE_GEN_PLUGIN. Each step is noted in the list that the
    /// caller hands in as user object "steps".
    /// </summary>
    public class TestPluginFactory : BaseListPluginFactory
    {
        public override BasePrePostPlugin CreatePreProcPlugin()
        {
            return new StepPlugin() { Step = "pre" };
        }

        public override BasePrePostPlugin CreatePostProcPlugin()
        {
            return new StepPlugin() { Step = "post" };
        }

        public override BaseCsvEditPlugin CreateCsvEditPlugin()
        {
            return new UpperCaseCsvEditPlugin();
        }
    }

    /// <summary>Notes its step, and on error the error's message ID.</summary>
    public class StepPlugin : BasePrePostPlugin
    {
        /// <summary>The step noted.</summary>
        public string Step { get; set; }

        public override void Execute()
        {
            var e = ResultData.Exception as DradeLin.Common.Exceptions.BaseListException;
            ((List<string>)GetUserObject("steps")).Add(e == null ? Step : Step + ":" + e.MessageId);
        }
    }

    /// <summary>Writes the third column (the item name) in upper case.</summary>
    public class UpperCaseCsvEditPlugin : BaseCsvEditPlugin
    {
        public override void EditRecord(DataObject dataObject)
        {
            List<object> row = GetDataTransferList().Select(t => dataObject.GetCurrentData(t.QueryColumnNo - 1)).ToList();
            row[2] = row[2].ToString().ToUpperInvariant();
            ((List<string>)GetUserObject("steps")).Add("edit");
            Write(row);
        }
    }
}
