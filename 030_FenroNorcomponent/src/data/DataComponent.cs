/*
 * Declares what each data control here offers: provider and key names, a visibility condition,
 * subscription switches, a refresh method and a change event.
 */
namespace FenroNor.component.data
{
    public interface DataComponent
    {
        string CommunicationProviderName { get; set; }
        string CommunicationName { get; set; }

        string VisibilityCondition { get; set; }

        void setVisible(bool visible);

        void registerValueChange();
        void unregisterValueChange();
        void unregisterValueAvailable();

        void updateValue();


        event System.EventHandler ValueChange;


    }
}
