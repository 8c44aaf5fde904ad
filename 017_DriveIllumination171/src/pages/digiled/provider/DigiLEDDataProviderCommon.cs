using DriveIllumination_1_7_1.communication.messages;
using DriveIllumination_1_7_1.pages.digiled.function.management;

namespace DriveIllumination_1_7_1.pages.digiled.provider
{
	/// <summary>
	/// The header of the DigiLED function being edited ("activation", "ledcount").
	/// </summary>
	public class DigiLEDDataProviderCommon : DigiLEDDataProvider
	{
		public override string getCommunicationProviderName()
		{
			return "digiled_common";
		}

		protected override IMessageData getData()
		{
			DigiLEDFunctionItem item = DigiLEDManager.getInstance().currentEditingFuncion;
			return (item != null) ? item.function : null;
		}

		protected override void storeData(IMessageData data)
		{
			DigiLEDManager.getInstance().currentEditingFuncion.setFunction((DigiLEDFunction)data);
		}
	}
}
