using System;
using System.IO;
using Launcher.Communication;
using Launcher.Device;
using Tests.util;
using Xunit;

namespace Tests.Launcher
{
    public class LauncherTests
    {
        [Fact]
        public void MessageCoderSendsAFrameAndReadsTheReply()
        {
            ScriptedConnection link = new ScriptedConnection();
            link.queue(ScriptedConnection.frame(0x21, new byte[] { 9, 8 }));
            Message reply = new MessageCoder(link).sendMessageAndReceive(0x10, new byte[] { 1, 2, 3 });

            Assert.Equal(new byte[] { 0xCB, 0x10, 3, 0, 0x4E, 1, 2, 3 }, link.Written.ToArray());
            Assert.Equal(0x21, reply.messageID);
            Assert.Equal(new byte[] { 9, 8 }, reply.data);
        }

        [Fact]
        public void ABadCrcResendsTheRequestOnceThenGivesNull()
        {
            ScriptedConnection link = new ScriptedConnection();
            byte[] bad = ScriptedConnection.frame(0x21, new byte[] { 9 });
            bad[4] ^= 0xFF;
            link.queue(bad);
            Message reply = new MessageCoder(link).sendMessageAndReceive(0x10, new byte[] { 1 });

            Assert.Null(reply);
            byte[] request = ScriptedConnection.frame(0x10, new byte[] { 1 });
            Assert.Equal(2 * request.Length, link.Written.Count);
        }

        [Fact]
        public void NumberConvertRoundTripsLittleEndian()
        {
            Assert.Equal(new byte[] { 0x2C, 0x01 }, NumberConvert.toBufferUInt16(300));
            Assert.Equal(300, NumberConvert.getUInt16(NumberConvert.toBufferUInt16(300), 0));
            Assert.Equal(-2, NumberConvert.getInt16(NumberConvert.toBufferInt16(-2), 0));
            Assert.Equal(0x12345678L, NumberConvert.getUInt32(new byte[] { 0x78, 0x56, 0x34, 0x12 }, 0));
            Assert.Equal(-70000L, NumberConvert.getInt32(NumberConvert.toBufferInt32(-70000), 0));
            Assert.Equal(-5, NumberConvert.getInt8(NumberConvert.toBufferInt8(-5), 0));
        }

        [Fact]
        public void DeviceTypeInfoReadsIdTypeNameLines()
        {
            string file = Path.GetTempFileName();
            try
            {
                File.WriteAllLines(file, new[] { "200:DA:Drive Assistant", "", "400:DI:Drive Illumination" });
                DeviceTypeInfo info = new DeviceTypeInfo();
                Assert.True(info.loadDeviceInfo(file));
                Assert.Equal("DI", info.getDeviceTypeInfo(400).Type);
                Assert.Equal("Drive Assistant", info.getDeviceTypeInfo(200).Name);
                Assert.Null(info.getDeviceTypeInfo(1));

                File.WriteAllLines(file, new[] { "200:DA:Drive Assistant", "nonumber:DA" });
                Assert.False(info.loadDeviceInfo(file));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
