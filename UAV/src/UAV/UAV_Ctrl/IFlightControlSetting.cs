/*
 * Contract for a flight-control settings page: set up, validate input, save, list required
 * parameters.
 */
using System.Collections.Generic;

namespace UAV.UAV_Ctrl
{
    /// <summary>
    /// 飞控设置页
    /// </summary>
    internal interface IFlightControlSetting
    {
        string Name { get; }

        void Init();

        bool VerifyInput();

        void Save();

        List<string> GetRequiredParams();
    }
}
