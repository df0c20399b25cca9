/*
 * Keeps a running total for one summary item, together with a first-in-first-out queue of sheet,
 * column and row positions. SetAmount adds to the current page's total. ResetAmount moves that
 * total into PrevAmount and starts again from zero. For example, SetAmount(10) and then
 * SetAmount(5) give Amount 15, and ResetAmount then gives PrevAmount 15 and Amount 0.
 */
using System.Collections.Generic;

namespace DradeLin.Runtime.Cybelor.Edit.Ex
{
    /// <summary>
    /// イベント集計情報を表します。
    /// </summary>
    public class EventSummaryInfo
    {
        private decimal amount;
        private decimal prevAmount;
        /// <summary>
        /// Positions come out in the order they were queued.
        /// </summary>
        private Queue<Position> positionQueue;

        public string EventId { get; set; }
        public string DetailEventId { get; set; }
        public string ItemId { get; set; }
        public string SummaryDetailEventId { get; set; }
        public bool IsAllAmount { get; set; }

        /// <summary>
        /// 集計値（改頁毎の値）
        /// </summary>
        public decimal Amount { get { return this.amount; } }

        /// <summary>
        /// 前回改頁までの集計値
        /// </summary>
        public decimal PrevAmount { get { return this.prevAmount; } }

        /// <summary>
        /// Check this count before dequeuing; Queue.Dequeue throws InvalidOperationException when
        /// the queue is empty.
        /// </summary>
        public int PositionQueueCount { get { return this.positionQueue.Count; } }

        public EventSummaryInfo()
        {
            this.positionQueue = new Queue<Position>();
            this.IsAllAmount = false;
        }

        public Position DequeuePosition()
        {
            // Position is a struct, so the caller gets a copy; changing it does not affect queued
            // entries.
            return this.positionQueue.Dequeue();
        }

        public void EnqueuePosition(int sheetIndex, int colIndex, int rowIndex)
        {
            Position position = new Position();
            position.SheetIndex = sheetIndex;
            position.ColIndex = colIndex;
            position.RowIndex = rowIndex;            
            this.positionQueue.Enqueue(position);
        }

        public void SetAmount(decimal value)
        {
            // Adds rather than replaces the value, so calls build up until ResetAmount.
            this.amount += value;
        }


        public void ResetAmount()
        {
            // The previous total is overwritten each time, so only the most recent page's total is
            // kept.
            this.prevAmount = this.amount;
            this.amount = 0;
        }

        #region "内部クラスPosition"

        public struct Position
        {
            /// <summary>
            /// シート番号
            /// </summary>
            public int SheetIndex { get; set; }

            /// <summary>
            /// 列番号
            /// </summary>
            public int ColIndex { get; set; }

            /// <summary>
            /// 行番号
            /// </summary>
            public int RowIndex { get; set; }
        }
        #endregion                    
    }
}
