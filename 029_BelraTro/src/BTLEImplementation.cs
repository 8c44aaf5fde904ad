/*
 * Wraps a reflection-loaded implementation behind the public interfaces. BTLELoader hooks assembly
 * resolution so that dependencies embedded as manifest resources can load, then asks
 * ReflectionLoader for a manager. BTLEManagerImpl forwards each call to the inner manager and
 * turns its scan events into the public BTLEEventArgs. Its open wraps any returned device in
 * BTLEDeviceImpl, which forwards every member unchanged except the connect result, which is
 * converted by numeric value.
 */
using BelraTro.loader;
using System;
using System.Reflection;

namespace BelraTro
{
    public class BTLEEventArgs : EventArgs
    {
        public string BTLEName { get; internal set; }
        public ulong BTLEAddress { get; internal set; }
        public string BTLEAddressString { get; internal set; }
        public Int16 BTLESignalStrengthInDBm { get; internal set; }
    }
    public class BTLELoader
    {
        public static IBTLEManager create()
        {
            // Removing before adding keeps repeated create calls from registering the handler more
            // than once.
            AppDomain.CurrentDomain.AssemblyResolve -= new ResolveEventHandler(AssemblyResolveEvent);
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(AssemblyResolveEvent);
            return ReflectionLoader.create();
        }
        static Assembly AssemblyResolveEvent(object sender, ResolveEventArgs args)
        {
            Assembly result = null;
            // Drops version and culture from the requested name and appends .dll, so a request for
            // Foo looks for a resource ending in Foo.dll; the first such resource found is used.
            var aname = new System.Reflection.AssemblyName(args.Name).Name + ".dll";

            var resourceName = Array.Find(typeof(BTLELoader).Assembly.GetManifestResourceNames(), element => element.EndsWith(aname));

            if (resourceName != null)
            {
                using (var stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
                {
                    Byte[] assemblyData = new Byte[stream.Length];
                    stream.Read(assemblyData, 0, assemblyData.Length);
                    result = System.Reflection.Assembly.Load(assemblyData);
                }
            }
            // Null tells the runtime this handler could not resolve the name.
            return result;
        }
    }
    public class BTLEDeviceImpl : IBTLEDevice
    {
        private GalleLio.IBTLEDevice device;

        internal BTLEDeviceImpl(GalleLio.IBTLEDevice device)
        {
            this.device = device;
        }

        public BTLEResult connect(string pin = "000000")
        {
            // The inner value passes through byte and then maps by position, so 0 becomes SUCCESS
            // and 4 becomes ERROR.
            return (BTLEResult)(byte)device.connect(pin);
        }

        public void disconnect()
        {
            device.disconnect();
        }

        public bool writeBytes(byte[] buffer)
        {
            return device.writeBytes(buffer);
        }

        public int ReadTimeout { get => device.ReadTimeout; set => device.ReadTimeout = value; }

        public bool available()
        {
            return device.available();
        }

        public byte readByte()
        {
            return device.readByte();
        }
    }
    public class BTLEManagerImpl : IBTLEManager
    {
        private GalleLio.IBTLEManager manager;

        internal BTLEManagerImpl(GalleLio.IBTLEManager manager)
        {
            this.manager = manager;
            // Subscribing in the constructor means scan results are forwarded from construction
            // on, even before any caller attaches to ScanEvent.
            manager.ScanEvent += OnScanEvent;
        }

        public bool isAvailable()
        {
            return manager.isAvailable();
        }


        public void scan()
        {
            manager.scan();
        }

        public void stopScan()
        {
            manager.stopScan();
        }

        public IBTLEDevice open(ulong address)
        {
            IBTLEDevice result = null;
            var device = manager.open(address);
            // A null inner device yields null here too, so callers must check the result before
            // connecting.
            if (device != null)
            {
                result = new BTLEDeviceImpl(device);
            }
            return result;
        }

        private void OnScanEvent(object sender, GalleLio.BTLEEventArgs e)
        {
            // Skips building the event args when nobody is listening.
            if (ScanEvent != null)
            {
                // Copies each field so that listeners see only the public type, never the
                // implementation's event args.
                var event2 = new BTLEEventArgs
                {
                    BTLEAddress = e.btleAddress,
                    BTLEAddressString = e.btleAddressString,
                    BTLEName = e.btleName,
                    BTLESignalStrengthInDBm = e.btleSignalStrengthInDBm
                };
                ScanEvent?.Invoke(this, event2);
            }
        }

        public event EventHandler<BTLEEventArgs> ScanEvent;
    }
}
