/*
 * Runs the user-form connector plugin only when at least one print request asks for printing in
 * UcxCreateCsv runtime mode. The plugin is loaded by reflection, given the shared runtime data and
 * then executed. If no print request qualifies, nothing is loaded and nothing runs.
 */
using System;
using DradeLin.Common.Consts;
using DradeLin.Common.Consts.Enums;
using DradeLin.Common.Log;
using DradeLin.Common.Resources;
using DradeLin.Common.Util;
using DradeLin.Runtime.Cybelor.Model;
using DradeLin.Runtime.Cybelor.Model.Input;
using DradeLin.Runtime.Cybelor.Model.Output;
using DradeLin.Runtime.Cybelor.Plugin;

namespace DradeLin.Runtime.Cybelor.Connector
{
    /// <summary>
    /// ユーザ帳票の連携プラグインのFactoryクラス
    /// </summary>
    class UcxConnectorFactory
    {

        /// <summary>
        /// ユーザ帳票の処理プラグイン
        /// </summary>
        public static void Execute(CommonRuntimeData common)
        {
            // ユーザ様式印刷を行うかチェック
            // ユーザ帳票モード以外は未実行
            if (common.InputData.PrintInfoList.Exists(r => r.PrintDiv != PrintDiv.None && r.RuntimeMode == RuntimeMode.UcxCreateCsv))
            {
                // Exists stops at the first match, so several qualifying print requests still
                // create and run the plugin only once, and an empty PrintInfoList skips it.
                CreateConnector(common).Execute();
            }
        }

        /// <summary>
        /// ユーザ帳票連携プラグインオブジェクト作成
        /// </summary>
        /// <returns>プラグインオブジェクト</returns>
        private static IListPlugin CreateConnector(CommonRuntimeData common)
        {
            // The explicit cast throws InvalidCastException if the loaded type does not implement
            // IListPlugin.
            IListPlugin connectorPlugin = (IListPlugin)AssemblyLoader.Load(
                "DradeLin.Runtime.Reporting.Ucx.dll", "DradeLin.Runtime.Reporting.Ucx.Connector.UcxConnector");
            // CommonData must be assigned before Execute is called on the returned plugin, because
            // the plugin reaches the input data only through it.
            connectorPlugin.CommonData = common;
            return connectorPlugin;
        }
    }
}
