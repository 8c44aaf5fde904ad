/*
 * Event data carrying the UserControl that a page switch should show.
 */
using System;
using System.Windows.Controls;

namespace DriveAssistant_2_0_1.pages
{
    public class PageSwitchEventArgs : EventArgs
    {
        public UserControl page;
    }
}
