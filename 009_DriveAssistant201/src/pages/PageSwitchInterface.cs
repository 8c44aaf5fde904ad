/*
 * Declares the page-switching host, which shows pages, sidebars and easy or expert views and
 * raises PageChanged.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace DriveAssistant_2_0_1.pages
{
    public interface PageSwitchInterface
    {
        void switchTo(UserControl page);
        void switchTo(PageInterface page);
        UserControl getContent();
        void showSidebar(UserControl sidebar);
        /// <summary>
        /// The nullable Boolean lets callers pass null as well as true or false.
        /// </summary>
        void showExpertSwitch(Boolean? state);
        void showExpert();
        void showEasy();
        event EventHandler<PageSwitchEventArgs> PageChanged;
       void addToRootGrid(UIElement element);
    }
}
