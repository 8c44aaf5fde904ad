namespace OnlineUpdater.dialog
{
    using OnlineUpdate;
    using FenroNor.util;
    using STHControlManager = FenroNor.component.VALLATECControlManager;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;

    public partial class PackageManagerWindow : Window
    {
        /// <summary>
        /// The same instance supplies the list in the constructor and receives the saved selection
        /// in OnOKClick.
        /// </summary>
        private PackageManager packageManager;

        /// <summary>
        /// Builds one checkbox row per package known to the PackageManager.
        /// </summary>
        public PackageManagerWindow(string appDir, string locale)
        {
            this.InitializeComponent();
            new NoBorderWindowMoveHandler(this, this.header);
            base.KeyDown += new KeyEventHandler(this.OnKeyDown);
            this.packageManager = new PackageManager(appDir, locale);
            Dictionary<string, bool> dictionary = this.packageManager.getPackageSelection();
            List<string> list = Enumerable.ToList<string>(this.packageManager.PackagesByPackageName.Keys);
            // Packages with no InstallDefault sort first, the rest after them, and each group is
            // ordered by display Name. Example: if s1 has no InstallDefault and s2 has one, the
            // result is -1, so s1 comes first.
            list.Sort(delegate (string s1, string s2) {
                OnlineUpdate.PackageDefinition definition = this.packageManager.PackagesByPackageName[s1];
                OnlineUpdate.PackageDefinition definition2 = this.packageManager.PackagesByPackageName[s2];
                if (!definition.InstallDefault.HasValue && definition2.InstallDefault.HasValue)
                {
                    return -1;
                }
                if (definition.InstallDefault.HasValue && !definition2.InstallDefault.HasValue)
                {
                    return 1;
                }
                return definition.Name.CompareTo(definition2.Name);
            });
            foreach (string str in list)
            {
                OnlineUpdate.PackageDefinition definition = this.packageManager.PackagesByPackageName[str];
                // Tag keeps the PackageName key so getSelection can map a row back to its package,
                // while the label shows the display Name.
                PackageItem element = new PackageItem {
                    Tag = definition.PackageName,
                    name = { Content = definition.Name }
                };
                // No InstallDefault means the box is shown checked and cannot be changed.
                if (!definition.InstallDefault.HasValue)
                {
                    element.enable.IsChecked = true;
                    element.enable.IsEnabled = false;
                }
                else if (dictionary.ContainsKey(definition.PackageName))
                {
                    element.enable.IsChecked = dictionary[definition.PackageName];
                }
                else
                {
                    element.enable.IsChecked = definition.InstallDefault.Value;
                }
                this.packageList.Children.Add(element);
            }
        }

        /// <summary>
        /// Collects only enabled checkboxes, keyed by PackageName. Locked packages never appear in
        /// the saved selection.
        /// </summary>
        private Dictionary<string, bool> getSelection()
        {
            Dictionary<string, bool> dictionary = new Dictionary<string, bool>();
            foreach (UIElement element in this.packageList.Children)
            {
                if (element is PackageItem)
                {
                    PackageItem item = (PackageItem) element;
                    if (item.enable.IsEnabled)
                    {
                        // Add throws if two rows share a Tag. The keys come from the
                        // PackagesByPackageName dictionary, so each appears once.
                        dictionary.Add(item.Tag.ToString(), (bool) item.enable.IsChecked);
                    }
                }
            }
            return dictionary;
        }

        /// <summary>
        /// Same one-time scaling and placement as in the install log window.
        /// </summary>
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
                Point ownerOrigin = base.Owner.PointToScreen(new Point(0.0, 0.0));
                base.Left = ((ownerOrigin.X / displayScaling.X) + (base.Owner.ActualWidth / 2.0)) - (base.ActualWidth / 2.0);
                base.Top = (ownerOrigin.Y / displayScaling.Y) + 50.0;
            }
            base.Activated -= new EventHandler(this.OnActivated);
        }

        private void OnCloseClick(object sender, EventArgs e)
        {
            base.Close();
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // Return also closes without saving; only OK stores the selection.
            if ((e.Key == Key.Return) || (e.Key == Key.Escape))
            {
                base.Close();
            }
        }

        /// <summary>
        /// Saves the current checkbox states through the PackageManager, then closes. The close
        /// button and the keys leave the stored selection unchanged.
        /// </summary>
        private void OnOKClick(object sender, RoutedEventArgs e)
        {
            this.packageManager.setPackageSelection(this.getSelection());
            base.Close();
        }
    }
}
