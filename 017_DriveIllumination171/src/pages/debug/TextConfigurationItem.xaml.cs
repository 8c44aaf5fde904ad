/*
 * Shows one key/value pair, with each string property reading and writing the Content of a named
 * element from the XAML.
 */
using System.Windows.Controls;

namespace DriveIllumination_1_7_1.pages.debug {
	/// <summary>
	/// Interaction logic for TextConfigurationItem.xaml
	/// </summary>
	public partial class TextConfigurationItem : UserControl {
		// PUBLIC CONSTRUCTOR(S)
		public TextConfigurationItem() {
			// This creates the named key and value elements, so it must run before either property
			// is used.
			InitializeComponent();
		}

		// PUBLIC PROPERTIES
		public string Key {
			get {
				return this.key.Content.ToString();
			}
			set {
				this.key.Content = value;
			}
		}

		public string Value {
			get {
				return this.value.Content.ToString();
			}
			set {
				this.value.Content = value;
			}
		}
	}
}
