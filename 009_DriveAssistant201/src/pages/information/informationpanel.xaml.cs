using DriveAssistant_2_0_1.communication;
using DriveAssistant_2_0_1.communication.messages;
using System;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Documents;
using System.Windows.Media;

namespace DriveAssistant_2_0_1.pages.information
{
    /// <summary>
    /// This Panel shows a summary of the device's error log. It listens to the DriveAssistantDevice instance and updates the item when a new error log is available.
    /// </summary>
    public partial class InformationPanel : UserControl
    {
        private PanelItem item;

        /// <summary>
        /// Constructor of the panel. It adds all neccassary components.
        /// </summary>
        public InformationPanel()
        {
            this.InitializeComponent();
            // The dictionary must be merged before FindResource runs below, or the header and log
            // texts cannot be resolved.
            this.Resources.MergedDictionaries.Add(DeviceInterface.dict);

            // Add part header
            item = new PanelItem((string)this.FindResource("INFO_ERRORLOG"));
            contentPanel.Children.Add(item);

            // The handler ignores sender and args, so calling it once with nulls shows a log the
            // device already holds without waiting for the next event.
            DriveAssistantDevice.getInstance().ErrorLogAvailable += this.OnErrorLogAvailable;
            OnErrorLogAvailable(null, null);
        }

        private void OnErrorLogAvailable(object sender, EventArgs args)
        {
            DriveAssistant_2_0_1.communication.messages.ErrorLog errorLog = DriveAssistantDevice.getInstance().errorLog;
            // Until the device has an error log, the item keeps its current text and colors.
            if (errorLog != null)
            {
                // The item shows the sum of the four counters, e.g. brownout 1 and watchdog 2 with
                // the others 0 give "3 " plus the error text.
                int errorCount = errorLog.errorcount_brownout + errorLog.errorcount_watchdog + errorLog.errorcount_i2c + errorLog.errorcount_rcinput;
                string mainText;
                if (errorCount == 0)
                    mainText = (string)this.FindResource("INFO_ERRORLOG_NO_ERRORS");
                else
                    mainText = errorCount.ToString() + " " + (string)this.FindResource("INFO_ERRORLOG_ERROR");

                // Any nonzero total turns the item red.
                item.setError(errorCount != 0);
                // Clearing first keeps a single line of text however often the event fires.
                item.functionBlock.Inlines.Clear();
                item.functionBlock.Inlines.Add(new Italic(new Run(" " + mainText)));
            }
        }

        /// <summary>
        /// This private class represents an item in the panel. There are two text blocks, a header and a value text below it.
        /// When the user clicks the item, the error log page will be shown using the page switch.
        /// </summary>
        private class PanelItem : StackPanel
        {
            public TextBlock headerBlock, functionBlock;
            private bool error;
            /// <summary>
            /// Created on the first click and passed to the page switch on every later click.
            /// </summary>
            private ErrorLog errorLog;

            private bool highlighted;
            private SolidColorBrush normal = new SolidColorBrush(Color.FromRgb(230, 230, 230)), highlight = new SolidColorBrush(Color.FromArgb(255, 130, 187, 236));
            private SolidColorBrush error_normal = new SolidColorBrush(Colors.Red), error_highlight = new SolidColorBrush(Color.FromArgb(255, 200, 0, 0));

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="title">The headline of the item</param>
            public PanelItem(string title)
            {
                // The item is not yet in the panel when its constructor runs, so it needs its own
                // copy of the dictionary to resolve the default text.
                this.Resources.MergedDictionaries.Add(DeviceInterface.dict);

                this.Margin = new System.Windows.Thickness(0, 2, 0, 0);

                // Title block
                headerBlock = new TextBlock(new Bold(new Run(title)));
                headerBlock.TextWrapping = System.Windows.TextWrapping.Wrap;
                headerBlock.FontSize = 14.4;
                headerBlock.MouseDown += this.onMouseDown;
                headerBlock.Padding = new System.Windows.Thickness(5, 2, 5, 2);
                this.Children.Add(headerBlock);

                // Value block
                functionBlock = new TextBlock(new Italic(new Run((string)this.FindResource("INFO_ERRORLOG_NO_ERRORS"))));
                functionBlock.TextWrapping = System.Windows.TextWrapping.Wrap;
                functionBlock.FontSize = 12;
                functionBlock.Foreground = new SolidColorBrush(Color.FromRgb(120, 120, 120));
                functionBlock.MouseDown += this.onMouseDown;
                functionBlock.Padding = new System.Windows.Thickness(5, 0, 5, 2);
                this.Children.Add(functionBlock);

                // Must come after both blocks exist, since setError sets both foregrounds. It also
                // replaces the gray set above with black.
                setError(false);
                this.MouseEnter += this.onMouseEnter;
                this.MouseLeave += this.onMouseLeave;
                this.MouseDown += this.onMouseDown;
            }

            /// <summary>
            /// This callback executed when the user clicks one of the texts in the item.
            /// </summary>
            public void onMouseDown(object sender, MouseEventArgs args)
            {
                if (errorLog == null)
                    errorLog = new ErrorLog();

                InformationPage.pageSwitch.switchTo(errorLog);
            }

            /// <summary>
            /// Hovering only swaps the background brush. The current error state is reapplied
            /// unchanged.
            /// </summary>
            public void onMouseEnter(object sender, MouseEventArgs args)
            {
                this.highlighted = true;
                this.setError(error);
            }

            public void onMouseLeave(object sender, MouseEventArgs args)
            {
                this.highlighted = false;
                this.setError(error);
            }

            /// <summary>
            /// The error flag and the hover flag pick one of four backgrounds. Text is white on red
            /// and black otherwise, and both blocks share one brush.
            /// </summary>
            public void setError(bool error)
            {
                this.error = error;

                if (error)
                {
                    this.Background = highlighted ? error_highlight : error_normal;
                    headerBlock.Foreground = new SolidColorBrush(Colors.White);
                    functionBlock.Foreground = headerBlock.Foreground;
                }
                else
                {
                    this.Background = highlighted ? highlight : normal;
                    headerBlock.Foreground = new SolidColorBrush(Colors.Black);
                    functionBlock.Foreground = headerBlock.Foreground;
                }
            }
        }
    }
}
