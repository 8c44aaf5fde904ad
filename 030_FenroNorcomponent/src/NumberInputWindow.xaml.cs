using System;
using System.Windows;
using FenroNor.util;

namespace FenroNor.component
{
    /// <summary>
    /// A borderless prompt for one number within MinValue..MaxValue; WasOK tells whether the user
    /// confirmed it.
    /// </summary>
    public partial class NumberInputWindow : Window
    {
        // the value asked for, set again when the limits follow it
        private int requestedValue;

        public NumberInputWindow()
        {
            InitializeComponent();
            WasOK = false;

            new NoBorderWindowMoveHandler(this, header);
        }

        void OnOKClick(object sender, RoutedEventArgs e)
        {
            WasOK = true;
            this.Close();
        }

        void OnCancelClick(object sender, RoutedEventArgs e)
        {
            WasOK = false;
            this.Close();
        }

        public bool WasOK
        {
            set;
            get;
        }

        public String Header
        {
            get { return header.Content.ToString(); }
            set { header.Content = value; }
        }

        public String Content
        {
            get { return content.Content.ToString(); }
            set { content.Content = value; }
        }

        public String Text
        {
            get { return text.Content.ToString(); }
            set { text.Content = value; }
        }

        public int Value
        {
            get { return number.getValue(); }
            set { requestedValue = value; number.setValue(value); }
        }

        public int MinValue
        {
            get { return number.MinValue; }
            set { number.MinValue = value; number.setValue(requestedValue); }
        }

        public int MaxValue
        {
            get { return number.MaxValue; }
            set { number.MaxValue = value; number.setValue(requestedValue); }
        }
    }
}
