/*
 * Main window of a viewer for .daconf configuration files and .daprofile profile files. openFile
 * reads the archive with ConfigHelper, finds the definition folder for the device's software
 * version, and uses CSVHelper to build one row per definition line. A configuration is shown with
 * three mode columns and a profile with one. The loaded helpers, file name and file kind are kept
 * in fields that saveFile reuses to write the same table as CSV. Saving is enabled only after a
 * load succeeds, so those fields are set whenever the save menu can run.
 */
using DriveAssistant.util;
using DriveAssistantViewer.Properties;
using DriveAssistantViewer.util;
using FenroNor.util;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;


namespace DriveAssistantViewer
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// One table row, filled by index: Phase0 to Phase2 hold modes 1 to 3, except that for a
        /// profile Phase0 holds the mode 0 value.
        /// </summary>
        public class ListEntry
        {
            public String Name { get; set; }
            public String Phase0 { get; set; }
            public String Phase1 { get; set; }
            public String Phase2 { get; set; }
        }

        /// <summary>
        /// filename is the last file that loaded without error; saving opens its dialog in that
        /// file's folder.
        /// </summary>
        String appDir, appExe, filename;
        /// <summary>
        /// True for a profile; saveFile uses it to choose between the one-column and the
        /// three-column layout.
        /// </summary>
        Boolean isModeConfig;
        ConfigHelper config;
        CSVHelper csvHelper;
        /// <summary>
        /// Constructor, builds main window
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();

            appDir = Path.GetFullPath(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));
            // ProcessPath is the running executable, which the associations below register as the
            // program that opens both file types.
            appExe = Path.GetFullPath(Environment.ProcessPath);

            // Make .daprofile and .daconf files openable with double click
            try
            {
                // Both extensions are registered for the current user on every start; any failure
                // is ignored and the window still opens.
                FileAssociation.CreateAssociation(
                    "DriveAssistant.daprofile",
                    "Drive Assistant Viewer",
                    appExe,
                    "daprofile",
                    appExe);
                FileAssociation.CreateAssociation(
                    "DriveAssistant.daconf",
                    "Drive Assistant Viewer",
                    appExe,
                    "daconf",
                    appExe);
            }
            catch (Exception)
            {
            }

            // hide the data view controls first
            dataViewConfig.Visibility = Visibility.Collapsed;
            dataViewMode.Visibility = Visibility.Collapsed;
            menuSave.IsEnabled = false;

            // enable file loaded as commandline argument
            if (Environment.GetCommandLineArgs().Length == 2)
            {
                // Element 0 of the command-line arguments is the program itself, so a length of
                // two means exactly one file was passed, as the registered open command does.
                String filename = Environment.GetCommandLineArgs()[1];
                try
                {
                    openFile(filename);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, Title, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }

            // Created for its effect on this window and not kept.
            new FramePositionSaver(this, "SOFTWARE\\VALLATEC-Tech\\Drive Assistant Viewer", true, "");
        }

        private void menuOpen_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog fileDlg = new OpenFileDialog();
            fileDlg.Title = "Drive Assistant Konfiguration öffen";
            fileDlg.Filter = "Drive Assistant Datei|*.daconf;*.daprofile|Drive Assistant Konfiguration|*.daconf|Drive Assistant Profil|*.daprofile";

            if (fileDlg.ShowDialog() == true)
            {
                try
                {
                    // Unlike the startup path, errors from opening here show no message.
                    openFile(fileDlg.FileName);
                }
                catch (Exception)
                {
                }
            }
        }

        private void menuSave_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog fileDlg = new SaveFileDialog();
            fileDlg.Title = "Drive Assistant Konfiguration speichern";
            fileDlg.Filter = "Tabellenkalkulation (*.csv)|*.csv";
            fileDlg.InitialDirectory = Path.GetDirectoryName(filename);
            if (fileDlg.ShowDialog() == true)
            {
                try
                {
                    saveFile(fileDlg.FileName);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, Title, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }

        }

        /// <summary>
        /// Shows comment window
        /// </summary>
        private void menuShowComment_Click(object sender, RoutedEventArgs e)
        {
            CommentWindow c = new CommentWindow(config.comment);
            c.ShowDialog();
        }

        /// <summary>
        /// Shows about window
        /// </summary>
        private void menuAbout_Click(object sender, RoutedEventArgs e)
        {
            AboutWindow a = new AboutWindow();
            a.Owner = this;
            a.ShowDialog();
        }

        private void menuClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        public void openFile(String filename)
        {
            // A path that does not exist is ignored without any message.
            if (File.Exists(filename))
            {
                // hide the data view controls first
                dataViewConfig.Visibility = Visibility.Collapsed;
                // Hiding the views and disabling saving first means a load that fails part-way
                // leaves no stale table on show.
                dataViewMode.Visibility = Visibility.Collapsed;
                menuSave.IsEnabled = false;

                // load all configuration data from file
                ConfigHelper cHelper = new ConfigHelper();
                // Errors from reading the archive occur before the try below, so they reach the
                // caller, which at startup shows them in a message box.
                cHelper.loadFromFile(filename);

                // The Software value from DeviceInfo.txt names a subfolder of the program's
                // driveassistant folder that holds that version's csvexport.ini and
                // strings_de.xml; a missing Software entry throws before the try.
                String versionInfoPath = Path.Combine(Path.Combine(appDir, "driveassistant"), cHelper.loadedInfo["Software"]);
                // Any exception from the version's definition files, such as a missing folder or
                // strings file, lands in the catch below, which reports the software version.
                try
                {
                    // load csv export definition
                    CSVHelper csvHelper = new CSVHelper(versionInfoPath);

                    List<ListEntry> items = new List<ListEntry>();
                    String[] vals1 = csvHelper.getValues(cHelper.loadedValues, 1);
                    String[] vals2 = csvHelper.getValues(cHelper.loadedValues, 2);
                    String[] vals3 = csvHelper.getValues(cHelper.loadedValues, 3);
                    // For a profile the first column shows the values read with mode 0, whose keys
                    // drop the "mode." part.
                    if(filename.ToLower().EndsWith(".daprofile"))
                        vals1 = csvHelper.getValues(cHelper.loadedValues, 0);
                    int i = 0;
                    // Every array from CSVHelper has one entry per definition line, so the shared
                    // index pairs each label with its values.
                    foreach (String name in csvHelper.getNames())
                    {
                        items.Add(new ListEntry()
                        {
                            Name = name,
                            Phase0 = vals1[i],
                            Phase1 = vals2[i],
                            Phase2 = vals3[i]
                        });
                        i++;
                    }

                    // show data view in the very beginning
                    if (filename.ToLower().EndsWith(".daprofile"))
                    {
                        dataViewMode.ItemsSource = items;
                        dataViewMode.Visibility = Visibility.Visible;
                        dataViewConfig.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        dataViewConfig.ItemsSource = items;
                        dataViewConfig.Visibility = Visibility.Visible;
                        dataViewMode.Visibility = Visibility.Collapsed;
                    }

                    // save all the new stuff
                    this.filename = filename;
                    // These fields change only after the table is built, so a failed load leaves
                    // them pointing at the earlier file while saving stays disabled.
                    this.isModeConfig = filename.ToLower().EndsWith(".daprofile");
                    this.config = cHelper;
                    this.csvHelper = csvHelper;

                    // show comment
                    menuShowComment.Visibility = cHelper.comment != "" ? Visibility.Visible : Visibility.Collapsed;
                    // The comment menu item, and with it its separator, appears only when the
                    // archive had a non-empty Comment.txt.
                    menuShowCommentSeparator.Visibility = menuShowComment.Visibility;

                    // allow saving
                    menuSave.IsEnabled = true;

                    // update caption
                    Title = "Drive Assistant Viewer  - " + Path.GetFileName(filename);
                }
                catch (Exception)
                {
                    // csvexport.ini is outdated
                    MessageBox.Show("Für die Version "
                        + cHelper.loadedInfo["Software"]
                        + " können keine Informationen angezeigt werden. "
                        + "Bitte nutzen Sie mindestens die Firmwareversion 1.3.3",
                        Title, MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
            }
        }

        public void saveFile(String filename)
        {
            // Opening the writer creates or truncates the target file before any data is checked.
            CSVWriter writer = new CSVWriter(filename);
            if (isModeConfig)
            {
                String[] names = csvHelper.getNames();
                String[] vals0 = csvHelper.getValues(config.loadedValues, 0);

                // A profile gets a blank corner cell and one labelled value column, matching the
                // two fields of each record below.
                writer.WriteHeader(new String[] { "", "Kreiselprofil" });

                int i = 0;
                foreach (String name in names)
                {
                    writer.WriteRecord(new String[] { name, vals0[i] });
                    i++;
                }
            }
            else
            {
                String[] names = csvHelper.getNames();
                String[] vals1 = csvHelper.getValues(config.loadedValues, 1);
                String[] vals2 = csvHelper.getValues(config.loadedValues, 2);
                String[] vals3 = csvHelper.getValues(config.loadedValues, 3);

                // Column titles come from the string table loaded for the file's version; a
                // missing key gives an empty title.
                writer.WriteHeader(new String[] { "", 
                    StringResource.getString("MAIN_MODE1"),
                    StringResource.getString("MAIN_MODE2"),
                    StringResource.getString("MAIN_MODE3") });

                int i = 0;
                foreach (String name in names)
                {
                    // Values that CSVHelper left null are written by the writer as empty fields.
                    writer.WriteRecord(new String[] { name, vals1[i], vals2[i], vals3[i] });
                    i++;
                }
            }
            writer.Close();
        }
    }
}
