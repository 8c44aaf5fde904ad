/*
 * One row of the configuration list, showing a name and a date, marking its selection with a
 * background colour, and raising events that carry its file path from the context menu. Hovering
 * always paints the highlight colour, and leaving repaints according to selected. The owning
 * window fills filename and the labels and subscribes to the four events.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace DriveAssistant_2_0_1.gui.database
{
    /// <summary>
    /// Interaktionslogik für ConfigDatabaseItem.xaml
    /// </summary>
    public partial class ConfigDatabaseItem : UserControl
    {
        /// <summary>
        /// Despite its name, this brush is plain white and is used for unselected rows.
        /// </summary>
        private static SolidColorBrush bgTransparent = System.Windows.Media.Brushes.White;
        private static SolidColorBrush bgSeleted = new SolidColorBrush(System.Windows.Media.Color.FromRgb(176, 212, 243));
        /// <summary>
        /// Backing field for selected; it is changed only through the property so the background
        /// stays in step.
        /// </summary>
        private bool selectedItem;

        /// <summary>
        /// Payload of the context events, holding the path of the row that raised them.
        /// </summary>
        public class ContextEventArgs: EventArgs
        {
            public String filename;
        }

        public event EventHandler<ContextEventArgs> deleteItem;
        public event EventHandler<ContextEventArgs> viewItem;
        public event EventHandler<ContextEventArgs> viewCommentItem;
        public event EventHandler<ContextEventArgs> exportItem;

        public ConfigDatabaseItem()
        {
            this.InitializeComponent();

            // Insert code required on object creation below this point.
            this.selected = false;
            this.MouseEnter += OnMouseEnter;
            this.MouseLeave += OnMouseLeave;
        }

        private void OnMouseEnter(Object sender, MouseEventArgs args)
        {
            border.Background = bgSeleted;
        }

        private void OnMouseLeave(Object sender, MouseEventArgs args)
        {
            // Leaving keeps the highlight only for the selected row, undoing the hover colour
            // otherwise.
            border.Background = selected ? bgSeleted : bgTransparent;
        }

        /// <summary>
        /// Each menu handler raises its event only when a subscriber exists; without one the click
        /// does nothing.
        /// </summary>
        private void OnMenuItemDeleteClick(object sender, RoutedEventArgs e)
        {
            if (deleteItem != null)
            {
                ContextEventArgs args = new ContextEventArgs();
                args.filename = this.filename;
                deleteItem(this, args);
            }
        }

        private void OnMenuItemExportClick(object sender, RoutedEventArgs e)
        {
            if (exportItem != null)
            {
                ContextEventArgs args = new ContextEventArgs();
                args.filename = this.filename;
                exportItem(this, args);
            }
        }

        private void OnMenuItemViewFileClick(object sender, RoutedEventArgs e)
        {
            if (viewItem != null)
            {
                ContextEventArgs args = new ContextEventArgs();
                args.filename = this.filename;
                viewItem(this, args);
            }
        }

        private void OnMenuItemViewCommentClick(object sender, RoutedEventArgs e)
        {
            if (viewCommentItem != null)
            {
                ContextEventArgs args = new ContextEventArgs();
                args.filename = this.filename;
                viewCommentItem(this, args);
            }
        }


        private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
        }

        /// <summary>
        /// Setting this repaints at once, which is how the owning window moves the visible
        /// selection.
        /// </summary>
        public bool selected
        {
            get { return selectedItem; }
            set
            {
                selectedItem = value;
                border.Background = selectedItem ? bgSeleted : bgTransparent;
            }
        }

        public String filename
        {
            get;
            set;
        }
    }
}
