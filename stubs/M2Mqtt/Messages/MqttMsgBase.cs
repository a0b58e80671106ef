// Stand-in for M2Mqtt (uPLibrary.Networking.M2Mqtt.Messages): the QoS level constants.
namespace uPLibrary.Networking.M2Mqtt.Messages
{
    public abstract class MqttMsgBase
    {
        public const byte QOS_LEVEL_AT_LEAST_ONCE = 0x01;
    }
}
