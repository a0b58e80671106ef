using System.Collections.Generic;

namespace UAV
{
    public static class Common
    {
        /// <summary>
        /// Flight modes: custom_mode number → "中文|English", the table CurrentState names modes
        /// with. The vehicle state is accepted for callers that have one; the list is the same
        /// for all.
        /// </summary>
        public static IEnumerable<KeyValuePair<int, string>> getModesList(CurrentState cs = null)
        {
            return CurrentState.modeNames;
        }
    }
}
