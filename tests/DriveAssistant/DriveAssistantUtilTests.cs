extern alias DA;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using DA::DriveAssistant_2_0_1.communication;
using DA::DriveAssistant_2_0_1.communication.messages;
using DA::DriveAssistant_2_0_1.util;
using Tests.util;
using Xunit;

namespace Tests.DriveAssistant
{
    public class DriveAssistantUtilTests
    {
        [Fact]
        public void ReflectionHelperFlattensToDottedKeysAndSetsANestedArrayField()
        {
            Configuration config = new Configuration();
            Dictionary<string, long> keys = ReflectionHelper.analyse("", config);
            Assert.Contains("system.rcout.2.failsafe_position", keys.Keys);
            Assert.Contains("mode3.stear.max_i", keys.Keys);
            Assert.Contains("system.modecolor.0.red", keys.Keys);
            Assert.Contains("version", keys.Keys);
            Assert.Contains("mode.stear.gain_p", ReflectionHelper.analyse("mode", config.mode1).Keys);

            Assert.True(ReflectionHelper.setAttribute("system.logicswitch.31.rcchannel_range_to", 2900, config));
            Assert.Equal(2900, config.system.logicswitch[31].rcchannel_range_to);
            Assert.True(ReflectionHelper.setAttribute("mode2.throttle_curve_reduction_pointcurve.point5", 80, config));
            Assert.Equal(80, ReflectionHelper.analyse("", config)["mode2.throttle_curve_reduction_pointcurve.point5"]);
            Assert.False(ReflectionHelper.setAttribute("system.logicswitch.32.activation", 1, config));
            Assert.False(ReflectionHelper.setAttribute("system.nothing", 1, config));
            Assert.False(ReflectionHelper.setAttribute("system.rcout.0", 1, config));
        }

