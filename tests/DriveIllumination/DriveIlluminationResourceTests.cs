extern alias di;
using di::DriveAssistant_2_0_1.communication;
using di::DriveIllumination_1_7_1.util;
using Tests.util;
using Xunit;

namespace Tests.DriveIllumination
{
    public class DriveIlluminationResourceTests
    {
        [Fact]
        public void TheStringTablesNameAConfigKeyAndGiveNothingForAMissingKey()
        {
            foreach (string language in new[] { "english", "deutsch" })
            {
                StringResource.loadFromString(TestUtil.shipped(typeof(StringResource).Assembly, "res/lang/" + language + ".xml"));
                Assert.NotEqual("", StringResource.getString("system.blinker.ontime"));
                Assert.NotEqual("", StringResource.getString("system.flashlight.3.offtime_pause.info"));
                Assert.NotEqual("", StringResource.getString("system.led.function_125"));
                Assert.Equal("", StringResource.getString("system.no_such_key"));
            }
            StringResource.clear();
        }

        [Fact]
        public void MessageFactoryTakesTheRangesFromTheShippedMessages()
        {
            MessageFactory.dispose();
            MessageFactory.getInstance().load(TestUtil.shipped(typeof(StringResource).Assembly, "res/messages.xml"));
            MessageFactory.MessageDescription config = MessageFactory.getInstance().getMessage("Configuration");
            Assert.Equal(-32768, config.getField("system.brake.switchpoint").getMinValue());
            Assert.Equal(65535, config.getField("system.flashlight.2.ontime").getMaxValue());
            Assert.Equal(1, config.getField("system.expert").getMaxValue());
            Assert.Equal(255, config.getField("mode4.led.11.config.3.curve.point3").getMaxValue());
            Assert.Equal(12, MessageFactory.getInstance().getMessage("DigiLEDFunctionColorPattern").getField("colorcount").getMaxValue());
            Assert.Equal(255, MessageFactory.getInstance().getMessage("DigiLEDFunctionMulticolorDimming").getField("color.5.blue").getMaxValue());
            MessageFactory.dispose();
        }
    }
}
