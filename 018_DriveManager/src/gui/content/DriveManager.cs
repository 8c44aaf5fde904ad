using System;
using System.IO.Ports;

using Launcher.Device;
using Launcher.Communication;

using DriveManager.communication;

namespace DriveManager.gui.content
{
    /// <summary>
    /// Interface-Klasse zum Serialisieren der Schnittstelleninformation
    /// </summary>
    [Serializable]
    public class DeviceInterfaceImpl : DeviceInterface
    {
        /// <summary>
        /// Bezeichnung des letzten Interfaces
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// Serieller Port
        /// </summary>
        public int comport { get; set; }

        /// <summary>
        /// Verbindung mit dem Seriellen Port
        /// </summary>
        public SerialPort port { get; set; }

        /// <summary>
        /// Sprache
        /// </summary>
        public string language { get; set; }
    }

    /// <summary>
    /// Interface-Klasse zum Serialisieren der Schnittstelleninformation
    /// </summary>
    [Serializable]
    public class DeviceInterfaceImplV2 : DeviceInterfaceV2
    {
        /// <summary>
        /// Bezeichnung des letzten Interfaces
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// Serieller Port
        /// </summary>
        public DataConnectionInterface connection { get; set; }

        /// <summary>
        /// Sprache
        /// </summary>
        public string language { get; set; }
    }
}
