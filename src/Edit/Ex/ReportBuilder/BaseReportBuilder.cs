using System;
using DradeLin.Common.Consts.Enums;
using DradeLin.Runtime.Cybelor.Model.Input;
using DradeLin.Runtime.Cybelor.Model;
using System.Drawing;

namespace DradeLin.Runtime.Cybelor.Edit.Ex.ReportBuilder
{
    /// <summary>
    /// 帳票作成クラスの親クラスを表します。
    /// </summary>
    /// <remarks>
    /// 帳票作機能の提供するクラスは、必ずこの親クラスを継承する。
    /// </remarks>
    public abstract class BaseReportBuilder
    {

        /// <summary>
        /// ページ追加前に行うイベント
        /// </summary>
        public abstract event Action PreAddedNewPage;

        /// <summary>
        /// ページ追加後に行うイベント
        /// </summary>
        public abstract event Action<string> AddedNewPage;

        /// <summary>
        /// アクティブなページ名を取得・設定する。
        /// </summary>
        /// <remarks>
        /// アクティブなページの変更はＨＴＭＬ帳票で有効。
        /// </remarks>
        public abstract string ActivePageName { get; set; }

        /// <summary>
        /// 初期化処理を実行します。
        /// </summary>
        public abstract void Init();

        /// <summary>
        /// ページを追加する
        /// </summary>
        /// <remarks>
        /// pageName が省略された場合、ページ名は自動的に Page? が使用される
        /// ページ名が指定された場合 ページテンプレートは 使用されない
        /// ExcelおよびAXELの場合はテンプレートのSheetを指定することで、ページテンプレートで指定したページ名を活用することができる
        /// </remarks>
        /// <param name="pageName">追加するページの名前</param>
        public abstract void AddNewPage(string pageName = null);

        /// <summary>
        /// 明細開始位置を明示します。
        /// </summary>
        /// <remarks>
        /// ヘッダーで行う文字列置換の後に実行する必要がある。
        /// </remarks>
        public abstract void MoveDetailStartPosition();

        /// <summary>
        /// 明細を行追加して中央部に表示します。
        /// </summary>
        /// <param name="sectionId">セクションID</param>
        public void AddNewRow(string sectionId)
        {
            // This form always passes isFw false, so fixed-length reports must call the
            // two-argument overload.
            AddNewRow(sectionId, false);
        }

        /// <summary>
        /// 明細を行追加して中央部に表示します。
        /// </summary>
        /// <param name="sectionId">セクションID</param>
        /// <param name="isFw">固定長帳票の場合true</param>
        /// <remarks>
        /// メソッドが呼ばれた際はセクションの最終行をコピーして、最終行のアイテムは明細テンプレートの際
        /// にアイテムテンプレートに設定された初期値に戻される。
        /// ただしBookendValueを設定した項目は初期値に戻されない。
        /// アイテムテンプレートで行高さ3で設定されていて、EndRowが5となっている場合の指示は下記と同様。
        /// COPYTEMPLATE(restoreValue = false)
        /// ↓
        /// ADDNEWROW(restoreValue = false)
        /// ↓
        /// COPYTEMPLATE(restoreValue = true)
        /// </remarks>
        public abstract void AddNewRow(string sectionId, bool isFw);

        /// <summary>
        /// 明細を列追加して中央部に表示します。
        /// </summary>
        /// <param name="sectionId">セクションID</param>
        public void AddNewColumn(string sectionId)
        {
            // This form always passes isFw false, so fixed-length reports must call the
            // two-argument overload.
            AddNewColumn(sectionId, false);
        }

        /// <summary>
        /// 明細を列追加して中央部に表示します。
        /// </summary>
        /// <param name="sectionId">セクションID</param>
        /// <param name="isFw">固定長帳票の場合true</param>
        /// <remarks>
        /// メソッドが呼ばれた際はセクションの最終列をコピーして、最終行のアイテムは明細テンプレートの際
        /// にアイテムテンプレートに設定された初期値に戻される。
        /// ただしBookendValueを設定した項目は初期値に戻されない。
        /// アイテムテンプレートで行高さ3で設定されていて、EndRowが5となっている場合の指示は下記と同様。
        /// COPYTEMPLATE(restoreValue = false)
        /// ↓
        /// ADDNEWCOLUMN(restoreValue = false)
        /// ↓
        /// COPYTEMPLATE(restoreValue = true)
        /// </remarks>
        public abstract void AddNewColumn(string sectionId, bool isFw);

