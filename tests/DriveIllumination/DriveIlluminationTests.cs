extern alias di;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using di::DriveIllumination_1_7_1.communication;
using di::DriveIllumination_1_7_1.communication.messages;
using di::DriveIllumination_1_7_1.pages.digiled.function.management;
using Launcher.Communication;
using Tests.util;
using Xunit;

namespace Tests.DriveIllumination
{
    public class DriveIlluminationTests
    {
        private static DriveIlluminationDevice open(ScriptedConnection link)
        {
            DriveIlluminationDevice.dispose();
            DriveIlluminationDevice device = DriveIlluminationDevice.getInstance();
            device.open(link);
            return device;
        }

        [Fact]
        public void TheDeviceReadsVersionConfigurationAndStatusAndSendsAChangedConfigurationBack()
        {
            ScriptedConnection link = new ScriptedConnection();
            VersionMessage version = new VersionMessage { device = 400, major = 1, minor = 7, patch = 1 };
            link.queue(ScriptedConnection.frame(VersionMessage.GETVERSION, version.getBuffer()));
            SystemConfiguration system = new SystemConfiguration();
            system.setDefaultValues();
            system.blinker.ontime = 300;
            link.queue(ScriptedConnection.frame(SystemConfiguration.GETCONFIG, system.getBuffer()));
            for (int i = 0; i < 4; i++)
            {
                ModeConfigurationDataMessage mode = new ModeConfigurationDataMessage { mode = i };
                mode.settings.led[3].config[2].curve.point1 = 10 + i;
                link.queue(ScriptedConnection.frame(ModeConfigurationDataMessage.GETMODE, mode.getBuffer()));
            }
            StatusMessage status = new StatusMessage { voltage_bec = 512, da_logic_switch = 0x80000, debug_available = 1 };
            link.queue(ScriptedConnection.frame(StatusMessage.GETSTATUS, status.getBuffer()));

            DriveIlluminationDevice device = open(link);
            device.readVersion();
            device.readConfiguration();
            device.readStatusData();

            Assert.Equal(400, device.versionInfo.device);
            Assert.Equal(300, device.getConfigValue("system.blinker.ontime"));
            Assert.Equal(12, device.getConfigValue("mode3.led.3.config.2.curve.point1"));
            Assert.Null(device.getConfigValue("system.nothing"));
            Assert.Null(device.getConfigValue("mode5.activation"));
            Assert.Equal(512, device.statusData.voltage_bec);
            Assert.Equal(0x80000, device.statusData.da_logic_switch);
            Assert.False(device.isSystemConfigChanged());
            List<Message> requests = link.sentMessages();
            Assert.Equal(new byte[] { 1, 11, 21, 21, 21, 21, 10 }, requests.Select(m => m.messageID));
            Assert.Equal(new byte[] { 2, 0, 3 }, requests[5].data);

            device.setConfigValue("system.blinker.ontime", 450);
            device.setConfigValue("mode2.led.0.config.1.function", 7);
            Assert.True(device.isSystemConfigChanged());
            link.Written.Clear();
            link.queue(ScriptedConnection.frame(SystemConfiguration.SAVECONFIG, null));
            for (int i = 0; i < 4; i++)
                link.queue(ScriptedConnection.frame(ModeConfigurationDataMessage.SAVEMODE, null));
            device.sendConfiguration();

            List<Message> writes = link.sentMessages();
            Assert.Equal(new byte[] { 13, 23, 23, 23, 23 }, writes.Select(m => m.messageID));
            Assert.Equal(450, new SystemConfiguration(writes[0].data).blinker.ontime);
            ModeConfigurationDataMessage mode2 = new ModeConfigurationDataMessage(writes[2].data);
            Assert.Equal(1, mode2.mode);
            Assert.Equal(7, mode2.settings.led[0].config[1].function);
            Assert.False(device.isSystemConfigChanged());

            // a lost link: the status poll throws, which ends the frame's session
            Assert.ThrowsAny<Exception>(() => device.readStatusData());
        }

