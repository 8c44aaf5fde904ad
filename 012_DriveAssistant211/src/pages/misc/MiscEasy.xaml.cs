using DriveAssistant_2_0_1.communication;
using FenroNor.component;
using FenroNor.component.data;
using System.Windows;
using System.Windows.Controls;

namespace DriveAssistant_2_0_1.pages.misc
{
    /// <summary>
    /// Interaction logic for MiscEasy.xaml
    /// </summary>
    public partial class MiscEasy : UserControl
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public MiscEasy()
        {
            InitializeComponent();

            Resources.MergedDictionaries.Add(DeviceInterface.dict);

            this.Loaded += OnLoaded;
        }

        /// <summary>
        /// Called when this control is loaded.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Descriptors are converted on the first load only, because the handler removes itself
            // below.
            rootExpander.convertDescriptors();

            // Open all if the user has enabled auto open
            if (DeviceInterface.expert_autoopen)
            {
                rootExpander.expandAll();
            }

            // Removing the handler keeps a later load from converting descriptors or expanding
            // groups again.
            Loaded -= OnLoaded;
        }
    }
}
