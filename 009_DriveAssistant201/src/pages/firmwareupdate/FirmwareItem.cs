#if DIDISPATCHER
// also built into the DriveIllumination dispatcher, with its dictionary
using DeviceInterface = DriveIllumination_Dispatcher.DeviceDispatcher;
#else
using DriveAssistant_2_0_1.util;
#endif
using System;
using System.Windows.Media;
using System.Windows;
using System.Windows.Controls;

namespace DriveAssistant_2_0_1.pages.firmwareupdate
{
    /// <summary>
    /// Interaktionslogik für FirmwareItem.xaml
    /// </summary>
    public partial class FirmwareItem : UserControl
    {
        /// <summary>
        /// Alpha is 0, so this brush is fully transparent.
        /// </summary>
        private SolidColorBrush opaqueBrush = new SolidColorBrush(Color.FromArgb(0, 0, 0, 0));
        private SolidColorBrush highlightedBrush = new SolidColorBrush(Color.FromArgb(255, 176, 212, 243));
        private SolidColorBrush borderBrush = new SolidColorBrush(Color.FromArgb(255, 192, 196, 227));

        private Boolean selected;

        public FirmwareItem()
        {
            InitializeComponent();
            Resources.MergedDictionaries.Add(DeviceInterface.dict);
        }
        public String Version
        {
            get
            {
                return version.Content.ToString();
            }
            set
            {
                version.Content = value;
            }
        }
        public String Date
        {
            get
            {
                return date.Content.ToString();
            }
            set
            {
                // Keeps only the text before the first comma: "a, b" shows "a". A comma at index 0
                // is left as is.
                String dateString = value;
                if(dateString.IndexOf(',') > 0)
                    dateString = dateString.Substring(0, dateString.IndexOf(','));
                date.Content = dateString;
            }
        }
        public String Changelog
        {
            get
            {
                return changelog.Content.ToString();
            }
            set
            {
                changelog.Content = value;
            }
        }
        /// <summary>
        /// Selecting shows the install button in column 1 of row 1. The changelog then shrinks to
        /// one column to make room, and spans both columns again when the row is deselected.
        /// </summary>
        public Boolean Selected
        {
            get
            {
                return selected;
            }
            set
            {
                selected = value;
                content.Background = value ? highlightedBrush : opaqueBrush;
                border.BorderBrush = value ? borderBrush : opaqueBrush;
                install.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
                Grid.SetColumnSpan(changelog, value ? 1 : 2);
            }
        }

        private void OnMouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            content.Background = highlightedBrush;
            border.BorderBrush = borderBrush;
        }

        private void OnMouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            content.Background = Selected ? highlightedBrush : opaqueBrush;
            border.BorderBrush = Selected ? borderBrush : opaqueBrush;
        }

        /// <summary>
        /// This only marks this item. Clearing the other items is left to the SelectionChanged
        /// subscriber.
        /// </summary>
        private void OnMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Selected = true;
            content.Background = highlightedBrush;
            if (SelectionChanged != null)
                SelectionChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raised only by the install button, which is visible only while the item is selected.
        /// </summary>
        private void OnInstallClicked(object sender, RoutedEventArgs e)
        {
            if (Clicked != null)
                Clicked(this, EventArgs.Empty);
        }

        public event EventHandler Clicked;
        public event EventHandler SelectionChanged;
    }
}
