/*
 * A user control holding one drive mode's settings. The constructor sets CommunicationName from
 * the mode number.
 */
using DriveAssistant_1_3_0.communication;
using DriveAssistant_1_3_0.communication.messages;
using DriveAssistant_1_3_0.framework;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using DriveAssistant_1_3_0.pages;

namespace DriveAssistant_1_3_0 {
    public partial class ModeSettingsExpert : UserControl {
        private PageSwitchInterface pageSwitch;
        private String communicationName = null;

        public ModeSettingsExpert(PageSwitchInterface pageSwitch, int mode) {
            this.pageSwitch = pageSwitch;
            InitializeComponent();

            this.Resources.MergedDictionaries.Add(WingstabiInterface.dict);

            this.CommunicationName = "mode" + mode;
        }

        public String CommunicationName {
            get {
                return communicationName;
            }

            // Derives the child's name from the mode's name: mode 3 gives "mode3" here and
            // "mode3.stear" for stear. Setting the property again rebinds the child.
            set {
                communicationName = value;
                stear.CommunicationName = value + ".stear";
            }
        }
    }
}
