using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Device;
using DriveIllumination_Dispatcher.communication;
using DriveIllumination_Dispatcher.communication.messages;
using DriveIllumination_Dispatcher.util;
using Launcher.Communication;
using Launcher.Device;
using DriveManager.communication.connection;
using Tests.util;
using Xunit;

namespace Tests.Dispatcher
{
    public class DispatcherTests : FirmwareUpdater.FirmwareUpdateProgress
    {
        private readonly List<string> actions = new List<string>();

        public void setFirmwareUpdateAction(string text, string replacement = "") { actions.Add(text + " " + replacement); }
        public void setFirmwareUpdateProgress(int progress) { }
        public void setFirmwareUpdateProgressMaximum(int progressMax) { }

        private static string hexLine(int address, int type, byte[] data)
        {
            List<byte> record = new List<byte> { (byte)data.Length, (byte)(address >> 8), (byte)address, (byte)type };
            record.AddRange(data);
            record.Add((byte)(-record.Sum(b => b)));
            return ":" + string.Concat(record.Select(b => b.ToString("X2")));
        }

        private static string hexFile(byte[] image, int chunk = 16)
        {
            StringBuilder file = new StringBuilder();
            for (int i = 0; i < image.Length; i += chunk)
                file.AppendLine(hexLine(i, 0, image.Skip(i).Take(chunk).ToArray()));
            file.AppendLine(hexLine(0, 1, new byte[0]));
            return file.ToString();
        }

        private static byte[] ack(int page, int result)
        {
            return ScriptedConnection.frame(BootloaderWriteFlashMessageResponse.WRITEFLASH, new byte[] { (byte)page, (byte)(page >> 8), (byte)result });
        }

        /// <summary>a 400 in its bootloader, on a scripted link</summary>
        private bool update(ScriptedConnection link, string file)
        {
            DriveIlluminationDevice.dispose();
            DriveIlluminationDevice.getInstance().open(link);
            FirmwareUpdater.PAGESIZE = VersionHelper.getDeviceFirmwarePageSize(new BootloaderVersionMessage { device = 400 });
            return FirmwareUpdater.updateFromFile(this, file);
        }

        /// <summary>a DI, and a DA handed to the dispatcher for its firmware update</summary>
        [Theory]
        [InlineData(401, "1.7.1", 2048)]
        [InlineData(201, "2.1.0", 1024)]
        public void AHexFileIsFlashedPageByPageIntoADeviceInItsBootloaderWhichThenStartsItsApplication(long id, string version, int pageSize)
        {
            byte[] image = Enumerable.Range(0, 2100).Select(i => (byte)i).ToArray();
            string file = Path.GetTempFileName() + ".hex";
            File.WriteAllText(file, hexFile(image));
            DeviceState device = new DeviceState(id, version, 4711) { mode = 0 };
            DeviceServer server = new DeviceServer(0, device);
            server.start();
            DriveIlluminationDevice.dispose();
            DriveIlluminationDevice.getInstance().open(new TCPConnection("localhost", server.Port, "stand-in"));

            Assert.Equal(0, new BootloaderDeviceModeMessage(DriveIlluminationDevice.getInstance().sendMessageAndReceive(BootloaderDeviceModeMessage.GETDEVICEMODE).data).mode);
            BootloaderVersionMessage bootloaderVersion = new BootloaderVersionMessage(DriveIlluminationDevice.getInstance().sendMessageAndReceive(BootloaderVersionMessage.GETVERSION).data);
            FirmwareUpdater.PAGESIZE = VersionHelper.getDeviceFirmwarePageSize(bootloaderVersion);
            Assert.True(FirmwareUpdater.updateFromFile(this, file));
            Assert.StartsWith("FIRMWAREUPDATE_ACTION_READY", actions.Last());
            byte[] flashed = device.flash.OrderBy(p => p.Key).SelectMany(p => p.Value).ToArray();
            Assert.Equal(pageSize, device.flash[0].Length);
            Assert.Equal(image, flashed.Take(image.Length));
            Assert.All(flashed.Skip(image.Length), b => Assert.Equal(0xFF, b));

            DriveIlluminationDevice.getInstance().sendMessage(BootloaderDeviceModeMessage.START_APPLICATION);
            Assert.Equal(1, new BootloaderDeviceModeMessage(DriveIlluminationDevice.getInstance().sendMessageAndReceive(BootloaderDeviceModeMessage.GETDEVICEMODE).data).mode);
            DriveIlluminationDevice.dispose();
            server.stop();
        }

