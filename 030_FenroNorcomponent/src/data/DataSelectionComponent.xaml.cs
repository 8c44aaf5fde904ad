/*
 * Binds a combo box to one integer value in a data provider: each item pairs a numeric key with
 * display text. Items come from `FillSelectionItems`, which asks the provider for item names by
 * id, or from direct `addItem` calls. Provider values flow in through `updateValue`, on the UI
 * thread, and select the matching key. User selections flow out through `OnSelectionChange` to the
 * provider and the `ValueChange` event. The `noevent` flag keeps programmatic selection from being
 * written back, and values with no matching item raise `UnknownValue`. Subscription flags, load
 * and unload handling, and visibility follow the same pattern as the other data components.
 */
using FenroNor.util;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace FenroNor.component.data {
    /// <summary>
    /// Interaction logic for DataSelectionComponent.xaml
    /// </summary>
    public partial class DataSelectionComponent : UserControl, DataComponent {
        // InputName dependency property
        public static readonly DependencyProperty InputNameProperty = DependencyProperty.RegisterAttached("InputName", typeof(String), typeof(DataSelectionComponent), new FrameworkPropertyMetadata("def", new PropertyChangedCallback(DataSelectionComponent.OnInputNameChanged)));

        /// <summary>
        /// Provider key for the selected value; while it is null or empty, the control neither
        /// reads nor writes the provider.
        /// </summary>
        private String communicationName;
        /// <summary>
        /// Starts as the "default" provider; `FillSelectionItems` looks up item names through it,
        /// so the provider must be set before the items are filled.
        /// </summary>
        private provider.IDataProvider communicationProvider;
        public DataSelectionComponent()
        {
            this.InitializeComponent();

            // register change event from selector
            selector.SelectionChanged += OnSelectionChange;

            // A non-empty placeholder, so a tooltip exists and can be filled in by
            // `OnToolTipOpening`.
            selector.ToolTip = " ";

            AlternameResourceName = "";
            // Cleared after the first `OnLoaded` refresh.
            AutoUpdateOnLoad = VALLATECControlManager.AUTOUPDATE_ONLOAD;
            communicationProvider = FenroNor.component.data.provider.DataProvider.getProvider("default");

            this.Unloaded += OnUnloaded;
            this.Loaded += OnLoaded;
        }

        private bool communicationValueAvailableRegistered = false;
        private bool communicationValueChangeRegistered = false;
        /// <summary>
        /// Remove-then-add keeps a single subscription across repeated load and unload cycles.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // register value change if needed
            if (communicationValueAvailableRegistered)
            {
                communicationProvider.ValueAvailable -= OnSystemConfiguration;
                communicationProvider.ValueAvailable += OnSystemConfiguration;
            }
            if (communicationValueChangeRegistered)
            {
                communicationProvider.ValueChange -= OnSystemConfiguration;
                communicationProvider.ValueChange += OnSystemConfiguration;
            }

            // update value only on first load
            if (AutoUpdateOnLoad)
            {
                updateValue();
                AutoUpdateOnLoad = false;
            }


        }

        /// <summary>
        /// The flags stay set, so `OnLoaded` restores the same handlers.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            // unregister value change if needed
            if (communicationValueAvailableRegistered)
            {
                communicationProvider.ValueAvailable -= OnSystemConfiguration;
            }
            if (communicationValueChangeRegistered)
            {
                communicationProvider.ValueChange -= OnSystemConfiguration;
            }
        }




        public String InputName
        {
            get
            {
                return inputName.Content.ToString();
            }

            set
            {
                inputName.Content = value;
            }
        }
        /// <summary>
        /// Copies the dependency property value into the label content.
        /// </summary>
        private static void OnInputNameChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            ((DataSelectionComponent)source).InputName = (string)e.NewValue;
        }

        // fills all items elements for selector or special case, next addItem is need 
        public String FillSelectionItems
        {
            // Write-only in effect: the getter always returns "", and each set appends items
            // without clearing existing ones.
            get
            {
                return "";
            }

            set
            {
                // fill all selection elements 
                if (value != null && value != "")
                {
                    String LookupName = value;

                    // special AUTO: get CommunicationName
                    if (value.ToUpper() == "AUTO" && CommunicationName != null && CommunicationName != "")
                    {
                        // "AUTO" (in any case) uses the bound name, but only if
                        // `CommunicationName` was set before this property.
                        LookupName = CommunicationName;
                    }

                    // complex case (Multi ID) ( Basename:1,5-7 )
                    if (LookupName.Contains(':'))
                    {
                        // Exactly one colon is allowed; "Base:1:2" splits into three parts and
                        // throws.
                        String[] nameAndIds = LookupName.Split(':');
                        if (nameAndIds.Length != 2)
                        {
                            throw new Exception("Unknown format: " + LookupName);
                        }
                        LookupName = nameAndIds[0];
                        // Example: "Base:1,5-7" adds ids 1, 5, 6 and 7; non-numeric text makes
                        // `Convert.ToInt32` throw.
                        string[] idSpecs = nameAndIds[1].Split(',');
                        foreach (string idSpec in idSpecs)
                        {
                            // multi id
                            if (idSpec.Contains('-'))
                            {
                                string[] bounds = idSpec.Split('-');
                                if (bounds.Length != 2)
                                {
                                    throw new Exception("Unknown format: " + idSpec); 
                                }
                                // Inclusive range; a reversed range such as "7-5" adds nothing.
                                for (int id = Convert.ToInt32(bounds[0]); id <= Convert.ToInt32(bounds[1]); id++)
                                {
                                    addSelectionItem(LookupName, id);
                                }
                            }
                            else
                            {
                                // In the listed-id form, ids with no name are skipped silently,
                                // and the scan stops only in the simple case.
                                addSelectionItem(LookupName, Convert.ToInt32(idSpec));
                            }
                        }
                        return;
                    }
                    else
                    {
                        // simple case
                        int i = 0;
                        // The result for id 0 is ignored, so a missing id 0 does not stop the
                        // scan; adding continues from 1 until the first id with no name.
                        addSelectionItem(LookupName, i);
                        i++;
                        while (addSelectionItem(LookupName, i))
                        {
                            i++;
                        }
                    }
                }

            }
            
        }
        /// <summary>
        /// Returns whether the provider knows a name for the id, which is the stop condition of the
        /// simple scan.
        /// </summary>
        private bool addSelectionItem(String basename, int itemid)
        {
            String name = communicationProvider.getItemName(basename, itemid);
            if (name != "")
            {
                addItem(itemid, name);
                return true;
            }

            return false;
        }
        public String CommunicationProviderName
        {
            get {
                string ret = "default";
                if (communicationProvider != null)
                {
                    ret = communicationProvider.getCommunicationProviderName();
                }
                return ret;
            }
            set {
                // Subscriptions already made on the old provider are not moved.
                this.communicationProvider = FenroNor.component.data.provider.DataProvider.getProvider(value);
            }
        }
        public String CommunicationName
        {
            get { return communicationName; }
            set
            {
                // Each non-empty set adds another `ValueAvailable` handler and re-applies the
                // stored visibility condition.
                communicationName = value;
                // attach change event on data provider
                if (communicationName != null && communicationName != "" && communicationProvider != null)
                {
                    communicationProvider.ValueAvailable += OnSystemConfiguration;
                    communicationValueAvailableRegistered = true;
                    // update VisibilityCondition if communicationName is late set
                    VisibilityCondition = visibilityCondition;
                }

            }
        }

        private String visibilityCondition = "";
        private DataVisibilityCondition visibilityConditionCalculation = new DataVisibilityCondition();
        public String VisibilityCondition
        {
            get { return visibilityCondition; }
            set
            {
                visibilityCondition = value;
                visibilityConditionCalculation.setCondition(value);
                // attach change event on data provider
                if (visibilityCondition != "" && communicationName != null && communicationName != "" && communicationProvider != null)
                {
                    // Change events are needed only while a condition exists and a name is bound.
                    registerValueChange();
                }
                setVisible(getVisibilityConditionResult());
            }
        }

        public bool getVisibilityConditionResult()
        {
            return visibilityConditionCalculation.calculate(communicationProvider, this);
        }
        public void registerValueChange()
        {
            communicationProvider.ValueChange += OnSystemConfiguration;
            communicationValueChangeRegistered = true;
        }
        public void unregisterValueChange()
        {
            communicationProvider.ValueChange -= OnSystemConfiguration;
            communicationValueChangeRegistered = false;
        }

        public void unregisterValueAvailable() {

            communicationProvider.ValueAvailable -= OnSystemConfiguration;
        }



        /// <summary>
        /// Combo box entry; `ToString` makes the box display `text`, while `key` is the value
        /// stored in the provider.
        /// </summary>
        class SelectionItem
        {
            public long key;
            public String text;
            public override string ToString()
            {
                return text;
            }
        }
        //  tooltips was only created on first opening
        private void OnToolTipOpening(object sender, ToolTipEventArgs e)
        {
            // update tooltips content
            if (communicationName != null && communicationName != "")
            {
                // get default value
                long defaultvalue = communicationProvider.getDefaultValue(communicationName);
                // get text for default value from selector
                String defaulttext = "";
                // Looks up the display text of the provider's default value; if no item has that
                // key, the text stays empty.
                foreach (SelectionItem item in selector.Items)
                {
                    if (item.key == defaultvalue)
                    {
                        defaulttext = item.text;
                        break;
                    }
                }

                String desc = "";
                String name = communicationName;


                // alternative name ( only) for tooltip
                if (AlternameResourceName != "")
                {
                    // The alternate name affects only the description and name lookups; the
                    // default value uses `communicationName`.
                    name = AlternameResourceName;
                }
                // get description
                desc = communicationProvider.getDescription(name);
                // if not exists, use missing text
                if (desc == "")
                {
                    desc = VALLATECControlManager.getText("TOOLTIP_MISSING");
                }
                // The tooltip content is rebuilt on each opening, with 220 passed as the last
                // argument to `createTooltip`.
                selector.ToolTip = UITool.createTooltip(desc, communicationProvider.getName(name), VALLATECControlManager.getText("TOOLTIP_DEFAULT") + " " + defaulttext, 220);
            }
        }
        // selector change event 
        private void OnSelectionChange(object sender, EventArgs e)
        {
            // `noevent` is true while `setValue` changes the selection, so provider-driven updates
            // are not echoed back.
            if (CommunicationName != null && CommunicationName != "" && !noevent)
            {
                communicationProvider.setValue(CommunicationName, getValue());
            }
            // Fires even for programmatic selection changes, since only the provider write is
            // suppressed.
            if (ValueChange != null)
            {
                ValueChange(this, EventArgs.Empty);
            }
        }
        // configuration change event (forward to update)
        private void OnSystemConfiguration(object sender, EventArgs e)
        {
            updateValue();
        }


        // update value and dynamic strings (on normal start, after changing of provider and ui thread save)
        private void internal_updateValue()
        {
            if (communicationName != null && communicationName != "" && communicationProvider != null)
            {
                // The provider value is cast to `int` and matched against item keys; with no
                // match, `UnknownValue` fires and the selection stays unchanged.
                setValue((int)communicationProvider.getValue(CommunicationName));
            }
            // Visibility is re-evaluated whether or not a name is bound.
            setVisible(getVisibilityConditionResult());
        }
        public void updateValue()
        {
            // Off the UI thread the refresh is queued through `BeginInvoke` and runs later.
            if (Dispatcher.CheckAccess())
            {
                internal_updateValue();
            }
            else
            {
                this.Dispatcher.BeginInvoke(
                        new Action(() =>
                        {
                            internal_updateValue();
                        })
                    );
            }
        }
        /// <summary>
        /// Truncated to `int`; reading it before any width is set returns whatever conversion `NaN`
        /// gives.
        /// </summary>
        public int SelectorWidth
        {
            get { return (int)selector.Width; }
            set { selector.Width = value; }
        }
        public Boolean AutoUpdateOnLoad { get; set; }

        public String AlternameResourceName { get; set; }     

        // id name is key in widget dataexchanger
        public void addItem(long key, String text)
        {
            // Items are appended, so adding the same key twice leaves two entries, and `setValue`
            // selects the first one.
            SelectionItem item = new SelectionItem();
            item.key = key;
            item.text = text;
            selector.Items.Add(item);
        }

        public int getValue()
        {
            // Returns 0 when nothing is selected, which is indistinguishable from a selected item
            // with key 0.
            if (selector.SelectedItem is SelectionItem)
            {
                SelectionItem item = (SelectionItem)selector.SelectedItem;
                return (int)item.key;
            }
            return 0;
        }

        public event EventHandler ValueChange;

        public event EventHandler<UnknownValueEvent> UnknownValue;

        //  if cant find ID then UnknownValue event is fired
        private Boolean noevent = false;
        /// <summary>
        /// Searches linearly by key and selects the first match.
        /// </summary>
        public void setValue(int value)
        {
            // Suppresses only the provider write in `OnSelectionChange`; `ValueChange` still fires
            // if the index changes.
            noevent = true; // disable value change event
            Boolean found = false;
            // find id
            for (int i = 0; i < selector.Items.Count; i++)
            {
                SelectionItem item = (SelectionItem)selector.Items[i];
                if (item.key == value)
                {
                    selector.SelectedIndex = i;
                    found = true;
                    break;
                }
            }
            noevent = false;
            // unknown value event
            if (!found && UnknownValue != null)
            {
                // `handeled` starts false and is not read by this class afterward.
                UnknownValueEvent e = new UnknownValueEvent();
                e.source = this;
                e.value = value;
                e.handeled = false;
                UnknownValue(this, e);
            }
        }
        // set visibility, can be work with foldable group
        // group coll/exp will use setVisibility instantly
        public void setVisible(Boolean visible)
        {
            // Inside a `FoldableGroup` the group handles visibility, otherwise this control
            // collapses itself.
            FoldableGroup parent = UITool.findParent<FoldableGroup>(this);
            if (parent != null)
            {
                parent.setVisible(this, visible);
            }
            else
            {
                this.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Carries the unmatched value and the control that received it.
        /// </summary>
        public class UnknownValueEvent : EventArgs
        {
            public DataSelectionComponent source;
            public long value;
            public Boolean handeled;
        }
    }
}
