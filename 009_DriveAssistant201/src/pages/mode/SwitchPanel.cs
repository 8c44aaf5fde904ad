/*
 * Presents a vertical list of two selectable modes plus an activation button, and reports
 * selection and activation through deferred events. On a click, each SelectionItem finds its
 * enclosing SwitchPanel and calls select. That marks the item at the matching index and queues
 * SelectionChange. The button stays hidden until the first status message from the device, and is
 * shown if that message's rcin_mode is 0. Pressing the button queues ActivateMode.
 */
using System;
using System.Windows.Input;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows;
using System.Windows.Controls;
using DriveAssistant_2_0_1.util;
using DriveAssistant_2_0_1.communication;
using DriveAssistant_2_0_1.communication.messages;
using FenroNor.util;

namespace DriveAssistant_2_0_1.pages.mode
{
    /// <summary>
    /// Interaktionslogik für SwitchPanel.xaml
    /// </summary>
    public partial class SwitchPanel : UserControl
    {
        /// <summary>
        /// One clickable mode entry. Hovering and being selected share the same dark look, and
        /// moving the mouse away restores the light look only while the entry is not selected.
        /// </summary>
        private class SelectionItem : FenroNor.component.ClippingBorder
        {
            /// <summary>
            /// These brushes are static, so all entries share the same four.
            /// </summary>
            private static SolidColorBrush fg = new SolidColorBrush(Color.FromRgb(0x00, 0x00, 0x00));
            private static SolidColorBrush fg_selected = new SolidColorBrush(Color.FromRgb(0xee, 0xee, 0xee));
            private static SolidColorBrush bg = new SolidColorBrush(Color.FromRgb(230, 230, 230));
            private static SolidColorBrush bg_selected = new SolidColorBrush(Color.FromRgb(44, 90, 145));
            private int id;
            private bool selected;
            private TextBlock headerBlock;
            public SelectionItem(int id, string name)
            {
                this.id = id;
                
                ClipToBounds = true;
                Margin = new Thickness(0, 0, 0, 2);
                // Rounds only the right-hand corners, top-right and bottom-right, with radius 9.
                CornerRadius = new CornerRadius(0, 9, 9, 0);

                // The name is padded with a space on each side and shown bold.
                headerBlock = new TextBlock(new Bold(new Run(" " + name + " ")));
                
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

            public void onMouseDown(object sender, MouseEventArgs args)
            {
                // Without an enclosing SwitchPanel the click has no effect. The id passed to
                // select is compared there with the child index.
                SwitchPanel panel = UITool.findParent<SwitchPanel>(this);
                if (panel != null)
                    panel.select(id);
                
            }

            public void onMouseEnter(object sender, MouseEventArgs args)
            {
                Background = bg_selected;
                headerBlock.Foreground = fg_selected;
            }

            public void onMouseLeave(object sender, MouseEventArgs args)
            {
                if (!selected)
                {
                    Background = bg;
                    headerBlock.Foreground = fg;
                }
            }

            /// <summary>
            /// Reuses the hover handlers for the visual change; they ignore their arguments, so
            /// null is passed. The flag is stored first, which is what lets onMouseLeave return a
            /// deselected entry to the light brushes.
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

        private Button modeSwitchButton;
                
        public SwitchPanel()
        {
            InitializeComponent();
            // The ids equal the child indices 0 and 1 only because these are the first children
            // added; select and getSelected rely on that match.
            contentPanel.Children.Add(new SelectionItem(0, "Lenkung"));
            contentPanel.Children.Add(new SelectionItem(1, "Gas-Kontrolle"));

            modeSwitchButton = new Button();
            modeSwitchButton.FontSize = 14.4;
            modeSwitchButton.Margin = new Thickness(1, 40, 0, 0);
            modeSwitchButton.Padding = new Thickness(0, 2, 0, 4);
            modeSwitchButton.Content = "aktivieren";
            modeSwitchButton.Visibility = Visibility.Hidden;
            modeSwitchButton.Click += new RoutedEventHandler(OnModeSwitchPressed);
            contentPanel.Children.Add(modeSwitchButton);
            
            // No handler can be attached yet during construction, so this marks the first entry
            // without raising SelectionChange.
            select(0);
            DriveAssistantDevice.getInstance().StatusDataAvailable += new EventHandler(OnStatusDataAvailable);
        }

        public event EventHandler SelectionChange;
        public event EventHandler ActivateMode;

        private void OnModeSwitchPressed(object sender, EventArgs e)
        {
            if (ActivateMode != null)
            {
                // The handler runs later at ApplicationIdle priority, once the dispatcher has no
                // higher-priority work pending.
                this.Dispatcher.BeginInvoke((Action)(() =>
                {
                    ActivateMode(this, EventArgs.Empty);
                }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
            }
        }

        private void OnStatusDataAvailable(object sender, EventArgs e)
        {
            this.Dispatcher.BeginInvoke((Action)(() =>
            {
                StatusMessage data = DriveAssistantDevice.getInstance().statusData;
                if (data != null)
                    if (data.rcin_mode == 0)
                        modeSwitchButton.Visibility = Visibility.Visible;
            }));
            // The handler removes itself on the first status event, so only the first message
            // decides the button's visibility; if its rcin_mode is not 0 the button stays hidden.
            // Removing with a new delegate works because delegates compare by target and method.
            DriveAssistantDevice.getInstance().StatusDataAvailable -= new EventHandler(OnStatusDataAvailable);
        }

        public void select(int sel)
        {
            // Children that are not entries, such as the button, are skipped but still counted, so
            // sel is matched against the position in contentPanel. A value other than 0 or 1
            // deselects every entry.
            for (int i = 0; i < contentPanel.Children.Count; i++)
            {
                if (contentPanel.Children[i] is SelectionItem)
                    ((SelectionItem)contentPanel.Children[i]).setSelected(i == sel);
            }
          
            if (SelectionChange != null)
            {
                this.Dispatcher.BeginInvoke((Action)(() =>
                {
                    SelectionChange(this, EventArgs.Empty);
                }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
            }
        }

        public int getSelected()
        {
            // Returns the index of the first selected entry, or 0 when none is selected, which
            // cannot be told apart from the first entry being selected.
            for (int i = 0; i < contentPanel.Children.Count; i++)
            {
                if (contentPanel.Children[i] is SelectionItem && ((SelectionItem)contentPanel.Children[i]).isSelected())
                    return i;
            }
            return 0;
        }
    }
}
