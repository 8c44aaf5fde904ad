/*
 * Holds a 16-bit count plus a fixed 1000-byte block, 2 + 1000 = 1002 bytes in all. fromBuffer
 * reads the count and then the whole block, and getBuffer writes them back in that order. Equals
 * compares the count and then the block byte by byte.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DriveAssistant_1_9_0.communication.messages
{
    public class DeviceTextMessage
    {
        public static byte GETDEVICETEXT = 100;
        public static byte SETDEVICETEXT = 101;

        public const int SIZE = 1002;
        public int configsize;
        /// <summary>
        /// CONFIG_SIZE is a const, so it can size this array even though it is declared a line
        /// below.
        /// </summary>
        public byte[] config = new byte[CONFIG_SIZE];
        public const int CONFIG_SIZE = 1000;

        public DeviceTextMessage(){}
        
        public DeviceTextMessage(byte[] buffer) {
          
            if (buffer.Length != this.getSize())
              throw new Exception("messagesize(" + this.getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");
            this.fromBuffer(buffer, 0);
        }

        public DeviceTextMessage(DeviceTextMessage obj){
            this.configsize = obj.configsize;
            // Only the array reference is assigned, so the copy and obj share one config array,
            // and a change to its bytes shows in both.
            this.config = obj.config;
        }

        public int getSize() { return DeviceTextMessage.SIZE; }
        
        public string getName() { return "DeviceTextMessage"; }
        
        public void fromBuffer(byte[] buffer, int position) {
            if (position + this.getSize() > buffer.Length)
              throw new Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + this.getSize() + " bytes)");

            this.configsize = NumberConvert.getUInt16(buffer, position);
            position += 2;
            
          
            // This always takes the full CONFIG_SIZE bytes, whatever configsize holds, and
            // replaces the array created by the field initialiser.
            this.config = NumberConvert.getBuffer(buffer, position, DeviceTextMessage.CONFIG_SIZE);
            position += DeviceTextMessage.CONFIG_SIZE;
            
        }
        public byte[] getBuffer() {
            List<byte> buffer = new List<byte>();
            

            buffer.AddRange(NumberConvert.toBufferUInt16(this.configsize));
            
          
            // The width passed is CONFIG_SIZE rather than configsize. This keeps the block in the
            // slot that fromBuffer expects after the 2-byte count.
            buffer.AddRange(NumberConvert.toBuffer(this.config, DeviceTextMessage.CONFIG_SIZE));
            
            return buffer.ToArray();
        }

        

        public bool Equals(DeviceTextMessage obj)
        {
            if (!this.configsize.Equals(obj.configsize)) return false;
            // StructuralEqualityComparer compares the arrays element by element rather than by
            // reference, so two instances with separate but equal blocks count as equal.
            if (!System.Collections.StructuralComparisons.StructuralEqualityComparer.Equals(this.config, obj.config)) return false;
           
            return true;
        }

        public void setDefaultValues()
        {
            throw new System.Exception("No default values available for this message");
        }
    }
}
