using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DriveAssistant_2_0_1.util;
using DriveIllumination_1_7_1.communication.messages;
using Launcher.Communication;
using Launcher.Device;

namespace DriveIllumination_1_7_1.communication
{
	/// <summary>
	/// The session with the connected Drive Illumination: framed messages over the launcher's
	/// connection (MessageCoder, or the connection itself where it frames messages), the version,
	/// status and configuration read from the device, and the configuration values by dotted key
	/// ("system.blinker.ontime", "mode1.led.3.config.2.curve.point1"; the mode number counts from
	/// 1, the device's mode index from 0).
	/// </summary>
	public class DriveIlluminationDevice
	{
		public const int MODECOUNT = 4;

		private static DriveIlluminationDevice instance;

		public event EventHandler ConnectionStateChanged;
		public event EventHandler VersionInfoAvailable;
		public event EventHandler SystemConfigChanged;
		public event EventHandler SystemConfigAvailable;
		public event EventHandler StatusDataAvailable;

		public VersionMessage versionInfo;
		public StatusMessage statusData;
		public SystemConfiguration systemConfig = new SystemConfiguration();
		public ModeConfiguration[] modeConfig = new ModeConfiguration[MODECOUNT] { new ModeConfiguration(), new ModeConfiguration(), new ModeConfiguration(), new ModeConfiguration() };

		private DataConnectionInterface connection;
		private MessageCoder coder;
		/// <summary>
		/// The configuration as the device holds it, to tell whether the edited one differs.
		/// </summary>
		private byte[] deviceConfig;

		public static DriveIlluminationDevice getInstance()
		{
			if(instance == null)
			{
				instance = new DriveIlluminationDevice();
			}
			return instance;
		}

		public static void dispose()
		{
			instance = null;
		}

		public void open(DataConnectionInterface connection)
		{
			this.connection = connection;
			coder = connection is MessageConnectionInterface ? null : new MessageCoder(connection);
		}

		public void close()
		{
			DataConnectionInterface closing = connection;
			if(closing == null)
			{
				return;
			}
			connection = null;
			coder = null;
			try
			{
				closing.close();
			}
			catch
			{
			}
			if(ConnectionStateChanged != null)
			{
				ConnectionStateChanged(this, EventArgs.Empty);
			}
		}

		public bool connected()
		{
			return connection != null;
		}

		public bool sendMessage(byte messageID, byte[] data = null)
		{
			MessageCoder c = coder;
			if(c == null)
			{
				MessageConnectionInterface m = connection as MessageConnectionInterface;
				return (m != null) && m.sendMessage(messageID, data);
			}
			return c.sendMessage(messageID, data);
		}

		public Message readMessage(bool retry = true)
		{
			MessageCoder c = coder;
			if(c == null)
			{
				MessageConnectionInterface m = connection as MessageConnectionInterface;
				return (m != null) ? m.readMessage(retry) : null;
			}
			return c.readMessage(retry);
		}

		/// <summary>
		/// Sends a request and returns the reply; without a reply it throws, or gives null if
		/// throwOnError is false.
		/// </summary>
		public Message sendMessageAndReceive(byte messageID, byte[] data = null, bool retry = true, bool throwOnError = true)
		{
			MessageCoder c = coder;
			MessageConnectionInterface m = connection as MessageConnectionInterface;
			Message reply = (c != null) ? c.sendMessageAndReceive(messageID, data, retry) : (m != null) ? m.sendMessageAndReceive(messageID, data, retry) : null;
			if((reply == null) && throwOnError)
			{
				throw new Exception("No reply from the device to message " + messageID);
			}
			return reply;
		}

		/// <summary>
		/// Sends a request whose reply must carry the same message ID and size bytes.
		/// </summary>
		private byte[] request(byte messageID, byte[] data, int size)
		{
			Message reply = sendMessageAndReceive(messageID, data);
			if((reply.messageID != messageID) || (reply.data == null) || (reply.data.Length != size))
			{
				throw new Exception("invalid reply to message " + messageID);
			}
			return reply.data;
		}

		public void readVersion()
		{
			versionInfo = new VersionMessage(request(VersionMessage.GETVERSION, null, VersionMessage.SIZE));
			if(VersionInfoAvailable != null)
			{
				VersionInfoAvailable(this, EventArgs.Empty);
			}
		}

		public void readStatusData()
		{
			statusData = new StatusMessage(request(StatusMessage.GETSTATUS, null, StatusMessage.SIZE));
			if(StatusDataAvailable != null)
			{
				StatusDataAvailable(this, EventArgs.Empty);
			}
		}

