/*
 * Page descriptor for servo settings whose sidebar is a switch panel. The easy page is the Servo
 * control for the panel's selected index. It is created and filled once through updateValues on
 * first request, then cached. When the panel raises ServoChange, the page asks pageSwitch to show
 * the control for the new selection.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media;
using DriveAssistant_1_4_2.util;
using DriveAssistant_1_4_2.communication;

namespace DriveAssistant_1_4_2.pages.servo
{
	public class ServoPage : PageInterface
	{
		private PageSwitchInterface pageSwitch;
		private ServoSwitchPanel panel;
		private Servo[] easy;

		public ServoPage( PageSwitchInterface pageSwitch )
		{
			this.pageSwitch = pageSwitch;
			this.panel = new ServoSwitchPanel();
			this.panel.ServoChange += new EventHandler( OnServoChange );
			this.easy = new Servo[16];
		}

		public string getID()
		{
			return "PAGE_SERVO";
		}

		public string getName()
		{
			return StringResource.getResourceString( "PAGE_SERVO" );
		}

		public ImageSource getImage()
		{
			return UITool.getImageResource( "res/toolbar/servo.png" );
		}

		public UserControl getEasyPage()
		{
			// The selection indexes a 16-slot cache, so it must lie in 0..15.
			int i = panel.getSelected();

			if( easy[i] == null )
			{
				easy[i] = new Servo(i, pageSwitch);
				easy[i].updateValues();
			}

			return easy[i];
		}

		public UserControl getExpertPage()
		{
			return null;
		}

		public UserControl getSidebar()
		{
			return panel;
		}

		public void OnServoChange( object sender, EventArgs args )
		{
			pageSwitch.switchTo(getEasyPage());
		}
	}
}