        /// <summary>
        /// セクションの下部にまとめて表示置き換え文字列（== "}})を追加します。
        /// </summary>
        /// <param name="sectionId">セクションID</param>
        /// <remarks>
        /// 一度の操作で下部３行までの置き換え文字列を追加出来る。
        /// </remarks>
        public abstract void AddPageEnd(string sectionId);

        /// <summary>
        /// ページ割の位置を明示します。
        /// </summary>
        /// <param name="col">列番号</param>
        /// <param name="row">行番号</param>
        public abstract void AddPageBreak(int col, int row);

        /// <summary>
        /// 帳票に改行を入れます。
        /// </summary>
        public abstract void AddNewLine();

        /// <summary>
        /// テンプレートを明細欄最終行もに設定する。
        /// </summary>
        /// <param name="sectionId">セクションID</param>
        public void CopyTemplate(string sectionId)
        {
            // Both short forms pass restoreValue false, so the copied row keeps its current
            // values. Only the three-argument overload can restore the template values.
            CopyTemplate(sectionId, false, false);
        }

        /// <summary>
        /// テンプレートを明細欄最終行もに設定する。
        /// </summary>
        /// <param name="sectionId">セクションID</param>
        /// <param name="isFw">固定長帳票の場合true</param>
        public void CopyTemplate(string sectionId, bool isFw)
        {
            // isFw is passed through unchanged, and restoreValue stays false.
            CopyTemplate(sectionId, false, isFw);
        }

        /// <summary>
        /// テンプレートを帳票追加行目位置に反映する
        /// </summary>
        /// <param name="sectionId">セクションID</param>
        /// <param name="restoreValue">明細テンプレート設定値を反映するかどうかのフラグ。
        /// trueの場合には元に戻す falseの場合値は維持</param>
        /// <param name="isFw">固定長帳票の場合はtrue</param>
        public abstract void CopyTemplate(string sectionId, bool restoreValue, bool isFw);


        /// <summary>
        /// 置き換え文字列をセットする
        /// </summary>
        /// <param name="sectionId">セクションの名前</param>
        /// <param name="itemId">アイテムの名前</param>
        /// <param name="value">置き換え文字列</param>
        public abstract void PutValue(string sectionId, string itemId, object value);

        /// <summary>
        /// 任意の位置に値を設定する。
        /// </summary>
        /// <param name="col">列番号。ExcelとAXELの場合は、ASCIから換算した数値を指定する。</param>
        /// <param name="row">行番号。ExcelとAXELの場合は、数値を指定する。</param>
        /// <param name="value">置き換え文字列</param>
        public abstract void PutValue(int col, int row, object value);

        /// <summary>
        /// 現在のアクティブセルに値を設定する。
        /// </summary>
        /// <param name="value">置き換え文字列</param>
        public abstract void PutValue(object value);

        /// <summary>
        /// セクションと画像ＩＤを指定して画像ファイルを挿入する
        /// </summary>
        /// <param name="sectionId">セクションの名前</param>
        /// <param name="itemId">画像ＩＤ</param>
        /// <param name="fileName">ファイル名</param>
        /// <param name="imageFitFrame">画像を枠内のサイズに収める</param>
        public abstract void PutImage(string sectionId, string itemId, string fileName, bool imageFitFrame);

        /// <summary>
        /// セクションと画像ＩＤを指定してイメージを挿入する
        /// </summary>
        /// <param name="sectionId">セクションの名前</param>
        /// <param name="itemId">画像ＩＤ</param>
        /// <param name="image">イメージ</param>
        /// <param name="imageFitFrame">画像を枠内のサイズに収める</param>
        public abstract void PutImage(string sectionId, string itemId, Image image, bool imageFitFrame);

        /// <summary>
        /// 座標を指定して画像ファイルを挿入する。
        /// </summary>
        /// <param name="col">列番号</param>
        /// <param name="row">行番号</param>
        /// <param name="fileName">ファイル名</param>
        /// <param name="imageFitFrame">画像を枠内のサイズに収める</param>
        public abstract void PutImage(int col, int row, string fileName, bool imageFitFrame);

        /// <summary>
        /// 座標を指定してイメージを挿入する。
        /// </summary>
        /// <param name="col">列番号</param>
        /// <param name="row">行番号</param>
        /// <param name="image">イメージ</param>
        /// <param name="imageFitFrame">画像を枠内のサイズに収める</param>
        public abstract void PutImage(int col, int row, Image image, bool imageFitFrame);