		public void readConfiguration()
		{
			SystemConfiguration system = new SystemConfiguration(request(SystemConfiguration.GETCONFIG, null, SystemConfiguration.SIZE));
			ModeConfiguration[] modes = new ModeConfiguration[MODECOUNT];
			for(int i = 0; i < MODECOUNT; i++)
			{
				ModeConfigurationMessage mode = new ModeConfigurationMessage();
				mode.mode = i;
				modes[i] = new ModeConfigurationDataMessage(request(ModeConfigurationDataMessage.GETMODE, mode.getBuffer(), ModeConfigurationDataMessage.SIZE)).settings;
			}
			systemConfig = system;
			modeConfig = modes;
			deviceConfig = getConfigBuffer();
			if(SystemConfigAvailable != null)
			{
				SystemConfigAvailable(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Sends the system and every mode configuration; the device stores them (SAVE) and
		/// answers each with the same message ID.
		/// </summary>
		public void sendConfiguration()
		{
			sendMessageAndReceive(SystemConfiguration.SAVECONFIG, systemConfig.getBuffer());
			for(int i = 0; i < MODECOUNT; i++)
			{
				ModeConfigurationDataMessage mode = new ModeConfigurationDataMessage();
				mode.mode = i;
				mode.settings = modeConfig[i];
				sendMessageAndReceive(ModeConfigurationDataMessage.SAVEMODE, mode.getBuffer());
			}
			deviceConfig = getConfigBuffer();
			fireSystemConfigChanged();
		}

		/// <summary>
		/// Sets every value to its default (ConfigurationDefaultValues); notify raises
		/// SystemConfigChanged.
		/// </summary>
		public void resetConfiguration(bool notify)
		{
			foreach(KeyValuePair<string, long> pair in ConfigurationDefaultValues.getDefaults())
			{
				setValue(pair.Key, pair.Value);
			}
			if(notify)
			{
				fireSystemConfigChanged();
			}
		}

		public bool isSystemConfigChanged()
		{
			return (deviceConfig != null) && !deviceConfig.SequenceEqual(getConfigBuffer());
		}

		private byte[] getConfigBuffer()
		{
			List<byte> buffer = new List<byte>(systemConfig.getBuffer());
			foreach(ModeConfiguration mode in modeConfig)
			{
				buffer.AddRange(mode.getBuffer());
			}
			return buffer.ToArray();
		}

		/// <summary>
		/// The value a key names, or null if the key names no value.
		/// </summary>
		public long? getConfigValue(string key)
		{
			long value;
			string prefix = key.Substring(0, Math.Max(key.IndexOf('.'), 0));
			object root = getRoot(prefix);
			if((root != null) && ReflectionHelper.analyse(prefix, root).TryGetValue(key, out value))
			{
				return value;
			}
			return null;
		}

		/// <summary>
		/// Every value by its key, read in one pass over the system part and the modes.
		/// </summary>
		public Dictionary<string, long> getConfigValues()
		{
			Dictionary<string, long> values = ReflectionHelper.analyse("system", systemConfig);
			for(int i = 0; i < MODECOUNT; i++)
			{
				ReflectionHelper.analyse("mode" + (i + 1), modeConfig[i], values);
			}
			return values;
		}

		public void setConfigValue(string key, long value)
		{
			if(setValue(key, value))
			{
				fireSystemConfigChanged();
			}
		}

		private bool setValue(string key, long value)
		{
			int split = key.IndexOf('.');
			object root = (split > 0) ? getRoot(key.Substring(0, split)) : null;
			return (root != null) && ReflectionHelper.setAttribute(key.Substring(split + 1), value, root);
		}

		/// <summary>
		/// The object a key's first part names: "system" or "mode1" to "mode4"; null for any other.
		/// </summary>
		private object getRoot(string prefix)
		{
			if(prefix == "system")
			{
				return systemConfig;
			}
			for(int i = 0; i < MODECOUNT; i++)
			{
				if(prefix == "mode" + (i + 1))
				{
					return modeConfig[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Writes every configuration value as a "key=value" line (the keys of
		/// ConfigurationDefaultValues).
		/// </summary>
		public void saveSystemConfigToFile(string file)
		{
			List<string> lines = new List<string>();
			Dictionary<string, long> values = getConfigValues();
			foreach(string key in ConfigurationDefaultValues.getDefaults().Keys)
			{
				long value;
				lines.Add(key + "=" + (values.TryGetValue(key, out value) ? value.ToString() : ""));
			}
			File.WriteAllLines(file, lines);
		}

		/// <summary>
		/// Reads a file written by saveSystemConfigToFile; the values take effect when the
		/// configuration is sent.
		/// </summary>
		public void loadSystemConfigFromFile(string file)
		{
			foreach(string line in File.ReadAllLines(file))
			{
				int split = line.IndexOf('=');
				if(split > 0)
				{
					setValue(line.Substring(0, split), Convert.ToInt64(line.Substring(split + 1)));
				}
			}
			fireSystemConfigChanged();
		}

		private void fireSystemConfigChanged()
		{
			if(SystemConfigChanged != null)
			{
				SystemConfigChanged(this, EventArgs.Empty);
			}
		}
	}
}
