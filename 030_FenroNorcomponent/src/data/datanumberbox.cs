/*
 * Binds a single number box to one named value of a data provider and keeps the two in step in
 * both directions. Setting CommunicationName reads the value's range from the provider and
 * subscribes to its ValueAvailable event. A non-empty VisibilityCondition also subscribes
 * ValueChange, and both events lead to updateValue, which copies the provider value into the box
 * on the UI thread and re-evaluates visibility. Edits in the box go back to the provider through
 * OnValueChange, and the tooltip is rebuilt from provider metadata each time it is requested.
 * Subscriptions go to whichever provider is held when the names are set, so
 * CommunicationProviderName has to be set first.
 */
using System;
using System.Windows.Controls;

using FenroNor.component.data.provider;
using VALLATECControlManager = FenroNor.component.VALLATECControlManager;
using FenroNor.util;

namespace FenroNor.component.data
{
    public class DataNumberBox : NumberBox, DataComponent
    {
        public DataNumberBox()
            : base()
        {
            // The box listens to its own edit event, so every user change can be written back to
            // the provider.
            ValueChange += new EventHandler(OnValueChange);
            ToolTipSetup += new ToolTipEventHandler(OnToolTipOpening);
            // A placeholder tooltip is set up front; the real text is built later by
            // OnToolTipOpening.
            this.setToolTip(" ", "", "");

            // The "default" provider is used until CommunicationProviderName names another one.
            communicationProvider = DataProvider.getProvider("default");
        }


        private string communicationName;
        private IDataProvider communicationProvider;
        /// <summary>
        /// Reports "default" when no provider is held; setting it only swaps the provider and does
        /// not move existing subscriptions off the previous one.
        /// </summary>
        public string CommunicationProviderName
        {
            get
            {
                String pname = "default";
                if (communicationProvider != null)
                {
                    pname = communicationProvider.getCommunicationProviderName();
                }
                return pname;
            }
            set
            {
                communicationProvider = DataProvider.getProvider(value);
            }
        }
        public string CommunicationName
        {
            get { return communicationName; }
            set
            {
                communicationName = value;
                // A null or empty name leaves the range and the subscriptions untouched, so the
                // box stays unbound.
                if (communicationName != null && communicationName != "" && communicationProvider != null)
                {
                    this.MinValue = (int)communicationProvider.getMinValue(this.communicationName);
                    this.MaxValue = (int)communicationProvider.getMaxValue(this.communicationName);
                    communicationProvider.ValueAvailable += OnSystemConfiguration;

                    // Re-applying the stored condition now that a name exists lets its setter
                    // subscribe ValueChange, which failed its name check if the condition was set
                    // first.
                    VisibilityCondition = visibilityCondition;
                }
            }
        }

        string visibilityCondition = "";
        DataVisibilityCondition visibilityConditionCalculation = new DataVisibilityCondition();
        public string VisibilityCondition
        {
            get
            {
                return visibilityCondition;
            }
            set
            {
                visibilityCondition = value;
                visibilityConditionCalculation.setCondition( value );

                // ValueChange is subscribed only when both a condition and a name are present;
                // otherwise refreshes come from ValueAvailable alone.
                if (visibilityCondition != "" && communicationName != null && communicationName != ""  && communicationProvider != null)
                {
                    registerValueChange();
                }

                // Visibility is recomputed on every set, even for an empty condition or an unbound
                // box.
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
        }
        public void unregisterValueChange()
        {
            communicationProvider.ValueChange -= OnSystemConfiguration;
        }
        public void unregisterValueAvailable()
        {
            communicationProvider.ValueAvailable -= OnSystemConfiguration;
        }

        /// <summary>
        /// Runs just before the tooltip is shown; it refreshes the box range from the provider and
        /// then builds the text.
        /// </summary>
        private void OnToolTipOpening(object sender, ToolTipEventArgs e)
        {
            if (communicationName != null && communicationName != "")
            {
                long minValue = (int)communicationProvider.getMinValue(this.communicationName);
                long maxValue = (int)communicationProvider.getMaxValue(this.communicationName);

                this.MinValue = (int)minValue;
                this.MaxValue = (int)maxValue;

                long defaultValue = communicationProvider.getDefaultValue(this.communicationName);

                // Only the displayed numbers are halved, using integer division, after the box
                // range was already set from the full values: a provider range of 0..255 with
                // default 100 is shown as 0..127 with default 50.
                if (this.InputType == "servo")
                {
                    minValue /= 2;
                    maxValue /= 2;
                    defaultValue /= 2;
                }

                String description = communicationProvider.getDescription(communicationName);
                // An empty description falls back to the localized TOOLTIP_MISSING text.
                if (description == "")
                {
                    description = VALLATECControlManager.getText("TOOLTIP_MISSING");
                }

                // The third tooltip part holds the default line and the range line, separated by a
                // carriage return.
                this.setToolTip(description, communicationProvider.getName(communicationName), 
                    VALLATECControlManager.getText("TOOLTIP_DEFAULT") + " " + defaultValue.ToString() + "\r" + VALLATECControlManager.getText("TOOLTIP_RANGE") + " " + minValue.ToString() + ".." + maxValue.ToString());
            }
        }
        private void OnSystemConfiguration(object sender, EventArgs e)
        {
            updateValue();
        }

        private void internal_updateValue()
        {
            if (communicationName != null && communicationName != "" && communicationProvider != null)
            {
                setValue((int)communicationProvider.getValue(CommunicationName));
            }

            // Visibility is re-evaluated even when no name is bound.
            setVisible(getVisibilityConditionResult());
        }
        public void updateValue()
        {
            // Provider events may arrive on another thread; off the UI thread the refresh is
            // queued with BeginInvoke and runs later, so the box may not hold the new value when
            // updateValue returns.
            if (this.Dispatcher.CheckAccess())
            {
                internal_updateValue();
            }
            else
            {
                this.Dispatcher.BeginInvoke(new Action(() => { internal_updateValue(); }));
            }

        }
        private void OnValueChange(object sender, EventArgs e)
        {
            if (CommunicationName != null && CommunicationName != "")
            {
                // While unbound, edits stay local and nothing is written.
                communicationProvider.setValue(CommunicationName, this.getValue());
            }
        }

        public void setVisible(bool visible)
        {
            // Inside a FoldableGroup the group decides how the control is shown; otherwise a
            // hidden control is collapsed and takes no layout space.
            FoldableGroup fg = UITool.findParent<FoldableGroup>(this);
            if (fg != null)
            {
                fg.setVisible(this, visible);
            }
            else
            {
                this.Visibility = visible ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            }
        }
    }
}
