/*
 * Keeps an undo/redo history of waypoint map edits as a list with a cursor. pointer counts how
 * many entries are currently applied. Adding an entry drops any entries at or after pointer, so
 * redo is lost after a new edit. Undo steps pointer back and returns the entry to reverse. Redo
 * returns the entry at pointer and steps forward. Both return null at the ends. Example: after
 * adding A and B, pointer is 2; Undo returns B and sets pointer to 1; Redo returns B again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace UAV
{
    public class OperationHistory
    {
        /// <summary>
        /// 记录当前位置
        /// </summary>
        public int pointer = 0;

        /// <summary>
        /// 航点图上操作的对象
        /// </summary>
        public enum OperationObject
        {
            Waypoint,
            StartPoint,
            HomePoint,
            LoiterPoint,
            None,
        }

        public enum OperationType
        {
            ADD,
            CHANGE,
            DELETE,
            INSERT,
            DELETEALL,
            None,
        }
        public class HistoryItem
        {
            public object oldHistory = null;
            public object newHistory = null;
            public OperationObject operationObject = OperationObject.None;
            public OperationType operationType = OperationType.None;
            /// <summary>
            /// The four-argument addHistoryItem leaves this at -1.
            /// </summary>
            public int id = -1;
        }
        /// <summary>
        ///  Undo 或 Redo 的数据
        /// </summary>
        private HistoryItem currentItem;
        /// <summary>
        /// 保存历史对象，按时间先后进行保存
        /// </summary>
        private List<HistoryItem> list_historyItem = new List<HistoryItem>();

        private bool isCurrentItem = true;

        /// <summary>
        /// 向链表中添加一个历史操作
        /// </summary>
        /// <param name="item"></param>
        public void addHistoryItem(HistoryItem item)
        {
            if (pointer < list_historyItem.Count)
            {
                // If A and B were added, both undone (pointer 0) and C is then added, both are
                // removed and the list becomes [C] with pointer 1.
                list_historyItem.RemoveRange(pointer, list_historyItem.Count - pointer);               
            }

            list_historyItem.Add(item);
            currentItem = item;
            pointer++;
        }

        /// <summary>
        /// 向链表中添加一个历史操作
        /// </summary>
        /// <param name="oo"> 操作对象 </param>
        /// <param name="ot"> 操作方式 </param>
        /// <param name="oh"> 旧值 </param>
        /// <param name="nh"> 新值 </param>
        public void addHistoryItem(OperationObject oo, OperationType ot, object oh, object nh)
        {
            HistoryItem hi = new HistoryItem()
            {
                operationObject = oo,
                operationType = ot,
                oldHistory = oh,
                newHistory = nh
            };

            addHistoryItem(hi);
        }

        /// <summary>
        /// 撤销上一步操作
        /// </summary>
        public HistoryItem Undo()
        {

            if (pointer <= 0)
                return null;

            pointer--;

            // Returns the entry at the new pointer, which is the most recently applied one, so the
            // caller can apply its oldHistory.
            return list_historyItem[pointer];

        }

        /// <summary>
        /// 重做上一步操作
        /// </summary>
        public HistoryItem Redo()
        {

            if (pointer < list_historyItem.Count)
            {
                // Post-increment returns the entry that was undone last and marks it as applied
                // again.
                return list_historyItem[pointer++];
            }
            return null;
        }
    }
}
