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
            new NoBorderWindowMoveHandler((Window) this, (UIElement) this.header);
            base.KeyDown += new KeyEventHandler(this.OnKeyDown);
            PackageManager manager = new PackageManager(appDir, locale);
            if (File.Exists(Path.Combine(appDir, "Packages.log")))
            {
                // Reversed so the newest log entries appear at the top.
                string[] array = Enumerable.ToArray<string>(Enumerable.Reverse<string>(File.ReadAllLines(Path.Combine(appDir, "Packages.log"))));
                InstallLogItem item = new InstallLogItem();
                // Both labels are measured so every row gets the same action column width, wide
                // enough for the longer text.
                Size textSize = UITool.measureString(base.FindResource("PACKAGE_LOG_ADDED").ToString(), item.Action.FontFamily, item.Action.FontStyle, item.Action.FontWeight, item.Action.FontStretch, item.Action.FontSize);
                Size size2 = UITool.measureString(base.FindResource("PACKAGE_LOG_REMOVED").ToString(), item.Action.FontFamily, item.Action.FontStyle, item.Action.FontWeight, item.Action.FontStretch, item.Action.FontSize);
                double num = Math.Max(textSize.Width, size2.Width);
                bool flag2 = true;
                SolidColorBrush brush = new SolidColorBrush(Color.FromRgb(240, 240, 240));
                foreach (string str2 in array)
                {
                    // Each line is a '+' or '-' sign, the package name, '_', then a yyyyMMddHHmm
                    // stamp. Lines without '_' are skipped.
                    int index = str2.LastIndexOf("_");
                    if (index >= 0)
                    {
                        string str3 = str2.Substring(index + 1);
                        // Reorders the stamp to dd.MM.yyyy, HH:mm; for example 202401311405
                        // becomes 31.01.2024, 14:05. A stamp shorter than 12 characters throws.
                        string str4 = ((str3.Substring(6, 2) + "." + str3.Substring(4, 2)) + "." + str3.Substring(0, 4) + ", " + str3.Substring(8, 2)) + ":" + str3.Substring(10, 2);
                        // Skips the leading sign character. Names not in the current package list
                        // are shown as the raw log name.
                        string str5 = str2.Substring(1, index - 1);
                        if (manager.PackagesByPackageName.ContainsKey(str5))
                        {
                            str5 = manager.PackagesByPackageName[str5].Name;
                        }
                        // Any line not starting with '+' is shown as a removal.
                        bool flag = str2.StartsWith("+");
                        InstallLogItem item2 = new InstallLogItem();
                        item2.Date.Content = str4;
                        item2.Action.Content = base.FindResource(flag ? "PACKAGE_LOG_ADDED" : "PACKAGE_LOG_REMOVED");
                        item2.Action.Foreground = flag ? Brushes.Green : Brushes.Red;
                        item2.Package.Content = str5;
                        // Adds 10 units of padding plus the label's horizontal margins to the
                        // widest label width.
                        item2.actionColumn.Width = new GridLength((num + 10.0) + (item2.Action.Margin.Left + item2.Action.Margin.Right));
                        item2.Background = flag2 ? (Brush) brush : Brushes.Transparent;
                        this.updateList.Children.Add(item2);
                        // Alternates the row background, counting only rows that were actually
                        // added.
                        flag2 = !flag2;
                    }
                }
            }
        }

        private void OnActivated(object sender, EventArgs e)
        {
            ScaleTransform transform = new ScaleTransform(STHControlManager.SCALE, STHControlManager.SCALE, 0.0, 0.0);
            this.windowBorder.RenderTransform = transform;
            base.Width = base.ActualWidth * STHControlManager.SCALE;
            base.Height = base.ActualHeight * STHControlManager.SCALE;
            base.UpdateLayout();
            if (base.Owner != null)
            {
                Point displayScaling = UITool.getDisplayScaling(base.Owner);
                Point point2 = base.Owner.PointToScreen(new Point(0.0, 0.0));
                base.Left = ((point2.X / displayScaling.X) + (base.Owner.ActualWidth / 2.0)) - (base.ActualWidth / 2.0);
                base.Top = (point2.Y / displayScaling.Y) + 50.0;
            }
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
