using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using OnlineUpdate;

namespace DriveManager.news
{
    /// <summary>
    /// Page showing the installed news, newest first; showing them marks them read.
    /// </summary>
    public partial class NewsPage : UserControl
    {
        public event EventHandler Finished;

        public NewsPage(ResourceDictionary dict, string locale)
        {
            InitializeComponent();
            Resources.MergedDictionaries.Add(dict);
            NewsManager newsManager = new NewsManager(ApplicationData.ApplicationPath, ApplicationData.RegistryPath);
            foreach (NewsEntry entry in newsManager.loadNews(locale))
            {
                NewsItem item = new NewsItem();
                DateTime date;
                item.date.Content = DateTime.TryParseExact(entry.Date.ToString(), "yyyyMMddHHmm", CultureInfo.InvariantCulture, DateTimeStyles.None, out date) ? date.ToString("dd.MM.yyyy") : "";
                item.title.Content = entry.Title;
                item.content.Text = entry.Text;
                list.Children.Add(item);
            }
            newsManager.setLastRead(newsManager.getLatestInstalled());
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
