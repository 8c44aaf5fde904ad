/*
 * Defines the public contract: result codes, a manager that scans for and opens devices by numeric
 * address, and a device that connects with a PIN and exchanges single bytes.
 */
using System;

namespace BelraTro
{
    /// <summary>
    /// Member order matters: BTLEDeviceImpl converts the implementation's connect result to this
    /// enum by numeric value.
    /// </summary>
    public enum BTLEResult
    {
        SUCCESS,
        NOT_AVAILABLE,
        PAIRING_FAILED,
        NOT_SUPPORTED,
        ERROR
    }
    public interface IBTLEManager
    {
        bool isAvailable();
        void scan();
        void stopScan();
        IBTLEDevice open(ulong address);

        event EventHandler<BTLEEventArgs> ScanEvent;
    }
    public interface IBTLEDevice
    {
        BTLEResult connect(string pin = "000000");
        void disconnect();
        bool writeBytes(byte[] buffer);
        int ReadTimeout { get; set; }
        bool available();
        Byte readByte();
    }
}
