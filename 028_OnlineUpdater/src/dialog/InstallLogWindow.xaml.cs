/*
 * Shows the contents of Packages.log from the application directory as a list of rows, in reverse
 * file order. Each log line is split at its last underscore: the first character marks added ('+')
 * or removed (anything else), the text between that marker and the underscore is the package name,
 * and the rest is a timestamp. A PackageManager replaces a package name with its display name when
 * it knows the package. On first activation the window scales itself and places itself over its
 * owner. Return, Escape or the close button close it.
 */
namespace OnlineUpdater.dialog
{
    using OnlineUpdate;
    using FenroNor.util;
    using STHControlManager = FenroNor.component.VALLATECControlManager;
    using System;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;

    public partial class InstallLogWindow : Window
    {
        public InstallLogWindow(string appDir, string locale)
        {
            this.InitializeComponent();
            // The window has no border, so the header is the drag handle.
            new NoBorderWindowMoveHandler(this, this.header);
            base.KeyDown += new KeyEventHandler(this.OnKeyDown);
            PackageManager manager = new PackageManager(appDir, locale);
            if (File.Exists(Path.Combine(appDir, "Packages.log")))
            {
                // Reversing the lines puts the last line of the log at the top of the list.
                string[] lines = Enumerable.ToArray<string>(Enumerable.Reverse<string>(File.ReadAllLines(Path.Combine(appDir, "Packages.log"))));
                // This row is never added to the list; it only supplies the Action label's font
                // settings for measuring.
                InstallLogItem item = new InstallLogItem();
                Size addedSize = UITool.measureString(base.FindResource("PACKAGE_LOG_ADDED").ToString(), item.Action.FontFamily, item.Action.FontStyle, item.Action.FontWeight, item.Action.FontStretch, item.Action.FontSize);
                Size removedSize = UITool.measureString(base.FindResource("PACKAGE_LOG_REMOVED").ToString(), item.Action.FontFamily, item.Action.FontStyle, item.Action.FontWeight, item.Action.FontStretch, item.Action.FontSize);
                // Both labels are measured so every row gets the same action column width, the
                // wider label's, and the package column lines up.
                double actionWidth = Math.Max(addedSize.Width, removedSize.Width);
                // Starts true, so the first row gets the light grey brush and rows alternate from
                // there.
                bool shaded = true;
                SolidColorBrush brush = new SolidColorBrush(Color.FromRgb(240, 240, 240));
                foreach (string line in lines)
                {
                    int index = line.LastIndexOf("_");
                    // Lines without an underscore, including blank ones, are skipped.
                    if (index >= 0)
                    {
                        string stamp = line.Substring(index + 1);
                        // The stamp must have at least 12 characters: YYYYMMDDhhmm becomes
                        // "DD.MM.YYYY, hh:mm".
                        string date = ((stamp.Substring(6, 2) + "." + stamp.Substring(4, 2)) + "." + stamp.Substring(0, 4) + ", " + stamp.Substring(8, 2)) + ":" + stamp.Substring(10, 2);
                        // Skips the marker character. LastIndexOf lets names contain underscores,
                        // e.g. "+my_pkg_YYYYMMDDhhmm" gives "my_pkg".
                        string packageName = line.Substring(1, index - 1);
                        if (manager.PackagesByPackageName.ContainsKey(packageName))
                        {
                            packageName = manager.PackagesByPackageName[packageName].Name;
                        }
                        bool added = line.StartsWith("+");
                        InstallLogItem row = new InstallLogItem();
                        row.Date.Content = date;
                        row.Action.Content = base.FindResource(added ? "PACKAGE_LOG_ADDED" : "PACKAGE_LOG_REMOVED");
                        row.Action.Foreground = added ? Brushes.Green : Brushes.Red;
                        row.Package.Content = packageName;
                        // Column width is the widest label plus 10 plus the label's left and right
                        // margins.
                        row.actionColumn.Width = new GridLength((actionWidth + 10.0) + (row.Action.Margin.Left + row.Action.Margin.Right));
                        row.Background = shaded ? brush : Brushes.Transparent;
                        this.updateList.Children.Add(row);
                        shaded = !shaded;
                    }
                }
            }
        }

        private void OnActivated(object sender, EventArgs e)
        {
            // Scales around the top-left corner, and the window grows by the same factor so the
            // scaled content is not clipped.
            ScaleTransform transform = new ScaleTransform(STHControlManager.SCALE, STHControlManager.SCALE, 0.0, 0.0);
            this.windowBorder.RenderTransform = transform;
            base.Width = base.ActualWidth * STHControlManager.SCALE;
            base.Height = base.ActualHeight * STHControlManager.SCALE;
            // Forces layout so that ActualWidth reflects the new size before centring.
            base.UpdateLayout();
            if (base.Owner != null)
            {
                Point displayScaling = UITool.getDisplayScaling(base.Owner);
                Point ownerOrigin = base.Owner.PointToScreen(new Point(0.0, 0.0));
                // Owner screen coordinates are in device pixels, so dividing by the display
                // scaling converts them to window units. Example: X 200 at scaling 1.25 gives 160,
                // plus half of an 800 owner width gives 560, minus half of a 300 window width
                // gives Left 410.
                base.Left = ((ownerOrigin.X / displayScaling.X) + (base.Owner.ActualWidth / 2.0)) - (base.ActualWidth / 2.0);
                base.Top = (ownerOrigin.Y / displayScaling.Y) + 50.0;
            }
            // Unhooking makes the resize run only once; a second run would multiply the size
            // again.
            base.Activated -= new EventHandler(this.OnActivated);
        }

        private void OnCloseClick(object sender, EventArgs e)
        {
            base.Close();
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if ((e.Key == Key.Return) || (e.Key == Key.Escape))
            {
                base.Close();
            }
        }
    }
}
