/*
 * Builds the function page. The constructor creates five function controls once and hands them to
 * a switch panel, which also serves as the sidebar. The easy page is whichever control the panel
 * reports as selected. When the panel raises LEDChange, the page passes that control to the page
 * switcher.
 */
using DriveIllumination_1_2_0.util;
using System;
using System.Windows.Controls;
using System.Windows.Media;

namespace DriveIllumination_1_2_0.pages.function {
    public class FunctionPage : PageInterface{
        private PageSwitchInterface pageSwitch;
        private FunctionSwitchPanel panel;
        private UserControl[] easy;

        public FunctionPage(PageSwitchInterface pageSwitch) {
            this.pageSwitch = pageSwitch;
            // Array order is the index mapping shared with the panel: getSelected() returning 2,
            // for example, yields the FunctionBlinker control.
            easy = new UserControl[5];
            easy[0] = new FunctionBrake();
            easy[1] = new FunctionBrakeAndBack();
            easy[2] = new FunctionBlinker();
            easy[3] = new FunctionFlashlight();
            easy[4] = new FunctionExhaust();
            panel = new FunctionSwitchPanel(easy);
            // Subscribing here routes every panel change through OnServoChange to the page
            // switcher.
            panel.LEDChange += OnServoChange;

        }

        public string getID() {
            return "PAGE_FUNCTION";
        }

        public string getName() {
            return StringResource.getResourceString("PAGE_FUNCTION");
        }

        public ImageSource getImage() {
            return UITool.getImageResource("res/toolbar/function.png");
        }

        public UserControl getEasyPage() {
            // The selected index must lie in 0..4, or indexing easy throws.
            int index = panel.getSelected();
            return easy[index];
        }

        public UserControl getExpertPage() {
            return null;
        }

        public UserControl getSidebar() {
            return panel;
        }

        public void OnServoChange(Object sender, EventArgs args) {
            // The selection is read again at event time, so the switcher gets the control the
            // panel reports then.
            pageSwitch.switchTo(getEasyPage());
        }

    }

}
