/*
 * A clickable list entry for one manual file. Hovering bolds the title, and releasing the mouse
 * over the grid resolves filename against the executing assembly's folder and opens it with the
 * shell. Any failure while resolving or launching shows a modal error dialog instead.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;

using FenroNor.component;

namespace DriveManager.manual
{
    /// <summary>
    /// Interaction logic for ManualItem.xaml
    /// </summary>
    public partial class ManualItem : UserControl
    {
        /// <summary>
        /// Must be set before a click. Path.Combine returns it unchanged if it is already rooted,
        /// and a null value makes the combine throw into the error dialog.
        /// </summary>
        public string filename;

        public ManualItem()
        {
            InitializeComponent();
        }

        private void Grid_MouseEnter(object sender, MouseEventArgs e)
        {
            title.FontWeight = FontWeights.Bold;
        }

        private void Grid_MouseLeave(object sender, MouseEventArgs e)
        {
            title.FontWeight = FontWeights.Normal;
        }

        private void Grid_MouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var assemblyFolder = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                var fullAssemblyFolder = System.IO.Path.GetFullPath(assemblyFolder);
                // For example, assembly folder C:\App and filename docs\guide.pdf give
                // C:\App\docs\guide.pdf.
                var fileFullPath = System.IO.Path.Combine(fullAssemblyFolder, filename);

                // Shell execution opens the file in its registered viewer.
                Process.Start(new ProcessStartInfo(fileFullPath) { UseShellExecute = true });
            } 
            catch (Exception)
            {
                var msgWindow = new MessageWindow();
                msgWindow.IconType = MessageWindow.Icon.ERROR;
                
                // FindResource throws if a key is missing, and that exception is raised here,
                // outside the try.
                msgWindow.Header = (string)FindResource("MANUAL_OPEN_FAILED_TITLE");
                msgWindow.Content = (string)FindResource("MANUAL_OPEN_FAILED_TEXT");

                // Owner keeps the modal dialog in front of the hosting window.
                msgWindow.Owner = Window.GetWindow(this);
                msgWindow.ShowDialog();
            }
        }
    }
}