        [Fact]
        public void AnUpdFileStopsOnAMissingOrRefusedAcknowledge()
        {
            byte[] payload = Enumerable.Range(0, 3000).Select(i => (byte)(i * 7)).ToArray();
            string file = Path.GetTempFileName() + ".upd";
            File.WriteAllBytes(file, NumberConvert.toBufferUInt32(payload.Length).Concat(new[] { IButtonCRC.getCRC(payload) }).Concat(payload).ToArray());

            ScriptedConnection link = new ScriptedConnection();
            link.queue(ack(0, 0));
            Assert.False(update(link, file));
            List<Message> pages = link.sentMessages();
            Assert.Equal(new byte[] { 0, 0, 1 }, pages[0].data.Take(3).ToArray());
            Assert.Equal(3 + 1024, pages[0].data.Length);
            Assert.Equal(payload.Take(1024), pages[0].data.Skip(3));
            Assert.Equal("FIRMWAREUPDATE_ACTION_SEND_DATA_ERROR_NO_ACK 2", actions.Last());

            link = new ScriptedConnection();
            link.queue(ack(0, 1));
            Assert.False(update(link, file));
            Assert.Single(link.sentMessages());
            Assert.Equal("FIRMWAREUPDATE_ACTION_SEND_DATA_ERROR 1", actions.Last());
        }

        [Fact]
        public void ABadChecksumOrCrcRefusesTheFileBeforeAnythingIsSent()
        {
            string hex = Path.GetTempFileName() + ".hex";
            string line = hexLine(0, 0, new byte[] { 1, 2, 3 });
            File.WriteAllText(hex, line.Substring(0, line.Length - 2) + "00\n" + hexLine(0, 1, new byte[0]));
            string upd = Path.GetTempFileName() + ".upd";
            byte[] payload = { 1, 2, 3 };
            File.WriteAllBytes(upd, new byte[] { 3, 0, 0, 0, (byte)(IButtonCRC.getCRC(payload) ^ 1), 1, 2, 3 });

            foreach (string file in new[] { hex, upd })
            {
                ScriptedConnection link = new ScriptedConnection();
                Assert.ThrowsAny<Exception>(() => update(link, file));
                Assert.Empty(link.Written);
            }
        }

        [Fact]
        public void AVersionWithMorePartsComparesAsIfTheShorterOneEndedInZeros()
        {
            Assert.Equal(1, VersionHelper.compareVersion("1.7.1.1", "1.7.1"));
            Assert.Equal(0, VersionHelper.compareVersion("1.7.1.0", "1.7.1"));
        }

        private class BreakingConnection : DataConnectionInterface
        {
            public bool broken, closed;
            public int readTimeout { get; set; }
            public int writeTimeout { get; set; }
            public Dictionary<string, string> info { get; } = new Dictionary<string, string>();
            public bool writeBytes(byte[] buffer) { if (broken) throw new IOException(); return true; }
            public bool available() { return false; }
            public byte readByte() { throw new TimeoutException(); }
            public void close() { closed = true; }
        }

        [Fact]
        public void TheSessionEndsOnceWhenTheLinkIsClosedOrLostButNotWhenHandedOver()
        {
            int ended = 0;
            BreakingConnection link = new BreakingConnection();
            DriveIlluminationDevice.dispose();
            DriveIlluminationDevice.getInstance().open(link);
            DriveIlluminationDevice.getInstance().ConnectionStateChanged += (s, e) => ended++;
            DriveIlluminationDevice.dispose(false);
            Assert.False(link.closed);
            Assert.Equal(0, ended);

            DriveIlluminationDevice.getInstance().open(link);
            DriveIlluminationDevice.getInstance().ConnectionStateChanged += (s, e) => ended++;
            Assert.Null(DriveIlluminationDevice.getInstance().sendMessageAndReceive(BootloaderDeviceModeMessage.GETDEVICEMODE));
            Assert.Equal(0, ended);
            link.broken = true;
            DriveIlluminationDevice.getInstance().sendMessage(BootloaderDeviceModeMessage.GETDEVICEMODE);
            Assert.True(link.closed);
            Assert.False(DriveIlluminationDevice.getInstance().connected());
            DriveIlluminationDevice.dispose();
            Assert.Equal(1, ended);
        }
    }
}
