namespace DriveIllumination_1_7_1.communication.messages
{
	/// <summary>
	/// A message payload with a fixed byte layout: fromBuffer reads the fields in the order
	/// getBuffer writes them.
	/// </summary>
	public interface IMessageData
	{
		int getSize();
		string getName();
		void fromBuffer(byte[] buffer, int position);
		byte[] getBuffer();
		void setDefaultValues();
	}
}
