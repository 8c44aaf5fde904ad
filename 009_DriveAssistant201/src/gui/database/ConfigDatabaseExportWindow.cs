/*
 * Modal dialog that collects a target file name and a comment for a configuration export. The
 * caller calls getFileName, which blocks in ShowDialog, and then getComment. The typed name is
 * filtered for invalid file name characters, and OK stays disabled while it is empty. There are
 * two ways to finish: OK builds the path from the typed name plus the filter's extension, and the
 * browse button takes a path from a save dialog, with an optional extra comment dialog.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using DriveAssistant_2_0_1.util;
using DriveAssistant_2_0_1.communication;
using DriveAssistant_2_0_1.communication.messages;
using FenroNor.component;
using System.IO;
using FenroNor.util;

namespace DriveAssistant_2_0_1.gui.database
{
    /// <summary>
    /// Interaktionslogik für ConfigDatabaseExportWindow.xaml
    /// </summary>
    public partial class ConfigDatabaseExportWindow : Window
    {

        // INPUT
        private String saveDescription, fileDescription, fileFilter; 
        // OUTPUT
        private String filename = "", comment = "";

        public ConfigDatabaseExportWindow(String saveDescription, String fileDescription, String fileFilter, String comment)
        {
            InitializeComponent();
            new NoBorderWindowResizeHandler(this, header);
            Resources.MergedDictionaries.Add(DeviceInterface.dict);
            this.saveDescription = saveDescription;
            this.fileDescription = fileDescription;
            this.fileFilter = fileFilter;

            // An empty comment is replaced by the template, in the same way as in CommentWindow.
            if (comment != "")
            {
                commentInput.Text = comment;
            }
            else
            {
                commentInput.Text = ConfigHelper.loadCommentTemplate();
            }
            header.Content = saveDescription;

            this.filenameInput.PreviewTextInput += OnPreviewTextInput;
            this.filenameInput.TextChanged += OnTextChanged;
            // OK starts disabled because the name box starts empty, and OnTextChanged enables it
            // once text is present.
            btnOk.IsEnabled = false;
            this.Loaded += OnLoaded;
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            btnOk.IsEnabled = filenameInput.Text.Length > 0;
        }

        private void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Rejects the whole typed composition if any character in it is invalid in a file
            // name, so for example typing ':' leaves the text unchanged.
            if (e.Text.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) >= 0)
            {
                e.Handled = true;
            }
        }

        public String getFileName()
        {
            ShowDialog();
            // Stays "" unless OK or a confirmed save dialog set it, so "" means no file was
            // chosen.
            return this.filename;
        }

        public String getComment()
        {
            return comment;
        }

        private void OnLoaded(object sender, EventArgs e)
        {
            if (base.Owner != null)
            {
                Point database = UITool.getDisplayScaling(base.Owner);
                Point p = base.Owner.PointToScreen(new Point(0, 0));
                // Converts the owner's screen position from device pixels to WPF units through the
                // display scaling, then centres this window on the owner. For example, with screen
                // X 200 and scaling 2 the base is 100; with owner width 800 and own width 400,
                // Left = 100 + 400 - 200 = 300.
                base.Left = p.X / database.X + (base.Owner.ActualWidth / 2) - (this.ActualWidth / 2);
                base.Top = p.Y / database.Y + (base.Owner.ActualHeight / 2) - (this.ActualHeight / 2);
                // Places the dialog 50 units below the exact centre.
                base.Top += 50;
            }
            this.filenameInput.Focus();
        }

        void BtnFile_Clicked(object sender, EventArgs e)
        {
            Microsoft.Win32.SaveFileDialog dialog = new Microsoft.Win32.SaveFileDialog();
            dialog.Title = this.saveDescription;
            dialog.InitialDirectory = DeviceInterface.userDataPath;
            // Offers the caller's filter first and a CSV option second, as pairs of
            // "description|pattern".
            dialog.Filter = this.fileDescription + " (" + this.fileFilter + ")|" + this.fileFilter + "|" + (String)FindResource("CSV_FILENAME") + " (*.csv)|*.csv";
            bool? result = dialog.ShowDialog();
            if (result == true)
            {
                base.Close();
                this.filename = dialog.FileName;
                this.comment = commentInput.Text;

                // The extra comment dialog appears only when a comment.template file exists in the
                // user data folder.
                if (File.Exists(System.IO.Path.Combine(DeviceInterface.userDataPath, "comment.template")))
                {
                    CommentWindow cw = new CommentWindow(comment, true);
                    result = cw.ShowDialog();
                    // Cancelling the comment dialog keeps the comment taken from commentInput,
                    // while the chosen file name stays set.
                    if (!result.Value)
                        return;
                    this.comment = cw.comment;
                }
            }
        }

        private void OnOKClick(object sender, RoutedEventArgs e)
        {
            // Strips leading '*' from the filter to get the extension; for example "abc" with
            // "*.cfg" gives "abc.cfg" before it is passed on with false.
            this.filename = ConfigurationDatabase.getDeviceDatabaseFilename(this.filenameInput.Text + fileFilter.TrimStart(new char[] { '*' }), false);
            this.comment = commentInput.Text;
            base.Close();
        }

        private void OnCancelClick(object sender, RoutedEventArgs e)
        {
            base.Close();
        }
    }
}
