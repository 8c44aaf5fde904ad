using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace DriveAssistant_2_0_1.communication
{
    /// <summary>
    /// Holds the message descriptions of res/messages.xml, so that the pages know the range of a
    /// configuration value. The file holds
    ///   &lt;messages&gt;
    ///     &lt;message name="Configuration"&gt;
    ///       &lt;field name="system" type="SystemConfiguration"/&gt;
    ///     &lt;/message&gt;
    ///     &lt;message name="SystemConfiguration"&gt;
    ///       &lt;field name="expert" type="uint8" min="0" max="1"/&gt;
    ///       &lt;field name="rcout" type="ServoConfiguration"/&gt;
    ///     &lt;/message&gt;
    ///   &lt;/messages&gt;
    /// A field's type is a number type (uint8, int8, uint16, int16, uint32, int32), which gives
    /// its range unless min/max say otherwise, or the name of another message, whose fields then
    /// follow its name in a dotted key ("system.rcout.0.middlepos"; an array index is skipped).
    /// </summary>
    public class MessageFactory
    {
        private static MessageFactory instance = null;

        private Dictionary<string, MessageDescription> messages = new Dictionary<string, MessageDescription>();

        public static MessageFactory getInstance()
        {
            if (instance == null)
            {
                instance = new MessageFactory();
            }
            return instance;
        }

        public static void dispose()
        {
            instance = null;
        }

        /// <summary>
        /// Adds the messages of the given xml text; a message loaded again replaces the older one.
        /// </summary>
        public void load(string xml)
        {
            XElement root = XElement.Parse(xml);
            foreach (XElement m in root.Elements("message"))
            {
                MessageDescription message = new MessageDescription(this, (string)m.Attribute("name"));
                foreach (XElement f in m.Elements("field"))
                {
                    message.fields[(string)f.Attribute("name")] = new Field(f);
                }
                messages[message.name] = message;
            }
        }

        /// <summary>
        /// Throws KeyNotFoundException for a message that was not loaded.
        /// </summary>
        public MessageDescription getMessage(string name)
        {
            return messages[name];
        }

        public class MessageDescription
        {
            public readonly string name;
            internal readonly Dictionary<string, Field> fields = new Dictionary<string, Field>();
            private MessageFactory factory;

            internal MessageDescription(MessageFactory factory, string name)
            {
                this.factory = factory;
                this.name = name;
            }

            /// <summary>
            /// The field a dotted key names; throws KeyNotFoundException if there is none.
            /// </summary>
            public Field getField(string key)
            {
                string[] parts = key.Split('.');
                Field field = fields[parts[0]];
                for (int i = 1; i < parts.Length; i++)
                {
                    int index;
                    if (int.TryParse(parts[i], out index))
                    {
                        continue;
                    }
                    field = factory.getMessage(field.type).fields[parts[i]];
                }
                return field;
            }
        }

        public class Field
        {
            public readonly string name;
            public readonly string type;
            private long minValue;
            private long maxValue;

            internal Field(XElement element)
            {
                name = (string)element.Attribute("name");
                type = (string)element.Attribute("type") ?? "int32";
                switch (type)
                {
                    case "uint8": minValue = 0; maxValue = byte.MaxValue; break;
                    case "int8": minValue = sbyte.MinValue; maxValue = sbyte.MaxValue; break;
                    case "uint16": minValue = 0; maxValue = ushort.MaxValue; break;
                    case "int16": minValue = short.MinValue; maxValue = short.MaxValue; break;
                    case "uint32": minValue = 0; maxValue = uint.MaxValue; break;
                    default: minValue = int.MinValue; maxValue = int.MaxValue; break;
                }
                if (element.Attribute("min") != null)
                {
                    minValue = (long)element.Attribute("min");
                }
                if (element.Attribute("max") != null)
                {
                    maxValue = (long)element.Attribute("max");
                }
            }

            public long getMinValue()
            {
                return minValue;
            }

            public long getMaxValue()
            {
                return maxValue;
            }
        }
    }
}
