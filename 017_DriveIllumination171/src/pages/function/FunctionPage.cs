/*
 * Collects the function sub-pages into one page for the page switcher. The constructor builds
 * seven controls in a fixed order and hands them to a side panel. When the panel raises LEDChange,
 * the page asks the switcher to show the control at the panel's selected index. No expert view is
 * offered.
 */
using DriveIllumination_1_7_1.util;
using FenroNor.component;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DriveAssistant_2_0_1.pages;

namespace DriveIllumination_1_7_1.pages.function
{
    public class FunctionPage : PageInterface
    {
        /// <summary>
        /// The order in this list is the index that panel.getSelected() refers to: brake, flasher,
        /// flashlights 0 to 3, then exhaust.
        /// </summary>
        List<UserControl> easy = new List<UserControl>();

        FunctionSwitchPanel panel;
        PageSwitchInterface pageSwitch;

        public FunctionPage(PageSwitchInterface pageSwitch)
        {
            this.pageSwitch = pageSwitch;

            easy.Add(new FunctionBrake());
            easy.Add(new FunctionBlinker());
            easy.Add(new FunctionFlashlight(0));
            easy.Add(new FunctionFlashlight(1));
            easy.Add(new FunctionFlashlight(2));
            easy.Add(new FunctionFlashlight(3));
            easy.Add(new FunctionExhaust());

            // The panel gets the same list instance, so its selection positions line up with these
            // entries.
            panel = new FunctionSwitchPanel(easy);
            panel.LEDChange += OnServoChange;
        }

        public string getID()
        {
            return "PAGE_FUNCTION";
        }

        public string getName()
        {
            return StringResource.getResourceString("PAGE_FUNCTION");
        }

        public ImageSource getImage()
        {
            return (ImageSource)DeviceInterface.toolbarImages["toolbar_function"];
        }

        public UserControl getEasyPage()
        {
            // The selected index must lie between 0 and 6; any other value makes the list indexer
            // throw.
            int index = panel.getSelected();
            return easy[index];
        }

        public UserControl getExpertPage()
        {
            // Returning null means this page has no expert view.
            return null;
        }

        public UserControl getSidebar()
        {
            return panel;
        }

        /// <summary>
        /// The handler is wired to the panel's LEDChange event and shows whichever sub-page is now
        /// selected.
        /// </summary>
        public void OnServoChange(object sender, EventArgs args)
        {
            pageSwitch.switchTo(getEasyPage());
        }


    }
}
