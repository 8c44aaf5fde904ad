// Stand-in for the Windows Bluetooth LE stack (BelraTro_IMPL) that BelraTro loads from its embedded
// resource. It is no BTLE stack: it reports that no adapter is present, so DriveManager disables its
// BTLE device list, as its code foresees for a machine without Bluetooth LE.
using System;
using GalleLio;

namespace BelraTro_IMPL
{
    public class BTLEManager : IBTLEManager
    {
        public event EventHandler<BTLEEventArgs> ScanEvent;

        public bool isAvailable()
        {
            return false;
        }

        public void scan()
        {
        }

        public void stopScan()
        {
        }

        public IBTLEDevice open(UInt64 address)
        {
            return null;
        }
    }
}
