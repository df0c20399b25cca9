using DradeLin.Common.Consts.Enums;
using DradeLin.Runtime.Cybelor.Model;

namespace DradeLin.Runtime.Cybelor.Plugin {

    /// <summary>プラグイン インターフェイス</summary>
    public interface IListPlugin {

        /// <summary>
        /// 共通出力ロジック呼出し
        /// </summary>
        CommonRuntimeData CommonData { get; set; }

        /// <summary>
        /// 実行メソッド(親Pluginクラスから呼ばれる)
        /// </summary>
        void Execute();
    }
}
