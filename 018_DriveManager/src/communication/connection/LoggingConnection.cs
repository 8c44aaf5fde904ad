using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using DriveManager.communication.connection;

namespace DriveManager.communication.connection
{
    /// <summary>
    /// Decorator that writes every byte read, every write size and every framed message ID to a
    /// shared log file, then passes each call on to the wrapped connection.
    /// </summary>
    public class LoggingConnection : IConnection
    {
        private IConnection connection;
        private StreamWriter logwriter;
        private int receiveCount;

        public LoggingConnection(IConnection connection) 
        {
            this.connection = connection;

            // The folder is under the user's documents; CreateDirectory does nothing if it already
            // exists.
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Drive Manager\\Logfiles\\");
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, "ConnectionLog.txt");

            receiveCount = 0;
            // Opens in append mode, so each connection adds a block to the same file instead of
            // replacing it.
            logwriter = new StreamWriter(file,true);
            logwriter.WriteLine();
            logwriter.WriteLine();
            logwriter.WriteLine();
            logwriter.WriteLine("Connection opened: "+DateTime.Now.ToString("dd.MM.yyyy HH:ss"));
            // The info indexer throws if the wrapped connection has no DEVICE_TYPE or
            // DEVICE_SINGLEWIRE entry, and then the constructor fails.
            logwriter.WriteLine("  Type:       " + connection.info["DEVICE_TYPE"]);
            logwriter.WriteLine("  Singlewire: " + connection.info["DEVICE_SINGLEWIRE"]);
            logwriter.WriteLine();
        }

        public int bytesSend { get { return connection.bytesSend; } }

        public int bytesReceived { get { return connection.bytesReceived; } }

        public int readTimeout { get { return connection.readTimeout; } set { connection.readTimeout = value; } }

        public int writeTimeout { get { return connection.writeTimeout; } set { connection.writeTimeout = value; } }

        public Dictionary<string, string> info { get { return connection.info; } }

        public int getBaseReadTimeOut()
        {
            return connection.getBaseReadTimeOut();
        }

        public bool available()
        {
            return connection.available();
        }

        public void close()
        {
            logwriter.WriteLine("Connection closed");
            logwriter.Dispose();
            connection.close();
        }

        public byte readByte()
        {
            // Counts the bytes received since the last writeBytes, so each logged byte is numbered
            // from 1 within one reply.
            receiveCount++;
            byte data = connection.readByte();
            logwriter.WriteLine("<- "+receiveCount.ToString()+": "+data.ToString());
            // Flushes after every line so the log stays complete even if the process stops
            // mid-exchange.
            logwriter.Flush();
            return data;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public Launcher.Communication.Message readMessage(bool retry = true)
        {
            logwriter.WriteLine();
            logwriter.WriteLine("Reading message");
            logwriter.Flush();
            return connection.readMessage(retry);
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public bool sendMessage(byte messageID, byte[] data = null)
        {
            logwriter.WriteLine();
            logwriter.WriteLine("Sending message: "+messageID.ToString());
            logwriter.Flush();
            return connection.sendMessage(messageID, data);
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public Launcher.Communication.Message sendMessageAndReceive(byte messageID, byte[] data = null, bool retry = true)
        {
            // Goes through this class's own sendMessage and readMessage so both steps are logged;
            // the lock is re-entrant, so the nested synchronized calls do not deadlock.
            sendMessage(messageID, data);
            return readMessage(retry);
        }

        public void setSingleWire(bool singleWire)
        {
            connection.setSingleWire(singleWire);
        }

        public bool writeBytes(byte[] buffer)
        {
            // A new write starts a new reply, so the received-byte numbering restarts at zero.
            receiveCount = 0;
            logwriter.WriteLine("-> " + buffer.Length.ToString() + " bytes");
            logwriter.Flush();
            return connection.writeBytes(buffer);
        }
    }
}
