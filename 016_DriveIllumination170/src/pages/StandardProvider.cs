/*
 * Exposes the device configuration through the IDataProvider interface. Values are read and
 * written through the DriveIlluminationDevice singleton, and defaults come from
 * ConfigurationDefaultValues. Minimum and maximum come from the field of the same key in the
 * "Configuration" message of MessageFactory. Display texts come from StringResource using that
 * key. The constructor subscribes to the device's configuration-available and
 * configuration-changed events and relays them to this provider's ValueAvailable and ValueChange
 * subscribers.
 */
using System;
using DriveIllumination_1_7_1.communication;
using DriveAssistant_2_0_1.communication;
using FenroNor.component.data.provider;
using DriveIllumination_1_7_1.communication.messages;
using DriveIllumination_1_7_1.util;

namespace DriveIllumination_1_7_1.pages
{
    public class StandardProvider : IDataProvider
    {
        /// <summary>
        /// Each instance registers on the device singleton, so the singleton keeps a reference to
        /// every provider that is built.
        /// </summary>
        public StandardProvider()
        {
            DriveIlluminationDevice.getInstance().SystemConfigAvailable += OnSystemConfigurationAvailable;
            DriveIlluminationDevice.getInstance().SystemConfigChanged += OnSystemConfigurationChanged;
        }

        public string getCommunicationProviderName()
        {
            return "default";
        }

        public long getValue(string key)
        {
            return DriveIlluminationDevice.getInstance().getConfigValue(key).Value;
        }
        public void setValue(string key, long value)
        {
            DriveIlluminationDevice.getInstance().setConfigValue(key, value);
        }

        public long getDefaultValue(string key)
        {
            return ConfigurationDefaultValues.getDefaults()[key];
        }

        public long getMinValue(string key)
        {
            return MessageFactory.getInstance().getMessage("Configuration").getField(key).getMinValue();
        }

        public long getMaxValue(string key)
        {
            return MessageFactory.getInstance().getMessage("Configuration").getField(key).getMaxValue();
        }

        public string getName(string key)
        {
            return StringResource.getString(key);
        }

        public string getDescription(string key)
        {
            // The description key is the name key with ".info" appended, so "brightness" looks up
            // "brightness.info".
            return StringResource.getString(key+".info");
        }

        public string getItemName(string key, long id)
        {
            // Item keys join the key and id with an underscore: key "mode" with id 3 gives the
            // name key "mode_3" and, through getDescription, the description key "mode_3.info".
            return getName(key + "_" + id.ToString());
        }

        public string getItemDescription(string key, long id)
        {
            return getDescription(key + "_" + id.ToString());
        }

        private event EventHandler ValueAvailableInternal;
        /// <summary>
        /// Removing before adding means subscribing the same handler twice leaves it registered
        /// once. Removing a handler that is not registered does nothing in C#.
        /// </summary>
        public event EventHandler ValueAvailable {
            add {
                this.ValueAvailableInternal -= value;
                this.ValueAvailableInternal += value;
            } remove {
                this.ValueAvailableInternal -= value;
            }
        }

        public void fireValueAvailable()
        {
            // The backing event is null while nobody is subscribed. Subscribers receive this
            // provider as sender and null event arguments.
            if (this.ValueAvailableInternal != null)
                this.ValueAvailableInternal.Invoke(this, null);
        }

        private event EventHandler ValueChangeInteral;

        public event EventHandler ValueChange
        {
            add
            {
                this.ValueChangeInteral -= value;
                this.ValueChangeInteral += value;
            }
            remove
            {
                this.ValueChangeInteral -= value;
            }
        }

        private void OnSystemConfigurationChanged(object sender, EventArgs e)
        {
            // Unlike fireValueAvailable, this passes on the device's original sender and arguments
            // unchanged.
            if (this.ValueChangeInteral != null)
                this.ValueChangeInteral.Invoke(sender, e);
        }

        private void OnSystemConfigurationAvailable(object sender, EventArgs e)
        {
            this.fireValueAvailable();
        }
    }
}
