/*
 * Describes the firmware update page to the page framework with a fixed ID, a localized name keyed
 * by that ID and a toolbar icon. Only an easy view exists, and the expert view and sidebar return
 * null.
 */
using System;
using System.Windows.Controls;
using DriveAssistant_2_0_1.util;
using System.Windows.Media;

namespace DriveAssistant_2_0_1.pages.firmwareupdate
{
    public class FirmwareUpdatePage : PageInterface
    {
        private FirmwareUpdate easy;


        public FirmwareUpdatePage()
        { }


        public String getID()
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


        public UserControl getEasyPage()
        {
            // Created on first request and reused afterwards, so every caller gets the same
            // FirmwareUpdate control and its state persists between visits.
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
