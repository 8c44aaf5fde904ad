/*
 * Builds one of several numbered flashlight pages from a single layout. The index picks the label
 * resource and, once the page has loaded, rewrites each data component's communication name from
 * slot 0 to that index. This lets the same XAML address a different device channel for each
 * instance.
 */
using DriveIllumination_1_7_1.util;
using FenroNor.component;
using FenroNor.component.data;
using FenroNor.util;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace DriveIllumination_1_7_1.pages.function
{
    /// <summary>
    /// Interaktionslogik für FunctionFlashlight.xaml
    /// </summary>
    public partial class FunctionFlashlight : UserControl
    {
        /// <summary>
        /// Holds the flashlight index, which is used for both the resource key and the rewritten
        /// communication names.
        /// </summary>
        int nr;

        public FunctionFlashlight(int nr)
        {
            InitializeComponent();
            this.nr = nr;
            Resources.MergedDictionaries.Add(DeviceInterface.dict);
            // The key is built from the index, so nr 2 gives "FUNCTION_FLASHLIGHT2_LABEL"; an
            // index with no matching resource makes FindResource throw.
            Tag = FindResource("FUNCTION_FLASHLIGHT" + nr.ToString() + "_LABEL");
            rootExpander.Title = Tag;
            this.Loaded += new RoutedEventHandler(OnLoaded);
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            rootExpander.convertDescriptors();
            foreach (UIElement element in rootExpander.getChildren())
            {
                // This runs after the descriptors are converted. String.Replace changes every
                // ".0." in the name, so with nr 3 "x.0.y" becomes "x.3.y"; children that are not
                // DataComponent are left alone.
                if (element is DataComponent)
                {
                    ((DataComponent)element).CommunicationName = ((DataComponent)element).CommunicationName.Replace(".0.", "." + nr.ToString() + ".");
                }
            }

            this.Loaded -= new RoutedEventHandler(OnLoaded);
        }
    }
}
