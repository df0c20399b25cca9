/*
 * Runs list-report creation for a request when it is needed. Execute looks for any print entry
 * that is not CSV output and runs in batch mode, and returns without doing anything if there is
 * none. Otherwise CreateConnector loads a list plugin from an assembly picked by platform, hands
 * it the shared runtime data and runs it.
 */
using DradeLin.Common.Consts.Enums;
using DradeLin.Common.Log;
using DradeLin.Common.Resources;
using DradeLin.Common.Util;
using DradeLin.Runtime.Cybelor.Model;
using DradeLin.Runtime.Cybelor.Plugin;

namespace DradeLin.Runtime.Cybelor.Connector
{
    /// <summary>
    /// ジェネリックリストのコネクタを生成するクラスを表します。
    /// </summary>
    internal class ListConnectorFactory
    {
        /// <summary>
        /// ジェネリックリストのコネクタを実行します。
        /// </summary>
        /// <param name="common">共有情報</param>
        public static void Execute(CommonRuntimeData common)
        {
            // A single matching entry is enough to run the connector once; CSV-only or non-batch
            // requests never load the plugin assembly.
            if (common.InputData.PrintInfoList.Exists(r => r.PrintDiv != PrintDiv.CSV && r.RuntimeMode == RuntimeMode.BATCH))
            {
                //帳票生成処理
                CreateConnector(common).Execute();
            }
        }

        /// <summary>
        /// コネクタのインスタンスを生成します。
        /// </summary>
        static IListPlugin CreateConnector(CommonRuntimeData common)
        {
            IListPlugin connector = null;
            // The platform check picks the assembly and type name to load; both branches cast the
            // result to IListPlugin.
            if (AppSettingsUtil.IsAzurePlatfrom())
            {
                connector = (IListPlugin)AssemblyLoader.Load("DradeLin.Runtime.Reporting.ListCreatorAzure.dll", "DradeLin.Runtime.Reporting.ListCreatorAzure.Connector.ListCreatorConnectorAzure");
            }
            else
            {
                connector = (IListPlugin)AssemblyLoader.Load("DradeLin.Runtime.Reporting.ListCreator.dll", "DradeLin.Runtime.Reporting.ListCreator.Connector.ListCreatorConnector");
            }
            // The plugin gets the same CommonRuntimeData instance before Execute, so it reads this
            // request's input data.
            connector.CommonData = common;
            return connector;
        }        
    }
}
