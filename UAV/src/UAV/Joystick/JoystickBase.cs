namespace UAV.Joystick
{
    /// <summary>
    /// Game-pad axes that an RC channel can follow.
    /// </summary>
    public enum joystickaxis
    {
        None
    }

    /// <summary>
    /// Joystick to RC-override mapping: channels 1..16, each following a joystick axis.
    /// </summary>
    public class JoystickBase
    {
        /// <summary>
        /// RC overrides are sent only while enabled.
        /// </summary>
        public bool enabled = false;

        protected JoyChannel[] JoyChannels = new JoyChannel[17];

        /// <summary>
        /// Axis mapped to an RC channel; None when the channel is not mapped.
        /// </summary>
        public joystickaxis getJoystickAxis(int channel)
        {
            if (channel < 0 || channel >= JoyChannels.Length)
                return joystickaxis.None;
            return JoyChannels[channel].axis;
        }
    }
}
