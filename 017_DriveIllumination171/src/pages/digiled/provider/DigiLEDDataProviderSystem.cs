using DriveIllumination_1_7_1.communication.messages;
using DriveIllumination_1_7_1.pages.digiled.function.management;

namespace DriveIllumination_1_7_1.pages.digiled.provider
{
	/// <summary>
	/// The device-wide DigiLED values ("ledcount", "profile.3.activation").
	/// </summary>
	public class DigiLEDDataProviderSystem : DigiLEDDataProvider
	{
		public override string getCommunicationProviderName()
		{
			return "digiled_system";
		}

		protected override IMessageData getData()
		{
			return DigiLEDManager.getInstance().DigiLEDConfig;
		}

		protected override void storeData(IMessageData data)
		{
		}
	}
}
