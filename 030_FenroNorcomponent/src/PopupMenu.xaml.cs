/*
 * Builds a list of clickable text rows inside a WPF Popup and reports the chosen row's key through
 * Clicked. setPopup must be called first, since open and close set IsOpen on the stored popup and
 * the opened/closed handlers hang on it. While the popup is open, a global mouse hook closes it on
 * a left or right click outside the menu. Rows are appended in call order, with gaps, gray bars
 * and bold headers between them.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using FenroNor.util;

namespace FenroNor.component
{
	/// <summary>
	/// Interaction logic for PopupMenu.xaml
	/// </summary>
	public partial class PopupMenu : UserControl
	{
        Popup popup;
        /// <summary>
        /// Set by addSeparator(), which adds no element of its own. The next item or header gets a
        /// 3-pixel top gap, and the flag is then cleared.
        /// </summary>
        Boolean separator_added = false;

		public PopupMenu()
		{
			this.InitializeComponent();
		}


		public void setPopup(Popup popup)
		{
            this.popup = popup;
			popup.LostFocus += OnFocusLost;
			popup.Opened += OnOpened;
			popup.Closed += OnClosed;
		}


		public void open()
		{
			popup.IsOpen = true;
			if (!this.Focus())
			{
			}
		}


		public void close()
		{
			popup.IsOpen = false;
		}


		public void clearItems()
		{
			panel.Children.Clear();
		}


		public void addItem(string key, string text)
		{
			Label l = new Label();
			// The key is carried in Tag and returned as menuitem when the row is clicked.
			l.Tag = key;
			l.Content = text;
			l.FontSize = 14.4 * VALLATECControlManager.SCALE;
            l.Background = new SolidColorBrush(Colors.White);
			l.Margin = new Thickness(0, separator_added ? 3 : 0, 0, 0);
			l.MouseEnter += OnEnter;
			l.MouseLeave += OnLeave;
			l.MouseUp += OnMouseUp;

			panel.Children.Add(l);
            separator_added = false;
		}

        public void addSeparator()
        {
            separator_added = true;
        }

        public void addSeparatorBold()
        {
            Grid l = new Grid();
            l.Background = Brushes.Gray;
            l.Height = 6;
            panel.Children.Add(l);
            separator_added = false;
        }

        public void addSeparator(string text)
        {
            // Header row: it has no Tag and no mouse handlers, so it neither highlights nor raises
            // Clicked.
            Label l = new Label();
            l.Content = text;
            l.FontSize = 14.4 * VALLATECControlManager.SCALE;
            l.FontWeight = FontWeights.Bold;
            l.Background = new SolidColorBrush(Color.FromRgb(200, 200, 200));
            l.Margin = new Thickness(0, separator_added ? 3 : 0, 0, 0);
            panel.Children.Add(l);
            separator_added = false;
        }

        void OnEnter(object sender, MouseEventArgs e)
		{
			Label l = sender as Label;

			l.Background = new SolidColorBrush(Color.FromRgb(230, 230, 230));
		}


		void OnLeave(object sender, MouseEventArgs e)
		{
			Label l = sender as Label;

			l.Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));
		}


		void OnMouseUp(object sender, MouseButtonEventArgs e)
		{
			// The popup closes before subscribers of Clicked run.
			close();
			if (Clicked != null)
			{
				MainMenuEventArgs arg = new MainMenuEventArgs();
				Label l = sender as Label;
				arg.menuitem = l.Tag.ToString();
				Clicked(this, arg);
			}
		}


        void OnOpened(object sender, EventArgs e)
        {
            // The hook is attached only while the popup is open and is detached again in OnClosed.
            MouseHook.enable();
            MouseHook.LeftMouseButtonDown += OnMouseClickHook;
            MouseHook.RightMouseButtonDown += OnMouseClickHook;

        }

        void OnClosed(object sender, EventArgs e)
        {
            MouseHook.LeftMouseButtonDown -= OnMouseClickHook;
            MouseHook.RightMouseButtonDown -= OnMouseClickHook;
            MouseHook.disable();
        }

        void OnMouseClickHook(object sender, EventArgs e)
        {
           // Closes only when the click lands outside this control.
           if (!this.IsMouseOver)  close();
        }


		void OnFocusLost(object sender, RoutedEventArgs e)
		{
            close();
		}


		//EVENTS
		public event EventHandler<MainMenuEventArgs> Clicked;




		public class MainMenuEventArgs : EventArgs
		{
			public string menuitem;
		}
	}
}
