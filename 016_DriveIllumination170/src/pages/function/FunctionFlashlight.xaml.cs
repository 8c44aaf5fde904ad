/*
 * Shows one numbered flashlight function: the constructor merges the device dictionary, then
 * titles the expander with the label resource for that number; on first load, the data controls'
 * communication names are retargeted from instance 0 to this number.
 */
using STHControlsDI_1_7_0.component;
using System;
using System.Windows;
using System.Windows.Controls;

namespace DriveIllumination_1_7_0.pages.function
{
    /// <summary>
    /// Interaction logic for FunctionFlashlight.xaml
    /// </summary>
    public partial class FunctionFlashlight : UserControl
    {
        private int nr;

        public FunctionFlashlight(int nr)
        {
            InitializeComponent();
            this.nr = nr;
            // Merged first so the label lookup can resolve.
            this.Resources.MergedDictionaries.Add(DeviceInterface.dict);
            // For nr 2 the key is "FUNCTION_FLASHLIGHT2_LABEL".
            this.Tag = FindResource("FUNCTION_FLASHLIGHT" + nr + "_LABEL");
            this.rootExpander.Title = this.Tag;
            this.Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {

            this.rootExpander.convertDescriptors();
            foreach (UIElement element in this.rootExpander.getChildren())
            {
                // Every ".0." is replaced; with nr 3, "a.0.b" becomes "a.3.b".
                if (element is STHControlsDI_1_7_0.component.data.DataComponent)
                {
                    ((STHControlsDI_1_7_0.component.data.DataComponent)element).CommunicationName = ((STHControlsDI_1_7_0.component.data.DataComponent)element).CommunicationName.Replace(".0.", "." + nr + ".");
                }
            }

            // Unsubscribing makes the rewrite run once per instance.
            this.Loaded -= OnLoaded;
        }
    }
}
