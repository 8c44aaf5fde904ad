using System;
using System.Windows;
using System.Windows.Controls;

namespace DriveManager.manual
{
    /// <summary>
    /// Page listing the manuals of manual.ini; a click on one opens it (ManualItem).
    /// </summary>
    public partial class ManualPage : UserControl
    {
        public event EventHandler Finished;

        public ManualPage(ResourceDictionary dict, string locale)
        {
            InitializeComponent();
            Resources.MergedDictionaries.Add(dict);
            foreach (ManualManager.Item item in ManualManager.getList())
            {
                if (item is ManualManager.ManualItem)
                {
                    ManualItem manualItem = new ManualItem();
                    manualItem.filename = ((ManualManager.ManualItem)item).manualFile;
                    manualItem.title.Content = item.text;
                    list.Children.Add(manualItem);
                }
                else
                {
                    SeparatorItem separatorItem = new SeparatorItem();
                    separatorItem.title.Content = item.text;
                    list.Children.Add(separatorItem);
                }
            }
        }

        private void OnClose(object sender, RoutedEventArgs e)
        {
            if (Parent is Grid)
            {
                ((Grid)Parent).Children.Remove(this);
            }
            if (Finished != null)
            {
                Finished(this, EventArgs.Empty);
            }
        }
    }
}
