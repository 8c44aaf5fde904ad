using System;
using System.Collections.Generic;
using FenroNor.component;
using FenroNor.component.data;
using FenroNor.component.data.provider;
using Xunit;

namespace Tests.FenroNor
{
    public class FenroNorTests
    {
        /// <summary>values by key, as a plug-in's provider holds a device configuration</summary>
        class ValueProvider : IDataProvider
        {
            public readonly Dictionary<string, long> values = new Dictionary<string, long>();
            private readonly string name;
            public ValueProvider(string name) { this.name = name; }
            public string getCommunicationProviderName() { return name; }
            public long getValue(string key) { return values[key]; }
            public void setValue(string key, long value) { values[key] = value; }
            public long getMinValue(string key) { return 0; }
            public long getMaxValue(string key) { return 100; }
            public long getDefaultValue(string key) { return 0; }
            public string getName(string key) { return key; }
            public string getDescription(string key) { return ""; }
            public string getItemName(string key, long id) { return ""; }
            public string getItemDescription(string key, long id) { return ""; }
            public void fireValueAvailable() { ValueAvailable?.Invoke(this, EventArgs.Empty); ValueChange?.Invoke(this, EventArgs.Empty); }
            public event EventHandler ValueAvailable;
            public event EventHandler ValueChange;
        }

        private static bool visible(string condition, IDataProvider provider, bool defaultValue = true)
        {
            DataVisibilityCondition calculation = new DataVisibilityCondition();
            calculation.setCondition(condition);
            return calculation.calculate(provider, defaultValue);
        }

        [Fact]
        public void AVisibilityConditionIsDecidedByTheProvidersValues()
        {
            ValueProvider provider = new ValueProvider("visibility");
            provider.values["system.mode"] = 2;
            provider.values["system.flags"] = 6;
            provider.values["system.gain"] = 40;

            Assert.True(visible("system.mode == 2", provider));
            Assert.False(visible("system.mode != 2", provider));
            Assert.True(visible("(system.flags BITAND 4) != 0 AND system.gain >= 40", provider));
            Assert.False(visible("system.mode == 1 OR (system.gain < 40)", provider));
            Assert.True(visible("!(system.mode == 1)", provider));
            // a value the provider does not hold is an error of the provider, not a silent false
            Assert.Throws<KeyNotFoundException>(() => visible("system.missing == 1", provider));
            // without a provider or a condition the element keeps what it has
            Assert.False(visible("system.mode == 2", null, false));
            Assert.False(visible("", provider, false));
        }

        [Fact]
        public void ProvidersAreRegisteredAndFoundByName()
        {
            ValueProvider provider = new ValueProvider("registry-test");
            DataProvider.addProvider(provider);
            Assert.Same(provider, DataProvider.getProvider("registry-test"));
            Assert.Null(DataProvider.getProvider("registry-test-unknown"));
            Assert.Throws<ArgumentException>(() => DataProvider.addProvider(new ValueProvider("registry-test")));
        }

        [Fact]
        public void StringResourceFileGivesTextsByNameAndEmptyForAMissingOne()
        {
            StringResourceFile strings = new StringResourceFile();
            strings.loadFromString("<resources><string name=\"MAIN_MODE1\">Mode 1</string><string name=\"INFO\">two\\nlines</string></resources>");
            Assert.Equal("Mode 1", strings.getString("MAIN_MODE1"));
            Assert.Equal("two\nlines", strings.getString("INFO"));
            Assert.Equal("", strings.getString("MAIN_MODE9"));

            // text inside an unnamed child element belongs to the named element around it
            strings.loadFromString("<resources><string name=\"BOLD\"><b>bold</b></string></resources>");
            Assert.Equal("bold", strings.getString("BOLD"));
        }
    }
}
