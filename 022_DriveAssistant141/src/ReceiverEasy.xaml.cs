/*
 * Receiver view with no logic of its own: it loads its XAML, then merges the shared dictionary
 * from DeviceInterface's counterpart into its resources.
 */
using DriveAssistant_1_4_1.component;
using System.Windows;
using System.Windows.Controls;

namespace DriveAssistant_1_4_1
{
    /// <summary>
    /// Interaction logic for ReceiverEasy.xaml
    /// </summary>
    public partial class ReceiverEasy : UserControl
    {
        public ReceiverEasy()
        {
            InitializeComponent();
            this.Resources.MergedDictionaries.Add(WingstabiInterface.dict);
        }
    }
}
