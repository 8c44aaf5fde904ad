/*
 * Event data carrying the user control a page switch should show.
 */
using System;
using System.Windows.Controls;

namespace DriveAssistant_1_4_2.pages
{
	public class PageSwitchEventArgs : EventArgs
	{
		public UserControl page;
	}
}
