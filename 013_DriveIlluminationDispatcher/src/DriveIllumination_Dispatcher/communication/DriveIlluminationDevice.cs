using System;
using System.Runtime.CompilerServices;
using Launcher.Communication;
using Launcher.Device;

namespace DriveIllumination_Dispatcher.communication
{
    /// <summary>
    /// The dispatcher's session with one device, framed by MessageCoder, or by the connection itself
    /// where it frames messages. ConnectionStateChanged is raised once, when the connection is
    /// closed or a write to it fails (link lost).
    /// </summary>
    public class DriveIlluminationDevice
    {
        private static DriveIlluminationDevice instance = null;

        private DataConnectionInterface connection = null;
        private MessageCoder coder = null;

        public event EventHandler ConnectionStateChanged;

        public static DriveIlluminationDevice getInstance()
        {
            if (instance == null)
                instance = new DriveIlluminationDevice();

            return instance;
        }

        /// <summary>
        /// Drops the instance. With closeConnection false the connection stays open, for the
        /// plug-in that takes the device over.
        /// </summary>
        public static void dispose(bool closeConnection = true)
        {
            DriveIlluminationDevice device = instance;
            instance = null;

            if (device != null && closeConnection)
                device.close();
        }

        public void open(DataConnectionInterface connection)
        {
            this.connection = connection;
            this.coder = connection is MessageConnectionInterface ? null : new MessageCoder(connection);
        }

        public bool connected()
        {
            return connection != null;
        }

        public void setTimeout(int ms)
        {
            connection.readTimeout = ms;
            connection.writeTimeout = ms;
        }

        /// <summary>
        /// Null when not connected, when the write fails or when no valid reply comes.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public Message sendMessageAndReceive(byte id, byte[] data = null)
        {
            if (!connected())
                return null;

            if (!send(id, data))
            {
                close();
                return null;
            }

            return coder == null ? ((MessageConnectionInterface)connection).readMessage() : coder.readMessage();
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void sendMessage(byte id, byte[] data = null)
        {
            if (connected() && !send(id, data))
                close();
        }

        private bool send(byte id, byte[] data)
        {
            if (coder == null)
                return ((MessageConnectionInterface)connection).sendMessage(id, data);

            return coder.sendMessage(id, data);
        }

        private void close()
        {
            DataConnectionInterface closing = connection;
            connection = null;
            coder = null;

            if (closing == null)
                return;

            try
            {
                closing.close();
            }
            catch (Exception)
            {
            }

            if (ConnectionStateChanged != null)
                ConnectionStateChanged(this, EventArgs.Empty);
        }
    }
}
