/*
 * Settings view for one numbered mode. The mode number becomes a name such as "mode2", and the
 * setter passes "mode2.stear" to both child controls, stear and stearExpert, so they share one
 * name.
 */
using DriveAssistant_1_4_1.component;
using System;
using System.Windows;
using System.Windows.Controls;

namespace DriveAssistant_1_4_1
{
    /// <summary>
    /// Interaction logic for ModeSettingsEasy.xaml
    /// </summary>
    public partial class ModeSettingsEasy : UserControl
    {
        private String communicationName;
        public ModeSettingsEasy(int mode)
        {
            InitializeComponent();
            this.Resources.MergedDictionaries.Add(WingstabiInterface.dict);
            // This runs after InitializeComponent because the setter writes to the XAML children.
            this.CommunicationName = "mode" + mode;
        }

        public String CommunicationName
        {
            get { return communicationName; }
            set
            {
                communicationName = value;
                stear.CommunicationName = value + ".stear";
                stearExpert.CommunicationName = value + ".stear";
            }
        }
    }
}
