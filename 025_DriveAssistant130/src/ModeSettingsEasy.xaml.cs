/*
 * A user control holding one drive mode's settings. The constructor sets CommunicationName to
 * "mode" plus the mode number.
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
    public partial class ModeSettingsEasy : UserControl {

        private String communicationName = null;

        public ModeSettingsEasy(int mode) {
            InitializeComponent();

            this.Resources.MergedDictionaries.Add(WingstabiInterface.dict);

            this.CommunicationName = "mode" + mode;
        }

        public String CommunicationName {
            get {
                return communicationName;
            }

            // Both child controls get the same name with ".stear" appended, so mode 2 binds stear
            // and stearExpert to "mode2.stear".
            set {
                communicationName = value;
                stear.CommunicationName = value + ".stear";
                stearExpert.CommunicationName = value + ".stear";
            }
        }
    }
}
