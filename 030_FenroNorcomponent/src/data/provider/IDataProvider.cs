/*
 * Declares a keyed store of long values with per-key range, default, display name, description and
 * item names, plus two events the data controls subscribe to for refreshes.
 */
using System;

namespace FenroNor.component.data.provider
{
    public interface IDataProvider
    {
        string getCommunicationProviderName();
        long getValue(string key);

        void setValue(string key, long value);

        long getMinValue(string key);
        long getMaxValue(string key);
        long getDefaultValue(string key);
        string getName(string key);
        string getDescription(string key);
        string getItemName(string key, long id);
        string getItemDescription(string key, long id);
        void fireValueAvailable();

        event EventHandler ValueAvailable;
        event EventHandler ValueChange;
    }
}
