/*
 * Settings view for one numbered mode that keeps the page-switch object it is given. The mode
 * number becomes a name such as "mode1", and the setter passes "mode1.stear" to its one child
 * control, stear.
 */
using DriveAssistant_1_4_1.pages;
using System;
using System.Windows;
using System.Windows.Controls;

namespace DriveAssistant_1_4_1
{
    /// <summary>
    /// Interaction logic for ModeSettingsExpert.xaml
    /// </summary>
    public partial class ModeSettingsExpert : UserControl
    {
        private PageSwitchInterface pageSwitch;
        String communicationName;
        public ModeSettingsExpert(PageSwitchInterface pageSwitch, int mode)
        {
            this.pageSwitch = pageSwitch;

            InitializeComponent();
            this.Resources.MergedDictionaries.Add(WingstabiInterface.dict);
            // This must follow InitializeComponent because the setter writes to stear, which
            // exists only after the XAML is loaded.
            this.CommunicationName = "mode" + mode;
        }

        public String CommunicationName
        {
            get { return communicationName; }
            set
            {
                communicationName = value;
                stear.CommunicationName = value + ".stear";
            }
        }
    }
}
