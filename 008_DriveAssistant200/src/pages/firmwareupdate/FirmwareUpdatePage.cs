/*
 * Describes the firmware update page to the page framework through PageInterface: its ID, a
 * localized name, a toolbar icon and an easy view. Unlike pages that rebuild their view on every
 * call, this one creates the view once and reuses it.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

using DriveAssistant_2_0_0.settings;
using DriveAssistant_2_0_0.util;

using Launcher;
using System.IO.Ports;
using DriveAssistant_2_0_0.device.protocol;

using DriveAssistant_2_0_0.smartserial;
using DriveAssistant_2_0_0.uidatabinding;
using DriveAssistant_2_0_0.uidatabinding.valuecheck;
using DriveAssistant_2_0_0.uidatabinding.fileloader;
using DriveAssistant_2_0_0.uidatabinding.uiinput;

using Microsoft.Win32;
using DriveAssistant_2_0_0.device.servo;
using DriveAssistant_2_0_0.uidatabinding.uistate;

using QueryPerformanceCounter;
using System.Windows.Threading;
using DriveAssistant_2_0_0.pages;
using DriveAssistant_2_0_0.pages.firmwareupdate;
using DriveAssistant_2_0_0.util.file;

namespace DriveAssistant_2_0_0.pages.firmwareupdate
{
	public class FirmwareUpdatePage : PageInterface
	{
        /// <summary>
        /// Null until the first getEasyPage call, then holds the one shared view.
        /// </summary>
        private FirmwareUpdate easy;

		public FirmwareUpdatePage()
		{
            
		}

        /// <summary>
        /// The same string is used as the locale resource key in getName.
        /// </summary>
        public string getID()
        {
            return "PAGE_FIRMWAREUPDATE";
        }

        public String getName()
        {
            return LocaleManager.getResourceString("PAGE_FIRMWAREUPDATE");
        }

        public ImageSource getImage()
        {
            return UITool.getImageResource("res/toolbar/firmwareupdate.png");
        }

        /// <summary>
        /// Lazy creation: the first call builds the FirmwareUpdate view, and every later call
        /// returns that same instance, so its state persists when the user leaves and returns to
        /// the page.
        /// </summary>
        public UserControl getEasyPage()
        {
            if (easy == null)
            {
                easy = new FirmwareUpdate();
            }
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
}
