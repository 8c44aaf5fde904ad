/*
 * Runs a WPF dialog that takes server credentials, saves them in the registry, and on OK syncs
 * three device types' configuration databases with the server on a worker thread, in a fixed
 * order. For each type a bold heading goes into resultList. syncDatabase then checks the server
 * version, fetches the device list, and for each device syncs device info, deletions, uploads and
 * downloads before listing the device name. Every UI change goes through the Dispatcher because
 * the work runs off the UI thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using DatabaseSync.util;
using NoBorderWindowResizeHandler = FenroNor.util.NoBorderWindowResizeHandler;

namespace DatabaseSync
{
	/// <summary>
	/// Interaction logic for DatabaseSyncWindow.xaml
	/// </summary>
	public partial class DatabaseSyncWindow : Window
	{
		/// <summary>
		/// Copied once when the class is initialised, so a later change to
		/// DatabaseSyncInterface.serverURL is not seen here.
		/// </summary>
		private static readonly String SERVER_URL = DatabaseSyncInterface.serverURL;

		public DatabaseSyncWindow()
		{
			InitializeComponent();

			this.Resources.MergedDictionaries.Add(DatabaseSyncInterface.dict);

			new NoBorderWindowResizeHandler(this, header);

			// With no stored value the registry default is an empty string, so the field starts
			// blank.
			username.Text = DatabaseSyncInterface.regkey.GetValue("Username", "").ToString();
			userlogin.Visibility = Visibility.Visible;
			// The password is kept encrypted for this Windows user; one stored as text before is read as it is.
			Object storedPassword = DatabaseSyncInterface.regkey.GetValue("Password", "");
			password.Password = storedPassword is Byte[] encrypted ? Encoding.UTF8.GetString(ProtectedData.Unprotect(encrypted, null, DataProtectionScope.CurrentUser)) : storedPassword.ToString();
			userlogin.Visibility = Visibility.Visible;

			btnClose.Visibility = Visibility.Hidden;

			// Centering waits for Loaded because ActualWidth and ActualHeight are only known after
			// layout.
			Loaded += OnLoaded;
		}

		private void syncDatabaseThread(String username, String password)
		{
			try
			{
				// Invoke blocks until the heading is added, so the device labels queued later by
				// syncDatabase always appear below it.
				this.Dispatcher.Invoke(new Action(() =>
				{
					var lbl = new Label();
					lbl.Content = "Drive Assistant";
					lbl.FontSize = 18;
					lbl.FontWeight = FontWeights.Bold;
					lbl.Padding = new Thickness(0);
					resultList.Items.Add(lbl);

				}));
				// A false result means the server needs a newer client, and the remaining device
				// types are skipped.
				if (!syncDatabase("DriveAssistant", new List<String>() {".daconf", ".daprofile"}, username, password)) return;

				this.Dispatcher.Invoke(new Action(() =>
				{
					var lbl = new Label();
					lbl.Content = "Drive Illumination";
					lbl.FontSize = 18;
					lbl.FontWeight = FontWeights.Bold;
					lbl.Margin = new Thickness(0, 20, 0, 0);
					lbl.Padding = new Thickness(0);
					resultList.Items.Add(lbl);
				}));
				if (!syncDatabase("DriveIllumination", new List<String>() { ".diconf" }, username, password)) return;

				this.Dispatcher.Invoke(new Action(() =>
				{
					var lbl = new Label();
					lbl.Content = "Drive Sound";
					lbl.FontSize = 18;
					lbl.FontWeight = FontWeights.Bold;
					lbl.Margin = new Thickness(0, 20, 0, 0);
					lbl.Padding = new Thickness(0);
					resultList.Items.Add(lbl);
				}));
				if (!syncDatabase("DriveSound", new List<String>() { ".dssconf" }, username, password)) return;

				// Queued after every device label, so the finished state appears only once the
				// list is complete.
				this.Dispatcher.BeginInvoke(new Action(() =>
				{
					currentState.Content = FindResource("DATABASESYNC_ACTION_FINISHED").ToString();

					state.Visibility = Visibility.Hidden;
					result.Visibility = Visibility.Visible;
					btnCancel.Visibility = Visibility.Hidden;
					btnClose.Visibility = Visibility.Visible;
				}));
			}
			catch {
				// Only the status text changes: the state panel and Cancel stay visible, and Close
				// stays hidden.
				this.Dispatcher.BeginInvoke(new Action(() =>
				{
					currentState.Content = FindResource("DATABASESYNC_ERROR").ToString();

				}));
			}
		}

		/// <summary>
		/// Returns false when the server needs a newer client; the caller then stops, so the notice stays shown.
		/// </summary>
		private Boolean syncDatabase(String deviceType, List<String> fileExtensions, String username, String password)
		{

			// Runs for each device type; after the first call, hiding the already hidden login has
			// no further effect.
			this.Dispatcher.BeginInvoke(new Action(() =>
			{
				btnOk.Visibility = Visibility.Hidden;

				userlogin.Visibility = Visibility.Hidden;
				state.Visibility = Visibility.Visible;

				currentState.Content = FindResource("DATABASESYNC_ACTION_CONNECT").ToString();
			}));

			try
			{
				// If the version check throws, the error text is shown but the device sync below
				// still runs, and its status messages replace the error.
				if (DatabaseSyncronize.syncVersion(SERVER_URL) > DatabaseSyncronize.VERSION)
				{
					this.Dispatcher.BeginInvoke(new Action(() =>
					{
						currentState.Content = FindResource("DATABASESYNC_NEEDUPDATE").ToString();
					}));
					return false;
				}
			}
			catch (Exception)
			{
				this.Dispatcher.BeginInvoke(new Action(() =>
				{
					currentState.Content = FindResource("DATABASESYNC_ERROR").ToString();
				}));
			}

			String databasePath = Path.Combine(DatabaseSyncInterface.dataPath, Path.Combine(deviceType, "database"));

			try
			{
				foreach (String deviceString in DatabaseSyncronize.syncDatabase(SERVER_URL, deviceType, username, password))
				{
					// Each entry starts with a two-letter access code and a space, e.g. "RW 12345"
					// gives serial "12345" with uploads on. Any other code skips uploads and
					// passes false to the delete sync.
					String deviceSerial = deviceString.Substring("XX ".Length);
					Boolean uploadEnabled = deviceString.StartsWith("RW");

					ConfigurationDatabase.Database db = ConfigurationDatabase.getDatabase(databasePath, deviceSerial, fileExtensions);

					// An empty deviceInfo means there is no local device info. DeviceInfo.txt is
					// downloaded into the device folder and the database is read again to pick it
					// up.
					if (db.deviceInfo.Count == 0)
					{
						Byte[] file = DatabaseSyncronize.downloadFile(SERVER_URL + "download.php", deviceType, db.deviceSerial, "DeviceInfo.txt", username, password);
						File.WriteAllBytes(Path.Combine(db.path, "DeviceInfo.txt"), file);
						db = ConfigurationDatabase.getDatabase(databasePath, deviceSerial, fileExtensions);
					}

					this.Dispatcher.BeginInvoke(new Action(() =>
					{
						currentState.Content = FindResource("DATABASESYNC_ACTION_SYNCDEVICEINFO").ToString();
					}));

					DatabaseSyncronize.syncDatabaseDeviceInfo(deviceType, db, SERVER_URL, username, password);

					this.Dispatcher.BeginInvoke(new Action(() =>
					{
						currentState.Content = FindResource("DATABASESYNC_ACTION_SENDDELETELIST").ToString();
					}));

					DatabaseSyncronize.syncDeleteFileDatabase(deviceType, db, SERVER_URL, uploadEnabled, username, password);

					if (uploadEnabled)
					{
						this.Dispatcher.BeginInvoke(new Action(() =>
						{
							currentState.Content = FindResource("DATABASESYNC_ACTION_GETUPLOADLIST").ToString();
						}));

						DatabaseSyncronize.uploadDatabaseFiles(deviceType, db, SERVER_URL, username, password);
					}

					this.Dispatcher.BeginInvoke(new Action(() =>
					{
						currentState.Content = FindResource("DATABASESYNC_ACTION_GETDOWNLOADLIST").ToString();
					}));

					// Downloads come last, after device info, deletions and uploads for this
					// device.
					DatabaseSyncronize.downloadFileDatabase(deviceType, db, SERVER_URL, username, password);

					this.Dispatcher.BeginInvoke(new Action(() =>
					{
						// The label falls back to the serial when Name is missing or empty, e.g.
						// Name "" shows "12345".
						var deviceName = "";
						if (db.deviceInfo.ContainsKey("Name")) deviceName = db.deviceInfo["Name"];
						else deviceName = db.deviceSerial;
						if (deviceName == "") deviceName = db.deviceSerial;

						var lbl = new Label();
						lbl.Content = deviceName.Trim();
						lbl.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(140, 140, 140));
						lbl.FontSize = 15;
						lbl.FontWeight = FontWeights.Normal;
						lbl.Margin = new Thickness(0);
						lbl.Padding = new Thickness(0);
						resultList.Items.Add(lbl);
					}));
				}
			}
			catch (Exception ex)
			{

				// Passes the failure to syncDatabaseThread, which shows the error and skips the
				// remaining device types.
				throw ex;
			}
			return true;
		}

		private void OnOKClick(object sender, RoutedEventArgs e)
		{
			// Read on the UI thread before the worker starts, because the worker may not touch
			// these controls.
			String serverUsername = username.Text;
			String serverPassword = password.Password;
			DatabaseSyncInterface.regkey.SetValue("Username", username.Text);
			// Encrypted for the current Windows user, matching the Byte[] branch that the
			// constructor decrypts.
			DatabaseSyncInterface.regkey.SetValue("Password", ProtectedData.Protect(Encoding.UTF8.GetBytes(password.Password), null, DataProtectionScope.CurrentUser));

			new Thread(() =>
			{
				syncDatabaseThread(serverUsername, serverPassword);
			}).Start();							 	
		}

		private void OnCancelClick(object sender, RoutedEventArgs e)
		{
			this.Close();
		}

		private void OnLoaded(object sender, EventArgs e)
		{
			if (this.Owner != null)
			{
				// Center this window over its parent windows
				Point displayScaling = UITool.getDisplayScaling(Owner);
				Point pos = Owner.PointToScreen(new Point(0, 0));
				// PointToScreen returns device pixels, so they are divided by the display scaling
				// to get WPF units. For example, an owner at 200 px with scaling 1.25 gives 160,
				// plus half the owner's width minus half this window's width.
				Left = pos.X / displayScaling.X + (Owner.ActualWidth / 2) - (this.ActualWidth / 2);
				Top = pos.Y / displayScaling.Y + (Owner.ActualHeight / 2) - (this.ActualHeight / 2);
				// The window is then placed 50 units below the true center.
				Top = Top + 50;
			}
		}

	}


}
