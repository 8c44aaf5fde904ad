/*
 * Describes a named device reached through a DataConnectionInterface, not a SerialPort.
 */
using System.IO.Ports;

namespace Launcher.Device
{
    public interface DeviceInterfaceV2
    {
        string name { get; }
        DataConnectionInterface connection { get; }
        string language { get; }       
    }
}
