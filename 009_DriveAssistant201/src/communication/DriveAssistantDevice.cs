using System;
using System.Collections.Generic;
using System.Linq;
using Launcher.Communication;
using Launcher.Device;
using DriveAssistant_2_0_1.communication.messages;
using DriveAssistant_2_0_1.util;
using ErrorLogger = DriveIllumination_Dispatcher.util.ErrorLogger;

namespace DriveAssistant_2_0_1.communication
{
    /// <summary>
    /// The session with one Drive Assistant: frames the messages on the launcher's connection
    /// (MessageCoder, or the connection itself where it frames messages), keeps what was read from
    /// the device and the configuration being edited, and tells the pages by events.
    /// </summary>
    public class DriveAssistantDevice
    {
        private static DriveAssistantDevice instance = null;

        private DataConnectionInterface connection = null;
        private MessageCoder coder = null;
        private bool isConnected = false;

        /// <summary>
        /// the configuration as last read from or sent to the device
        /// </summary>
        private byte[] deviceConfig = null;

        public VersionMessage versionInfo = null;
        public Configuration systemConfig = null;
        public DeviceInfoMessage deviceInfo = null;
        public StatusMessage statusData = null;
        public ErrorLog errorLog = null;
        public RAWRCInputMessage rcInput = null;

        public event EventHandler ConnectionStateChanged;
        public event EventHandler VersionInfoAvailable;
        public event EventHandler SystemConfigAvailable;
        public event EventHandler SystemConfigChanged;
        public event EventHandler StatusDataAvailable;
        public event EventHandler ErrorLogAvailable;
        public event EventHandler RCInputAvailable;
        public event EventHandler DeviceInfoAvailable;

