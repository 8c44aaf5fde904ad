using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using DriveIllumination_1_7_1.communication.messages;

namespace DriveIllumination_1_7_1.component
{
	/// <summary>
	/// Edits the identity the device reports in its version message: device number, serial number
	/// (hex) and the eight option bytes. SaveClick asks the owner to send it.
	/// </summary>
	public partial class VersionInfoControl : UserControl
	{
		public event EventHandler SaveClick;

		private VersionMessage versionInfo;

		public VersionInfoControl()
		{
			InitializeComponent();
		}

		private void OnSaveClick(object sender, RoutedEventArgs e)
		{
			if(SaveClick != null)
			{
				SaveClick(this, EventArgs.Empty);
			}
		}

		public VersionMessage VersionInfo
		{
			get
			{
				VersionMessage result = new VersionMessage(versionInfo);
				result.device = Convert.ToInt64(device.Text);
				result.serialnumber = long.Parse(serial.Text, NumberStyles.HexNumber);
				string[] values = options.Text.Split(' ');
				for(int i = 0; i < result.options.Length; i++)
				{
					result.options[i] = Convert.ToInt32(values[i]);
				}
				return result;
			}
			set
			{
				versionInfo = value;
				device.Text = value.device.ToString();
				serial.Text = value.serialnumber.ToString("X08");
				options.Text = string.Join(" ", value.options);
			}
		}
	}
}
