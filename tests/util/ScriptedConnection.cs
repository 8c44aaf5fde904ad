using System;
using System.Collections.Generic;
using Launcher.Communication;
using Launcher.Device;

namespace Tests.util
{
    /// <summary>
    /// A link the test drives: what the code writes is kept in Written, what it reads comes from
    /// the queued bytes; reading past them throws, as a timed-out link does.
    /// </summary>
    public class ScriptedConnection : DataConnectionInterface
    {
        public readonly List<byte> Written = new List<byte>();
        private readonly Queue<byte> input = new Queue<byte>();

        public int readTimeout { get; set; }
        public int writeTimeout { get; set; }
        public Dictionary<string, string> info { get; } = new Dictionary<string, string>();

        public void queue(byte[] bytes)
        {
            foreach (byte b in bytes) input.Enqueue(b);
        }

        /// <summary>a frame as a device sends it, made by MessageCoder itself</summary>
        public static byte[] frame(byte id, byte[] data)
        {
            ScriptedConnection c = new ScriptedConnection();
            new MessageCoder(c).sendMessage(id, data);
            return c.Written.ToArray();
        }

        /// <summary>the frames the code wrote, read back as messages</summary>
        public List<Message> sentMessages()
        {
            ScriptedConnection readBack = new ScriptedConnection();
            readBack.queue(Written.ToArray());
            List<Message> messages = new List<Message>();
            while (readBack.available())
                messages.Add(new MessageCoder(readBack).readMessage(false));
            return messages;
        }

        public bool writeBytes(byte[] buffer) { Written.AddRange(buffer); return true; }
        public bool available() { return input.Count > 0; }
        public byte readByte()
        {
            if (input.Count == 0) throw new TimeoutException();
            return input.Dequeue();
        }
        public void close() { }
    }
}
