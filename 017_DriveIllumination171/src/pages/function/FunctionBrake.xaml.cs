/*
 * Builds the brake function page with the same order of steps as the flasher page. The shared
 * dictionary is merged first so the brake label can be read into Tag. Descriptor conversion and
 * optional full expansion wait for the first Loaded event.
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
    /// Interaktionslogik für FunctionBrake.xaml
    /// </summary>
    public partial class FunctionBrake : UserControl
    {
        public FunctionBrake()
        {
            InitializeComponent();
            Resources.MergedDictionaries.Add(DeviceInterface.dict);
            Tag = FindResource("FUNCTION_BRAKE_LABEL");
            // Descriptor conversion waits for Loaded, after the constructor has finished and the
            // control is being shown.
            this.Loaded += new RoutedEventHandler(OnLoaded);
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            rootExpander.convertDescriptors();

            if (DeviceInterface.expert_autoopen)
            {
                rootExpander.expandAll();
            }
            // Unsubscribing here keeps later Loaded events from converting the descriptors again.
            this.Loaded -= new RoutedEventHandler(OnLoaded);
        }
    }
}
