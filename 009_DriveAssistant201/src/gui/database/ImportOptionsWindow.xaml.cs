/*
 * Modal dialog asking which parts of an import to apply: system data and three modes, all checked
 * at start. OK copies the checkbox states into the public fields and sets DialogResult to true;
 * Cancel only closes, so the fields keep their default false and the dialog does not report
 * success. Callers should check the ShowDialog result before reading the fields.
 */
using System;
using System.IO.Ports;
using System.Windows;
using DriveAssistant_2_0_1.util;
using FenroNor.util;

namespace DriveAssistant_2_0_1.gui.database
{
    /// <summary>
    /// Interaktionslogik für ImportOptionsWindow.xaml
    /// </summary>
    public partial class ImportOptionsWindow : Window
    {
        public bool importSystemConfig;

        public bool importMode1;
        public bool importMode2;
        public bool importMode3;

        public ImportOptionsWindow()
        {
            InitializeComponent();

            this.Resources.MergedDictionaries.Add(DeviceInterface.dict);

            cbSystemData.IsChecked = true;
            cbMode1.IsChecked = true;
            cbMode2.IsChecked = true;
            cbMode3.IsChecked = true;

            new NoBorderWindowMoveHandler(this, header);
        }


        /// <summary>
        /// Centres the window horizontally over the owner and puts it 150 units below the owner's
        /// top, dividing the owner's screen point by the display scaling; this repeats on every
        /// activation.
        /// </summary>
        private void OnActivated(object sender, EventArgs e)
        {
            if (Owner != null)
            {
                Point dpi = UITool.getDisplayScaling(Owner);
                Point ptOwnerUpperLeft = Owner.PointToScreen(new Point(0, 0));
                this.Left = (ptOwnerUpperLeft.X) / dpi.X + (Owner.ActualWidth / 2) - (this.ActualWidth / 2);
                this.Top = (ptOwnerUpperLeft.Y) / dpi.Y + 150;

            }
        }


        private void OnOKClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;

            this.importSystemConfig = cbSystemData.IsChecked;

            this.importMode1 = cbMode1.IsChecked;
            this.importMode2 = cbMode2.IsChecked;
            this.importMode3 = cbMode3.IsChecked;

            Close();
        }

        private void OnCancelClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
