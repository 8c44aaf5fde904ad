/*
 * Runs a background thread that keeps a serial port open, probes it repeatedly for a device and
 * reports each outcome through searchEvent. startSearch and stopSearch control the thread through
 * the shared searchThreadEnd flag. Each pass opens the port if it is missing or closed, wraps it
 * in a SerialConnection, runs DeviceDetection.search and raises an event for the result, then
 * waits 200 ms; TASK_END follows once the thread is stopped. Handlers run on the search thread,
 * and closePort releases the port only while no search is running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.IO.Ports;
using System.Threading;

using Launcher.Device;

using DriveManager.communication.connection;

namespace DriveManager.communication
{
    public class SerialDeviceFinder
    {
        /// <summary>
        /// Einstellung welcher Port genutzt werden soll.
        /// </summary>
        public string PortName { get; set; }

        /// <summary>
        /// Created and reopened by the search thread; closePort is the only other place that closes
        /// it.
        /// </summary>
        private SerialPort port;

        private DeviceDetection deviceDetection;

        /// <summary>
        /// Event wird ausgelöst beim suchen / erkennen des Gerätes
        /// </summary>
        public event EventHandler<DeviceFinderEventArgs> searchEvent;
        
        private Thread searchThread;
        /// <summary>
        /// Stop flag written by startSearch and stopSearch and checked by the loop between steps,
        /// so a stop takes effect after the current probe rather than interrupting it.
        /// </summary>
        private Boolean searchThreadEnd;

        public SerialDeviceFinder(string portName)
        {
            this.PortName = portName;
            this.deviceDetection = new DeviceDetection(Path.Combine(ApplicationData.ApplicationPath, "devices.ini"));
        }

        public void startSearch()
        {
            searchThreadEnd = false;

            // If a thread already exists, only the stop flag is cleared, which cancels a pending
            // stop without starting a second thread.
            if (searchThread == null)
            {
                searchThread = new Thread(search);

                searchThread.Start();
            }
        }

        public void stopSearch()
        {
            searchThreadEnd = true;

            // The join is skipped when stopSearch runs on the search thread itself, for example
            // from a searchEvent handler, because a thread cannot wait for its own end; that
            // thread exits after the handler returns.
            if ((searchThread != null) && (searchThread.ManagedThreadId != Thread.CurrentThread.ManagedThreadId))
                searchThread.Join();

            searchThread = null;
        }

        public bool isSearching()
        {
            // Before the first startSearch the flag still has its default false, so this already
            // reports true.
            return !searchThreadEnd;
        }

        public void closePort()
        {
            if (port != null && !isSearching())
            {
                port.Close();
                port = null;
            }
        }

        /// <summary>
        /// Sucht nach einem Gerät. Wird solange durchgeführt bis die Suche beendet wird.
        /// </summary>
        private void search()
        {
            Thread.CurrentThread.Name = "SerialDeviceFinder-SearchThread";

            SerialConnection comm = null;
            while (!searchThreadEnd)
            {
                try
                {
                    if (port == null || !port.IsOpen)
                    {
                        string comportname = getCOMPort(PortName);
                        // An empty name means no port to use: nothing is opened, and the check
                        // after the try reports COMPORT_NO_INTERFACE.
                        if (comportname != "")
                        {
                            port = new SerialPort(comportname);
                            port.BaudRate = 115200;
                            port.DataBits = 8;
                            port.StopBits = StopBits.One;
                            port.Parity = Parity.None;
                            port.Handshake = Handshake.None;
                            port.DtrEnable = false;
                            port.RtsEnable = false;
                            port.ReadTimeout = 500;
                            port.WriteTimeout = 500;
                            port.Open();

                            if (port.IsOpen)
                            {
                                comm = new SerialConnection(port, comportname);
                                // NO_DEVICE is raised as soon as the port opens, already carrying
                                // the connection, so listeners receive it before the first probe.
                                fireEvent(new DeviceFinderEventArgs { eventType = EventType.NO_DEVICE, serialconnection = comm });
                            }
                            else
                            {
                                try
                                {
                                    port.Close();
                                }
                                catch
                                {
                                }
                                port = null;
                            }
                        }
                    }

                    if (comm != null && !searchThreadEnd)
                    {
                        // If search throws, for example on a version payload of the wrong length,
                        // the exception lands in the catch below and the next pass retries.
                        if (deviceDetection.search(comm))
                        {
                            DeviceType devInfo = deviceDetection.getDeviceTypeInfo();

                            if (!searchThreadEnd)
                            {
                                // When the device list has no entry for the reported number, a
                                // bare DeviceType with only ID set is used, so DEVICE_FOUND always
                                // carries a deviceType.
                                if (devInfo == null)
                                {
                                    devInfo = new DeviceType();
                                    devInfo.ID = deviceDetection.deviceInfo.device;
                                }

                                fireEvent(new DeviceFinderEventArgs { eventType = EventType.DEVICE_FOUND, serialconnection = comm, deviceType = devInfo, deviceInfo = deviceDetection.deviceInfo });
                            }
                        }
                        else
                        {
                            if (!searchThreadEnd)
                                fireEvent(new DeviceFinderEventArgs { eventType = EventType.NO_DEVICE, serialconnection = comm });
                        }
                    }

                    if (!searchThreadEnd)
                        Thread.Sleep(200);
                }
                catch (Exception)
                {
                }

                // Checked after each pass. No port object gives COMPORT_NO_INTERFACE; a port that
                // is closed or not yet wrapped gives COMPORT_BUSY. Both then wait 100 ms before
                // the next attempt.
                if (port == null || !port.IsOpen || comm == null)
                {
                    if (!searchThreadEnd)
                    {
                        fireEvent(new DeviceFinderEventArgs { eventType = (port == null) ? EventType.COMPORT_NO_INTERFACE : EventType.COMPORT_BUSY });
                        Thread.Sleep(100);
                    }
                }
            }

            // Raised once per thread, after the stop flag has ended the loop.
            fireEvent(new DeviceFinderEventArgs { eventType = EventType.TASK_END });
        }


        private string getCOMPort(string comport)
        {
            // Names starting with "COM" in any letter case are used as given; any other value is
            // replaced by a lookup against a fixed list of interface descriptions.
            if (!comport.ToUpper().StartsWith("COM"))
            {
                // unter windows den com-port nach der beschreibung suchen
                comport = COMPortInfo.findPort(new List<string>() { "VALLATEC-Tech USB Interface", "GALRAREN PC Interface" });
            }

            return comport;
        }

        private void fireEvent(DeviceFinderEventArgs args)
        {
            // Handlers are invoked synchronously, so for events raised in search they run on the
            // search thread and delay the next pass.
            if (searchEvent != null)
                searchEvent(this, args);
        }


        public enum EventType
        {
            /// <summary>
            /// Kein COM-Port oder COM-Port wrd nicht unterstützt
            /// </summary>
            COMPORT_NO_INTERFACE,
            /// <summary>
            /// COM-Port ist blockiert (gelöscht bzw. von anderem Programm gekapert)
            /// </summary>
            COMPORT_BUSY,
            /// <summary>
            /// kein kompatibles Gerät am COMPORT gefunden
            /// </summary>
            NO_DEVICE,
            /// <summary>
            /// kompatibles Gerät am COMPORT gefunden
            /// </summary>
            DEVICE_FOUND,
            /// <summary>
            /// Suchjob eingestellt
            /// </summary>
            TASK_END
        }

        /// <summary>
        /// Klasse die an der Event übergeben wird
        /// </summary>
        public class DeviceFinderEventArgs : EventArgs
        {
            /// <summary>
            /// Event Type
            /// </summary>
            public EventType eventType;

            /// <summary>
            /// Gerätetyp mit allen Informationen
            /// </summary>
            public DeviceType deviceType;

            /// <summary>
            /// Geräteinformation
            /// </summary>
            public VersionMessage deviceInfo;

            /// <summary>
            /// Serielle Verbindung mit dem Gerät
            /// </summary>
            public SerialConnection serialconnection;
        }
    }
}
