/*
 * Shows the device's system configuration as rows of key and value that the user can search and
 * edit. The first Loaded event builds the rows from the reflected config and then swaps itself for
 * a handler that only refreshes values on later loads, so the rows and any active filter stay in
 * place. The search box hides rows that don't match. Double-clicking a row opens a number dialog,
 * bounded and labelled where the message definition and defaults allow, and an accepted value is
 * written to the device before all rows are re-read.
 */
using DriveAssistant_2_1_0.communication;
using DriveAssistant_2_1_0.communication.messages;
using DriveAssistant_2_1_0.component;
using DriveAssistant_2_1_0.util;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace DriveAssistant_2_1_0.pages.debug {
    public partial class TextConfiguration : UserControl {

        public TextConfiguration() {
            InitializeComponent();
            // FindResource in OnDoubleClick searches this control's resources, which include this
            // merged dictionary.
            this.Resources.MergedDictionaries.Add(DeviceInterface.dict);
            this.Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e) {
            configList.Children.Clear();

            // The removed keys are left out of the list, so they can't be edited from this page.
            Dictionary<string, long> configValues = ReflectionHelper.analyse("", DriveAssistantDevice.getInstance().systemConfig);
            configValues.Remove("version");
            configValues.Remove("system.version");
            configValues.Remove("system.is_default");
            configValues.Remove("system.expert");

            foreach (KeyValuePair<string, long> kv in configValues) {
                TextConfigurationItem item = new TextConfigurationItem();
                item.Key = kv.Key;
                item.Value = kv.Value.ToString() ?? "";
                item.Tag = "PERMANENT";

                // The child count before adding is this row's index, so rows 0, 2, 4 and so on are
                // grey.
                if (configList.Children.Count % 2 == 0) {
                    item.Background = Brushes.LightGray;
                }

                item.MouseDoubleClick += OnDoubleClick;
                configList.Children.Add(item);
            }

            // The list is built only once; every later Loaded only refreshes the values through
            // update.
            this.Loaded -= OnLoaded;
            this.Loaded += OnUpdate;
        }

        private void OnUpdate(object sender, RoutedEventArgs e) {
            update();
        }

        private void OnSearchTextChanged(object sender, TextChangedEventArgs e) {
            filter(search.Text);
        }

        private void filter(string key) {
            int count = 0;

            foreach (var child in configList.Children) {
                TextConfigurationItem item = (TextConfigurationItem)child;
                string itemKey = item.Key;

                // The match is a case-insensitive substring test, and an empty key shows every
                // row. Stripes are counted over visible rows only, so visible rows alternate grey,
                // transparent, grey even when rows between them are hidden.
                if (key == "" || itemKey.ToUpper().Contains(key.ToUpper())) {
                    if (count % 2 == 0) {
                        item.Background = Brushes.LightGray;
                    } else {
                        item.Background = Brushes.Transparent;
                    }

                    count++;
                    item.Visibility = Visibility.Visible;
                } else {
                    item.Visibility = Visibility.Collapsed;
                }
            }
        }

        private void update() {
            foreach (var child in configList.Children) {
                TextConfigurationItem item = (TextConfigurationItem)child;
                string itemKey = item.Key;
                // Each row re-reads its value from the device by key, whatever was shown before.
                item.Value = DriveAssistantDevice.getInstance().getConfigValue(itemKey).ToString();
            }
        }

        private void OnDoubleClick(object sender, MouseButtonEventArgs e) {
            TextConfigurationItem item = (TextConfigurationItem)sender;
            string key = item.Key;
            NumberInputWindow nInput = new NumberInputWindow();
            nInput.Header = (string)FindResource("TEXTCONFIG_INPUT_TITLE");
            nInput.Content = (string)FindResource("TEXTCONFIG_INPUT_TEXT");
            nInput.Text = (string)FindResource("TEXTCONFIG_INPUT_VALUE") + " " + key;
            nInput.Value = Convert.ToInt32(item.Value);

            // If the "Configuration" field or its bounds can't be found, the dialog keeps its own
            // limits.
            try {
                MessageFactory.Field field = MessageFactory.getInstance().getMessage("Configuration").getField(key);
                nInput.MinValue = (int)field.getMinValue();
                nInput.MaxValue = (int)field.getMaxValue();
            } catch { }

            // A key with no default leaves the plain prompt text.
            try {
                int value = (int)ConfigurationDefaultValues.getDefaults()[key];
                nInput.Content = (string)FindResource("TEXTCONFIG_INPUT_TEXT_DEFAULT") + " " + value;
            } catch { }

            // The row's top-left corner is mapped into this control and then to screen
            // coordinates, so the dialog opens over the clicked row.
            Point relativeLocation = item.TranslatePoint(new Point(0, 0), this);
            Point p = this.PointToScreen(relativeLocation);
            nInput.Left = p.X;
            nInput.Top = p.Y;
            nInput.Owner = Window.GetWindow(this);
            nInput.ShowDialog();

            // A cancelled dialog writes nothing. After an accepted write, all rows are re-read so
            // the list shows what the device now holds.
            if (nInput.WasOK) {
                DriveAssistantDevice.getInstance().setConfigValue(key, nInput.Value);
                update();
            }
        }


    }
}
