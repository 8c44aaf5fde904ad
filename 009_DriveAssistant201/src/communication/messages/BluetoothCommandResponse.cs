/*
 * Holds a one-byte result and a reply text in a 33-byte layout. fromBuffer reads an unsigned byte,
 * then a 32-byte ASCII field, and getBuffer writes them in the same order, so SIZE is 1+32. Its
 * static code is 20, the same value BluetoothCommandMessage uses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Launcher.Communication;

namespace DriveAssistant_2_0_1.communication.messages
{
    public class BluetoothCommandResponse
    {
        public static byte BLUETOOTH_RESPONSE = 20;
        
        public const int SIZE = 33;

        public int result = 0;
        public String reply = "";

        public BluetoothCommandResponse()
        {

        }

        public BluetoothCommandResponse(byte[] buffer)
        {
            // Any length but 33 is rejected, for example a 34-byte buffer, even though fromBuffer
            // alone would read that buffer's first 33 bytes.
            if ( buffer.Length != this.getSize() )
            {
                throw (new Exception("messagesize(" + this.getSize().ToString() + " bytes) not equal to buffersize(" + buffer.Length.ToString() + " bytes)"));
            }
            this.fromBuffer(buffer, 0);
        }

        public BluetoothCommandResponse(BluetoothCommandResponse obj)
        {
            this.result = obj.result;
            this.reply = obj.reply;
        }

        public int getSize()
        {
            return SIZE;
        }

        public String getName()
        {
            return "BluetoothCommandResponse";
        }

        public void fromBuffer(byte[] buffer, int position)
        {
            if (position + this.getSize() > buffer.Length)
            {
                throw (new Exception("buffersize(" + buffer.Length.ToString() + " bytes) to small for message(" + this.getSize().ToString() + " bytes)"));
            }

// The unsigned byte range 0–255 fits in the int field.
this.result = NumberConvert.getUInt8(buffer, position);
position += 1;
this.reply = NumberConvert.getStringASCII(buffer, position, 32);
position += 32;

        }

        public byte[] getBuffer()
        {
            List<Byte> buffer = new List<Byte>();

buffer.AddRange(NumberConvert.toBufferUInt8(this.result));
buffer.AddRange(NumberConvert.toBufferStringASCII(this.reply, 32));

            return buffer.ToArray();
        }

        public Boolean Equals(BluetoothCommandResponse obj)
        {
            // With a null argument this throws NullReferenceException on obj.result instead of
            // returning false.
            if (this.result.Equals(obj.result) && this.reply.Equals(obj.reply)) 
            {
                return true;
            }
            return false;
        }

        public void setDefaultValues()
        {
            // Always throws, so this method cannot reset the fields; a new instance starts at 0
            // and an empty reply.
            throw(new Exception("No default values available for this message"));
        }
    }
}
