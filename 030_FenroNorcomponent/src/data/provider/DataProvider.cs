/*
 * Holds every IDataProvider in a static dictionary keyed by the name each reports. The data
 * controls fetch theirs by name, "default" when none is given; unknown names give null.
 */
using System.Collections.Generic;

namespace FenroNor.component.data.provider
{
    public class DataProvider
    {
        private static Dictionary<string, IDataProvider> providerList = new Dictionary<string, IDataProvider>();

        public static void addProvider (IDataProvider provider)
        {
            // Dictionary.Add throws on a duplicate name.
            providerList.Add(provider.getCommunicationProviderName(), provider);
        }

        public static IDataProvider getProvider(string providerName = "default")
        {
            IDataProvider provider = null;
            if (providerList.ContainsKey(providerName))
            {
                provider = providerList[providerName];
            }
            return provider;
        }

        public static void dispose ()
        {
            providerList.Clear();
        }

    }
}
