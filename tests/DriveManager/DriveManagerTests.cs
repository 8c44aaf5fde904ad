extern alias di;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Device;
using DriveManager.communication;
using DriveManager.communication.connection;
using DriveManager.communication.transportserver;
using DriveManager.manual;
using Launcher.Communication;
using Tests.util;
using Xunit;
using DIDevice = di::DriveIllumination_1_7_1.communication.DriveIlluminationDevice;
using DispatcherDevice = DriveIllumination_Dispatcher.communication.DriveIlluminationDevice;

namespace Tests.DriveManager
{
    public class DriveManagerTests
    {
        private static readonly string devicesIni = Path.Combine(AppContext.BaseDirectory, "devices.ini");

        private static DeviceServer startDevice(long id, string version, Dictionary<int, DeviceState> daisyChain = null)
        {
            DeviceServer server = new DeviceServer(0, new DeviceState(id, version, 4711), daisyChain);
            server.start();
            return server;
        }

        [Fact]
        public void DeviceDetectionFindsTheDeviceOverTcpAndNamesItsType()
        {
            foreach (long id in new long[] { 201, 400 })
            {
                DeviceServer server = startDevice(id, "2.1.1");
                TCPConnection link = new TCPConnection("localhost", server.Port, "stand-in");
                DeviceDetection detection = new DeviceDetection(devicesIni);

                Assert.True(detection.search(link));
                Assert.Equal(id, detection.deviceInfo.device);
                Assert.Equal(2, detection.deviceInfo.major);
                Assert.Equal(id == 201 ? "DA" : "DI", detection.getDeviceTypeInfo().Type);
                link.close();
                server.stop();
            }
        }

        [Fact]
        public void DeviceDetectionFindsNothingOnASilentLink()
        {
            TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            TCPConnection link = new TCPConnection("localhost", ((IPEndPoint)silent.LocalEndpoint).Port, "silent");
            DeviceDetection detection = new DeviceDetection(devicesIni);

            Assert.False(detection.search(link));
            Assert.Null(detection.deviceInfo);
            link.close();
            silent.Stop();
        }

        [Fact]
        public void DaisyChainConnectionWrapsAndUnwrapsTheSubDevicesMessages()
        {
            DeviceServer server = startDevice(201, "2.1.1", new Dictionary<int, DeviceState> { { 3, new DeviceState(401, "1.7.1", 99) } });
            TCPConnection link = new TCPConnection("localhost", server.Port, "stand-in");
            DaisyChainConnection chain = new DaisyChainConnection(link, 3);

            Message version = chain.sendMessageAndReceive(VersionMessage.GETVERSION);
            Assert.Equal(VersionMessage.GETVERSION, version.messageID);
            Assert.Equal(401, new VersionMessage(version.data).device);

            byte[] info = Encoding.UTF8.GetBytes("sub device");
            Assert.Equal(info, chain.sendMessageAndReceive(61, info).data);
            Assert.Equal(info, chain.sendMessageAndReceive(60).data);
            // the main device is untouched by what went to the sub-device
            Assert.Equal(201, new VersionMessage(link.sendMessageAndReceive(VersionMessage.GETVERSION).data).device);
            Assert.NotEqual(info, link.sendMessageAndReceive(60).data.Take(info.Length).ToArray());
            link.close();
            server.stop();
        }

        /// <summary>the transport server stand-in on a free port, relaying client 1001 "Drive" to the device</summary>
        private static TransportServer.TransportServer startTransportServer(DeviceServer device)
        {
            int port = TestUtil.freePort();
            TransportServer.TransportServer server = new TransportServer.TransportServer(port);
            server.addClient("1001", "Drive", "localhost", device.Port);
            server.start();
            TransportServerManager.SERVER_URL = "http://localhost:" + port + "/";
            return server;
        }

        [Fact]
        public void TransportserverConnectionTalksToTheDeviceThroughTheServer()
        {
            DeviceServer device = startDevice(201, "2.0.2");
            TransportServer.TransportServer server = startTransportServer(device);

            Assert.Contains("1001|Drive|", TransportServerManager.getClientList());
            TransportserverConnection link = new TransportserverConnection("1001", "Drive");
            DeviceDetection detection = new DeviceDetection(devicesIni);
            Assert.True(detection.search(link));
            Assert.Equal("DA", detection.getDeviceTypeInfo().Type);
            Assert.Equal(2, detection.deviceInfo.patch);

            // a client the server does not know ends in ERROR, reported to the waiting connection
            Assert.Null(new TransportserverConnection("1002", "none").sendMessageAndReceive(VersionMessage.GETVERSION));
            TransportServerManager.dispose();
            server.stop();
            device.stop();
        }

        [Fact]
        public void ADriveIlluminationBehindADriveAssistantIsReachedThroughTheDaisyChain()
        {
            DeviceServer server = startDevice(201, "2.1.1", new Dictionary<int, DeviceState> { { 3, new DeviceState(400, "1.7.1", 99) } });
            TCPConnection link = new TCPConnection("localhost", server.Port, "stand-in");
            DIDevice device = new DIDevice();
            device.open(new DaisyChainConnection(link, 3));

            device.readVersion();
            Assert.Equal(400, device.versionInfo.device);
            device.readConfiguration();
            device.setConfigValue("system.blinker.ontime", 450);
            device.sendConfiguration();
            device.readConfiguration();
            Assert.Equal(450, device.getConfigValue("system.blinker.ontime"));

            DispatcherDevice dispatcher = new DispatcherDevice();
            dispatcher.open(new DaisyChainConnection(link, 3));
            Assert.Equal(400, new VersionMessage(dispatcher.sendMessageAndReceive(VersionMessage.GETVERSION).data).device);
            link.close();
            server.stop();
        }

        [Fact]
        public void ADriveIlluminationIsReachedThroughTheTransportServer()
        {
            DeviceServer device = startDevice(400, "1.7.1");
            TransportServer.TransportServer server = startTransportServer(device);

            DIDevice session = new DIDevice();
            session.open(new TransportserverConnection("1001", "Drive"));
            DispatcherDevice dispatcher = new DispatcherDevice();
            dispatcher.open(new TransportserverConnection("1001", "Drive"));
            // a session reading raw bytes from this link would wait for ever
            Task<Message> read = Task.Run(() => { session.readVersion(); session.readStatusData(); return dispatcher.sendMessageAndReceive(VersionMessage.GETVERSION); });
            Assert.True(read.Wait(30000));
            Assert.Equal(400, session.versionInfo.device);
            Assert.Equal(400, new VersionMessage(read.Result.data).device);
            TransportServerManager.dispose();
            server.stop();
            device.stop();
        }

        [Fact]
        public void ManualManagerReadsTheLocalesSectionOfManualIni()
        {
            string ini = Path.Combine(AppContext.BaseDirectory, "manual", "manual.ini");
            ManualManager.load(ini, "english");

            List<ManualManager.Item> items = ManualManager.getList().ToList();
            Assert.IsType<ManualManager.SeparatorItem>(items[0]);
            ManualManager.ManualItem manual = Assert.IsType<ManualManager.ManualItem>(items[1]);
            Assert.Equal("manual\\DriveManager.txt", manual.manualFile);
            Assert.Equal("Drive Manager", manual.text);
            Assert.False(ManualManager.isEmpty());

            ManualManager.load(ini, "francais");
            Assert.True(ManualManager.isEmpty());
            ManualManager.load(Path.Combine(AppContext.BaseDirectory, "missing.ini"), "english");
            Assert.Empty(ManualManager.getList());
        }
    }
}
