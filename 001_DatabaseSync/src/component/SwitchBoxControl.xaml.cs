/*
 * A two-state toggle that flips on each mouse press, shows either its left or its right pair of
 * boxes to match, then raises Click. Setting the value from code updates the boxes but raises no
 * event.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace DatabaseSync.component {
	public partial class SwitchBoxControl : UserControl {
		private string communicationName;

		private bool ischecked;
		private SolidColorBrush boxInnerFillInactive = new SolidColorBrush(
			Color.FromRgb(224, 224, 224));
		private SolidColorBrush boxInnerFillActive = new SolidColorBrush(Color.FromRgb(44, 90, 145));

		public SwitchBoxControl() {
			InitializeComponent();
			// Runs after InitializeComponent so the named boxes exist; a new control starts
			// unchecked and shows the right pair.
			updateState();
		}

		private void OnMouseDown(object sender, MouseButtonEventArgs e) {
			ischecked = !ischecked;
			updateState();
			// Click fires only after the state and boxes change, so handlers read the new value.
			if (Click == null)
				return;
			Click(this, EventArgs.Empty);
		}

		public bool getValue() {
			return ischecked;
		}

		public void setValue(bool value) {
			ischecked = value;
			updateState();
		}

		public bool IsChecked {
			get { return getValue(); }
			set { setValue(value); }
		}

		private void updateState() {
			BoxInnerRight.Visibility = ischecked ? Visibility.Collapsed : Visibility.Visible;
			BoxRight.Visibility = ischecked ? Visibility.Collapsed : Visibility.Visible;
			BoxInnerLeft.Visibility = ischecked ? Visibility.Visible : Visibility.Collapsed;
			BoxLeft.Visibility = ischecked ? Visibility.Visible : Visibility.Collapsed;
		}

		public event EventHandler Click;
	}
}
