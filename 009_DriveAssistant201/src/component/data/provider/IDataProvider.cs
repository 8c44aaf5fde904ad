/*
 * Declares a provider that gets and sets long values by string key and reports each key's range,
 * default, name, description and item texts. It also raises ValueAvailable and ValueChange events.
 */
using System;

namespace DriveAssistant_2_0_1.component.data.provider
{
    public interface IDataProvider
    {
        String getCommunicationProviderName();
        long getValue(String key);
        void setValue(String key, long value);
        long getMinValue(String key);
        long getMaxValue(String key);
        long getDefaultValue(String key);
        String getName(String key);
        String getDescription(String key);
        String getItemName(String key, long id);
        String getItemDescription(String key, long id);
        void fireValueAvailable();
        event EventHandler ValueAvailable;
        event EventHandler ValueChange;
    }
}
