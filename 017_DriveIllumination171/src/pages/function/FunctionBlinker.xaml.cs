/*
 * Builds the flasher function page. The constructor merges the shared device dictionary and then
 * looks up the page label from it into Tag. On its first Loaded event, the root expander converts
 * its descriptors and opens every section when expert auto-open is set.
 */
using DriveIllumination_1_7_1.util;
using FenroNor.component;
using FenroNor.component.data;
using FenroNor.util;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace DriveIllumination_1_7_1.pages.function
{
    /// <summary>
    /// Interaktionslogik für FunctionBlinker.xaml
    /// </summary>
    public partial class FunctionBlinker : UserControl
    {
        public FunctionBlinker()
        {
            InitializeComponent();
            // The merge has to come before FindResource, because the label key is looked up
            // through this dictionary.
            Resources.MergedDictionaries.Add(DeviceInterface.dict);
            Tag = FindResource("FUNCTION_FLASHER_LABEL");
            this.Loaded += new RoutedEventHandler(OnLoaded);
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            rootExpander.convertDescriptors();

            if (DeviceInterface.expert_autoopen)
            {
                rootExpander.expandAll();
            }
            // Detaching the handler makes the setup run only once, even if the control is later
            // removed from the visual tree and re-added.
            this.Loaded -= new RoutedEventHandler(OnLoaded);
        }
    }
}
