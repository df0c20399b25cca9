using DradeLin.Runtime.Cybelor.Plugin;

namespace DradeLin.Runtime.Cybelor.DataAccess
{
    /// <summary>
    /// 事前(執行)・事後処理プラグインを呼び出すクラス
    /// </summary>
    public abstract class BasePrePostPlugin : BaseQueryAccessPlugin
    {
        /// <summary>
        /// 処理を実行
        /// </summary>
        public abstract void Execute();
    }
}
