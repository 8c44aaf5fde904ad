/*
 * A WPF control that shows a label and a text box tied to one numbered device text held by
 * LocaleManager. On load it fills the box from the key "devicetext." plus its ID and subscribes to
 * the static deviceTextAvailable event, and on unload it unsubscribes. Each edit is written back
 * through setDeviceText.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using DriveAssistant_2_0_1.util;
using System.Windows.Threading;


namespace DriveAssistant_2_0_1.component
{
    /// <summary>
    /// TextResourceControl.xaml の相互作用ロジック
    /// </summary>
    public partial class TextResourceControl : System.Windows.Controls.UserControl
    {
        private int resourceID;

        public static readonly DependencyProperty InputNameProperty 
            = DependencyProperty.RegisterAttached("InputName", typeof(string), typeof(TextResourceControl),
                new FrameworkPropertyMetadata("Name", new PropertyChangedCallback(OnInputNameChanged )));
        public string InputName
        { 
            set { inputName.Content = value; }
            get { return inputName.Content.ToString(); }
        }
        private static void OnInputNameChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            ((TextResourceControl)source).InputName = (string)e.NewValue;
        }

        /// <summary>
        /// Set the ID before the control loads: OnLoaded reads it once to build the key, so ID 3
        /// reads "devicetext.3".
        /// </summary>
        public int TextResourceID { set { resourceID = value; } get { return resourceID;} }
        public TextResourceControl()
        {
            InitializeComponent();

            this.Loaded += new RoutedEventHandler(OnLoaded);
            this.Unloaded += new RoutedEventHandler(OnUnloaded);
        }
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            textBox.Text = LocaleManager.getString("devicetext." + resourceID);
            util.LocaleManager.deviceTextAvailable += this.OnDeviceTextAvailable;
        }
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            // The event is static, so without this the unloaded control stays referenced and keeps
            // reloading.
            util.LocaleManager.deviceTextAvailable -= this.OnDeviceTextAvailable;
        }
        private void OnDeviceTextAvailable(object sender,EventArgs e)
        {
            // Runs the reload on the control's dispatcher, the only thread that may touch the text
            // box.
            this.Dispatcher.BeginInvoke((Action)(() => { textBox.Text = LocaleManager.getString("devicetext." + resourceID); }));
        }

        private void textBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Setting Text in OnLoaded or OnDeviceTextAvailable also raises this handler, so
            // reloaded text is written back too.
            LocaleManager.setDeviceText(resourceID, textBox.Text);
        }

        public int TextWidth
        {
            set { 
                    textBox.Width = value;  
                }
            get { return (int)textBox.Width; }
        }

    }
}
