/*
 * A WPF drop-down that maps numeric keys to display texts and keeps the selected key in step with
 * a named configuration value on the DriveIlluminationDevice singleton. Items come from addItem,
 * or from string resources through FillSelectionItems. Assigning CommunicationName subscribes to
 * device configuration, which flows through updateValue onto the UI thread and into setValue. A
 * user selection writes the key back with setConfigValue and raises ValueChange. Selections made
 * by setValue are kept from being written back by the noevent flag, and a value with no matching
 * item raises UnknownValue.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using DriveIllumination_1_2_0.communication;
using DriveIllumination_1_2_0.util;
using DriveIllumination_1_2_0.communication.messages;

namespace DriveIllumination_1_2_0.component
{
    public partial class InputSelectionComponent : UserControl
    {
        /// <summary>
        /// ToString returns text, so the selector displays the text while key is the value
        /// exchanged with the device.
        /// </summary>
        private class SelectionItem
        {
            public long key;
            public string text;

            public override string ToString()
            {
                return text;
            }
        }
        /// <summary>
        /// Carries the control and the number that setValue could not match to any item key.
        /// </summary>
        public class UnknownValueEvent : EventArgs
        {
            public InputSelectionComponent source;
            public long value;
            public bool handeled;
        }

        public event EventHandler ValueChange;
        public event EventHandler<UnknownValueEvent> UnknownValue;

        /// <summary>
        /// Attached string property with default "def"; its change callback copies the new value
        /// into InputName, which sets the label content.
        /// </summary>
        public static readonly DependencyProperty InputNameProperty
            = DependencyProperty.RegisterAttached("InputName", typeof(string),
                typeof(InputSelectionComponent), new System.Windows.FrameworkPropertyMetadata("def", new PropertyChangedCallback(OnInputNameChanged)));

        private string communicationName;
        /// <summary>
        /// True while setValue changes the selection, so OnSelectionChange does not send a
        /// device-supplied value straight back to the device.
        /// </summary>
        private bool noevent;

        public InputSelectionComponent()
        {
            InitializeComponent();
            selector.SelectionChanged += new SelectionChangedEventHandler(OnSelectionChange);
            // A non-null placeholder gives the selector a tooltip to open, which OnToolTipOpening
            // then replaces with the built one.
            selector.ToolTip = " ";
            // Starts empty because OnToolTipOpening compares it with "" to decide between it and
            // communicationName.
            AlternateInfoName = "";
        }

        public string InputName
        {
            get { return this.inputName.Content.ToString(); }
            set { this.inputName.Content = value; }
        }
        private static void OnInputNameChanged(System.Windows.DependencyObject source, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            ((InputSelectionComponent)source).InputName = (string)e.NewValue;
        }

        /// <summary>
        /// Adds items from resources named prefix_0, prefix_1 and so on, stopping at the first
        /// empty string. "AUTO", in any case, takes the prefix from CommunicationName, so that must
        /// be assigned first.
        /// </summary>
        public string FillSelectionItems
        {
            set
            {
                if (value != null && value != "")
                {
                    String ressource = value + "_";
                    if (value.ToUpper() == "AUTO")
                    {
                        if (this.CommunicationName != null && this.CommunicationName != "")
                            ressource = this.CommunicationName + "_";
                    }
                    int index = 0;
                    String ressource2 = StringResource.getString(ressource + index);
                    // If index 0 is missing, numbering starts at 1. For example, with Mode_0
                    // empty, Mode_1 "Off", Mode_2 "On" and Mode_3 empty, the items become 1 Off
                    // and 2 On. If both 0 and 1 are empty, nothing is added.
                    if (ressource2 == "")
                    {
                        index++;
                        ressource2 = StringResource.getString(ressource + index);
                    }
                    while (ressource2 != "")
                    {
                        addItem(index, ressource2);
                        index++;
                        ressource2 = StringResource.getString(ressource + index);
                    }               
                }
            }
        }
        public string CommunicationName 
        {
            get { return communicationName; }
            set
            {
                communicationName = value;
                // Each non-empty assignment adds one more SystemConfigAvailable subscription.
                if (this.communicationName != null && this.communicationName != "")
                {
                    DriveIlluminationDevice.getInstance().SystemConfigAvailable += OnSystemConfiguration;
                }
            }
        }

        /// <summary>
        /// Also refreshes on later SystemConfigChanged events, not only when the configuration
        /// first becomes available.
        /// </summary>
        public void registerValueChange()
        {
            DriveIlluminationDevice.getInstance().SystemConfigChanged += OnSystemConfiguration;
        }

        private void OnToolTipOpening(object sender, ToolTipEventArgs e)
        {
            if (this.communicationName != null && this.communicationName != "")
            {
                // The default key for this name is shown as the text of the first item with that
                // key, or as empty text if no item has it.
                long key = ConfigurationDefaultValues.getDefaults()[this.communicationName];

                String text = "";
                foreach (SelectionItem item in selector.Items)
                {
                    if (item.key == key)
                    {
                        text = item.text;
                        break;
                    }
                }
                String info = "";
                String info_text = this.communicationName;
                // Info text is looked up as "<name>.info", where name is AlternateInfoName when
                // set. A missing entry falls back to the TOOLTIP_MISSING resource.
                if (AlternateInfoName != "")
                    info_text = AlternateInfoName;
                info = StringResource.getString(info_text + ".info");
                if (info == "") info = StringResource.getResourceString("TOOLTIP_MISSING");

                selector.ToolTip = UITool.createTooltip(info, StringResource.getString(info_text), StringResource.getResourceString("TOOLTIP_DEFAULT") + " " + text, 220);
            }
        }

        private void OnSelectionChange(object sender, EventArgs e)
        {
            if(this.CommunicationName != null && this.CommunicationName != "" && !noevent)
            {
                DriveIlluminationDevice.getInstance().setConfigValue(this.CommunicationName, this.getValue());

            }
            // Raised even when the selection came from setValue; only the device write is
            // suppressed then.
            if (ValueChange != null)
            {
                ValueChange(this, EventArgs.Empty);
            }
        }
        private void OnSystemConfiguration(object sender, EventArgs e)
        {
            updateValue();
        }
        private void internal_updateValue()
        {
            long? value = DriveIlluminationDevice.getInstance().getConfigValue(CommunicationName);
            // A null result leaves the current selection untouched.
            if (value != null)
            {
                setValue((int)value);
            }
        }
        public void updateValue()
        {
            // Configuration events may arrive off the UI thread. BeginInvoke queues the update, so
            // it applies later rather than before this call returns.
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.BeginInvoke(
                        new Action(() =>
                        {
                            internal_updateValue();
                        }));
            }
            else
            {
                internal_updateValue();
            }
        }

        public int SelectorWidth
        {
            get
            {
                return (int)this.selector.Width;
            }
            set
            {
                this.selector.Width = value;
            }
        }

        public void addItem(long key, String text)
        {
            SelectionItem item = new SelectionItem();
            item.key = key;
            item.text = text;
            this.selector.Items.Add(item);
        }
        /// <summary>
        /// Returns 0 when nothing is selected, which looks the same as a selected item with key 0.
        /// </summary>
        public int getValue()
        {
            if(selector.SelectedItem is SelectionItem)
            {
                return (int)((SelectionItem)selector.SelectedItem).key;
            }
            return 0;
        }
        /// <summary>
        /// Selects the first item whose key equals value. If none matches, the selection stays as
        /// it was and UnknownValue is raised after noevent is cleared.
        /// </summary>
        public void setValue(int value)
        {
            this.noevent = true;
            bool found = false;
            for (int i = 0; i < selector.Items.Count; i++)
            {
                if (((SelectionItem)selector.Items[i]).key == value)
                {
                    selector.SelectedIndex = i;
                    found = true;
                    break;
                }
            }           
            this.noevent = false;
            if(!found)
            {
                if(this.UnknownValue != null)
                {
                    UnknownValueEvent args = new UnknownValueEvent();
                    args.source = this;
                    args.value = value;
                    args.handeled = false;
                    UnknownValue(this, args);
                }            
            }
        }

        public string AlternateInfoName
        {
            get;
            set;
        }
    }
}
