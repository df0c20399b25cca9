/*
 * Decides whether a frequency event should fire as detail-event rows go by. Rows that match the
 * configured event and detail IDs are counted against FrequencyCount, and the number still
 * remaining is kept in FrequencyEventCount. Call InitFrequencyEventCounter before a new run,
 * because OccurFrequencyEvent never resets FrequencyEventCount itself.
 */
using DradeLin.Common.Consts.Enums;
using static DradeLin.Common.DataModel.ReportRepository;


namespace DradeLin.Runtime.Cybelor.Edit.Ex
{
    /// <summary>
    /// 頻度イベント用プロパティ
    /// </summary>
    public class EventContext
    {
        #region フィールド

        /// <summary>
        /// Counts consecutive matching rows since the last reset, and is set back to zero by any
        /// row that reaches the final branch of OccurFrequencyEvent.
        /// </summary>
        private int frequencyCounter;

        #endregion

        #region プロパティ

        /// <summary>
        /// 頻度あり判断プロパティ
        /// </summary>
        public bool ExistFrequencyEvent { get; set; }

        /// <summary>
        /// 頻度イベントID
        /// </summary>
        public string FrequencyEventId { get; set; }

        /// <summary>
        /// 頻度イベント明細ID
        /// </summary>
        public string FrequencyDetailEventId { get; set; }

        /// <summary>
        /// 頻度数
        /// </summary>
        public int FrequencyCount { get; set; }

        /// <summary>
        /// 頻度イベント回数
        /// </summary>
        public int FrequencyEventCount { get; set; }

        #endregion

        #region メソッド

        /// <summary>
        /// 頻度カウンター初期化
        /// </summary>
        public void InitFrequencyEventCounter()
        {
            this.frequencyCounter = 0;
            this.FrequencyEventCount = 0;
        }
        /// <summary>
        /// 頻度イベント判定メソッド
        /// </summary>
        /// <param name="evtRow">イベント行</param>
        /// <returns>true:頻度イベント、false:非頻度イベント</returns>
        public bool OccurFrequencyEvent(ReportDetailEventRow evtRow)
        {
            if (!this.ExistFrequencyEvent)
            {
                return false;
            }

            // A null row means there is no further event row, so a configured frequency event
            // always fires.
            if (null == evtRow)
            {
                return true;
            }

            if (evtRow.OccurUnit == EventOccurUnit.PageStart)
            {
                return false;
            }

            // For example, with FrequencyCount 3, two matching rows leave the counter at 2 and
            // FrequencyEventCount at 1.
            if (FrequencyEventId == evtRow.EventId
                && FrequencyDetailEventId == evtRow.DetailEventId)
            {
                this.frequencyCounter++;
                this.FrequencyEventCount = FrequencyCount - frequencyCounter;
                return false;
            }

            if (FrequencyEventId == evtRow.EventId
                && evtRow.OccurUnit == EventOccurUnit.Record)
            {
                return false;
            }

            // Continuing that example, the next unrelated row resets the counter and returns true
            // because one occurrence is still outstanding.
            this.frequencyCounter = 0;
            return FrequencyEventCount > 0;
        }

        #endregion
    }
}
