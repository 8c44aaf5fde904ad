using DriveAssistant_2_0_1.communication;
using DriveAssistant_2_0_1.util;
using System.Windows;
using System.Windows.Controls;
using DriveAssistant_2_0_1.communication.messages;

namespace DriveAssistant_2_0_1.pages.logicswitch
{
    public partial class LogicSwitchEasy : UserControl
    {
        public LogicSwitchEasy()
        {
            InitializeComponent();

            /* make shared registers available to all sub-layer - useful for dataBinding */
            this.Resources.MergedDictionaries.Add(DeviceInterface.dict);

            this.Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Loaded fires again each time the control is re-added to the tree, so the handler
            // detaches itself after the first run.
            this.Loaded -= OnLoaded; //remove to avoid repeated listening
        }
    }
}
