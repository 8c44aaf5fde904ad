/*
 * A WPF user control that shows one key/value pair in two named content elements, exposing each
 * element's content as a string property.
 */
using System.Windows.Controls;

namespace DriveAssistant_2_0_1.pages.debug
{
    public partial class TextConfigurationItem : UserControl
    {
        public TextConfigurationItem()
        {
            InitializeComponent();
        }

        /// <summary>
        /// key of the item
        /// </summary>
        public string Key
        {
            get { return key.Content.ToString(); }
            set { key.Content = value; }
        }

        /// <summary>
        /// value of the item
        /// </summary>
        public string Value
        {
            get { return value.Content.ToString(); }
            // Inside a setter, a bare value means the incoming string, so this.value is needed to
            // reach the named element.
            set { this.value.Content = value; }
        }
    }
}