        [Fact]
        public void CsvExportWritesTheHeadAndOneRowPerName()
        {
            string file = Path.GetTempFileName();
            try
            {
                CSVWriter writer = new CSVWriter(file);
                writer.WriteHeader(new[] { "", "Mode 1", "Mode 2" });
                writer.WriteRecord(new[] { "P gain", "30", "on, fast" });
                Assert.Throws<FormatException>(() => writer.WriteRecord(new[] { "too short" }));
                writer.Close();
                Assert.Equal(new[] { ",Mode 1,Mode 2", "P gain,30,\"on, fast\"" }, File.ReadAllLines(file, System.Text.Encoding.Unicode));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void MessageFactoryGivesTheRangeOfADottedKey()
        {
            MessageFactory.dispose();
            MessageFactory.getInstance().load("<messages><message name=\"Configuration\"><field name=\"system\" type=\"SystemConfiguration\"/></message>"
                + "<message name=\"SystemConfiguration\"><field name=\"rcout\" type=\"ServoConfiguration\"/><field name=\"expert\" type=\"uint8\" max=\"1\"/></message>"
                + "<message name=\"ServoConfiguration\"><field name=\"middlepos\" type=\"int16\"/></message></messages>");
            MessageFactory.MessageDescription config = MessageFactory.getInstance().getMessage("Configuration");
            Assert.Equal(-32768, config.getField("system.rcout.1.middlepos").getMinValue());
            Assert.Equal(32767, config.getField("system.rcout.1.middlepos").getMaxValue());
            Assert.Equal(0, config.getField("system.expert").getMinValue());
            Assert.Equal(1, config.getField("system.expert").getMaxValue());
            Assert.Throws<KeyNotFoundException>(() => config.getField("system.nothing"));
            MessageFactory.dispose();
        }

        [Fact]
        public void TheShippedMessagesGiveEachFieldTheRangeOfItsWidth()
        {
            MessageFactory.dispose();
            MessageFactory.getInstance().load(TestUtil.shipped(typeof(MessageFactory).Assembly, "res/messages.xml"));
            MessageFactory.MessageDescription config = MessageFactory.getInstance().getMessage("Configuration");
            Assert.Equal(1, config.getField("system.is_default").getMaxValue());
            Assert.Equal(-128, config.getField("system.angle_alarm_rise").getMinValue());
            Assert.Equal(65535, config.getField("system.version").getMaxValue());
            Assert.Equal(-32768, config.getField("system.motor_start_detection_switchpoint").getMinValue());
            Assert.Equal(4294967295, config.getField("mode2.throttle_curve_reduction_gain").getMaxValue());
            Assert.Equal(2147483647, config.getField("system.motor_rpm_maxforward").getMaxValue());
            Assert.Equal(18, config.getField("system.rcin_channelmapping.stear").getMaxValue());
            MessageFactory.dispose();
        }

        [Fact]
        public void TheShippedStringTableNamesAKeyOfEveryModeAndNothingForAMissingOne()
        {
            foreach (string language in new[] { "english", "deutsch" })
            {
                LocaleManager.loadFromString(TestUtil.shipped(typeof(MessageFactory).Assembly, "res/lang/" + language + ".xml"));
                Assert.NotEqual("", LocaleManager.getString("MAIN_MODE1"));
                Assert.Equal(LocaleManager.getString("mode.gain_p"), LocaleManager.getString("mode3.stear.gain_p"));
                Assert.NotEqual("", LocaleManager.getString("mode3.stear.gain_p"));
                Assert.Equal("", LocaleManager.getString("mode1.no_such_key"));
            }
            LocaleManager.clear();
        }

        [Fact]
        public void EveryMessageGivesBackTheBufferItWasReadFrom()
        {
            List<string> wrong = new List<string>();
            string[] names = { "ACCCalibrationMessage", "BootloaderEraseFlashMessageResponse", "ChannelMapping", "DeviceTextMessage", "LogicSwitchConfiguration", "ModeSwitchMessage", "PIDSettings", "RAWRCInputMessage", "RemoteControlMessage", "SystemConfiguration", "TeachinControlMessage", "BluetoothCommandMessage", "BluetoothCommandResponse", "Configuration", "DaisyChainMessage", "DemoModeSwitchMessage", "DeviceInfoMessage", "DeviceModeMessage", "DirectServoControlMessage", "DriveAssistantStateMessage1", "ErrorLog", "ErrorMessage", "GetDriveAssistantStateMessage", "GetDriveAssistantStateMessageInjectDriveVoltage", "InjectRXDataMessage", "LogicSwitchMessage", "ModeConfiguration", "ModeConfigurationDataMessage", "ModeConfigurationMessage", "PointCurve3int16", "PointCurve3int8", "PointCurve3uint16", "PointCurve3uint8", "PointCurve5int16", "PointCurve5int8", "PointCurve5uint16", "PointCurve5uint8", "PointCurve7int16", "PointCurve7int8", "PointCurve7uint16", "PointCurve7uint8", "RCServoTrimMessage", "RGBColor", "ServoConfiguration", "SingleConfigValueMessage", "StatusMessage", "VersionMessage", "DebugMessage", "InjectRPMMessage" };
            foreach (string name in names)
            {
                Type type = typeof(Configuration).Assembly.GetType(typeof(Configuration).Namespace + "." + name, true);
                ConstructorInfo ctor = type.GetConstructor(new[] { typeof(byte[]) });
                MethodInfo getSize = type.GetMethod("getSize", Type.EmptyTypes);
                MethodInfo getBuffer = type.GetMethod("getBuffer", Type.EmptyTypes);
                int size = (int)getSize.Invoke(Activator.CreateInstance(type), null);
                // plain ASCII letters: valid in every number field and every text field
                byte[] buffer = Enumerable.Range(0, size).Select(i => (byte)('A' + i % 26)).ToArray();
                byte[] back = (byte[])getBuffer.Invoke(ctor.Invoke(new object[] { buffer }), null);
                if (!buffer.SequenceEqual(back))
                {
                    wrong.Add(type.Name);
                }
            }
            Assert.Empty(wrong);
        }

        [Fact]
        public void AVersionWithMorePartsComparesAsIfTheShorterOneEndedInZeros()
        {
            Assert.Equal(1, VersionHelper.compareVersion("2.1.1.1", "2.1.1"));
            Assert.Equal(0, VersionHelper.compareVersion("2.1.1.0", "2.1.1"));
        }
    }
}
