/*
 * Reads and deletes news text files kept in the application directory, one per language and per
 * configured update server, and stores a last-read value in the current user's registry. Each
 * entry in a file starts with a line made of "_ENTRY_:", a 12-character number and a title, and
 * the lines after it form the entry text. loadNews merges all servers' entries for one language,
 * newest first. getTimestampFromNewsFile and getLatestInstalled give the number of a file's first
 * entry, which UpdateManager compares with the server's news value to decide whether news must be
 * downloaded again.
 */
using OnlineUpdate.configuration;
using OnlineUpdate.util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

using Microsoft.Win32;

using System.Resources;

namespace OnlineUpdate
{
    public class NewsEntry
    {       
        public long Date { get; internal set; }
        public string Title { get; internal set; }
        public string Text { get; internal set; }
    }

    public class NewsManager
    {
        /// <summary>
        /// Languages for which news files are kept. Only the first one is used for timestamps, both
        /// here and in UpdateManager.
        /// </summary>
        public static string[] LANGUAGES = { "deutsch", "english" };

        private RegistryKey regkey;
        private string appDir;

        /// <summary>
        /// CreateSubKey opens the subkey under the current user's hive, creating it if it is
        /// absent. The key holds the last-read value.
        /// </summary>
        public NewsManager(string appDir, string regpath)
            {
                this.appDir = appDir;
              
            //open or create subkey
                regkey = Registry.CurrentUser.CreateSubKey(regpath);
        }

        public List<NewsEntry> loadNews(string lang)
        {
            UpdateConfigurationFile config = new UpdateConfigurationFile(appDir);
            List<NewsEntry> ret = new List<NewsEntry>(); 
           
                
            // The first server's news is in the file with no server name. Servers from index 1 on
            // add their Name, giving News.<Name>.<lang>.txt.
            string newsfilepath = Path.Combine(appDir,"News."+lang+".txt");
            ret = loadNewsFromFile(newsfilepath);

            for (int i=1;i<config.UpdateServerList.Count;i++) {

                newsfilepath = Path.Combine(appDir,"News."+config.UpdateServerList[i].Name+"."+lang+".txt");
                ret.AddRange(loadNewsFromFile(newsfilepath));

            }
                
            // Entries are sorted newest first. A missing file adds nothing, so the result may be
            // empty.
            ret = ret.OrderByDescending(o => o.Date).ToList();
            return ret;
        }

        public void deleteAllNews()
        {
            UpdateConfigurationFile config = new UpdateConfigurationFile(appDir);
            foreach (string lang in LANGUAGES)
            {

                FileUtil.deleteFile(Path.Combine(appDir, "News." + lang + ".txt"), 5);

                for (int i = 1; i < config.UpdateServerList.Count; i++)
                {

                    FileUtil.deleteFile(Path.Combine(appDir, "News." + config.UpdateServerList[i].Name + "." + lang + ".txt"), 5);

                }

            }
        }


        public long getLatestInstalled()
        {
            UpdateConfigurationFile config = new UpdateConfigurationFile(appDir);

            long latest=-1;

            // Only the first language's files are read. The value stays -1 when no file or entry
            // exists.
            latest=getTimestampFromNewsFile(Path.Combine(appDir,"News."+LANGUAGES[0]+".txt"));

            for (int i=1;i<config.UpdateServerList.Count;i++) {
                long l=getTimestampFromNewsFile(Path.Combine(appDir,"News."+config.UpdateServerList[i].Name+"."+LANGUAGES[0]+".txt"));
                if (l>latest) {
                    latest=l;
                }
            }

            return latest;
        }

        public long getLastRead()
        {            
            // The value is stored as a string, so it is read back through ToString and parsed. A
            // fresh key gives the default 0.
            return Convert.ToInt64(regkey.GetValue("NewsLastRead", "0").ToString());
        }

        public void setLastRead(long time)
        {
            regkey.SetValue("NewsLastRead", time.ToString());
        }

        public static long getTimestampFromNewsFile(string filename)
        {
            long timestamp=-1;

            if (File.Exists(filename))
            {

                FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read);

                StreamReader sr = new StreamReader(fs, Encoding.UTF8);

                string line = "";
                while ((line = sr.ReadLine()) != null)
                {
                    if (line.StartsWith("_ENTRY_:"))
                    {
                        // Only the first marker line counts. For example, "_ENTRY_:123456789012
                        // Hello" gives 123456789012. A short or non-numeric field makes Substring
                        // or Convert throw.
                        timestamp = Convert.ToInt64(line.Substring(("_ENTRY_:").Length,12));
                        break;
                    }
                }


                fs.Close();
                sr.Close();
            }

            return timestamp;
        }

        public static List<NewsEntry> loadNewsFromFile(string filename)
        {
            List<NewsEntry> news = new List<NewsEntry>();

            if (File.Exists(filename))
            {

                FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read);

                StreamReader sr = new StreamReader(fs,Encoding.UTF8);

                // Holds the entry being filled. It is added to the list when the next marker or
                // the end of the file is reached.
                NewsEntry last=null;

                string line = "";
                while ((line = sr.ReadLine()) != null)
                {
                    if (line.StartsWith("_ENTRY_:"))
                    {
                        if (last != null)
                        {
                            news.Add(last);
                        }
                        last = new NewsEntry();



                        // The title starts after the marker, the 12-character number and one
                        // separator character, at index 21. A marker line shorter than 21
                        // characters throws here.
                        last.Title = line.Substring(("_ENTRY_:").Length+12+1);
                        last.Date = Convert.ToInt64(line.Substring(("_ENTRY_:").Length,12));
                        last.Text = "";

                    }
                    else if (last != null)
                    {
                        // Lines before the first marker are dropped. Each later line is appended
                        // with a newline.
                        last.Text = last.Text + line + "\n";
                    }
                }

                if (last != null)
                {
                    news.Add(last);
                }

                            

                sr.Close();
                fs.Close();
            }

            return news;
        }
    }
}
