/*
 * Groups four LEDFunctionConfiguration entries into one 28-byte message by laying their 7-byte
 * encodings end to end. Decoding, encoding, copying and comparison all delegate to the entries in
 * index order 0 to 3. As a result, entry i occupies bytes 7·i to 7·i + 6 after the start position.
 */
using Launcher.Communication;
using System;
using System.Collections.Generic;

namespace DriveIllumination_1_7_1.communication.messages
{
    
    public class LEDConfiguration : IMessageData
    {
        /// <summary>
        /// The message holds four entries of LEDFunctionConfiguration.SIZE bytes each, so the
        /// literal 7 here must track that constant.
        /// </summary>
        public const int SIZE = 7 * 4;
        /// <summary>
        /// The array is pre-filled with four instances so fromBuffer can decode into them in place.
        /// A null entry, or an array shorter than four, would make fromBuffer, getBuffer and Equals
        /// throw.
        /// </summary>
        public LEDFunctionConfiguration[] config = new LEDFunctionConfiguration[] { 
            new LEDFunctionConfiguration(),
            new LEDFunctionConfiguration(),
            new LEDFunctionConfiguration(),
            new LEDFunctionConfiguration()
        };

        // ************************** CONSTRUCTORS **************************************

        public LEDConfiguration()
        {
        }


        public LEDConfiguration(Byte[] buffer)
        {
            if (buffer.Length != getSize())
            {
                throw new System.Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");
            }
            fromBuffer(buffer, 0);
        }

        public LEDConfiguration(LEDConfiguration obj)
        {
            // A new array is built with new entries, so the copy shares no entry objects with obj.
            this.config = new LEDFunctionConfiguration[4];
            this.config[0] = new LEDFunctionConfiguration(obj.config[0]);
            this.config[1] = new LEDFunctionConfiguration(obj.config[1]);
            this.config[2] = new LEDFunctionConfiguration(obj.config[2]);
            this.config[3] = new LEDFunctionConfiguration(obj.config[3]);
        }


        // ********************************** INTERFACE IMPLEMENTATIONS ************************************

        public int getSize()
        {
            return SIZE;
        }

        public string getName()
        {
            return "LEDConfiguration";
        }

        public void fromBuffer(Byte[] buffer, int position)
        {
            // One check covers all four entries, so each entry's own fromBuffer check then passes
            // too, because all 28 bytes fit.
            if (position + getSize() > buffer.Length)
            {
                throw new System.Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + getSize() + " bytes)");
            }
            this.config[0].fromBuffer(buffer, position);
            // Advancing by the entry SIZE puts entry 1 at position + 7, entry 2 at position + 14
            // and entry 3 at position + 21.
            position += LEDFunctionConfiguration.SIZE;
            this.config[1].fromBuffer(buffer, position);
            position += LEDFunctionConfiguration.SIZE;
            this.config[2].fromBuffer(buffer, position);
            position += LEDFunctionConfiguration.SIZE;
            this.config[3].fromBuffer(buffer, position);
            position += LEDFunctionConfiguration.SIZE;
        }

        public Byte[] getBuffer()
        {
            List<Byte> bytelist = new List<Byte>();

            bytelist.AddRange(this.config[0].getBuffer());
            bytelist.AddRange(this.config[1].getBuffer());
            bytelist.AddRange(this.config[2].getBuffer());
            bytelist.AddRange(this.config[3].getBuffer());

            return bytelist.ToArray();
        }

        public Boolean Equals(LEDConfiguration obj)
        {
            // Each entry is compared with LEDFunctionConfiguration.Equals, in index order, and the
            // first mismatch returns false.
            if (this.config[0].Equals(obj.config[0]))
                if (this.config[1].Equals(obj.config[1]))
                    if (this.config[2].Equals(obj.config[2]))
                        if (this.config[3].Equals(obj.config[3]))
                            return true;
            return false;
        }

        public void setDefaultValues()
        {
            throw new System.Exception("No default values available for this message");
        }
    }
}
