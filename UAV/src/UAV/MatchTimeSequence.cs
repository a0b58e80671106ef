/*
 * Searches a list of time intervals for a run that lines up with a base list of intervals, so that
 * two recorded sequences can be aligned. Each start offset in the match list is tried in turn.
 * Match values that are too small to pair with the current base value are skipped, and their time
 * is carried into the next comparison. The first offset that consumes every base value, with total
 * times within 10000 of each other, gives true and the indices to drop. Example with limit 10:
 * base [100, 200] and match [100, 50, 150] at offset 0 pair 100 with 100, skip 50, then pair 200
 * with 150+50, and return true with list_unmatch_index [2].
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UAV
{
    public class MatchTimeSequence
    {
        /// <param name="match_interval_time_zero_limit">匹配时间轴为0时的偏差限制（基准时间轴值不为0，且之前不能有超过偏差限定值的值</param>
        public static bool Match(List<long> list_base_interval_time, List<long> list_match_interval_time, out List<int> list_unmatch_index, int match_interval_time_limit, int match_interval_time_zero_limit = -1)
        {
            // The default of -1 means zero values use the same limit as the others.
            if (match_interval_time_zero_limit < 0)
                match_interval_time_zero_limit = match_interval_time_limit;

            bool is_fail = false;
            bool is_base_terminate = false;
            bool is_match_terminate = false;

            int base_index = 0;

            int match_index = base_index;

            int match_last_index = base_index;

            int i = base_index;

            long match_last_time = 0;

            int sum_next = 0;

            list_unmatch_index = new List<int>();

            // An empty base list gives false with an empty unmatched list; an empty match list
            // also ends in false because the loop never runs.
            if (list_base_interval_time.Count <= 0)
                return false;

            // i is the candidate start offset in the match list, and it is still read after the
            // loop to build the result.
            for (i = 0; i < list_match_interval_time.Count; i++)
            {
                is_match_terminate = false;

                int remain_len = list_match_interval_time.Count - i;

                int remain_loop_len = list_base_interval_time.Count;

                //3、从当前编号开始循环 range 个数
                match_index = 0;

                match_last_index = match_index;

                match_last_time = 0;

                // Cleared for each offset, so only the skips recorded for the last offset tried
                // are kept.
                list_unmatch_index.Clear();

                bool is_good_match = true;
                int max_unmatch_ms = 0;
                long basesum = 0;
                long matchsum = 0;
                while (match_index < list_base_interval_time.Count && match_last_index + i < list_match_interval_time.Count)
                {
                    // A negative base value ends the whole search with false.
                    if (list_base_interval_time[match_index] < 0)
                    {
                        is_fail = true;
                        break;
                    }

                    // A negative match value ends only this offset; the checks below are skipped
                    // and the next offset is tried.
                    if (list_match_interval_time[match_last_index + i] < 0)
                    {
                        is_match_terminate = true;
                        break;
                    }

                    //匹配上
                    if ((list_match_interval_time[match_last_index + i] == 0 &&
                        Math.Abs(list_base_interval_time[match_index]) <= match_interval_time_zero_limit) /*0值的时候使用另外的判定值*/
                        ||
                        ((list_match_interval_time[match_last_index + i] != 0) &&
                        (Math.Abs(list_base_interval_time[match_index] - (list_match_interval_time[match_last_index + i] + match_last_time)) <= match_interval_time_limit)))
                    {
                        // Zero match values are checked against the zero limit alone. Nonzero
                        // values, plus any carried skipped time, must lie within
                        // match_interval_time_limit of the base value.
                        basesum += list_base_interval_time[match_index];
                        matchsum += list_match_interval_time[match_last_index + i];

                        ++match_index;
                        ++match_last_index;

                        match_last_time = 0;
                    }
                    else  //未匹配上
                    {
                        //如果匹配串值小于当前当前匹配减小减去上次未匹配剩余的值，则将当前值当成一个未匹配的值插入
                        if (list_base_interval_time[match_index] <= list_match_interval_time[match_last_index + i] + match_last_time)
                        {
                            // The base value is already no more than the match plus the carry, so
                            // skipping more values would only widen the gap, and this offset is
                            // abandoned.
                            break;
                        }
                        else
                        {
                            matchsum += list_match_interval_time[match_last_index + i];
                            //通过增加last_time偏差的方法处理这个值，在后面匹配的时候，会处理多个这样的值。
                            match_last_time += list_match_interval_time[match_last_index + i];

                            ++match_last_index;
                            // The index is recorded after the increment, one past the value just
                            // skipped.
                            list_unmatch_index.Add(match_last_index + i);
                        }
                    }
                }

                if (sum_next > 0 && list_base_interval_time.Count != list_match_interval_time.Count)
                {
                    is_fail = true;
                }

                if (is_fail)
                    break;

                //4. 判断是否达到最后一个元素
                if (is_match_terminate == false)
                {
                    if (match_index == list_base_interval_time.Count)
                    {
                        is_base_terminate = true;
                    }

                    // A total gap over 10000 sets is_fail, which stops the search at the next pass
                    // and returns false.
                    if (is_base_terminate && (Math.Abs(basesum - matchsum) > 10000))
                    {
                        is_fail = true;
                    }

                    if (is_base_terminate && is_fail == false)
                    {
                        break;                  
                    }
                }
            }

            if (is_base_terminate && is_fail == false)
            {
                // Every index before the winning offset is unmatched, and so are the trailing ones
                // from i + match_last_index + 1 up to list_match_interval_time.Count inclusive.
                for (int l = 0; l < i; l++)
                    list_unmatch_index.Add(l);

                for (int j = i + match_last_index + 1; j < list_match_interval_time.Count + 1; j++)
                    list_unmatch_index.Add(j);

                return true;
            }

            return false;
        }
     
    }
}