        [Fact]
        public void DigiLEDManagerReadsTheConfigurationAndItsFunctionListAndSendsAChangedOrder()
        {
            DigiLEDFunctionColorPattern pattern = new DigiLEDFunctionColorPattern();
            pattern.setDefaultValues();
            pattern.info.size = pattern.getSize();
            DigiLEDFunctionMulticolorDimming dimming = new DigiLEDFunctionMulticolorDimming();
            dimming.setDefaultValues();
            dimming.info.size = dimming.getSize();
            byte[] functions = pattern.getBuffer().Concat(dimming.getBuffer()).ToArray();
            DigiLEDConfigMessage config = new DigiLEDConfigMessage { ledcount = 30, configsize = functions.Length };
            config.profile[1].functioncount = 2;
            config.profile[1].activation = 4;
            Array.Copy(functions, config.config, functions.Length);

            ScriptedConnection link = new ScriptedConnection();
            link.queue(ScriptedConnection.frame(DigiLEDConfigMessage.GETDIGILEDCONFIG, config.getBuffer()));
            open(link);
            DigiLEDManager.dispose();
            DigiLEDManager manager = DigiLEDManager.getInstance();
            manager.readDigiLEDConfiguration();

            Assert.True(manager.DigiLEDAvailable);
            Assert.Equal(30, manager.DigiLEDConfig.ledcount);
            Assert.Equal(0, manager.profiles[0].functionListCount);
            DigiLEDProfile profile = manager.profiles[1];
            Assert.Equal(new[] { 11, 10 }, profile.functions.Select(f => f.function.id));
            Assert.Equal(dimming.getBuffer(), profile.functions[1].data);
            Assert.False(manager.isDigiLEDConfigurationChanged());

            manager.currentEditingProfile = profile;
            manager.changeFunctionList(profile.functions[0], "up");
            Assert.False(manager.isDigiLEDConfigurationChanged());
            manager.changeFunctionList(profile.functions[0], "down");
            Assert.Equal(new[] { 10, 11 }, profile.functions.Select(f => f.function.id));
            Assert.True(manager.isDigiLEDConfigurationChanged());

            link.Written.Clear();
            link.queue(ScriptedConnection.frame(DigiLEDConfigMessage.SETDIGILEDCONFIG, null));
            manager.sendDigiLEDConfiguration();
            Message write = link.sentMessages().Single();
            DigiLEDConfigMessage written = new DigiLEDConfigMessage(write.data);
            Assert.Equal(DigiLEDConfigMessage.SETDIGILEDCONFIG, write.messageID);
            Assert.Equal(2, written.profile[1].functioncount);
            Assert.Equal(4, written.profile[1].activation);
            Assert.Equal(functions.Length, written.configsize);
            Assert.Equal(dimming.getBuffer().Concat(pattern.getBuffer()), written.config.Take(functions.Length));
            Assert.False(manager.isDigiLEDConfigurationChanged());

            manager.changeFunctionList(profile.functions[1], "delete");
            Assert.Equal(new[] { 10 }, profile.functions.Select(f => f.function.id));

            // a device without DigiLEDs answers with an error: no page, nothing sent
            ScriptedConnection plain = new ScriptedConnection();
            plain.queue(ScriptedConnection.frame(ErrorMessage.ERROR, new byte[5]));
            open(plain);
            manager.readDigiLEDConfiguration();
            Assert.False(manager.DigiLEDAvailable);
            Assert.Equal(0, manager.DigiLEDConfig.ledcount);
            plain.Written.Clear();
            manager.sendDigiLEDConfiguration();
            Assert.Empty(plain.Written);
        }

        [Fact]
        public void ADiconfFileSavedAndLoadedGivesTheSameValues()
        {
            DriveIlluminationDevice device = open(new ScriptedConnection());
            device.resetConfiguration(false);
            device.setConfigValue("system.brake.switchpoint", -123);
            device.setConfigValue("mode4.led.11.config.3.smooth", 999);
            Dictionary<string, long?> saved = ConfigurationDefaultValues.getDefaults().Keys.ToDictionary(k => k, k => device.getConfigValue(k));
            string file = Path.GetTempFileName() + ".diconf";
            device.saveSystemConfigToFile(file);

            device.resetConfiguration(false);
            Assert.Equal(-300, device.getConfigValue("system.brake.switchpoint"));
            device.loadSystemConfigFromFile(file);
            File.Delete(file);

            Assert.Equal(-123, device.getConfigValue("system.brake.switchpoint"));
            Assert.Equal(999, device.getConfigValue("mode4.led.11.config.3.smooth"));
            Assert.Equal(saved, ConfigurationDefaultValues.getDefaults().Keys.ToDictionary(k => k, k => device.getConfigValue(k)));
        }

        [Fact]
        public void TheMessageBuffersRoundTrip()
        {
            IMessageData[] messages = {
                new StatusMessage(), new DirectLEDControlMessage(), new VersionMessage(), new SystemConfiguration(),
                new ModeConfigurationDataMessage(), new DigiLEDConfigMessage(), new DigiLEDFunctionColorPattern(),
                new DigiLEDFunctionMulticolorDimming(), new DigiLEDFunctionMulticolorRunningLight()
            };
            foreach (IMessageData message in messages)
            {
                byte[] buffer = Enumerable.Range(0, message.getSize()).Select(i => (byte)(i * 7 + 3)).ToArray();
                message.fromBuffer(buffer, 0);
                Assert.True(buffer.SequenceEqual(message.getBuffer()), message.getName());
            }
            Assert.Equal(45, new StatusMessage().getBuffer().Length);
        }
    }
}
