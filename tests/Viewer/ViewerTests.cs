using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using DriveAssistant.util;
using Xunit;

namespace Tests.Viewer
{
    public class ViewerTests : IDisposable
    {
        private readonly String root = Path.Combine(Path.GetTempPath(), "viewer-" + Guid.NewGuid().ToString("N"));

        public ViewerTests()
        {
            Directory.CreateDirectory(root);
        }

        public void Dispose()
        {
            StringResource.clear();
            Directory.Delete(root, true);
        }

        private String makeFile(String name, String configuration, String deviceInfo, String comment)
        {
            String path = Path.Combine(root, name);
            using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                foreach (KeyValuePair<String, String> entry in new Dictionary<String, String>() {
                    { "Configuration.txt", configuration }, { "DeviceInfo.txt", deviceInfo }, { "Comment.txt", comment } })
                {
                    using (StreamWriter writer = new StreamWriter(zip.CreateEntry(entry.Key).Open(), new UTF8Encoding(false)))
                        writer.Write(entry.Value);
                }
            }
            return path;
        }

        [Fact]
        public void ADaconfIsReadBackWithValuesDeviceInfoAndComment()
        {
            ConfigHelper config = new ConfigHelper();
            config.loadFromFile(makeFile("test.daconf",
                "mode1.gain=12\r\nmode2.gain=-3\r\nsystem.rcout.1.min=900\r\n",
                "DriveAssistant Device Information\r\nSerial: 1001\r\nSoftware: 2.1.1\r\nName: Anna's car\r\n",
                "Grüße\nzweite Zeile"));

            Assert.Equal(new Dictionary<String, Int64>() { { "mode1.gain", 12 }, { "mode2.gain", -3 }, { "system.rcout.1.min", 900 } }, config.loadedValues);
            Assert.Equal("2.1.1", config.loadedInfo["Software"]);
            Assert.Equal("Anna's car", config.loadedInfo["Name"]);
            Assert.Equal("Grüße\nzweite Zeile", config.comment);
        }

        [Fact]
        public void CsvRowsForThreeModesFollowTheShippedExportDefinition()
        {
            // the Drive Assistant plug-in's data files for its version, as they ship to app_dir
            String version = Path.Combine(AppContext.BaseDirectory, "driveassistant", "2.1.0");
            Dictionary<String, Int64> config = new Dictionary<String, Int64>() {
                { "mode1.stear.gain", 5 }, { "mode2.stear.gain", 6 }, { "mode1.stear.no_input", 1 }, { "mode2.stear.no_input", 0 }, { "mode3.stear.no_input", 7 } };

            CSVHelper csv = new CSVHelper(version);
            String[] names = csv.getNames();
            String[][] modes = { csv.getValues(config, 1), csv.getValues(config, 2), csv.getValues(config, 3) };

            String output = Path.Combine(root, "out.csv");
            CSVWriter writer = new CSVWriter(output);
            writer.WriteHeader(new String[] { "", StringResource.getString("MAIN_MODE1"), StringResource.getString("MAIN_MODE2"), StringResource.getString("MAIN_MODE3") });
            for (int i = 0; i < names.Length; i++)
                writer.WriteRecord(new String[] { names[i], modes[0][i], modes[1][i], modes[2][i] });
            writer.Close();

            Assert.Equal(new byte[] { 0xFF, 0xFE }, File.ReadAllBytes(output)[0..2]);
            String[] lines = File.ReadAllLines(output, Encoding.Unicode);
            Assert.Equal(names.Length + 1, lines.Length);
            Assert.StartsWith(",Modus 1,Modus 2,", lines[0]);
            Assert.Contains("Verstärkung,5,6,", lines);
            // a SELECTION row shows a value's name, and nothing for a value without one
            Assert.Contains("Neutralmodus,An,Aus,", lines);
        }

        [Fact]
        public void AFileWithoutSoftwareOrWithoutItsVersionFolderIsRefused()
        {
            ConfigHelper config = new ConfigHelper();
            config.loadFromFile(makeFile("nosoftware.daprofile", "gain=1\r\n", "Serial: 1001\r\nName: x\r\n", ""));
            Assert.False(config.loadedInfo.ContainsKey("Software"));
            Assert.Equal("", config.comment);

            Exception ex = Assert.Throws<Exception>(() => new CSVHelper(Path.Combine(root, "driveassistant", "1.2.0")));
            Assert.Equal("No language files found", ex.Message);
        }
    }
}
