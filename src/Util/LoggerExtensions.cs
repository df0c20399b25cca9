using System;
using System.Data.Common;
using DradeLin.Common.Configuration;
using DradeLin.Common.Consts.Enums;
using DradeLin.Common.Data;
using DradeLin.Common.DataModel;
using DradeLin.Common.Exceptions;
using DradeLin.Common.Log;
using DradeLin.Common.Resources;
using DradeLin.Common.Util;
using DradeLin.Common.Util.Db;
using DradeLin.Runtime.Cybelor.Exceptions;

namespace DradeLin.Runtime.Cybelor.Util
{
    /// <summary>
    /// ロガースレッドセーフを実装した拡張メソッドのクラスです。
    /// </summary>
    public static class LoggerExtensions
    {
        /// <summary>
        /// ロガーのDebugを実行します。
        /// </summary>
        /// <param name="logger"></param>
        /// <param name="format"></param>
        /// <param name="args"></param>
        public static void DebugFormat(this ILogger logger, string format, params object[] args)
        {
            logger.Debug(string.Format(format, args));
        }

        /// <summary>
        /// エラー、警告行に関するデバッグログです。
        /// </summary>
        /// <param name="logger"></param>
        /// <param name="row"></param>
        public static void DebugEventInfo(this ILogger logger, ReportRepository.ReportDetailEventRow row)
        {
            logger.DebugFormat("Occured Event. EventId={0} DetailEventId={1} OccurUnit={2} SectionId={3}",
                row.EventId,
                row.DetailEventId,
                row.OccurUnit.ToString(),
                row.SectionId
            );
        }

        /// <summary>
        /// 例外クラスの情報に応じたログを出力します。
        /// </summary>
        /// <param name="logger"></param>
        /// <param name="e"></param>
        public static void Log(this ILogger logger, Exception e)
        {
            // Database exceptions use DbUtil's detail text in place of Message.
            var message = e is DbException ? DbUtil.GetDetailMessage(e as DbException) : e.Message;
            string innerMessage = null;
            if (e.InnerException != null)
            {
                // GetDetailMessage describes the inner exception in most cases, but for a
                // ReportingSystemException it uses that exception's own detail text.
                innerMessage = GetDetailMessage(e);
            }

            // 業務例外はサーバエラー(Fatal)に出力しない
            if (e is ListApplicationException)
            {
                logger.Error(message);
                LogExParam(logger, e as BaseListException, false);
                if (innerMessage != null)
                {
                    logger.Error(innerMessage);
                    // 業務例外の内部エラーで、例外パラメータの設定がある場合にはログに出力する。
                    if (e.InnerException is BaseListException)
                    {
                        // The inner exception's parameters are logged as well, because they may
                        // carry the context of the underlying failure.
                        LogExParam(logger, e.InnerException as BaseListException, false);
                    }
                }
            }
            else
            {
                logger.Fatal(message);
                if (e is BaseListException)
                {
                    LogExParam(logger, e as BaseListException, true);
                }
                logger.Fatal(e.StackTrace);
                if (innerMessage != null)
                {
                    logger.Fatal(innerMessage);
                    logger.Fatal(e.InnerException.StackTrace);
                    if (e.InnerException is BaseListException)
                    {
                        LogExParam(logger, e.InnerException as BaseListException, true);
                    }
                }
            }
        }

        /// <summary>
        /// 例外パラメータをログに出力する。
        /// </summary>
        /// <param name="logger"></param>
        /// <param name="e"></param>
        /// <param name="fatal"></param>
        private static void LogExParam(ILogger logger, BaseListException e, bool fatal)
        {
            // 例外パラメータがある場合
            if (e.ExParamList != null && e.ExParamList.Count > 0)
            {
                if (fatal)
                {
                    logger.Fatal(StrUtil.ToNewLineString(e.ExParamList));
                }
                else
                {
                    logger.Error(StrUtil.ToNewLineString(e.ExParamList));
                }
            }
        }

        /// <summary>
        /// Exceptionから詳細メッセージを取得します。
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public static string GetDetailMessage(this Exception e)
        {
            // Returns null for a ReportingSystemException whose RuntimeMode is not BATCH, ExcelExpansion or
            // UcxCreateCsv. Returns an empty string when there is no inner exception.
            string resultMessage = null;
            if (e is ReportingSystemException && !String.IsNullOrEmpty(((ReportingSystemException)e).DetailErrorMessage))
            {
                var reportingException = (ReportingSystemException)e;
                if (reportingException.RuntimeMode == RuntimeMode.BATCH)
                {
                    resultMessage = String.Format("[{0}:{1}]{2}", Word.ListCreatorError, reportingException.ErrorCode, reportingException.DetailErrorMessage);
                }
                else if (reportingException.RuntimeMode == RuntimeMode.ExcelExpansion)
                {
                    resultMessage = String.Format("[{0}]{1}", Word.ExcelError, reportingException.DetailErrorMessage);
                }
                else if (reportingException.RuntimeMode == RuntimeMode.UcxCreateCsv)
                {
                    resultMessage = String.Format("[{0}]{1}", Word.SvfUcxError, reportingException.DetailErrorMessage);
                }
            }
            else if (e.InnerException is DbException)
            {
                resultMessage = DbUtil.GetDetailMessage(e.InnerException as DbException);
            }
            else
            {
                resultMessage = e.InnerException == null ? "" : e.InnerException.Message;
            }
            
            return resultMessage;
        }

    }
}
