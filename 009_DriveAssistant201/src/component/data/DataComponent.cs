/*
 * Declares the contract for a data component: it is bound to a provider and a value by name, has a
 * visibility condition, registers for value changes and raises ValueChange.
 */
using DriveAssistant_2_0_1.component.data.provider;
using System;

namespace DriveAssistant_2_0_1.component.data
{
    public interface DataComponent
    {
        String CommunicationProviderName { get; set; }
        String CommunicationName { get; set; }
        String VisibilityCondition { get; set; }
        void setVisible(bool visible);
        void registerValueChange();
        void unregisterValueChange();
        void unregisterValueAvailable();
        void updateValue();
        event EventHandler ValueChange;
    }
}
