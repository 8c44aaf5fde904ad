using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace DriveIllumination_1_7_1.pages.function
{
	/// <summary>
	/// Sidebar of the function page: one entry per function page, labelled by the page's Tag.
	/// </summary>
	public partial class FunctionSwitchPanel : UserControl
	{
		public event EventHandler LEDChange;

		public FunctionSwitchPanel(List<UserControl> pages)
		{
			InitializeComponent();
			foreach(UserControl page in pages)
			{
				list.Items.Add(page.Tag);
			}
			list.SelectedIndex = 0;
		}

		public int getSelected()
		{
			return Math.Max(list.SelectedIndex, 0);
		}

		private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if(LEDChange != null)
			{
				LEDChange(this, EventArgs.Empty);
			}
		}
	}
}
