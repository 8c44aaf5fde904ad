using DriveAssistant_2_0_1.communication;
using FenroNor.component;
using DriveAssistant_2_0_1.util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using DriveAssistant_2_0_1.communication.messages;

namespace DriveAssistant_2_0_1.pages.debug
{
    /// <summary>
    /// Interaction logic for TextConfiguration.xaml
    /// </summary>
    public partial class TextConfiguration : UserControl
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public TextConfiguration()
        {
            InitializeComponent();
            Resources.MergedDictionaries.Add(DeviceInterface.dict);
            Loaded += OnLoaded;
        }

        /// <summary>
        /// Called when this control is loaded.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Rows are built once from scratch. Later loads only refresh values through OnUpdate.
            configList.Children.Clear();

            // Analyse the configuration and extract the name / value pairs by using the reflection helper class.
            String prefix = "";
            // The configuration object is flattened into dotted key names with integer values. The
            // empty prefix keeps the keys starting at the top level.
            Dictionary<string, Int64> analyse = ReflectionHelper.analyse(prefix, DriveAssistantDevice.getInstance().systemConfig);

            // Remove some unneeded entries
            analyse.Remove("version");
            // Removed keys get no row, so they can never be viewed or edited here.
            analyse.Remove("system.version");
            analyse.Remove("system.is_default");
            analyse.Remove("system.expert");

            // Enumerate the configuration values and add them to the list
            foreach (String s in analyse.Keys)
            {
                TextConfigurationItem item = new TextConfigurationItem();
                item.Key = s;
                item.Value = analyse[s].ToString() ?? "";
                item.Tag = "PERMANENT";

                // Rows are striped by the count before adding: the first row is gray, the second
                // plain, and so on.
                if ((configList.Children.Count & 1) == 0)
                {
                    item.Background = Brushes.LightGray;
                }

                item.MouseDoubleClick += OnDoubleClick;

                configList.Children.Add(item);
            }

            // Later loads switch to refreshing values instead of adding duplicate rows.
            this.Loaded -= OnLoaded;
            this.Loaded += OnUpdate;
        }

        /// <summary>
        /// Called when this control is reloaded.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnUpdate(object sender, RoutedEventArgs e)
        {
            update();
        }

        /// <summary>
        /// Called when the filter text has changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSearchTextChanged(object sender, TextChangedEventArgs e)
        {
            filter(search.Text);
        }

        /// <summary>
        /// Sets the given filter string and shows the matching configuration entries.
        /// </summary>
        /// <param name="key"></param>
        private void filter(string key)
        {
            int i = 0;
            foreach (Object o in configList.Children)
            {
                TextConfigurationItem item = (TextConfigurationItem)o;
                String k = item.Key;

                // An empty filter shows every row. Matching ignores case because both sides are
                // upper-cased.
                if (key == "" || k.ToUpper().Contains(key.ToUpper()))
                {
                    // Every second visible line gets a highlighted background.
                    if ((i & 1) == 0)
                    {
                        item.Background = Brushes.LightGray;
                    }
                    else
                    {
                        item.Background = Brushes.Transparent;
                    }
                    // Only visible rows are counted, so the striping alternates among the rows
                    // that remain shown.
                    i++;
                    item.Visibility = Visibility.Visible;
                }
                else
                {
                    // Hide
                    item.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Updates the values in the list to match the configuration.
        /// </summary>
        private void update()
        {
            foreach (Object o in configList.Children)
            {
                TextConfigurationItem item = (TextConfigurationItem)o;
                String key = item.Key;

                // Values are re-read from the device by key. Rows and keys stay as built on the
                // first load.
                item.Value = DriveAssistantDevice.getInstance().getConfigValue(key).ToString();
            }
        }

        /// <summary>
        /// Called when an item is double clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDoubleClick(Object sender, MouseButtonEventArgs e)
        {
            TextConfigurationItem item = (TextConfigurationItem)sender;
            String key = item.Key;

            // Show a config popup to adjust that value
            NumberInputWindow numberInput = new NumberInputWindow();
            numberInput.Header = (String)FindResource("TEXTCONFIG_INPUT_TITLE");
            numberInput.Content = (String)FindResource("TEXTCONFIG_INPUT_TEXT");
            numberInput.Text = (String)FindResource("TEXTCONFIG_INPUT_VALUE") + " " + key;
            // The shown text must parse as an Int32 for the dialog to open.
            numberInput.Value = Convert.ToInt32(item.Value);

            // Set range from config data
            try
            {
                // A key without a field, or a range that cannot be cast, leaves the dialog's own
                // limits in place.
                MessageFactory.Field field = MessageFactory.getInstance().getMessage("Configuration").getField(key);
                numberInput.MinValue = (Int32)field.getMinValue();
                numberInput.MaxValue = (Int32)field.getMaxValue();
            }
            catch (Exception)
            {
            }

            // Set config data default
            try
            {
                // A key without a default keeps the plain prompt text set above.
                Int32 def = (Int32)ConfigurationDefaultValues.getDefaults()[key];
                numberInput.Content = (String)FindResource("TEXTCONFIG_INPUT_TEXT_DEFAULT") + " " + def.ToString();
            }
            catch (Exception)
            {
            }

            // Open that popup at exactly the position where the user has clicked into this box.
            Point local = item.TranslatePoint(new Point(0, 0), this);
            Point global = PointToScreen(local);

            numberInput.Left = global.X;
            numberInput.Top = global.Y;
            // The owner keeps the dialog above the page's window while it is open.
            numberInput.Owner = Window.GetWindow(this);

            // Open the popup and wait for the user to tap on ok or cancel
            numberInput.ShowDialog();

            // If the user pressed "OK", update the configuration and update the display.
            if (numberInput.WasOK)
            {
                DriveAssistantDevice.getInstance().setConfigValue(key, numberInput.Value);

                // All rows are refreshed, not only the edited one.
                update();
            }
        }
    }
}
