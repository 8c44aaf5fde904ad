/*
 * Describes a device by name, language, COM port number and SerialPort.
 */
using System.IO.Ports;

namespace Launcher.Device
{
    public interface DeviceInterface
    {
        string name { get; }
        int comport { get; }
        SerialPort port { get; }
        string language { get; }       
    }
}
