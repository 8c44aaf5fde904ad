extern alias DA;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DA::DriveAssistant_2_0_1.communication;
using DA::DriveAssistant_2_0_1.communication.messages;
using ICSharpCode.SharpZipLib.Zip;
using Launcher.Communication;
using Tests.util;
using Xunit;

namespace Tests.DriveAssistant
{
    public class DriveAssistantDeviceTests
    {
        private static DriveAssistantDevice open(ScriptedConnection link)
        {
            DriveAssistantDevice.dispose();
            DriveAssistantDevice device = DriveAssistantDevice.getInstance();
            device.open(link);
            return device;
        }

        private static void queueConfiguration(ScriptedConnection link, Configuration config)
        {
            link.queue(ScriptedConnection.frame(SystemConfiguration.GETCONFIG, config.system.getBuffer()));
            ModeConfiguration[] modes = { config.mode1, config.mode2, config.mode3 };
            for (int i = 0; i < 3; i++)
            {
                ModeConfigurationDataMessage m = new ModeConfigurationDataMessage();
                m.mode = i;
                m.settings = modes[i];
                link.queue(ScriptedConnection.frame(ModeConfigurationDataMessage.GETMODE, m.getBuffer()));
            }
        }

        [Fact]
        public void ReadsTheDeviceAndSendsAChangedConfigurationBack()
        {
            ScriptedConnection link = new ScriptedConnection();
            DriveAssistantDevice device = open(link);

            VersionMessage version = new VersionMessage();
            version.device = 201; version.major = 2; version.minor = 1; version.patch = 1;
            link.queue(ScriptedConnection.frame(VersionMessage.GETVERSION, version.getBuffer()));
            Configuration config = new Configuration();
            config.system.setDefaultValues();
            config.mode2.stear.gain_p = 30;
            queueConfiguration(link, config);
            StatusMessage status = new StatusMessage();
            status.uptime = 1234; status.mode = 2;
            link.queue(ScriptedConnection.frame(StatusMessage.GETSTATUS, status.getBuffer()));
            ErrorLog errors = new ErrorLog();
            errors.errorcount_watchdog = 3;
            link.queue(ScriptedConnection.frame(ErrorLog.GETERRORLOG, errors.getBuffer()));

            int available = 0;
            device.SystemConfigAvailable += (s, e) => available++;
            device.readVersion();
            device.readConfiguration();
            device.readStatusData();
            device.readErrorLog();

            Assert.Equal(201, device.versionInfo.device);
            Assert.Equal(1, available);
            Assert.Equal(30, device.getConfigValue("mode2.stear.gain_p"));
            Assert.Equal(2800, device.getConfigValue("system.logicswitch.1.rcchannel_range_to"));
            Assert.Null(device.getConfigValue("system.nothing"));
            Assert.Equal(1234, device.statusData.uptime);
            Assert.Equal(3, device.errorLog.errorcount_watchdog);
            Assert.Equal(new byte[] { 1, 11, 21, 21, 21, 10, 15 }, link.sentMessages().Select(m => m.messageID).ToArray());
            Assert.False(device.isSystemConfigChanged());

            int changed = 0;
            device.SystemConfigChanged += (s, e) => changed++;
            device.setConfigValue("mode2.stear.gain_p", 42);
            device.setConfigValue("system.rcout.1.failsafe_position", 2500);
            Assert.Equal(2, changed);
            Assert.True(device.isSystemConfigChanged());

            // each set and save is answered by the device
            link.Written.Clear();
            for (int i = 0; i < 8; i++)
            {
                link.queue(ScriptedConnection.frame(i < 2 ? (byte)(12 + i) : (byte)(22 + i % 2), null));
            }
            device.sendConfiguration(false);
            Assert.False(device.isSystemConfigChanged());

            // the device answers the next read with what it was sent
            List<Message> sent = link.sentMessages();
            Assert.Equal(new byte[] { 12, 13, 22, 23, 22, 23, 22, 23 }, sent.Select(m => m.messageID).ToArray());
            link.Written.Clear();
            link.queue(ScriptedConnection.frame(SystemConfiguration.GETCONFIG, sent[0].data));
            foreach (int i in new[] { 2, 4, 6 })
            {
                link.queue(ScriptedConnection.frame(ModeConfigurationDataMessage.GETMODE, sent[i].data));
            }
            device.readConfiguration();
            Assert.Equal(42, device.getConfigValue("mode2.stear.gain_p"));
            Assert.Equal(2500, device.getConfigValue("system.rcout.1.failsafe_position"));
            Assert.Equal(0, device.systemConfig.mode1.stear.gain_p);
            Assert.Equal(new[] { 0, 1, 2 }, link.sentMessages().Skip(1).Select(m => (int)m.data[2]).ToArray());
        }

