/*
 * A page whose code-behind merges the shared device resource dictionary and keeps
 * DeviceInterface.rcInputEnabled true only between its Loaded and Unloaded events.
 */
using DriveAssistant_2_0_1.communication;
using DriveAssistant_2_0_1.communication.messages;
using FenroNor.component;
using Launcher;
using System;
using System.Windows;
using System.Windows.Controls;

namespace DriveAssistant_2_0_1.pages.receiver
{
    /// <summary>
    /// Interaction logic for ReceiverEasy.xaml
    /// </summary>
    public partial class ReceiverEasy : UserControl
    {
        public ReceiverEasy(PageSwitchInterface pageswitch)
        {
            InitializeComponent();
            Resources.MergedDictionaries.Add(DeviceInterface.dict);
            this.Loaded += new RoutedEventHandler(OnLoaded);
            this.Unloaded += new RoutedEventHandler(OnUnloaded);
        }

        private void OnLoaded(Object sender, EventArgs e)
        {
            // Cleared again in OnUnloaded, so the flag follows whether this page is currently in
            // the visual tree.
            DeviceInterface.rcInputEnabled = true;
        }

        private void OnUnloaded(Object sender, EventArgs e)
        {
            DeviceInterface.rcInputEnabled = false;
        }
    }
}
