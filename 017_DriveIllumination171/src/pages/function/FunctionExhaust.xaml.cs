/*
 * Builds the exhaust function page. It merges the shared device dictionary and sets Tag to the
 * exhaust label. Unlike the brake and flasher pages, its Loaded handler converts no descriptors
 * and expands nothing; it only detaches itself.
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
    /// Interaktionslogik für FunctionExhaust.xaml
    /// </summary>
    public partial class FunctionExhaust : UserControl
    {
        public FunctionExhaust()
        {
            InitializeComponent();
            Resources.MergedDictionaries.Add(DeviceInterface.dict);
            Tag = FindResource("FUNCTION_EXHAUST_LABEL");
            this.Loaded += new RoutedEventHandler(OnLoaded);
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // This is the only work done on load, so the handler just removes itself after the
            // first Loaded event.
            this.Loaded -= new RoutedEventHandler(OnLoaded);
        }
    }
}