        [Fact]
        public void ALostLinkClosesTheSessionOnce()
        {
            ScriptedConnection link = new ScriptedConnection();
            DriveAssistantDevice device = open(link);
            int events = 0;
            device.ConnectionStateChanged += (s, e) => events++;

            // a device that does not know a message answers with an error and stays connected
            link.queue(ScriptedConnection.frame(9, new byte[5]));
            Assert.Throws<Exception>(() => device.readDeviceInfo());
            Assert.True(device.connected());

            Assert.Throws<Exception>(() => device.readStatusData());
            Assert.False(device.connected());
            device.close();
            Assert.Equal(1, events);

            // a probe that may go unanswered gives null and keeps the session
            device = open(link);
            Assert.Null(device.sendMessageAndReceive(DaisyChainMessage.DAISYCHAINMESSAGE, new byte[4], false, false));
            Assert.True(device.connected());
        }

        [Fact]
        public void AConfigurationFileLoadsAsSavedAndMissingKeysTakeTheDefaults()
        {
            ScriptedConnection link = new ScriptedConnection();
            DriveAssistantDevice device = open(link);
            device.versionInfo = new VersionMessage();
            device.resetConfiguration(false);
            device.setConfigValue("mode3.stear.gain_i", 77);
            device.setConfigValue("system.logicswitch.5.rcchannel_range_from", 1234);
            byte[] saved = device.systemConfig.getBuffer();

            string file = Path.GetTempFileName();
            try
            {
                device.saveSystemConfigToFile(file, "tester", "my comment");
                device.resetConfiguration(false);
                Assert.Equal("my comment", device.loadSystemConfigFromFile(file, true, true, true, true));
                Assert.Equal(saved, device.systemConfig.getBuffer());

                // only the system part is taken
                device.resetConfiguration(false);
                device.loadSystemConfigFromFile(file, true, false, false, false);
                Assert.Equal(1234, device.getConfigValue("system.logicswitch.5.rcchannel_range_from"));
                Assert.NotEqual(77, device.getConfigValue("mode3.stear.gain_i"));

                using (ZipOutputStream zip = new ZipOutputStream(File.Create(file)))
                {
                    zip.PutNextEntry(new ZipEntry("Configuration.txt"));
                    byte[] text = System.Text.Encoding.ASCII.GetBytes("expert=1\r\nmode2.stear.gain_p=42\r\n");
                    zip.Write(text, 0, text.Length);
                }
                device.loadSystemConfigFromFile(file, true, true, true, true);
                Dictionary<string, long> defaults = ConfigurationDefaultValues.getDefaults();
                Assert.Equal(1, device.getConfigValue("system.expert"));
                Assert.Equal(42, device.getConfigValue("mode2.stear.gain_p"));
                Assert.Equal(defaults["system.ledbrightness"], device.getConfigValue("system.ledbrightness"));
                Assert.Equal(defaults["system.motor_start_detection_activate_time"], device.getConfigValue("system.motor_start_detection_activate_time"));
                Assert.Equal(defaults["mode3.stear.gain_i"], device.getConfigValue("mode3.stear.gain_i"));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void CopyProfileCopiesOneModeIntoAnother()
        {
            DriveAssistantDevice device = open(new ScriptedConnection());
            device.resetConfiguration(false);
            device.setConfigValue("mode1.stear.gain_d", 99);
            device.copyProfile(1, 3);
            Assert.Equal(99, device.getConfigValue("mode3.stear.gain_d"));
            device.setConfigValue("mode1.stear.gain_d", 5);
            Assert.Equal(99, device.getConfigValue("mode3.stear.gain_d"));
        }
    }
}