        /// <summary>
        /// 画像を挿入する
        /// </summary>
        /// <param name="fileName">ファイル名</param>
        /// <param name="imageFitFrame">画像を枠内のサイズに収める</param>
        public abstract void PutImage(string fileName, bool imageFitFrame);

        /// <summary>
        /// 画像を挿入する
        /// </summary>
        /// <param name="image">イメージ</param>
        /// <param name="imageFitFrame">画像を枠内のサイズに収める</param>
        public abstract void PutImage(Image image, bool imageFitFrame);

        /// <summary>
        /// 前回改ページ時の集計値をセクション位置に出力する。
        /// </summary>
        /// <param name="sectionId">セクションID</param>
        /// <param name="itemId">アイテムID</param>
        /// <param name="sumInf">イベント集計情報</param>
        /// <param name="value">値</param>
        public abstract void PutBeforeSummaryValue(string sectionId, string itemId, EventSummaryInfo sumInf, object value);

        /// <summary>
        /// 最後の集計結果をセクション位置に出力する。
        /// </summary>
        /// <param name="sumInf">イベント集計情報</param>
        public abstract void PutLastSummaryValue(EventSummaryInfo sumInf);

        /// <summary>
        /// 集計値の位置を登録する。
        /// </summary>
        /// <param name="sectionId">セクションID</param>
        /// <param name="itemId">アイテムID</param>
        /// <param name="sumInf">イベント集計情報</param>
        public abstract void RegistSummaryPosition(string sectionId, string itemId, EventSummaryInfo sumInf);

        /// <summary>
        /// アクティブセルを設定する
        /// </summary>
        /// <param name="col">列番号</param>
        /// <param name="row">行番号</param>
        public abstract void SetActivePosition(int col, int row);

        /// <summary>
        /// アクティブセルを取得する。
        /// </summary>
        /// <param name="col">列番号</param>
        /// <param name="row">行番号</param>
        public abstract void GetActivePosition(out int col, out int row);

        /// <summary>
        /// ページ番号（index）を指定してアクティブページを設定する。
        /// </summary>
        /// <remarks>
        /// 既存のページの中からIndex指定でアクティブなページを指定する。
        /// ExcelとAXELの場合は、最内等にシートが無い場合、エラーになる。
        /// </remarks>
        public abstract void SetActivePage(int pageIndex);

        /// <summary>
        /// ページ名を指定してアクティブページを設定する。
        /// </summary>
        /// <remarks>
        /// 指定された名前のページがアクティブなページとして設定される。
        /// ExcelとAXELの場合は、指定されたページ名が無い場合エラーになる。
        /// また、新規にページ名を作成する事は出来ない。
        /// </remarks>
        public abstract void SetActivePage(string pageName);

        /// <summary>
        /// ページ名を指定して、帳票内のページ位置を取得する
        /// </summary>
        /// <remarks>
        /// 指定された名前のページの位置が返る。
        /// ExcelとAXELの場合は、指定されたページ名が無い場合エラーになる。
        /// また、新規にページ名を作成する事は出来ない。
        /// </remarks>
        public abstract int GetPageIndex(string pageName);

        /// <summary>
        /// ページの順番を移動させる
        /// </summary>
        /// <param name="pageName">移動させるページ名</param>
        /// <param name="destIndex">移動先のページ位置</param>
        public abstract void MovePage(string pageName, int destIndex);

        /// <summary>
        /// 終了処理を実行します。
        /// </summary>
        public abstract void Terminate();


        /// <summary>
        /// 共通情報を設定
        /// </summary>
        public CommonRuntimeData CommonData { get; internal set; }

        /// <summary>
        /// Builderで入出力するコンテキスト情報
        /// </summary>
        public BaseReportBuilderContext Context { get; set; }

        /// <summary>
        /// ファイルオブジェクト
        /// </summary>
        internal BaseReportFileObject FileObject { get { return this.fileObject; } set { this.fileObject = value; } }

        /// <summary>
        /// レポートId
        /// </summary>
        internal string ReportId { get { return this.reportId; } set { this.reportId = value; } }

        /// <summary>
        /// レポートID
        /// </summary>
        protected string reportId;

        /// <summary>
        /// ファイルオブジェクト
        /// </summary>
        protected BaseReportFileObject fileObject;

    }


}
