using System;
using System.IO.Ports;

namespace DriveManager.communication.connection
{
    /// <summary>
    /// Serial connection marked as Bluetooth, recording the remote address in its info.
    /// </summary>
    public class BTSerialConnection : SerialConnection
    {
        public BTSerialConnection(System.IO.Ports.SerialPort serialDevice, String name, String address)
            : base(serialDevice, name)
        {
            this.deviceinfo["DEVICE_TYPE"] = "BTSERIAL";
            this.deviceinfo.Add("DEVICE_ADDRESS", address);
        }
    }
}
