using System;
using log4net;
using System.Runtime.InteropServices;
using static MAVLink;

namespace UAV.Joystick
{
    #region Struct

    /// <summary>
    /// Set Stick as axises or buttons
    /// </summary>
    public enum buttonfunction { ChangeMode,
        Do_Set_Relay,
        Do_Repeat_Relay,
        Do_Set_Servo,
        Do_Repeat_Servo,
        Arm,
        Disarm,
        Digicam_Control,
        TakeOff,
        Mount_Mode,
        Toggle_Pan_Stab,
        Gimbal_pnt_track,
        Mount_Control_0,
        Button_axis0,Button_axis1 }

    /// <summary>
    /// As a struct, it is copied on assignment, so change array elements in place, not through a
    /// copy.
    /// </summary>
    public struct JoyChannel
    {
        /// <summary>
        /// The RC Channel the axis maps to
        /// </summary>
        public int channel;
        /// <summary>
        /// The GamePad axis this is
        /// </summary>
        public joystickaxis axis;
        /// <summary>
        /// Should it be revered
        /// </summary>
        public bool reverse;
        /// <summary>
        /// Level of expo
        /// </summary>
        public int expo;
    }

    #endregion Struct

    #region 兼容Linux的原生基础函数
    /// <summary>
    /// 兼容Linux的原生基础函数
    /// </summary>
    public static class Native
    {
        /// <summary>
        /// These bind to libc, which Windows does not provide. SetLastError lets callers read errno
        /// through Marshal.GetLastWin32Error after a failed call.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("libc", SetLastError = true)]
        public static extern int ioctl(IntPtr filedes, int command, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out]ref byte value);
        [System.Runtime.InteropServices.DllImport("libc", SetLastError = true)]
        public static extern int ioctl(IntPtr filedes, int command, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out]ref int value);
        [System.Runtime.InteropServices.DllImport("libc", SetLastError = true)]
        public static extern int ioctl(IntPtr filedes, int command, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.Out]ref string value);
    }
    #endregion 兼容Linux的原生基础函数
}
