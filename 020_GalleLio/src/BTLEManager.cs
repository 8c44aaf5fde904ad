using System;


namespace GalleLio
{
    // ====================================== Device SPECIFICIAL BLUETOOTH LE FUNCTIONS ====================================
    //  This interface is required to make different Bluetooth LE device available to the Target_extension.For the Target_extension
    //  to be  portable,it is not allowed to call device specific functions directly as this will make porting extensive.Different
    //  Bluetooth LE device provides different ways to access the module and this ITF library provides a easy wrapping of the
    //  BTLE adaptor.Each Device will required its own DLL implementation as long as they conform to this interface, the rest of
    //  the BTLE adaptor implementation be calling through this interface,making every new device an easy drop in replacement.

    public class BTLEEventArgs : EventArgs
    {
        public string btleName;
        /// <summary>
        /// Numeric form of the address, the same type open() takes, so a scan result can be opened
        /// directly.
        /// </summary>
        public UInt64 btleAddress;
        public string btleAddressString;
        public Int16 btleSignalStrengthInDBm;
    }

    /// <summary>
    /// SUCCESS is zero and every failure is nonzero, so a plain zero test tells success from any
    /// failure.
    /// </summary>
    public enum BTLEResult { SUCCESS = 0, NOT_AVAILABLE = 1, PAIRING_FAILED = 2, NOT_SUPPORTED = 3, ERROR = 4 }

    /// <summary>
    /// connect() defaults the PIN to six zeros when none is given.
    /// </summary>
    public interface IBTLEDevice // Device representing a paried remote BlueTooth LE
    {
        // Open a connection with the paired BTLE Device
        BTLEResult connect(string pin = "000000");

        // Close connection
        void disconnect();

        // Write block of data out to the remote BlueTooth LE
        bool writeBytes(byte[] buffer);
   
        // Read byte mode , call available()to ensure it is ok to call readByte()
        int ReadTimeout { get; set; }  //Identify unit timeout in milliseconds to wait when for bytes to trickle in
        bool available();  // Return True if at least one byte is available to read
        /// <summary>
        /// Blocks on an empty stream are not ruled out here, so callers check available() first;
        /// ReadTimeout bounds the wait for bytes to trickle in.
        /// </summary>
        byte readByte();  // Read next available byte from input stream
    }


    public interface IBTLEManager
    {
        // Manage all bluetooth LE function here
        bool isAvailable();  // Return true if device support BTLE operations

        // Function to handle discovering of Bluetooth LE 
        void scan();
        /// <summary>
        /// Ends discovery started by scan(); ScanEvent is raised for each device found in between.
        /// </summary>
        void stopScan();

        // Create a connection handle to a device
        IBTLEDevice open(UInt64 address);

        // Event handler for newly found device.
        event EventHandler<BTLEEventArgs> ScanEvent;
    }
}
