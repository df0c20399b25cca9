using DradeLin.Common.Exceptions;

namespace DradeLin.Runtime.Cybelor.Exceptions
{
    /// <summary>
    /// ヒット件数が0件の場合にスローされる例外です。
    /// </summary>
    public class DataNotFoundException : ListApplicationException
    {
        /// <summary>
        /// デフォルトのコンストラクタです。
        /// </summary>
        public DataNotFoundException() { }

        /// <summary>
        /// エラーコードを設定して初期化します。
        /// </summary>
        /// <param name="code">エラーコード</param>
        public DataNotFoundException(string code) : base(code) { }
        
        /// <summary>
        /// エラーコードと引数を設定して初期化します。
        /// </summary>
        /// <param name="code">エラーコード</param>
        /// <param name="parameter">可変長引数</param>
        public DataNotFoundException(string code, params string[] parameter) : base(code, parameter) { }

    }
}
