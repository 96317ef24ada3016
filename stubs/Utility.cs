// Stand-in for the loading program's Utility, CommLayerInterface, NetworkLayout and
// DeviceLayerInterface assemblies: only the members the plug-in uses.
namespace Utility
{
    /// <summary>
    /// The ids and names of the program's features.
    /// </summary>
    public static class FeatureSet
    {
        public static class MotorControl
        {
            public const string FeatureId = "MotorControl";
            public const string ScriptId = "MotorControlScript";
            public const string ShortName = "Motor Control";
            public const string Values = "Values";
        }
    }

    /// <summary>
    /// The user's privileges, handed to the data handler by the program.
    /// </summary>
    public class PrivilegesData
    {
    }
}

namespace CommLayerInterface
{
    /// <summary>
    /// A message from the device.
    /// </summary>
    public class CommunicationMessage
    {
        public byte[] Data { get; set; }
    }

    public enum ReadWriteStatus
    {
        ReadValues,
        WriteValues
    }
}

namespace NetworkLayout
{
    /// <summary>
    /// A device on the network.
    /// </summary>
    public class NetworkNode
    {
    }
}

namespace DeviceLayerInterface
{
    public interface IDeviceProperties
    {
    }
}