        public static DriveAssistantDevice getInstance()
        {
            if (instance == null)
            {
                instance = new DriveAssistantDevice();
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
            this.coder = connection is MessageConnectionInterface ? null : new MessageCoder(connection);
            isConnected = true;
            fire(ConnectionStateChanged);
        }

        /// <summary>
        /// Closes the connection; ConnectionStateChanged is raised once, when the state changes.
        /// </summary>
        public void close()
        {
            if (!isConnected)
            {
                return;
            }
            isConnected = false;
            try
            {
                connection.close();
            }
            catch (Exception)
            {
            }
            fire(ConnectionStateChanged);
        }

        public bool connected()
        {
            return isConnected;
        }

        public int getTimeout()
        {
            return connection.readTimeout;
        }

        public void setTimeout(int timeout)
        {
            connection.readTimeout = timeout;
        }

        /// <summary>
        /// Drops the bytes that arrived and were not read, e.g. a late reply.
        /// </summary>
        public void clearInputQueue()
        {
            while (connection.available())
            {
                connection.readByte();
            }
        }

        public bool sendMessage(byte messageID, byte[] data = null)
        {
            if (coder == null)
            {
                return ((MessageConnectionInterface)connection).sendMessage(messageID, data);
            }
            return coder.sendMessage(messageID, data);
        }

        /// <summary>
        /// The next message, null if none could be read (then also written to the error log).
        /// </summary>
        public Message readMessage()
        {
            Message message = coder == null ? ((MessageConnectionInterface)connection).readMessage() : coder.readMessage();
            if (message == null)
            {
                log("No message from the device");
            }
            return message;
        }

        /// <summary>
        /// Sends a message and reads the reply; null if there is none (logError: then also written
        /// to the error log).
        /// </summary>
        public Message sendMessageAndReceive(byte messageID, byte[] data = null, bool retry = true, bool logError = true)
        {
            Message message = coder == null ? ((MessageConnectionInterface)connection).sendMessageAndReceive(messageID, data, retry) : coder.sendMessageAndReceive(messageID, data, retry);
            if (message == null && logError)
            {
                log("No reply from the device to message " + messageID);
            }
            return message;
        }

        private static void log(string text)
        {
            try
            {
                // thrown, so that the entry gets the stack trace ErrorLogger writes
                throw new Exception(text);
            }
            catch (Exception ex)
            {
                // a log that cannot be written must not break the communication
                try
                {
                    ErrorLogger.write(ex, "DriveAssistantDevice");
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// The reply's data to a request. No reply even after the resend means the link is lost:
        /// the session is closed. That and another reply (e.g. an error message) throw.
        /// </summary>
        private byte[] request(byte messageID, byte[] data = null)
        {
            Message reply = sendMessageAndReceive(messageID, data, true, false);
            if (reply == null)
            {
                close();
                throw new Exception("No reply from the device to message " + messageID);
            }
            if (reply.messageID != messageID)
            {
                throw new Exception("The device answered message " + messageID + " with message " + reply.messageID);
            }
            return reply.data;
        }

        public void readVersion()
        {
            versionInfo = new VersionMessage(request(VersionMessage.GETVERSION));
            fire(VersionInfoAvailable);
        }

        /// <summary>
        /// Reads the system part and the three modes (device modes 0-2 are mode1-3).
        /// </summary>
        public void readConfiguration()
        {
            Configuration config = new Configuration();
            config.system = new SystemConfiguration(request(SystemConfiguration.GETCONFIG));
            for (int mode = 1; mode <= 3; mode++)
            {
                ModeConfigurationMessage get = new ModeConfigurationMessage();
                get.mode = mode - 1;
                setMode(config, mode, new ModeConfigurationDataMessage(request(ModeConfigurationDataMessage.GETMODE, get.getBuffer())).settings);
            }
            systemConfig = config;
            deviceConfig = config.getBuffer();
            fire(SystemConfigAvailable);
        }

        public void readDeviceInfo()
        {
            deviceInfo = new DeviceInfoMessage(request(DeviceInfoMessage.GET_DEVICEINFO));
            fire(DeviceInfoAvailable);
        }

        public void readStatusData()
        {
            statusData = new StatusMessage(request(StatusMessage.GETSTATUS));
            fire(StatusDataAvailable);
        }

        public void readErrorLog()
        {
            errorLog = new ErrorLog(request(ErrorLog.GETERRORLOG));
            fire(ErrorLogAvailable);
        }

        public void readRCInput()
        {
            rcInput = new RAWRCInputMessage(request(RAWRCInputMessage.GETRAWRCINPUT));
            fire(RCInputAvailable);
        }

        /// <summary>
        /// Sets and saves the system part and the three modes on the device; readBack reads the
        /// configuration again afterwards.
        /// </summary>
        public void sendConfiguration(bool readBack)
        {
            request(SystemConfiguration.SETCONFIG, systemConfig.system.getBuffer());
            request(SystemConfiguration.SAVECONFIG);
            for (int mode = 1; mode <= 3; mode++)
            {
                ModeConfigurationDataMessage set = new ModeConfigurationDataMessage();
                set.mode = mode - 1;
                set.settings = getMode(systemConfig, mode);
                request(ModeConfigurationDataMessage.SETMODE, set.getBuffer());
                ModeConfigurationMessage save = new ModeConfigurationMessage();
                save.mode = mode - 1;
                request(ModeConfigurationDataMessage.SAVEMODE, save.getBuffer());
            }
            deviceConfig = systemConfig.getBuffer();
            if (readBack)
            {
                readConfiguration();
            }
            else
            {
                fire(SystemConfigChanged);
            }
        }

        /// <summary>
        /// Sets the configuration to the defaults (not sent yet); fireEvent raises
        /// SystemConfigChanged.
        /// </summary>
        public void resetConfiguration(bool fireEvent)
        {
            systemConfig = ConfigHelper.getDefaultConfig();
            if (fireEvent)
            {
                fire(SystemConfigChanged);
            }
        }

        /// <summary>
        /// The value of a dotted key ("system.rcout.0.middlepos", "mode2.stear.gain_p"), null if
        /// there is none.
        /// </summary>
        public long? getConfigValue(string key)
        {
            long value;
            if (systemConfig != null && ReflectionHelper.analyse("", systemConfig).TryGetValue(key, out value))
            {
                return value;
            }
            return null;
        }

        public void setConfigValue(string key, long value)
        {
            if (ReflectionHelper.setAttribute(key, value, systemConfig))
            {
                fire(SystemConfigChanged);
            }
        }

        /// <summary>
        /// true while the configuration differs from what was last read or sent
        /// </summary>
        public bool isSystemConfigChanged()
        {
            return systemConfig != null && (deviceConfig == null || !systemConfig.getBuffer().SequenceEqual(deviceConfig));
        }

        public void fireSystemConfigAvailable()
        {
            fire(SystemConfigAvailable);
        }

        /// <summary>
        /// Takes the chosen parts of a .daconf file into the configuration; returns its comment.
        /// </summary>
        public string loadSystemConfigFromFile(string file, bool system, bool mode1, bool mode2, bool mode3)
        {
            ConfigHelper helper = new ConfigHelper();
            Configuration loaded = helper.loadConfigFromFile(file);
            if (loaded == null)
            {
                throw new Exception("No configuration in " + file);
            }
            if (system)
            {
                systemConfig.system = loaded.system;
            }
            if (mode1)
            {
                systemConfig.mode1 = loaded.mode1;
            }
            if (mode2)
            {
                systemConfig.mode2 = loaded.mode2;
            }
            if (mode3)
            {
                systemConfig.mode3 = loaded.mode3;
            }
            fire(SystemConfigAvailable);
            fire(SystemConfigChanged);
            return helper.comment;
        }

        public void saveSystemConfigToFile(string file, string username, string comment)
        {
            ConfigHelper.saveToFile(file, systemConfig, versionInfo, deviceInfo != null ? deviceInfo.name : "", deviceInfo != null ? deviceInfo.description : "", username, comment);
        }

        /// <summary>
        /// Takes a mode profile (.daprofile) into mode 1-3.
        /// </summary>
        public void loadModeConfigFromFile(string file, int mode)
        {
            setMode(systemConfig, mode, new ConfigHelper().loadModeFromFile(file, "mode" + mode + "."));
            fire(SystemConfigAvailable);
            fire(SystemConfigChanged);
        }

        public void copyProfile(int fromMode, int toMode)
        {
            setMode(systemConfig, toMode, new ModeConfiguration(getMode(systemConfig, fromMode)));
            fire(SystemConfigAvailable);
            fire(SystemConfigChanged);
        }

        private static ModeConfiguration getMode(Configuration config, int mode)
        {
            return mode == 1 ? config.mode1 : mode == 2 ? config.mode2 : config.mode3;
        }

        private static void setMode(Configuration config, int mode, ModeConfiguration settings)
        {
            if (mode == 1)
            {
                config.mode1 = settings;
            }
            else if (mode == 2)
            {
                config.mode2 = settings;
            }
            else
            {
                config.mode3 = settings;
            }
        }

        private void fire(EventHandler handler)
        {
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
