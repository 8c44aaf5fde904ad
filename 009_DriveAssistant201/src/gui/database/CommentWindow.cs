/*
 * Dialog that shows comment text for an export file and, when editing is allowed, hands the edited
 * text back to the caller. The constructor fills the box with the given comment, or with the
 * loaded template when that comment is empty. Read-only mode hides OK and relabels Cancel as
 * Close. Only OK sets the public comment field and a true DialogResult, so callers check the
 * result before reading it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DriveAssistant_2_0_1.util;
using DriveAssistant_2_0_1.communication;
using DriveAssistant_2_0_1.communication.messages;
using FenroNor.component;
using FenroNor.util;

namespace DriveAssistant_2_0_1.gui.database
{
    /// <summary>
    /// Window to enter multi line comment text for an export file
    /// </summary>
    public partial class CommentWindow : Window
    {

        // INPUT
        public string comment = "";

        public CommentWindow(string comment, bool edit)
        {
            InitializeComponent();
            new FramePositionSaver(this, "SOFTWARE\\VALLATEC-Tech\\Drive Assistant", 400, 300, "CommentWindow");
            new NoBorderWindowResizeHandler(this, header);
            Resources.MergedDictionaries.Add(DeviceInterface.dict);
            if (comment != "")
            {
                tbComment.Text = comment;
            }
            else
            {
                // An empty comment falls back to the template, so a new export starts from it and
                // an existing comment is shown unchanged.
                tbComment.Text = ConfigHelper.loadCommentTemplate();
            }
            if (!edit)
            {
                tbComment.IsReadOnly = true;
                btnOk.Visibility = System.Windows.Visibility.Collapsed;
                // The Cancel button is the only way to close in view mode, so its label switches
                // to the localized CLOSE resource.
                btnCancel.Content = (String)FindResource("CLOSE");
            }
            
        }

        private void OnOKClick(object sender, RoutedEventArgs e)
        {
            this.comment = tbComment.Text;
            this.DialogResult = true;
            this.Close();
        }

        private void OnCancelClick(object sender, RoutedEventArgs e)
        {
            // Closing without setting DialogResult makes ShowDialog return false, and the comment
            // field keeps the value it had before.
            this.Close();
        }
    }
}
