/*
 * Lets the user pick a stored configuration file from a list, or browse for one on disk, and
 * returns the chosen path. getFileName calls update to fill configView with one ConfigDatabaseItem
 * per entry from ConfigurationDatabase; if the list comes back empty it skips this window and
 * opens the file dialog directly, otherwise it shows the window modally. OK, double-click and the
 * file dialog each write the filename field before closing, and getFileName returns that field.
 * The row context actions (delete, export, view, view comment) reach this window through the
 * item's events and are handled here.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FenroNor.component;
using DriveAssistant_2_0_1.util;
using Microsoft.Win32;
using FenroNor.util;

namespace DriveAssistant_2_0_1.gui.database
{
    /// <summary>
    /// Interaktionslogik für ConfigDatabaseImportWindow.xaml
    /// </summary>
    public partial class ConfigDatabaseImportWindow : Window
    {

        /// <summary>
        /// Result returned by getFileName; it stays empty when the user cancels, so callers should
        /// treat an empty string as no selection.
        /// </summary>
        private String filename = "";

        private String loadDescription;
        private String fileDescription;
        private String fileFilter;

        /// <summary>
        /// loadDescription becomes the header text and the open dialog title, fileDescription and
        /// fileFilter build the dialog filter, and fileFilter also narrows which configurations the
        /// database query lists.
        /// </summary>
        public ConfigDatabaseImportWindow(String loadDescription, String fileDescription, String fileFilter)
        {
            this.InitializeComponent();

            // Insert code required on object creation below this point.
            this.loadDescription = loadDescription;
            this.fileDescription = fileDescription;
            this.fileFilter = fileFilter;

            new NoBorderWindowResizeHandler(this, header, null);
            Resources.MergedDictionaries.Add(DeviceInterface.dict);
            header.Content = loadDescription;
            // Toggling the auto-backup checkbox rebuilds the list, because update passes the
            // checkbox state to the database query.
            cbShowAutoBackup.Click += OnShowAutoBackupChange;
            this.Loaded += OnLoaded;
        }


        /// <summary>
        /// Blocks until the user decides; when update finds nothing, BtnFile_Clicked runs the open
        /// dialog without this window ever being shown.
        /// </summary>
        public String getFileName()
        {
            if (!update())
            {
                // no configs available, open file selection dialog
                BtnFile_Clicked(this, EventArgs.Empty);
                // BtnFile_Clicked closes only when a file was chosen, so this Close also covers
                // the case where the dialog was cancelled.
                this.Close();
            }
            else this.ShowDialog();

            return filename;
        }


        /// <summary>
        /// Returns true when at least one entry was added; it clears the panel first because it
        /// also runs after a delete and on every checkbox toggle.
        /// </summary>
        public bool update()
        {
            // fill list with existing configurations
            configView.Children.Clear();
            String date;
            foreach (ConfigurationDatabase.Config config in ConfigurationDatabase.getDeviceConfigList(cbShowAutoBackup.IsChecked, fileFilter))
            {
                // Expects the date as a digit string laid out YYYYMMDDhhmm and rearranges it to
                // "DD.MM.YYYY, hh:mm"; a string shorter than 12 characters makes Substring throw.
                date = config.date.Substring(6, 2) + "." + config.date.Substring(4, 2) + "." + config.date.Substring(0, 4) + ", " +
                       config.date.Substring(8, 2) + ":" + config.date.Substring(10, 2);

                ConfigDatabaseItem entry = new ConfigDatabaseItem();
                entry.filename = config.filename;
                entry.name.Content = config.name;
                entry.date.Content = date;
                entry.MouseDown += OnMouseDown;
                entry.MouseDoubleClick += OnMouseDoubleClick;
                entry.deleteItem += OnDeleteItem;
                entry.exportItem += OnExportItem;
                entry.viewItem += OnViewItem;
                entry.viewCommentItem += OnViewCommentItem;
                configView.Children.Add(entry);
            }
            // Preselecting the first entry lets OK return a file even if the user never clicks a
            // row.
            if (configView.Children.Count > 0) ((ConfigDatabaseItem)configView.Children[0]).selected = true;

            return configView.Children.Count > 0;
        }

        /// <summary>
        /// Asks for confirmation in a dialog placed 160 units right of and below this window's
        /// top-left screen point, and deletes only when it was confirmed.
        /// </summary>
        private void OnDeleteItem(object sender, ConfigDatabaseItem.ContextEventArgs e)
        {
            QuestionWindow dlg = new QuestionWindow();
            Point p = Window.GetWindow(this).PointToScreen(new Point(0, 0));
            dlg.Left = p.X + 160;
            dlg.Top = p.Y + 160;

            dlg.Header = (String)FindResource("IMPORT_DBLIST_DELETE");
            dlg.Content = (String)FindResource("IMPORT_DBLIST_DELETE_ACK");
            dlg.Owner = Window.GetWindow(this);
            dlg.ShowDialog();

            if (dlg.WasOK)
            {
                ConfigurationDatabase.deleteFile(e.filename);
                // Rebuilding removes the deleted row and moves the selection back to the first
                // entry.
                update();
            }
        }

        /// <summary>
        /// Copies the stored file to a path the user picks, overwriting an existing file; IO and
        /// access errors are reported as a toast, and any other exception propagates.
        /// </summary>
        private void OnExportItem(object sender, ConfigDatabaseItem.ContextEventArgs e)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Title = (String)FindResource("IMPORT_DBLIST_EXPORT");
            dlg.InitialDirectory = DeviceInterface.userDataPath;
            // Builds the "text|pattern" filter format, e.g. a filter of "*.cfg" gives
            // "<description> (*.cfg)|*.cfg".
            dlg.Filter = fileDescription + " (" + fileFilter + ")|" + fileFilter;
            if (dlg.ShowDialog() == true)
            {
                try
                {
                    File.Copy(e.filename, dlg.FileName, true);
                }
                catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
                {
                    MessageToast toast = new MessageToast((String)FindResource("EXPORT_CONFIG_FAILED"), this, true);
                    toast.Show();
                }
            }
        }

        private void OnViewItem(object sender, ConfigDatabaseItem.ContextEventArgs e)
        {
            try
            {
                // Starting a file path opens it with its associated program; any failure, such as
                // having no association, is swallowed.
                Process.Start(e.filename);
            }
            catch
            {
                // no viewer found
            }
        }


        private void OnViewCommentItem(object sender, ConfigDatabaseItem.ContextEventArgs e)
        {
            CommentWindow commentWindow = new CommentWindow(ConfigHelper.loadCommentFromFile(e.filename), false);
            commentWindow.ShowDialog();
        }


        private void OnShowAutoBackupChange(object sender, EventArgs e)
        {
            update();
        }


        /// <summary>
        /// Sizes the window 100 units narrower and 170 units shorter than the owner, then centres
        /// it on the owner and shifts it 50 units down.
        /// </summary>
        private void OnLoaded(object sender, EventArgs e)
        {
            if (Owner != null)
            {
                // maximize window with space for menu bar and status bar
                this.Width = Owner.ActualWidth - 100;
                this.Height = Owner.ActualHeight - 170;

                // center window
                Point dpi = UITool.getDisplayScaling(Owner);
                Point ptOwnerUpperLeft = Owner.PointToScreen(new Point(0, 0));
                // The owner's screen point is in physical pixels, so it is divided by the display
                // scaling; e.g. X 200 at scaling 1.25, owner width 1000, own width 900 gives 160 +
                // 500 - 450 = 210.
                this.Left = (ptOwnerUpperLeft.X) / dpi.X + (Owner.ActualWidth / 2) - (this.ActualWidth / 2);
                this.Top = (ptOwnerUpperLeft.Y) / dpi.Y + (Owner.ActualHeight / 2) - (this.ActualHeight / 2);
                this.Top += 50;
            }
        }


        /// <summary>
        /// A chosen file replaces filename and closes the window; cancelling changes nothing and
        /// leaves this window open when it is shown.
        /// </summary>
        private void BtnFile_Clicked(Object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Title = loadDescription;
            dlg.InitialDirectory = DeviceInterface.userDataPath;
            dlg.Filter = fileDescription + " (" + fileFilter + ")|" + fileFilter;
            if (dlg.ShowDialog() == true)
            {
                this.filename = dlg.FileName;
                Close();
            }
        }

        /// <summary>
        /// Keeps a single selection: only the row that raised the event stays selected.
        /// </summary>
        private void OnMouseDown(Object sender, MouseEventArgs args)
        {
            foreach (ConfigDatabaseItem entry in configView.Children)
                entry.selected = (entry == sender);
        }

        private void OnMouseDoubleClick(Object sender, MouseEventArgs args)
        {
            OnOKClick(sender, args);
        }


        /// <summary>
        /// Takes the first selected row; if none is selected, filename keeps its previous value.
        /// </summary>
        private void OnOKClick(object sender, RoutedEventArgs e)
        {
            foreach (ConfigDatabaseItem entry in configView.Children)
            {
                if (entry.selected)
                {
                    filename = entry.filename;
                    break;
                }
            }
            Close();
        }


        private void OnCancelClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
