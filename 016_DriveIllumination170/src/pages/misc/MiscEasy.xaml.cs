/*
 * Misc settings view. On its first Loaded event it converts the expander's descriptors and, if
 * DeviceInterface.expert_autoopen is set, expands every group. When DigiLEDManager reports its
 * configuration, the "DIGILED" group is shown or hidden according to DigiLEDManager's
 * DigiLEDAvailable flag.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using FenroNor.component.data;
using FenroNor.component.data.provider;
using DriveIllumination_1_7_1.pages.digiled.function.management;
using System.Windows.Controls.Primitives;
using FenroNor.component;
using FenroNor.util;
using DriveAssistant_2_0_1.pages;

namespace DriveIllumination_1_7_1.pages.misc
{
    /// <summary>
    /// Interaction logic for MiscEasy.xaml
    /// </summary>
    public partial class MiscEasy : UserControl
    {
        public MiscEasy(PageSwitchInterface pageSwitch)
        {
            InitializeComponent();

            Resources.MergedDictionaries.Add(DeviceInterface.dict);


            DigiLEDManager.getInstance().DigiLEDConfigAvailable += OnDigiLEDConfig;
            Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            this.rootExpander.convertDescriptors();

            if (DeviceInterface.expert_autoopen)
                this.rootExpander.expandAll();

            // Unsubscribing makes this a one-time setup, since WPF raises Loaded again whenever
            // the control is re-attached to the visual tree.
            Loaded -= OnLoaded;
        }

        private void OnDigiLEDConfig(object sender, EventArgs e)
        {
            // BeginInvoke queues the update on the control's dispatcher thread, the only thread
            // allowed to modify WPF elements.
            this.Dispatcher.BeginInvoke((Action)(() =>
            {
                FoldableGroup group = this.rootExpander.getChild<FoldableGroup>("DIGILED");
                this.rootExpander.setVisible(group, DigiLEDManager.getInstance().DigiLEDAvailable);
            }));
        }
    }
}
