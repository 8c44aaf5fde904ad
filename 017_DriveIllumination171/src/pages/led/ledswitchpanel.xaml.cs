/*
 * Provides the sidebar that picks one LED and one of four profiles. Twelve LED entries are
 * created, and entries at or past the LED count reported in the device's version info are hidden.
 * Selecting an entry highlights only that one and raises LEDChange at idle priority. Choosing a
 * profile passes mode SelectedIndex + 1 to LEDPage.setMode and selects the first LED again. The
 * settings action opens a config settings view for the current profile through the page switch.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using DriveIllumination_1_7_1.communication;
using DriveIllumination_1_7_1.communication.messages;
using DriveIllumination_1_7_1.util;
using FenroNor.component;
using FenroNor.util;
using DriveIllumination_Dispatcher.communication.messages;
using DriveIllumination_Dispatcher.util;
using DriveAssistant_2_0_1.pages;

namespace DriveIllumination_1_7_1.pages.led
{
    /// <summary>
    /// Interaction logic for LEDSwitchPanel.xaml
    /// </summary>
    public partial class LEDSwitchPanel : UserControl
    {

        private PageSwitchInterface pageswitch;

        public event EventHandler LEDChange;

        public LEDSwitchPanel(PageSwitchInterface pageswitch)
        {
            InitializeComponent();
            this.pageswitch = pageswitch;
            for (int i = 1; i <= 4; i++)
            {
                // Profile names come from the keys DIGILED_PANEL_PROFILE1 to 4, so list index 0 is
                // profile 1. This is why mode numbers are SelectedIndex + 1.
                config.Items.Add(FindResource("DIGILED_PANEL_PROFILE" + i));
            }

            this.config.SelectedIndex = 0;
            settings.ToolTip = UITool.createTooltip(FindResource("DIGILED_PANEL_SETTINGS").ToString(), "", "", 220);

            // Twelve entries are always built; entries the device does not have are hidden once
            // version info arrives.
            for (int i = 0; i < 12; i++)
            {
                contentPanel.Children.Add(new LEDItem(i));
            }
            // No LEDChange handler can be attached yet inside the constructor, so this call only
            // marks entry 0 as selected.
            select(0);

            DriveIlluminationDevice.getInstance().VersionInfoAvailable += OnVersionInfoAvailable;
        }

        private void OnVersionInfoAvailable(Object sender, EventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                VersionMessage vm = DriveIlluminationDevice.getInstance().versionInfo;
                if (vm != null)
                {
                    // The version buffer is read again as a bootloader version message to get the
                    // LED count. For example, a count of 8 hides entries 8 to 11, and a count of
                    // 12 or more hides none. Hidden entries still keep their layout space.
                    int count = VersionHelper.getDeviceLEDCount(new BootloaderVersionMessage(vm.getBuffer()));
                    for (int i = count; i < contentPanel.Children.Count; i++)
                    {
                        ((LEDItem)contentPanel.Children[i]).Visibility = Visibility.Hidden;
                    }
                }
            }));
        }

        private void OnProfileSelectionChanged(Object sender, SelectionChangedEventArgs e)
        {
            // Profile index 0 to 3 becomes mode 1 to 4; setMode clears the cached LED views so
            // they are rebuilt for the new mode.
            LEDPage.setMode(config.SelectedIndex + 1);

            select(0);
        }

        private void OnSettingsFunction(Object sender, EventArgs e)
        {
            LEDConfigSettings settings = new LEDConfigSettings(config.SelectedIndex + 1);
            pageswitch.switchTo(settings);
        }

        /// <summary>
        /// For sel from 0 to 11, exactly one entry ends up selected. For any other sel, every entry
        /// is deselected, and getSelected then returns 0.
        /// </summary>
        public void select(int sel)
        {
            for (int i = 0; i < contentPanel.Children.Count; i++)
            {
                ((LEDItem)contentPanel.Children[i]).setSelected(i == sel);
            }

            if (LEDChange != null)
            {
                // ApplicationIdle delays the event until the dispatcher has finished its pending
                // work. Handlers therefore run after the current input and layout have been
                // handled.
                Dispatcher.BeginInvoke(new Action(() => {
                    LEDChange(this, new EventArgs());
                }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
            }
        }

        /// <summary>
        /// Returns the index of the first selected entry, or 0 when none is selected.
        /// </summary>
        public int getSelected()
        {
            for (int i = 0; i < contentPanel.Children.Count; i++)
            {
                if (((LEDItem)contentPanel.Children[i]).isSelected())
                    return i;
            }
            return 0;
        }


        private class LEDItem : ClippingBorder
        {

            private int led;
            private Boolean selected;

            TextBlock headerBlock;

            /// <summary>
            /// The brushes are static, so all entries share the same four brushes.
            /// </summary>
            private static SolidColorBrush fg = new SolidColorBrush(Color.FromRgb(0x00, 0x00, 0x00));
            private static SolidColorBrush fg_selected = new SolidColorBrush(Color.FromRgb(0xee, 0xee, 0xee));
            private static SolidColorBrush bg = new SolidColorBrush(Color.FromRgb(0xe6, 0xe6, 0xe6));
            private static SolidColorBrush bg_selected = new SolidColorBrush(Color.FromRgb(0x2c, 0x5a, 0x91));

            public LEDItem(int led)
            {
                this.led = led;

                this.ClipToBounds = true;
                Margin = new Thickness(0.0, 0.0, 0.0, 2.0);
                CornerRadius = new CornerRadius(0, 9, 9, 0);

                // The entry text is read from CONFIG_LED_ plus the entry index, shown in bold with
                // a space on each side.
                headerBlock = new TextBlock(new Bold(new Run(" " + StringResource.getString("CONFIG_LED_" + led) + " ")));
                headerBlock.TextWrapping = TextWrapping.Wrap;
                headerBlock.FontSize = 14.4;
                headerBlock.Padding = new Thickness(5.0, 10, 0.0, 10);
                headerBlock.MouseDown += onMouseDown;
                headerBlock.ClipToBounds = true;
                headerBlock.Foreground = fg;
                Child = headerBlock;

                Background = bg;

                MouseEnter += onMouseEnter;
                MouseLeave += onMouseLeave;
                MouseDown += onMouseDown;
            }

            public void onMouseDown(Object sender, System.Windows.Input.MouseEventArgs args)
            {
                // Walks up the visual parents to find the owning panel; if the entry is not inside
                // a panel, the click is ignored.
                LEDSwitchPanel panel = UITool.findParent<LEDSwitchPanel>(this);
                if (panel != null)
                {
                    panel.select(this.led);
                }
            }

            public void onMouseEnter(Object sender, System.Windows.Input.MouseEventArgs args)
            {
                // Hovering shows the same colours as the selected state.
                Background = bg_selected;
                headerBlock.Foreground = fg_selected;
            }

            public void onMouseLeave(Object sender, System.Windows.Input.MouseEventArgs args)
            {
                // A selected entry keeps its highlight when the mouse leaves.
                if (!selected)
                {
                    Background = bg;
                    headerBlock.Foreground = fg;
                }
            }

            public void setSelected(Boolean selected)
            {
                this.selected = selected;
                if (selected)
                {
                    // Reuses the hover handlers to paint the entry; passing null is fine because
                    // neither handler reads its arguments.
                    onMouseEnter(null, null);
                }
                else
                {
                    onMouseLeave(null, null);
                }
            }

            public Boolean isSelected()
            {
                return selected;
            }
        }

    }
}
