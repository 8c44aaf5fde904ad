/*
 * Defines an event-args carrier for a page, and a data provider that links the device's
 * configuration to a configuration dialog. Values are read and written through the device
 * singleton, defaults come from a defaults table, limits from the fields of the "Configuration"
 * message, and labels from LocaleManager. The constructor subscribes to the device's
 * config-available and config-changed events and re-raises them through its own ValueAvailable and
 * ValueChange events. Those public events use custom accessors that remove a handler before adding
 * it, so a handler subscribed twice is held only once.
 */
using System;
using System.Windows.Controls;

using System.Windows;
using DriveAssistant_2_0_1.pages.servo;
using DriveAssistant_2_0_1.pages.sensor;
using DriveAssistant_2_0_1.util;

namespace DriveAssistant_2_0_1.pages
{
    public class PageSwitchEventArgs : EventArgs
    {
        public UserControl page;
    }

    //Provider to link system config with the configuration dialog
    public class StandardProvider : FenroNor.component.data.provider.IDataProvider
    {
        public StandardProvider()
        {
            // Each new instance adds its own pair of handlers to the device singleton.
            communication.DriveAssistantDevice.getInstance().SystemConfigAvailable += OnSystemConfigurationAvailable;
            communication.DriveAssistantDevice.getInstance().SystemConfigChanged += OnSystemConfigurationChanged;
        }

        public string getCommunicationProviderName()
        {
            return "default";
        }

        public long getValue(string key)
        {
            // Reads the live value from the device singleton, while the default, minimum and
            // maximum for the same key come from three other sources below.
            return communication.DriveAssistantDevice.getInstance().getConfigValue(key).Value;
        }

        public void setValue(string key, long value)
        {
            communication.DriveAssistantDevice.getInstance().setConfigValue(key, value);
        }

        public long getDefaultValue(string key)
        {
            return communication.messages.ConfigurationDefaultValues.getDefaults()[key];
        }

        public long getMinValue(string key)
        {
            // Limits come from the field definition in the "Configuration" message, so the
            // dialog's range follows the message layout rather than a separate table.
            return communication.MessageFactory.getInstance().getMessage("Configuration").getField(key).getMinValue();
        }

        public long getMaxValue(string key)
        {
            return communication.MessageFactory.getInstance().getMessage("Configuration").getField(key).getMaxValue();
        }

        public string getName(string key)
        {
            return LocaleManager.getString(key);
        }

        public string getDescription(string key)
        {
            // Descriptions are stored under the key plus an ".info" suffix, so key "x" reads
            // "x.info".
            return LocaleManager.getString(key + ".info");
        }

        public string getItemName(string key, long id)
        {
            // Items are looked up by appending "_" and the id, so key "mode" with id 2 reads
            // "mode_2", and its description reads "mode_2.info".
            return getName(key + "_" + id);
        }

        public string getItemDescription(string key, long id)
        {
            return getDescription(key + "_" + id);
        }

        public void fireValueAvailable()
        {
            // The event is raised with this as sender and null args, and only when at least one
            // handler is attached.
            if (ValueAvailableInternal != null)
            {
                ValueAvailableInternal(this, null);
            }
        }

        #region events

        void OnSystemConfigurationChanged(object sender, EventArgs e)
        {
            if (ValueChangeInteral != null)
            {
                // Passes the device's own sender and args through unchanged, unlike
                // fireValueAvailable, which sends this and null.
                ValueChangeInteral(sender, e);
            }
        }

        void OnSystemConfigurationAvailable(object sender, EventArgs e)
        {          
            fireValueAvailable();
        }

        #endregion

        #region interface

        private event EventHandler ValueAvailableInternal;
        public event EventHandler ValueAvailable {
            add
            {
                // Removing first makes adding idempotent, so the same handler added twice is
                // invoked once per event.
                ValueAvailableInternal -= value;
                ValueAvailableInternal += value;
            }

            remove
            {
                ValueAvailableInternal -= value;
            }
        }

        private event EventHandler ValueChangeInteral;
        public event EventHandler ValueChange
        {
            add
            {
                ValueChangeInteral -= value;
                ValueChangeInteral += value;
            }

            remove
            {
                ValueChangeInteral -= value;
            }
        }

        #endregion
    }
}
