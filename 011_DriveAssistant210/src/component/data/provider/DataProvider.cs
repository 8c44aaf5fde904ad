/*
 * Keeps one static registry of IDataProvider instances, keyed by the communication provider name
 * each reports, so any caller can look one up by name.
 */
using System;
using System.Collections.Generic;

namespace DriveAssistant_2_1_0.component.data.provider
{
    public class DataProvider
    {
        private static Dictionary<String, IDataProvider> providerList = new Dictionary<String, IDataProvider>();

        public static void addProvider(IDataProvider provider)
        {
            // A provider whose name is already registered is silently ignored, so the first
            // registration wins.
            if (!providerList.ContainsKey(provider.getCommunicationProviderName()))
            {
                providerList.Add(provider.getCommunicationProviderName(), provider);
            }
        }

        /// <summary>
        /// Returns null for an unknown name rather than throwing.
        /// </summary>
        public static IDataProvider getProvider(String providerName = "default")
        {
            IDataProvider result = null;
            if(providerList.ContainsKey(providerName)){
                result =  providerList[providerName];
            }
            return result;
        }

        public static void dispose()
        {
            providerList.Clear();
        }
    }
}
