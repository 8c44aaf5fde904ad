namespace OnlineUpdater
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Threading;
    using System.Windows;
    using System.Windows.Media;
    using FenroNor.util;
    using OnlineUpdate;
    using OnlineUpdate.util;
    using OnlineUpdater.dialog;
    using STHControlManager = FenroNor.component.VALLATECControlManager;

    /// <summary>
    /// Runs UpdateManager.update() on a worker thread and shows its progress; Cancel stops it.
    /// When the window closes, DriveManager is started again.
    /// </summary>
    public partial class UpdateWindow : Window
    {
        private string appDir;
        private string locale;
        private string install;
        private bool packageManager;
        private string instance;
        private UpdateManager updateManager;
        private bool done;

        public UpdateWindow(string appDir, string locale, string install, bool packageManager, string instance)
        {
            this.InitializeComponent();
            new NoBorderWindowMoveHandler(this, this.header);
            this.appDir = appDir;
            this.locale = locale;
            this.install = install;
            this.packageManager = packageManager;
            this.instance = instance;
            this.windowBorder.LayoutTransform = new ScaleTransform(STHControlManager.SCALE, STHControlManager.SCALE);
            this.btnLog.Visibility = Visibility.Collapsed;
            this.updateManager = new UpdateManager(appDir, locale);
            this.Title = base.FindResource("UPDATER_TITLE") + " " + this.updateManager.DisplayName;
            this.header.Content = this.Title;
            this.updateManager.UpdateStateChanged += this.OnUpdateStateChanged;
            this.updateManager.TransferProgressChanged += this.OnTransferProgressChanged;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            PackageManager packages = new PackageManager(this.appDir, this.locale);
            if (this.packageManager)
            {
                new PackageManagerWindow(this.appDir, this.locale) { Owner = this }.ShowDialog();
                // Installed packages that are no longer selected are removed.
                packages.reload();
                List<string> selected = packages.getSelectedPackages();
                foreach (string package in packages.getInstalledPackageTimestamps().Keys)
                {
                    if (package != "OnlineUpdate.ini" && !selected.Contains(package))
                    {
                        packages.uninstall(package);
                    }
                }
            }
            if (this.install != null)
            {
                packages.addPackageSelection(this.install);
            }
            new Thread(this.updateThread).Start();
        }

        private void updateThread()
        {
            string key;
            string error = "";
            try
            {
                key = "UPDATE_RESULT_" + this.updateManager.update();
            }
            catch (Exception ex)
            {
                key = this.updateManager.CancelUpdate ? "UPDATE_RESULT_CANCELED" : "UPDATE_RESULT_ERROR";
                error = " " + ex.Message;
            }
            base.Dispatcher.BeginInvoke(new Action(() => {
                this.done = true;
                this.messageText.Text = base.FindResource(key) + error;
                this.progress.Value = this.progress.Maximum;
                this.btnCancel.Content = base.FindResource("UPDATER_CLOSE");
                this.btnLog.Visibility = Visibility.Visible;
            }));
        }

        private void OnUpdateStateChanged(object sender, UpdateManagerEventArgs e)
        {
            string package = (e.CurrentAction == UpdateManagerEventArgs.Action.DOWNLOAD_UPDATE || e.CurrentAction == UpdateManagerEventArgs.Action.INSTALL_UPDATE)
                ? " (" + e.UpdateNumber + "/" + e.UpdateCount + ") " + e.PackageName : "";
            base.Dispatcher.BeginInvoke(new Action(() => {
                this.messageText.Text = base.FindResource("UPDATE_STATE_" + e.CurrentAction) + package;
            }));
        }

        private void OnTransferProgressChanged(object sender, HTTPEventArgs e)
        {
            if (e.TotalBytes > 0)
            {
                double value = e.BytesReceived * 100.0 / e.TotalBytes;
                base.Dispatcher.BeginInvoke(new Action(() => this.progress.Value = value));
            }
        }

        private void OnCancelClick(object sender, RoutedEventArgs e)
        {
            if (this.done)
            {
                base.Close();
            }
            else
            {
                this.updateManager.CancelUpdate = true;
            }
        }

        private void OnLogClick(object sender, RoutedEventArgs e)
        {
            new InstallLogWindow(this.appDir, this.locale) { Owner = this }.ShowDialog();
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            try
            {
                Process.Start(Path.Combine(this.appDir, "DriveManager.exe"), this.instance != null ? "-instance=" + this.instance : "");
            }
            catch { }
        }
    }
}
