/*
 * Shows a vertical list of clickable servo tabs, one per servo reported by the connected device's
 * version info, and tracks which one is selected. Pressing a tab walks up to the owning panel and
 * calls select. select sets each tab's highlight state and then queues the ServoChange event at
 * idle priority. Hovering highlights any tab, and leaving it restores the plain colours unless the
 * tab is the selected one.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using FenroNor.component;
using DriveAssistant_2_0_1.communication;
using DriveAssistant_2_0_1.util;
using FenroNor.util;

namespace DriveAssistant_2_0_1.pages.servo
{
    /// <summary>
    /// Interaction logic for ServoSwitchPanel.xaml
    /// </summary>
    public partial class ServoSwitchPanel : UserControl
    {
        public event EventHandler ServoChange;

        public ServoSwitchPanel()
        {
            InitializeComponent();

            // The count is re-read on every pass. Item i is labelled with CONFIG_SERVO_(i+1), so
            // index 0 shows CONFIG_SERVO_1.
            for (int i = 0; i < VersionHelper.getDeviceServoCount(DriveAssistantDevice.getInstance().versionInfo); i++)
                contentPanel.Children.Add(new ServoItem(i));

            // No handler can be attached to ServoChange before the constructor returns, so this
            // call only highlights the first tab and raises no event.
            select(0);
        }

        /// <summary>
        /// Exactly the tab whose index equals sel is marked. An out-of-range sel, such as -1,
        /// clears every tab.
        /// </summary>
        public void select(int sel)
        {
            for (int i = 0; i < contentPanel.Children.Count; i++)
            {
                ((ServoItem)contentPanel.Children[i]).setSelected(i == sel);
            }

            if (ServoChange != null)
            {
                // The event fires later, once the dispatcher reaches ApplicationIdle, after
                // pending input and rendering work. The ServoChange field is read at that moment,
                // not when select was called.
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    ServoChange(this, new EventArgs());
                }), DispatcherPriority.ApplicationIdle);
            }
        }

        /// <summary>
        /// Returns the first selected tab's index. If none is selected, it returns 0, which cannot
        /// be told apart from the first servo being selected.
        /// </summary>
        public int getSelected()
        {
            for (int i = 0; i < contentPanel.Children.Count; i++)
            {
                if (((ServoItem)contentPanel.Children[i]).isSelected())
                    return i;
            }

            return 0;
        }

        private class ServoItem : ClippingBorder
        {
            /// <summary>
            /// These brushes are static, so all tabs share them. The hover and selected look both
            /// use bg_selected with fg_selected.
            /// </summary>
            private static SolidColorBrush fg = new SolidColorBrush(Color.FromRgb(0x00, 0x00, 0x00));
            private static SolidColorBrush fg_selected = new SolidColorBrush(Color.FromRgb(0xEE, 0xEE, 0xEE));
            private static SolidColorBrush bg = new SolidColorBrush(Color.FromRgb(0xE6, 0xE6, 0xE6));
            private static SolidColorBrush bg_selected = new SolidColorBrush(Color.FromRgb(0x2C, 0x5A, 0x91));

            private int servo;
            private bool selected;

            private TextBlock headerBlock;

            public ServoItem(int servo)
            {
                this.servo = servo;

                ClipToBounds = true;

                Margin = new Thickness(0, 0, 0, 2);

                CornerRadius = new CornerRadius(0, 9, 9, 0);

                headerBlock = new TextBlock(new Bold(new Run(" " + LocaleManager.getString("CONFIG_SERVO_" + (servo + 1)) + " ")));

                headerBlock.TextWrapping = TextWrapping.Wrap;
                headerBlock.FontSize = 14.4;
                headerBlock.Padding = new Thickness(5, 10, 0, 10);
                headerBlock.MouseDown += new MouseButtonEventHandler(onMouseDown);
                headerBlock.ClipToBounds = true;
                headerBlock.Foreground = fg;

                Child = headerBlock;

                Background = bg;
                MouseEnter += new MouseEventHandler(onMouseEnter);
                MouseLeave += new MouseEventHandler(onMouseLeave);
                MouseDown += new MouseButtonEventHandler(onMouseDown);
            }

            /// <summary>
            /// Looks upward for the enclosing ServoSwitchPanel. If the tab is not hosted inside
            /// one, the press does nothing.
            /// </summary>
            public void onMouseDown(object sender, MouseEventArgs args)
            {
                ServoSwitchPanel panel = UITool.findParent<ServoSwitchPanel>(this);
                if (panel != null)
                {
                    panel.select(servo);
                }
            }

            public void onMouseEnter(object sender, MouseEventArgs args)
            {
                Background = bg_selected;
                headerBlock.Foreground = fg_selected;
            }
            public void onMouseLeave(object sender, MouseEventArgs args)
            {
                // A selected tab keeps its highlight when the pointer leaves. Only an unselected
                // tab returns to the plain colours.
                if (!selected)
                {
                    Background = bg;
                    headerBlock.Foreground = fg;
                }
            }

            /// <summary>
            /// This reuses the hover handlers to repaint the tab, passing null arguments that they
            /// do not read. The selected flag must be set first, because onMouseLeave checks it.
            /// </summary>
            public void setSelected(bool selected)
            {
                this.selected = selected;
                if (selected)
                    onMouseEnter(null, null);
                else
                    onMouseLeave(null, null);
            }

            public bool isSelected()
            {
                return selected;
            }
        }
    }
}
