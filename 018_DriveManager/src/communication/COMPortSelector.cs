using System;
using System.Collections.Generic;
using System.Windows.Controls;
using DriveManager.communication;
using System.Windows;

namespace DriveManager.communication
{
    /// <summary>
    /// Combo box that shows only the current choice while closed, and fills with the optional
    /// disabled and automatic entries and the live port list when opened.
    /// </summary>
    public class COMPortSelector : ComboBox
    {
        public static string AUTOMATIC = "AUTO";
        public static string DISABLED = "DISABLED";

        public COMPortSelector()
            : base()
        {
            // Selection events are ignored while noSelectionEvent is true, so the code can rebuild
            // the item list without raising PortChanged.
            this.SelectionChanged += OnComportSelectionChanged;
            this.Loaded += OnLoaded;
            // defaults
            this.FilterRegularPorts = false;
            this.FilterBluetoothIncomming = true;
            this.FilterBluetoothOutgoing = false;
            this.AutomaticPortDescriptions = new List<string>();
            this.noSelectionEvent = false;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Shows a placeholder only if nothing was set through ComPort before loading; the
            // disabled entry takes priority over the automatic one.
            if (!String.IsNullOrEmpty(this.DisabledPortName) && this.Items.Count == 0)
            {
                noSelectionEvent = true;
                this.Items.Add(this.DisabledPortName);
                this.SelectedIndex = 0;
                noSelectionEvent = false;
            }
            else
                if (!String.IsNullOrEmpty(this.AutomaticName) && this.Items.Count == 0)
                {
                    noSelectionEvent = true;
                    this.Items.Add(this.AutomaticName);
                    this.SelectedIndex = 0;
                    noSelectionEvent = false;
                }
        }

        private string SelectedComport = "";
        private bool noSelectionEvent = false;

        public event EventHandler PortChanged;

        public bool FilterRegularPorts { get; set; }
        public bool FilterBluetoothIncomming { get; set; }
        public bool FilterBluetoothOutgoing { get; set; }

        public static readonly DependencyProperty BluetoothNameProperty =
            System.Windows.DependencyProperty.Register("BluetoothName", typeof(string),
                typeof(COMPortSelector), new FrameworkPropertyMetadata((String)null));
        public string BluetoothName
        {
            get { return (String)GetValue(BluetoothNameProperty); }
            set { this.SetValue(BluetoothNameProperty, value); }
        }

        public List<string> AutomaticPortDescriptions { get; set; }

        public static readonly DependencyProperty AutomaticNameProperty =
            System.Windows.DependencyProperty.Register("AutomaticName", typeof(string),
                typeof(COMPortSelector), new FrameworkPropertyMetadata((String)null));
        public string AutomaticName
        {
            get { return (String)GetValue(AutomaticNameProperty); }
            set { this.SetValue(AutomaticNameProperty, value); }
        }

        public static readonly DependencyProperty DisabledPortNameProperty =
            System.Windows.DependencyProperty.Register("DisabledPortName", typeof(string),
                typeof(COMPortSelector), new FrameworkPropertyMetadata((String)null));
        public string DisabledPortName
        {
            get { return (String)GetValue(DisabledPortNameProperty); }
            set { this.SetValue(DisabledPortNameProperty, value); }
        }

        /// <summary>
        /// Maps the display texts of the automatic and disabled entries to the AUTO and DISABLED
        /// tokens; null when nothing is selected.
        /// </summary>
        public string ComPort 
        {
            get
            {
                String result = null;
                if (this.SelectedItem != null)
                {
                    result = this.SelectedItem.ToString();
                    if (!String.IsNullOrEmpty(this.AutomaticName) && result == this.AutomaticName) 
                    {
                        result = AUTOMATIC;
                    }
                    if (!String.IsNullOrEmpty(this.DisabledPortName) && result == this.DisabledPortName)
                    {
                        result = DISABLED;
                    }
                }
                return result;
            }
            // Replaces the items with a single entry for the value, without raising PortChanged.
            set
            {
                noSelectionEvent = true;
                this.Items.Clear();
                if (!String.IsNullOrEmpty(this.AutomaticName) && value == AUTOMATIC)
                {
                    value = this.AutomaticName;
                }
                if (!String.IsNullOrEmpty(this.DisabledPortName) && value == DISABLED)
                {
                    value = this.DisabledPortName;
                }
                this.Items.Add(value);
                this.SelectedIndex = 0;
                this.SelectedComport = value;
                noSelectionEvent = false;
            }
        }

