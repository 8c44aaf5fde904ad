/*
 * Shows a device picker window that lists Bluetooth LE, Bluetooth, TCP and transport-server
 * endpoints as DeviceItem rows and raises a connect event when a row is left-clicked. Callers push
 * devices in through the add methods; each kind keeps a dictionary keyed by address or id, and a
 * record linking the data to its row, whose Tag points back at that record. Per-kind filter
 * buttons hide or show rows and save the choice in the registry. One timer drops Bluetooth LE
 * entries that stop being rescanned, and a second polls the transport server's client list. The
 * window stays invisible until it has been centred over its owner.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Win32;
using DriveManager.util;
using UITool = DatabaseSync.util.UITool;
using System.Windows.Threading;
using FenroNor.component;

namespace DriveManager.devicelist
{
	public partial class DeviceListWindow : Window
	{
		/// <summary>
		/// Bluetooth LE entry; lastScan starts at creation and is refreshed by addBTLE, and
		/// OnDeviceCheck removes the entry once it is more than 6 seconds old.
		/// </summary>
		private class BTLEDevice
		{
			public string btleName;
			public UInt64 btleAddress;
			public string btleAddressString;
			public DeviceItem uiElement;
			public DateTime lastScan = DateTime.Now;
		}

		/// <summary>
		/// Classic Bluetooth entry, stored in btList under its address string and copied into
		/// BTDeviceWindowEventArgs on click.
		/// </summary>
		private class BTDevice
		{
			public string btName;
			public string btAddress;
			public string comPort;
			public DeviceItem uiElement;
		}

		/// <summary>
		/// TCP entry, stored in tcpList under its address string.
		/// </summary>
		private class TCPDevice
		{
			public string tcpName;
			public string tcpAddress;
			public int tcpPort;
			public DeviceItem uiElement;
		}

		/// <summary>
		/// Transport-server client entry, stored in transportserverList under its id.
		/// </summary>
		private class TransportserverDevice
		{
			public string trsName;
			public string trsID;
			public DeviceItem uiElement;
		}

		/// <summary>
		/// Raised only by a left click on a row of the matching kind; with no subscriber the click
		/// does nothing.
		/// </summary>
		public event EventHandler<BTLEDeviceWindowEventArgs> connectBTLE;
		public event EventHandler<BTDeviceWindowEventArgs> connectBT;
		public event EventHandler<TCPDeviceWindowEventArgs> connectTCP;
		public event EventHandler<TransportserverDeviceWindowEventArgs> connectTransportserver;

		public class BTLEDeviceWindowEventArgs : EventArgs
		{
			public string btleName;
			public UInt64 btleAddress;
			public string btleAddressString;
		}

		public class BTDeviceWindowEventArgs : EventArgs
		{
			public string btName;
			public string btAddress;
			public string comPort;
		}

		public class TCPDeviceWindowEventArgs : EventArgs
		{
			public string tcpName;
			public string tcpAddress;
			public int tcpPort;
		}

		public class TransportserverDeviceWindowEventArgs : EventArgs
		{
			public string trsName;
			public string trsID;
		}

		private Dictionary<string, TransportserverDevice> transportserverList = new Dictionary<string, TransportserverDevice>();	
		private bool transportserverFiltered = false;
		/// <summary>
		/// Client ids seen on the last successful poll, each mapped to its line index in that poll;
		/// the next poll diffs against these keys.
		/// </summary>
		private Dictionary<string, int> transportserverCurrentClientList = new Dictionary<string, int>();
		private DispatcherTimer transportserverUpdateTimer = new DispatcherTimer();
		/// <summary>
		/// Must run before transportserverUpdate, so the tick handler and the 3-second interval are
		/// set before the timer starts.
		/// </summary>
		private void transportserverInit()
		{
			transportserverUpdateTimer.Tick += OnTransportserverUpdateTimer;
			transportserverUpdateTimer.Interval = new TimeSpan(0, 0, 3);
		}

		private void transportserverUpdate(bool enable)
		{
			if(enable)
			{
				transportserverUpdateTimer.Start();
				return;
			}
			transportserverUpdateTimer.Stop();
		}

		/// <summary>
		/// The row is hidden at once if transport-server rows are filtered. The id must be new,
		/// because Dictionary.Add throws on a duplicate key.
		/// </summary>
		public void addTransportserverDevice(string id, string name)
		{
			DeviceItem di = new DeviceItem();
			di.Visibility = transportserverFiltered ? Visibility.Collapsed : Visibility.Visible;
			deviceList.Children.Add(di);

			TransportserverDevice s = new TransportserverDevice();
			s.trsName = name;
			s.trsID = id;
			s.uiElement = di;
			di.name.Content = name;
			di.address.Content = id;
			di.type.Source = (ImageSource) FindResource("connection_transportserver");
			di.MouseUp += OnTransportserverConnectPressed;
			di.Tag = s;

			transportserverList.Add(id, s);
		}

		/// <summary>
		/// The id must be present: the dictionary indexer throws KeyNotFoundException for an
		/// unknown id.
		/// </summary>
		public void removeTransportserverDevice(string id)
		{
			TransportserverDevice s = transportserverList[id];
			deviceList.Children.Remove(s.uiElement);
			transportserverList.Remove(id);
		}

		private void OnTransportserverConnectPressed(object sender, MouseButtonEventArgs e)
		{
			if(e.ChangedButton == MouseButton.Left)
			{
				TransportserverDevice d = (TransportserverDevice)((DeviceItem)sender).Tag;
				if(connectTransportserver != null)
				{
					TransportserverDeviceWindowEventArgs eargs = new TransportserverDeviceWindowEventArgs();
					eargs.trsID = d.trsID;
					eargs.trsName = d.trsName;
					connectTransportserver(this, eargs);
				}
			}
		}

		/// <summary>
		/// Hiding transport-server rows also stops polling, so the list is not refreshed while it
		/// is filtered; unfiltering restarts the timer.
		/// </summary>
		private void OnFilterTransportserverClick(object sender, MouseButtonEventArgs e)
		{
			if(e.ChangedButton == MouseButton.Left)
			{
				transportserverFiltered = !transportserverFiltered;
				transportserverUpdate(!transportserverFiltered);
				filterTransportserverImage.Source = (ImageSource) FindResource(transportserverFiltered ? "connection_transportserver_disabled" : "connection_transportserver");
				foreach(TransportserverDevice d in transportserverList.Values)
				{
					d.uiElement.Visibility = transportserverFiltered ? Visibility.Collapsed : Visibility.Visible;
				}
				regkey.SetValue("FilterTransportserver", transportserverFiltered ? "true" : "false");
			}
		}

		/// <summary>
		/// Each poll splits the client list into lines and each line into '|' fields. Only lines
		/// with more than six fields and a non-empty seventh field count. For the line
		/// "7|Truck|a|b|c|d|Anna", id "7" gets a row labelled "Truck - Anna". Ids that are new
		/// since the last poll get rows, and ids that are gone lose theirs. Any exception is
		/// swallowed and the stored list is left as it was, so the next tick retries.
		/// </summary>
		private void OnTransportserverUpdateTimer(object sender, EventArgs e)
		{
			try
			{
				string[] a = DriveManager.communication.transportserver.TransportServerManager.getClientList().Trim().Split(new char[] {'\n'});
				
				Dictionary<string, int> currentClientList = new Dictionary<string, int>();
				for(int i=0; i< a.Length; i++)
				{
					string[] parts = a[i].Split(new char[] {'|'});
					if(parts.Length > 6 && !String.IsNullOrEmpty(parts[6]))
					{
						// A later line with the same id overwrites the earlier index.
						currentClientList[parts[0]] = i;
					}
				}

				foreach(string id in currentClientList.Keys.Except(transportserverCurrentClientList.Keys))
				{
					string[] parts = a[currentClientList[id]].Split(new char[] {'|'});
					addTransportserverDevice(parts[0], parts[1] + " - " + parts[6]);
				}
				foreach(string id in transportserverCurrentClientList.Keys.Except(currentClientList.Keys))
				{
					removeTransportserverDevice(id);
				}
				// Replaced only after all adds and removes have run, so the next diff starts from
				// this poll.
				transportserverCurrentClientList = currentClientList;
			}
			catch
			{
			}
		}

		private Dictionary<string, BTLEDevice> btleList = new Dictionary<string, BTLEDevice>();
		private Dictionary<string, BTDevice> btList = new Dictionary<string, BTDevice>();
		private Dictionary<string, TCPDevice> tcpList = new Dictionary<string, TCPDevice>();

		// devicelist filter
		private bool btleAvailable = false;
		private bool btleFiltered = false;
		private bool btAvailable = false;
		private bool btFiltered = false;
		private bool tcpAvailable = false;
		private bool tcpFiltered = false;

		private DispatcherTimer checkTimer = new DispatcherTimer();

		/// <summary>
		/// Opened or created under the current user and used for every saved filter setting.
		/// </summary>
		private RegistryKey regkey;

		/// <summary>
		/// Opacity starts at 0 and OnActivated sets it to 1 once the window is placed, so it never
		/// appears before being positioned over the owner.
		/// </summary>
		public DeviceListWindow(bool tsEnabled, ResourceDictionary dict, Window owner) : base()
		{
			this.InitializeComponent();

			this.Opacity = 0.0;

			this.Resources.MergedDictionaries.Add(dict);

			regkey = Registry.CurrentUser.CreateSubKey(ApplicationData.RegistryPath);

			this.Owner = owner;

			Activated += OnActivated;
			this.SizeChanged += OnActivated;
			Owner.LocationChanged += OnActivated;
			Owner.SizeChanged += OnActivated;

			Deactivated += OnDeactivated; // hack to not stay in front of dm

			checkTimer.Tick += OnDeviceCheck;
			checkTimer.Interval = new TimeSpan(0, 0, 1);
			checkTimer.Start();

			// init filter
			btleAvailable = true;
			// The stored value is read inverted because the OnFilterBTLEClick call below flips it
			// back, so the final state matches the setting: stored "true" gives false here and
			// true after the call.
			btleFiltered = regkey.GetValue("FilterBTLE", "false").ToString() != "true";
			filterBluetooth40.MouseUp += OnFilterBTLEClick;
			OnFilterBTLEClick(this, null);

			btAvailable = false;
			// Same inverted read as the Bluetooth LE filter; the following call flips it back
			// because its guard checks btleAvailable, which is already true.
			btFiltered = regkey.GetValue("FilterBT", "false").ToString() != "true";
			filterBluetooth.MouseUp += OnFilterBTClick;
			OnFilterBTClick(this, null);
			
			// Read directly, with no toggle call, because the Wi-Fi click handler needs a real
			// mouse event and tcpAvailable; the Wi-Fi filter image is first set in addTCP.
			tcpFiltered = regkey.GetValue("FilterWifi", "false").ToString() == "true";
			filterWifi.MouseUp += OnFilterWifiClick;

			ToolTip tt2 = UITool.createTooltip((string) FindResource("WIFIFILTER_NOT_DEFINED_TOOLTIP"));
			tt2.MaxWidth = 400;
			filterWifi.ToolTip = tt2;

			tcpAvailable = false;

			if(tsEnabled)
			{
				transportserverFiltered = regkey.GetValue("FilterTransportserver", "false").ToString() == "true";
				filterTransportserver.MouseUp += OnFilterTransportserverClick;
				filterTransportserver.ToolTip = UITool.createTooltip((string) FindResource("TRANSPORTSERVERFILTER_TOOLTIP"));
				filterTransportserverImage.Source = (ImageSource) FindResource(transportserverFiltered ? "connection_transportserver_disabled" : "connection_transportserver");
				transportserverInit();
				// Polling runs only while transport-server rows are shown.
				transportserverUpdate(!transportserverFiltered);
			}
			else
			{
				filterTransportserver.Visibility = Visibility.Collapsed;
			}

			setUSBAvailable(false); // Set to false by default
		}

		/// <summary>
		/// Adding any Bluetooth device marks Bluetooth as available and swaps the filter tooltip.
		/// The address must be new, because Dictionary.Add throws on a duplicate key.
		/// </summary>
		public void addBT(string name, string addressString, string comPort)
		{
			DeviceItem di = new DeviceItem();
			di.Visibility = btFiltered ? Visibility.Collapsed : Visibility.Visible;
			deviceList.Children.Add(di);

			BTDevice d = new BTDevice();
			d.btName = name;
			d.btAddress = addressString;
			d.comPort = comPort;
			d.uiElement = di;
			di.name.Content = name;
			di.address.Content = addressString;
			di.type.Source = (ImageSource) FindResource("connection_bluetooth");
			di.MouseUp += OnBTConnectPressed;
			di.Tag = d;

			btList.Add(addressString, d);

			btAvailable = true;
			filterBluetooth.ToolTip = UITool.createTooltip((string) FindResource("BTFILTER_TOOLTIP"));
		}

		/// <summary>
		/// A repeated scan of a known address only refreshes lastScan, and its name is not updated,
		/// so rows are not duplicated and the entry does not expire.
		/// </summary>
		public void addBTLE(string name, string addressString, UInt64 address)
		{
			if(!btleList.ContainsKey(addressString))
			{
				DeviceItem di = new DeviceItem();
				di.Visibility = btleFiltered ? Visibility.Collapsed : Visibility.Visible;
				deviceList.Children.Add(di);

				BTLEDevice d = new BTLEDevice();
				d.btleName = name;
				d.btleAddress = address;
				d.btleAddressString = addressString;
				d.uiElement = di;
				di.name.Content = name;
				di.address.Content = addressString;
				di.type.Source = (ImageSource) FindResource("connection_bluetooth_le");
				di.MouseUp += OnBTLEConnectPressed;
				di.Tag = d;

				btleList.Add(addressString, d);
			}
			else
			{
				btleList[addressString].lastScan = DateTime.Now;
			}
			
		}

		/// <summary>
		/// The first TCP device enables the Wi-Fi filter. Its image reflects the tcpFiltered value
		/// loaded in the constructor. Addresses must be unique.
		/// </summary>
		public void addTCP(string name, string addressString, int port)
		{
			DeviceItem di = new DeviceItem();
			di.Visibility = tcpFiltered ? Visibility.Collapsed : Visibility.Visible;
			deviceList.Children.Add(di);

			TCPDevice d = new TCPDevice();
			d.tcpName = name;
			d.tcpAddress = addressString;
			d.tcpPort = port;
			d.uiElement = di;
			di.name.Content = name;
			di.address.Content = addressString;
			di.type.Source = (ImageSource) FindResource("connection_wifi");
			di.MouseUp += OnTCPConnectPressed;
			di.Tag = d;

			tcpList.Add(addressString, d);

			tcpAvailable = true;
			filterWifi.ToolTip = UITool.createTooltip((string) FindResource("WIFIFILTER_TOOLTIP"));
			filterWifiImage.Source = (ImageSource) FindResource(tcpFiltered ? "connection_wifi_disabled" : "connection_wifi");
		}

		/// <summary>
		/// The filter image shows enabled only when BTLE is available and not filtered. Row
		/// visibility is not changed here.
		/// </summary>
		public void setBTLEAvailable(bool available)
		{
			btleAvailable = available;
			if(!btleFiltered)
			{
				filterBluetooth40Image.Source = (ImageSource) FindResource(available ? "connection_bluetooth_le" : "connection_bluetooth_le_disabled");
			}
			else
			{
				filterBluetooth40Image.Source = (ImageSource) FindResource("connection_bluetooth_le_disabled");
			}

			ToolTip tt = UITool.createTooltip((string) FindResource(available ? "BTLEFILTER_TOOLTIP" : "BTLEFILTER_NOTAVAILABLE_TOOLTIP"));

			tt.MaxWidth = 400;
			filterBluetooth40.ToolTip = tt;
		}

		public void setUSBAvailable(bool available)
		{
			filterUSBImage.Source = (ImageSource) FindResource(available ? "connection_usb" : "connection_usb_disabled");
		}

		/// <summary>
		/// The null check allows for createTooltip returning null.
		/// </summary>
		public void setUSBTooltip(string tooltip)
		{
			ToolTip tt = UITool.createTooltip(tooltip);
			if(tt!=null)
				tt.MaxWidth = 400;

			filterUSB.ToolTip = tt;
		}

		/// <summary>
		/// Handles window activation, own resizes and owner moves or resizes. Placement is queued
		/// on the dispatcher, so it runs after the current event returns. The screen offset is
		/// divided by the display scaling to get Left/Top units. For example, with scaling 1, an
		/// owner at (200,100) of size 800x600 and a window of 400x300: Left = 200 + 200 = 400, Top
		/// = 100 + 300/1.5 = 300, and the list's MaxHeight becomes 300.
		/// </summary>
		public void OnActivated(object sender, EventArgs e)
		{
			if(Owner != null)
			{
				Window self = this;
				this.Dispatcher.BeginInvoke((Action) (() => 
				{ 						
					Point scale = UITool.getDisplayScaling(Owner);
					Point ownerOffset = Owner.PointToScreen(new Point(0, 0));

					Left = ownerOffset.X / scale.X + (Owner.ActualWidth - this.ActualWidth) / 2;
					Top  = ownerOffset.Y / scale.Y + (Owner.ActualHeight - this.ActualHeight) / 1.5;
					scrollView.MaxHeight = Owner.ActualHeight / 2;
					self.Opacity = 1;
				}));

				// Only the first activation repositions; later moves and resizes still do, through
				// the SizeChanged and LocationChanged subscriptions.
				Activated -= OnActivated;
			}
			else
			{
				this.Opacity = 1;
			}
		}

		private void OnDeactivated(object sender, EventArgs e)
		{
			this.Dispatcher.BeginInvoke((Action) (() => 
			{ 
				Owner.BringIntoView();
				Owner.Focus();
			}));
		}

		/// <summary>
		/// Runs every second, so a BTLE row disappears about 6 to 7 seconds after its last scan.
		/// </summary>
		private void OnDeviceCheck(object sender, EventArgs e)
		{
			bool removed = true;
			// Removing an entry inside foreach would invalidate the enumerator, so each pass
			// removes at most one entry and restarts; three stale entries take four passes.
			while(removed)
			{
				removed = false;

				foreach(BTLEDevice d in btleList.Values)
				{
					TimeSpan t = DateTime.Now.Subtract(d.lastScan);
					if(t.TotalSeconds > 6)
					{
						btleList.Remove(d.btleAddressString);
						deviceList.Children.Remove(d.uiElement);
						removed = true;
						break; // enumerator fix
					}
				}
			}
		}

		private void OnBTLEConnectPressed(object sender, MouseButtonEventArgs e)
		{
			if(e.ChangedButton == MouseButton.Left)
			{
				BTLEDevice d = (BTLEDevice)((DeviceItem)sender).Tag;
				if(connectBTLE != null)
				{
					BTLEDeviceWindowEventArgs eargs = new BTLEDeviceWindowEventArgs();
					eargs.btleName = d.btleName;
					eargs.btleAddressString = d.btleAddressString;
					eargs.btleAddress = d.btleAddress;
					connectBTLE(this, eargs);
				}
			}
		}

		/// <summary>
		/// A null event is accepted so the constructor can apply the saved state. Nothing toggles
		/// while BTLE is unavailable.
		/// </summary>
		private void OnFilterBTLEClick(object sender, MouseButtonEventArgs e)
		{
			if((e != null && e.ChangedButton == MouseButton.Left) || e == null)
			{
				if(btleAvailable)
				{
					btleFiltered = !btleFiltered;
					filterBluetooth40Image.Source = (ImageSource) FindResource(btleFiltered ? "connection_bluetooth_le_disabled" : "connection_bluetooth_le");
					foreach(BTLEDevice d in btleList.Values)
					{
						d.uiElement.Visibility = btleFiltered ? Visibility.Collapsed : Visibility.Visible;
					}
					regkey.SetValue("FilterBTLE", btleFiltered ? "true" : "false");
				}
			}
		}

		private void OnBTConnectPressed(object sender, MouseButtonEventArgs e)
		{
			if(e.ChangedButton == MouseButton.Left)
			{
				BTDevice d = (BTDevice)((DeviceItem)sender).Tag;
				if(connectBT != null)
				{
					BTDeviceWindowEventArgs eargs = new BTDeviceWindowEventArgs();
					eargs.btName = d.btName;
					eargs.btAddress = d.btAddress;
					eargs.comPort = d.comPort;
					connectBT(this, eargs);
				}
			}
		}

		/// <summary>
		/// The flip is guarded by btleAvailable, not btAvailable.
		/// </summary>
		private void OnFilterBTClick(object sender, MouseButtonEventArgs e)
		{
			if((e != null && e.ChangedButton == MouseButton.Left) || e == null) // || hack to call with null
			{
				if(btleAvailable)
				{
					btFiltered = !btFiltered;
					filterBluetoothImage.Source = (ImageSource) FindResource(btFiltered ? "connection_bluetooth_disabled" : "connection_bluetooth");
					foreach(BTDevice d in btList.Values)
					{
						d.uiElement.Visibility = btFiltered ? Visibility.Collapsed : Visibility.Visible;
					}
					regkey.SetValue("FilterBT", btFiltered ? "true" : "false");
				}
			}
		}

		/// <summary>
		/// Accepts only real mouse events, and does nothing until addTCP has set tcpAvailable.
		/// </summary>
		private void OnFilterWifiClick(object sender, MouseButtonEventArgs e)
		{
			if(e.ChangedButton == MouseButton.Left && tcpAvailable)
			{
				tcpFiltered = !tcpFiltered;
				filterWifiImage.Source = (ImageSource) FindResource(tcpFiltered ? "connection_wifi_disabled" : "connection_wifi");
				foreach(TCPDevice d in tcpList.Values)
				{
					d.uiElement.Visibility = tcpFiltered ? Visibility.Collapsed : Visibility.Visible;
				}
				regkey.SetValue("FilterWifi", tcpFiltered ? "true" : "false");
			}
		}

		private void OnTCPConnectPressed(object sender, MouseButtonEventArgs e)
		{
			if(e.ChangedButton == MouseButton.Left)
			{
				TCPDevice d = (TCPDevice)((DeviceItem)sender).Tag;
				if(connectTCP != null)
				{
					TCPDeviceWindowEventArgs eargs = new TCPDeviceWindowEventArgs();
					eargs.tcpName = d.tcpName;
					eargs.tcpAddress = d.tcpAddress;
					eargs.tcpPort = d.tcpPort;
					connectTCP(this, eargs);
				}
			}
		}
	}
}
