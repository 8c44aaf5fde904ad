/*
 * Shows a configuration file's comment in a read-only dialog that the cancel button closes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DriveAssistant.util;
using FenroNor.util;

namespace DriveAssistantViewer
{
    public partial class CommentWindow : Window
    {
        public CommentWindow(String comment)
        {
            InitializeComponent();
            tbComment.Text = comment;
            tbComment.IsReadOnly = true;
            // The saver is not kept; its name argument sets it apart from the main window's, which
            // passes an empty one.
            new FramePositionSaver(this, "SOFTWARE\\VALLATEC-Tech\\Drive Assistant Viewer", true, "CommentWindow");
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