        /// <summary>
        /// Resolves AUTO to a real port name by description match, and DISABLED to ""; either may
        /// come back as "".
        /// </summary>
        public string ComPortResolved
        {
            get
            {
                // Which selected, user selected or auto
                String result = ComPort;
                // If auto, find the right port
                if (result == AUTOMATIC)
                {
                    result = COMPortInfo.findPort(AutomaticPortDescriptions);
                }
                // If disabled empty port
                if (result == DISABLED)
                {
                    result = "";
                }
                return result;
            }
        }
        
        /// <summary>
        /// The disabled entry, if present, is added first; OnComportSelectionChanged recognises the
        /// special entries by their display text.
        /// </summary>
        protected override void OnDropDownOpened(EventArgs e)
        {
            noSelectionEvent = true;
            this.Items.Clear();
            Boolean auto = false;
            if (!String.IsNullOrEmpty(this.DisabledPortName))
            {
                this.Items.Add(this.DisabledPortName);
                auto = true;
            }
            if (!String.IsNullOrEmpty(this.AutomaticName))
            {
                this.Items.Add(this.AutomaticName);
                auto = true;
            }
            foreach (COMPortInfo.Device device in COMPortInfo.getDetailedList())
            {
                String name = device.Description;
                // Ports whose description is exactly "HIDE" are never listed.
                if (name == "HIDE")
                {
                    continue;
                }
                if (!device.isBluetooth && this.FilterRegularPorts)
                {
                    continue;
                }
                if (device.isBluetoothIncomming && this.FilterBluetoothIncomming)
                {
                    continue;
                }
                if (device.isBluetoothOutgoing && this.FilterBluetoothOutgoing)
                {
                    continue;
                }
                if (device.isBluetoothOutgoing)
                {
                    // Outgoing Bluetooth ports show the configured prefix plus the remote device
                    // name instead of the WMI caption.
                    name = this.BluetoothName + device.BluetoothName;
                }
                if (name.IndexOf('(') > 0)
                {
                    name = name.Substring(0, name.IndexOf('('));
                }
                // Adds one separator between the special entries and the first port.
                if (auto)
                {
                    this.Items.Add(new Separator());
                    auto = false;
                }
                this.Items.Add(device.Name + " (" + name.Trim() + ")");
            }
            noSelectionEvent = false;
        }

        /// <summary>
        /// When the list closes with nothing chosen, the previous choice or the automatic entry is
        /// restored.
        /// </summary>
        protected override void OnDropDownClosed(EventArgs e)
        {
            if (this.SelectedItem == null)
            {
                noSelectionEvent = true;
                this.Items.Clear();
                if (SelectedComport == "" && !String.IsNullOrEmpty(this.AutomaticName))
                {
                    this.Items.Add(this.AutomaticName);
                }
                else
                {
                    this.Items.Add(this.SelectedComport);
                }
                this.SelectedIndex = 0;
                noSelectionEvent = false;
            }
        }

        /// <summary>
        /// The disabled and automatic entries are stored by their display text. Port
        /// items "COMn (desc)" are reduced to "COMn".
        /// </summary>
        private void OnComportSelectionChanged(Object sender, EventArgs e)
        {
            if (noSelectionEvent) { return; }
            if (this.SelectedItem != null)
            {
                String name = this.SelectedItem.ToString();
                if (name == this.DisabledPortName || name == this.AutomaticName) // DISABLED or AUTO
                {
                    SelectedComport = name;
                    if (this.PortChanged != null)
                    {
                        this.PortChanged(this, new EventArgs());
                    }
                }
                else
                    if (name.IndexOf('(') > 0)
                    {
                        noSelectionEvent = true;
                        this.Items.Clear();
                        name = name.Substring(0, name.IndexOf('(')).Trim();
                        this.SelectedComport = name;
                        this.Items.Add(name.Trim());
                        this.SelectedIndex = 0;
                        noSelectionEvent = false;
                        if (this.PortChanged != null)
                        {
                            this.PortChanged(this, new EventArgs());
                        }
                    }
            }
        }
    }
}
