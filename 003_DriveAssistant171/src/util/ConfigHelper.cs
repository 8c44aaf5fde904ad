/*
 * Stores configurations as zip archives and reads them back. Saving flattens an object into
 * "key=value" lines through ReflectionHelper and writes three entries: Configuration.txt (ASCII),
 * DeviceInfo.txt (ASCII) and Comment.txt (UTF-8). Loading walks every entry, keeps the
 * configuration text and the comment, then sets each key by reflection and fills the keys the file
 * lacks from ConfigurationDefaultValues. The load methods leave their results in the public
 * fields, so callers read loadedValues, missingKeys, unknownKeys, the error lists, comment and
 * errorcount after the call. errorcount is only changed here, never reset, so it adds up over
 * loads on the same instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Media.Imaging;
using ICSharpCode.SharpZipLib.Zip;
using System.IO;
using System.Windows.Media;

namespace DriveAssistant_2_0_1.util {
    class ConfigHelper {

        /// <summary>
        /// Keys set from the file with the value each was given; rebuilt by each load.
        /// </summary>
        public Dictionary<String, long> loadedValues;

        public int loadresult;
        public int errorcount;
        public List<String> missingKeys;
        public List<String> unknownKeys;
        public List<String> errorKeysSetValue;
        public List<String> errorKeysSetMissingDefault;

        public String comment = "";



        /// <summary>
        /// Starts from a new Configuration and sets every key that has a default value; a key that
        /// reflection cannot set throws instead of being skipped.
        /// </summary>
        public static communication.messages.Configuration getDefaultConfig() {
            communication.messages.Configuration config = new communication.messages.Configuration();

            foreach (String k in communication.messages.ConfigurationDefaultValues.getDefaults().Keys) {
                if (!ReflectionHelper.setAttribute(k, communication.messages.ConfigurationDefaultValues.getDefaults()[k], config)) {
                    throw new System.Exception("Error setting defaultvalue");
                }
            }

            return config;
        }


        /// <summary>
        /// The "version" key is dropped from the saved text, and the loaders ignore version keys
        /// anyway and stamp the current version instead.
        /// </summary>
        public static void saveToFile(String filename, communication.messages.Configuration config, communication.messages.VersionMessage deviceVersion, String deviceName, String deviceDescription, String username, String comment) {
            ASCIIEncoding asc = new ASCIIEncoding();

            Dictionary<String, long> data = ReflectionHelper.analyse("", config);
            data.Remove("version");


            ZipOutputStream stream = new ZipOutputStream(System.IO.File.Create(filename));
            // Writes plain zip headers without Zip64 extensions.
            stream.UseZip64 = ICSharpCode.SharpZipLib.Zip.UseZip64.Off;

            ZipEntry entry = new ZipEntry("Configuration.txt");
            entry.DateTime = System.DateTime.Now;
            stream.PutNextEntry(entry);

            // ASCII encoding turns any non-ASCII character into '?'; only digits, keys and '=' are
            // expected in this entry.
            byte[] buffer = asc.GetBytes(generateTextConfig(data));
            stream.Write(buffer, 0, buffer.Length);



            ZipEntry entryD = new ZipEntry("DeviceInfo.txt");

            String di = "DriveAssistant Device Information\n";

            di += "Device: " + VersionHelper.getDeviceNameString(deviceVersion) + ", " + VersionHelper.getHardwareVersionString(deviceVersion) + "\n";
            di += "Serial: " + VersionHelper.getDeviceSerialString(deviceVersion) + "\n";
            di += "Software: " + VersionHelper.getSoftwareVersionString(deviceVersion) + "\n";
            // Timestamp is twelve digits, year through minute, the same form ConfigurationDatabase
            // uses as a file name prefix.
            di += "Timestamp: " + System.DateTime.Now.ToString("yyyyMMddHHmm") + "\n";
            if (username != null && username != "") {
                di += "User: " + username + "\n";
            }
            if (deviceName != null && deviceName != "") {
                di += "Name: " + deviceName + "\n";
            }
            if (deviceDescription != null && deviceDescription != "") {
                // Line breaks in the description become a literal backslash-n, so the description
                // stays on one "Description:" line.
                di += "Description: " + deviceDescription.Replace("\r", "").Replace("\n", "\\n") + "\n";
            }

            entryD.DateTime = System.DateTime.Now;
            stream.PutNextEntry(entryD);

            byte[] bufferD = asc.GetBytes(di);
            stream.Write(bufferD, 0, bufferD.Length);


            // comment

            ZipEntry entryC = new ZipEntry("Comment.txt");
            entryC.DateTime = System.DateTime.Now;
            stream.PutNextEntry(entryC);

            
            // The comment is written as UTF-8, unlike the other two entries, so it can hold any
            // character; loaders decode it the same way.
            byte[] bufferC = System.Text.Encoding.UTF8.GetBytes(comment);
            stream.Write(bufferC, 0, bufferC.Length);


            stream.Flush();
            // Closing the zip stream finishes the archive; without it the entries are not
            // readable.
            stream.Close();
        }



        /// <summary>
        /// Same archive layout as the full-configuration overload, but the mode keys are saved
        /// without a mode prefix and no key is removed; loadModeFromFile adds the prefix only when
        /// it looks up defaults.
        /// </summary>
        public static void saveToFile(String filename, communication.messages.ModeConfiguration config, communication.messages.VersionMessage deviceVersion, String deviceName, String deviceDescription, String username, String comment) {
            ASCIIEncoding asc = new ASCIIEncoding();


            ZipOutputStream stream = new ZipOutputStream(System.IO.File.Create(filename));


            ZipEntry entryC = new ZipEntry("Configuration.txt");
            entryC.DateTime = System.DateTime.Now;
            stream.PutNextEntry(entryC);

            Dictionary<String, long> data = ReflectionHelper.analyse("", config);
            byte[] bufferC = asc.GetBytes(generateTextConfig(data));
            stream.Write(bufferC, 0, bufferC.Length);



            ZipEntry entryD = new ZipEntry("DeviceInfo.txt");

            String di = "DriveAssistant Device Information\n";

            di += "Device: " + VersionHelper.getDeviceNameString(deviceVersion) + ", " + VersionHelper.getHardwareVersionString(deviceVersion) + "\n";
            di += "Serial: " + VersionHelper.getDeviceSerialString(deviceVersion) + "\n";
            di += "Software: " + VersionHelper.getSoftwareVersionString(deviceVersion) + "\n";
            di += "Timestamp: " + System.DateTime.Now.ToString("yyyyMMddHHmm") + "\n";
            if (username != null && username != "") {
                di += "User: " + username + "\n";
            }
            if (deviceName != null && deviceName != "") {
                di += "Name: " + deviceName + "\n";
            }
            if (deviceDescription != null && deviceDescription != "") {
                di += "Description: " + deviceDescription.Replace("\r", "").Replace("\n", "\\n") + "\n";
            }

            entryD.DateTime = System.DateTime.Now;
            stream.PutNextEntry(entryD);

            byte[] bufferD = asc.GetBytes(di);
            stream.Write(bufferD, 0, bufferD.Length);

            // comment

            ZipEntry entryCo = new ZipEntry("Comment.txt");
            entryCo.DateTime = System.DateTime.Now;
            stream.PutNextEntry(entryCo);

            byte[] bufferCo = System.Text.Encoding.UTF8.GetBytes(comment);
            stream.Write(bufferCo, 0, bufferCo.Length);


            stream.Flush();
            stream.Close();
            
        }


        /// <summary>
        /// Returns null when the archive has no Configuration.txt entry; then none of the result
        /// lists are rebuilt and loadresult is left as it was. A value that is not a whole number
        /// makes Convert.ToInt64 throw out of this method.
        /// </summary>
        public communication.messages.Configuration loadConfigFromFile(String filename) {
            communication.messages.Configuration config = null;

            ZipInputStream stream = new ZipInputStream(System.IO.File.OpenRead(filename));

            ZipEntry entry;
            String textConfig = null;
            while ((entry = stream.GetNextEntry()) != null) {
                if (entry.IsFile) {
                    System.IO.MemoryStream ms = new System.IO.MemoryStream();
                    // Each entry is copied whole into memory; GetBuffer can be longer than the
                    // data, so decoding uses ms.Length as the count.
                    stream.CopyTo(ms);
                    ms.Flush();

                    if (entry.Name == "Configuration.txt") {
                        textConfig = new ASCIIEncoding().GetString(ms.GetBuffer(), 0, (int) ms.Length);
                    }
                    // Loading also replaces the instance's comment field when the archive carries
                    // a Comment.txt entry.
                    if (entry.Name == "Comment.txt") {
                        comment = System.Text.Encoding.UTF8.GetString(ms.GetBuffer(), 0, (int)ms.Length);

                    }

                    ms.Close();
                }
            }
            stream.Close();

            if (config == null && textConfig != null) {
                config = new communication.messages.Configuration();
                loadedValues = new Dictionary<string, long>(500);
                errorKeysSetValue = new List<string>();


                // Split() with no arguments breaks on any whitespace, so "\r\n" yields empty
                // strings; those have no '=' and are skipped by the length check below.
                String[] lines = textConfig.Split();
                foreach (String l in lines) {
                    String[] part = l.Split('=');
                    if (part != null && part.Length == 2) {
                        String key = part[0];
                        long value = Convert.ToInt64(part[1]);

                        if (key != "version" && key != "VERSION" && key != "system.version") {

                            // Keys without a mode or system prefix are treated as system keys:
                            // "foo=3" is set as "system.foo".
                            if (!key.StartsWith("mode1.") && !key.StartsWith("mode2.") && !key.StartsWith("mode3.") && !key.StartsWith("mode4.") && !key.StartsWith("system.")) {
                                key = "system." + key;
                            }

                            if (!ReflectionHelper.setAttribute(key, value, config)) {
                                errorKeysSetValue.Add(key);
                                errorcount++;
                            } else {
                                // Dictionary.Add throws on a repeated key, so a file naming the
                                // same key twice aborts the load.
                                loadedValues.Add(key, value);
                            }
                        }



                    }
                }

                // The expected key set comes from a fresh Configuration analysed the same way, so
                // missing and unknown keys are plain set differences. Because loadedValues only
                // holds keys that reflection accepted, unknownKeys lists keys that could be set
                // but that analyse does not report.
                Dictionary<String, long> expectedVals = ReflectionHelper.analyse("", new communication.messages.Configuration());
                expectedVals.Remove("version");


                config.version = communication.messages.Configuration.VERSION;

                missingKeys = expectedVals.Keys.Except(loadedValues.Keys).ToList();
                unknownKeys = loadedValues.Keys.Except(expectedVals.Keys).ToList();

                errorKeysSetMissingDefault = new List<string>();
                if (missingKeys.Count > 0) {
                    foreach (String k in missingKeys) {
                        try {
                            // A key with no default throws KeyNotFoundException, which the catch
                            // below records like a failed set.
                            long value = communication.messages.ConfigurationDefaultValues.getDefaults()[k];

                            if (!ReflectionHelper.setAttribute(k, value, config)) {
                                errorKeysSetMissingDefault.Add(k);
                                errorcount++;
                            }
                        } catch {
                            errorKeysSetMissingDefault.Add(k);
                            errorcount++;
                        }

                    }
                }

                // system.version is not reported as missing, and errorcount is lowered by one to
                // offset it.
                if (missingKeys.Contains("system.version")) {
                    missingKeys.Remove("system.version");
                    errorcount--;
                }
                this.loadresult = 2;
            }


            return config;

        }
        /// <summary>
        /// Always returns a ModeConfiguration: without a Configuration.txt entry every key counts
        /// as missing and is filled from defaults. Keys are set as written, with no prefix handling
        /// or version filtering.
        /// </summary>
        public communication.messages.ModeConfiguration loadModeFromFile(String filename, String modePrefix) {
            communication.messages.ModeConfiguration mode = new communication.messages.ModeConfiguration();

            ZipInputStream stream = new ZipInputStream(System.IO.File.OpenRead(filename));

            ZipEntry entry;
            String textConfig = null;
            while ((entry = stream.GetNextEntry()) != null) {
                if (entry.IsFile) {
                    System.IO.MemoryStream ms = new System.IO.MemoryStream();
                    stream.CopyTo(ms);
                    ms.Flush();

                    if (entry.Name == "Configuration.txt") {
                        textConfig = new ASCIIEncoding().GetString(ms.GetBuffer(), 0, (int) ms.Length);
                    }
                    if (entry.Name == "Comment.txt") {
                        comment = System.Text.Encoding.UTF8.GetString(ms.GetBuffer(), 0, (int)ms.Length);

                    }

                    ms.Close();
                }
            }
            stream.Close();




            // Unlike loadConfigFromFile, these lists are rebuilt even when the archive holds no
            // configuration text.
            loadedValues = new Dictionary<string, long>();
            errorKeysSetValue = new List<string>();

            if (textConfig != null) {
                String[] lines = textConfig.Split();
                foreach (String l in lines) {
                    String[] part = l.Split('=');
                    if (part != null && part.Length == 2) {
                        String key = part[0];
                        long value = Convert.ToInt64(part[1]);

                        if (!ReflectionHelper.setAttribute(key, value, mode)) {
                            errorKeysSetValue.Add(key);
                            errorcount++;
                        } else {
                            loadedValues.Add(key, value);
                        }
                    }
                }
            }



            Dictionary<String, long> expectedVals = ReflectionHelper.analyse("", new communication.messages.ModeConfiguration());

            missingKeys = expectedVals.Keys.Except(loadedValues.Keys).ToList();
            unknownKeys = loadedValues.Keys.Except(expectedVals.Keys).ToList();

            errorKeysSetMissingDefault = new List<string>();
            if (missingKeys.Count > 0) {
                foreach (String k in missingKeys) {
                    // Defaults are stored under full keys, so the mode prefix is joined on: with
                    // modePrefix "mode2." and key "a.b" the default of "mode2.a.b" is used. A key
                    // with no default throws out of this method, as there is no catch here.
                    if (!ReflectionHelper.setAttribute(k, communication.messages.ConfigurationDefaultValues.getDefaults()[modePrefix + k], mode)) {
                        errorKeysSetMissingDefault.Add(k);
                        errorcount++;
                    }
                }
            }



            // loadresult becomes 2 whether or not the archive held configuration text.
            this.loadresult = 2;
            return mode;

        }


        /// <summary>
        /// Returns "" when the archive has no Comment.txt; reading stops at the first entry with
        /// that name.
        /// </summary>
        public static string loadCommentFromFile(string filename) {
            string comment = "";

            ZipInputStream stream = new ZipInputStream(System.IO.File.OpenRead(filename));
            ZipEntry entry;
            
            while ((entry = stream.GetNextEntry()) != null) {
                if (entry.IsFile) {
                    System.IO.MemoryStream ms = new System.IO.MemoryStream();
                    stream.CopyTo(ms);
                    ms.Flush();

                    if (entry.Name == "Comment.txt") {
                        comment = System.Text.Encoding.UTF8.GetString(ms.GetBuffer(), 0, (int)ms.Length);
                        break;
                    }
                    ms.Close();
                }
            }
            stream.Close();

            return comment;
        }

        public static String loadCommentTemplate() {
            String commentText = "";

            // Returns "" when no comment.template exists in the user data folder; the file is read
            // with the system's default encoding.
            String templateFile = System.IO.Path.Combine(DeviceInterface.userDataPath, "comment.template");
            if (System.IO.File.Exists(templateFile)) {
                String text = System.IO.File.ReadAllText(templateFile, System.Text.Encoding.Default);

                // $DATE$ does not match inside $DATETIME$, because the text after "$DATE" there is
                // "T", not "$", so replacing it first leaves $DATETIME$ intact for the line below.
                text = text.Replace("$DATE$", System.DateTime.Now.ToString("dd.MM.yyyy"));
                text = text.Replace("$TIME$", System.DateTime.Now.ToString("HH:mm"));

                text = text.Replace("$DATETIME$", System.DateTime.Now.ToString("dd.MM.yyyy, HH:mm"));


                communication.messages.VersionMessage vm = communication.DriveAssistantDevice.getInstance().versionInfo;
                // Without version info from the device, $DA_SERIAL$ and $DA_VERSION$ stay in the
                // text as written.
                if (vm != null) {
                    text = text.Replace("$DA_SERIAL$", VersionHelper.getDeviceSerialStringDisplay(vm));
                    text = text.Replace("$DA_VERSION$", VersionHelper.getSoftwareVersionString(vm));
                }

                commentText = text;
            }


            return commentText;
        }


        /// <summary>
        /// One "key=value" line per entry with CRLF endings, in the dictionary's enumeration order:
        /// a key "a.b" with value 5 becomes "a.b=5\r\n".
        /// </summary>
        private static String generateTextConfig(Dictionary<string, long> values) {
            String text = "";

            foreach (KeyValuePair<string, long> p in values) {
                text += p.Key + "=" + p.Value.ToString() + "\r\n";
            }

            return text;

        }

        /// <summary>
        /// Reads a description archive: the entry named after the language plus ".txt" and a
        /// picture entry, all names compared case-insensitively. If both PICTURE.JPG and
        /// PICTURE.PNG exist, whichever comes later in the archive is kept.
        /// </summary>
        public static AdditionalInfo loadAdditionalInfo(String filename, String language) {
            AdditionalInfo info = new AdditionalInfo();


            ZipInputStream stream = new ZipInputStream(System.IO.File.OpenRead(filename));
            ZipEntry entry;
            byte[] pic = null;
            String details = null;
            while ((entry = stream.GetNextEntry()) != null) {
                if (entry.IsFile) {
                    System.IO.MemoryStream ms = new System.IO.MemoryStream();
                    stream.CopyTo(ms);
                    ms.Flush();

                    if (entry.Name.ToUpper() == (language + ".txt").ToUpper()) {
                        // The text entry is decoded with the system's default encoding, not UTF-8
                        // or ASCII.
                        details = System.Text.Encoding.Default.GetString(ms.GetBuffer(), 0, (int) ms.Length);
                    }
                    if (entry.Name.ToUpper() == "PICTURE.JPG") {
                        pic = ms.GetBuffer().Take((int) ms.Length).ToArray();
                    }
                    if (entry.Name.ToUpper() == "PICTURE.PNG") {
                        pic = ms.GetBuffer().Take((int) ms.Length).ToArray();
                    }


                    ms.Close();
                }
            }
            stream.Close();

            if (pic != null) {
                BitmapImage bitmap = new BitmapImage();
                MemoryStream strmImg = new MemoryStream(pic);
                bitmap.BeginInit();
                bitmap.StreamSource = strmImg;
                bitmap.EndInit();

                info.picture = bitmap;
            }
            if (details != null) {
                using (StringReader sr = new StringReader(details)) {
                    string line;
                    // The first line of the text becomes the name, trimmed; every later line is
                    // appended to the description with "\n".
                    bool first = false;
                    while ((line = sr.ReadLine()) != null) {
                        if (!first) {
                            info.name = line.Trim();
                            first = true;
                        } else {
                            info.description += line + "\n";
                        }
                    }
                }
            }

            // description starts as "", so the trim is safe even when no language entry was found.
            info.description = info.description.Trim();

            return info;
        }

        public class AdditionalInfo {
            public String name = "";
            public ImageSource picture = null;
            public String description = "";
        }
    }
}
