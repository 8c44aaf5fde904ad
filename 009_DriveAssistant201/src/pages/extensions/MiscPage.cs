/*
 * Provides a toolbar page for miscellaneous settings with only an easy view. MiscPage reports its
 * ID, localized name and icon, and returns one MiscEasy instance that it creates in its
 * constructor. It returns null for the expert view and the sidebar.
 */
using System;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows;
using DriveAssistant_2_0_1.util;
using DriveAssistant_2_0_1.communication;
using DriveAssistant_2_0_1.component;
using System.Windows.Threading;
using DriveAssistant_2_0_1.communication.messages;

namespace DriveAssistant_2_0_1.pages.extensions
{
    class MiscPage : PageInterface
    {
        /// <summary>
        /// Static, so each new MiscPage overwrites the page switcher shared by all instances.
        /// </summary>
        public static PageSwitchInterface pageSwitch = null;
        private MiscEasy easy = null;

        // CONSTRUCTOR
        public MiscPage(PageSwitchInterface pageSwitch)
        {
            MiscPage.pageSwitch = pageSwitch;
            easy = new MiscEasy();
        }

        public String getID()
        {
            return "PAGE_MISC";
        }

        public String getName()
        {
            return LocaleManager.getResourceString("PAGE_MISC");
        }

        public ImageSource getImage()
        {
            return UITool.getImageResource("res/toolbar/misc.png");
        }

        public UserControl getEasyPage()
        {
            // Returns the same control instance on every call, so its state persists across page
            // switches.
            return easy;
        }

        public UserControl getExpertPage()
        {
            return null;
        }

        public UserControl getSidebar()
        {
            return null;
        }
    }

    /// <summary>
    /// This page is for more advanced and rarely used settings
    /// </summary>
    public partial class MiscEasy : UserControl
    {

        public MiscEasy()
        {
            InitializeComponent();
            Resources.MergedDictionaries.Add(DeviceInterface.dict);
            this.Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribes on first load, so later reloads of the control (for example after being
            // re-added to the visual tree) do not run this handler again.
            this.Loaded -= OnLoaded;

        }
    }
}
