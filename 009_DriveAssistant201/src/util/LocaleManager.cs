/*
 * Resolves UI strings from two static sources: a locale XML file loaded into a StringResourceFile,
 * and a list of device-specific texts read from and written to the connected device. getString
 * first rewrites some key patterns. For "devicetext.N" keys it prefers a non-empty device text,
 * and otherwise it uses the locale file. Device texts travel as one UTF-8 string whose entries are
 * joined by the U+0015 character. loadFromDevice and setDeviceTextConfig fill the list and raise
 * deviceTextAvailable, and storeToDevice sends it back. Because all state is static, every caller
 * shares one locale and one device text list.
 */
using System.Windows.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using FenroNor.component;
using DriveAssistant_2_0_1.communication;
using DriveAssistant_2_0_1.communication.messages;

using Launcher.Communication;
using FenroNor.util;

namespace DriveAssistant_2_0_1.util
{
	public class LocaleManager
	{
		public static void loadFromResource( string language )
		{
			// The language name selects res/lang/<language>.xml, so "de" reads res/lang/de.xml.
			loadFromString( UITool.getStringResource( new LocaleManager(), "res/lang/" + language + ".xml" ) );
		}

		public static void loadFromString( string xml )
		{
			// Clearing before loading means a key from an earlier load remains only if the new XML
			// defines it again.
			localeResource.clear();
			localeResource.loadFromString( xml );
		}

		public static void clear()
		{
			localeResource.clear();
		}
        
        public static void setDeviceText(int id, string text)
        {
            // Grows the list with null entries until the index exists: with Count 3 and id 5, it
            // adds 3 nulls, giving indexes 0 to 5.
            if (id >= deviceResource.Count)
            {
                string[] devices = new string[id - deviceResource.Count + 1];
                deviceResource.AddRange(devices);
            }

            deviceResource[id] = text;
        }

        public static void loadFromDevice()
        {
            try
            {
                Message devicetext = DriveAssistantDevice.getInstance().sendMessageAndReceive(DeviceTextMessage.GETDEVICETEXT, null, true, true);
                if (devicetext != null && devicetext.messageID == DeviceTextMessage.GETDEVICETEXT)
                {
                    try
                    {
                        List<byte> data = new List<byte>();
                        data.AddRange(devicetext.data);
                        // Pads the reply with zero bytes to 1002 before parsing, matching the
                        // 1000-byte config limit plus the 2 extra bytes that storeToDevice sends.
                        // A reply longer than 1002 bytes gives a negative array size and throws.
                        byte[] remaining = new byte[1002 - data.Count];
                        data.AddRange(remaining);
                        DeviceTextMessage deviceText = new DeviceTextMessage(data.ToArray());
                        // Only a non-zero size replaces the list. With size 0 the current device
                        // texts stay, but deviceTextAvailable below still fires.
                        if (deviceText.configsize > 0)
                        {
                            setDeviceTextConfig(Launcher.Communication.NumberConvert.getStringUTF8(deviceText.config, 0, deviceText.configsize+1));
                        }
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                }
                else if (devicetext == null)
                {
                    // The outer catch rethrows, so callers receive NO_RESPONSE directly.
                    throw new Exception("NO_RESPONSE");
                }
                else if (devicetext.messageID != 9)
                {
                    throw new Exception("Device communication version mismatch");
                }
                if (deviceTextAvailable != null)
                {
                    deviceTextAvailable(null, null);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public static void storeToDevice()
        {
            DeviceTextMessage message = new DeviceTextMessage();

            string devicetext = getDeviceTextConfig();

            message.config = NumberConvert.toBufferStringUTF8(devicetext);
            // A text whose encoded buffer exceeds 1000 elements throws before anything is sent.
            if (message.config.Length > 1000)
            {
                throw new Exception("Config size too big");
            }
            message.configsize = message.config.Length;

            // Sends only the first 2 + configsize bytes of the message buffer, so the unused tail
            // of the config area is not transmitted.
            byte[] data = message.getBuffer().Take(2 + message.configsize).ToArray();
            Message response = DriveAssistantDevice.getInstance().sendMessageAndReceive(DeviceTextMessage.SETDEVICETEXT, data, true, true);


            if (response == null)
            {
                throw new Exception("NO_RESPONSE");
            }
        }

        public static string getString(string res)
        {
            string resource = "";
            try
            {
                // Keys like "mode3.stear.speed" lose the character at index 4 and become
                // "mode.stear.speed", then "mode.speed". Only one digit goes, so "mode12.x"
                // becomes "mode2.x".
                Regex regex = new Regex("^mode\\d+.");
                if (regex.IsMatch(res))
                {
                    res = res.Remove(4, 1);

                    if (res.StartsWith("mode.stear."))
                    {
                        res = "mode." + res.Substring("mode.stear.".Length);
                    }
                }
                // Drops the output index. The search for '.' starts at 14, past the dot at index
                // 12, so "system.rcout.3.min" becomes "system.rcout.min".
                Regex out_regex = new Regex("^system.rcout.\\d+.");
                if (out_regex.IsMatch(res))
                {
                    res = "system.rcout" + res.Substring(res.IndexOf('.', 14));
                }
                if (res.StartsWith("devicetext."))
                {
                    // A non-numeric suffix makes Convert.ToInt32 throw, and the empty catch then
                    // returns an empty string.
                    int id = Convert.ToInt32(res.Substring("devicetext.".Length));
                    
                    if (id < deviceResource.Count)
                    {
                        resource = deviceResource[id];
                    }
                    // Only an empty device text, or an id past the end of the list, falls back to
                    // the locale file. A null padding entry is returned as null.
                    if (resource == "")
                    {
                        resource = localeResource.getString(res);
                    }
                }
                else
                {
                    resource = localeResource.getString(res);
                }

            }
            catch (Exception)
            {
            }


            return resource;
        }

        public static string getDeviceTextConfig()
        {
            for (int i = 0; i < deviceResource.Count; i++)
            {
                // Blanks, in the list itself, each entry equal to its locale default, so only
                // texts that differ from the defaults are stored.
                if (deviceResource[i] == localeResource.getString("devicetext." + i))
                {
                    deviceResource[i] = "";
                }
            }
            // Trailing separators are trimmed, so entries "a", "", "" give "a". Null entries join
            // as empty strings.
            return string.Join("\u0015", deviceResource).TrimEnd('\u0015');
        }

        public static void setDeviceTextConfig(string config)
        {
            deviceResource.Clear();
            
            string[] data;
            if (config != null)
            {
                // Splitting gives one entry per separator-delimited slot, so empty positions come
                // back as empty strings. A null config leaves the list empty and raises no event.
                data = config.Split('\u0015');
                deviceResource.AddRange(data);

                if (deviceTextAvailable != null)
                {
                    deviceTextAvailable(null, null);
                }
            }
        }

        public static void clearDeviceText()
        {
            deviceResource.Clear();
        }

        public static string getResourceString(string res)
        {
            // Any entry that is not a string yields an empty string.
            Object resource = DeviceInterface.dict[res];
            if (resource is string)
            {
                return (string)resource;
            }

            return "";
        }

        public static event EventHandler deviceTextAvailable;

		private static StringResourceFile localeResource = new StringResourceFile();
        private static List<string> deviceResource = new List<string>();
	}
}
