/*
 * Packs an id byte followed by a 16-bit voltage_drive value into 3 bytes. fromBuffer reads them in
 * that order from a given position, getBuffer writes them back the same way, and Equals compares
 * both. The copy constructor copies the two value fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DriveAssistant_1_9_0.communication.messages
{
    public class GetDriveAssistantStateMessageInjectDriveVoltage
    {
        /// <summary>
        /// The size is 1 byte for id plus 2 bytes for voltage_drive.
        /// </summary>
        public const int SIZE = 3;
        public int id;
        public int voltage_drive;

        public GetDriveAssistantStateMessageInjectDriveVoltage(){}
        
        public GetDriveAssistantStateMessageInjectDriveVoltage(byte[] buffer) {
          
            // The buffer length must equal 3 exactly; a 4-byte array throws even though it holds
            // enough bytes.
            if (buffer.Length != this.getSize())
              throw new Exception("messagesize(" + this.getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");
            this.fromBuffer(buffer, 0);
        }

        public GetDriveAssistantStateMessageInjectDriveVoltage(GetDriveAssistantStateMessageInjectDriveVoltage obj){
            this.id = obj.id;
            this.voltage_drive = obj.voltage_drive;
        }

        public int getSize() { return GetDriveAssistantStateMessageInjectDriveVoltage.SIZE; }
        
        public string getName() { return "GetDriveAssistantStateMessageInjectDriveVoltage"; }
        
        public void fromBuffer(byte[] buffer, int position) {
            // For example, position 2 on a 5-byte array passes, because 2 + 3 = 5. On a 4-byte
            // array it throws before any field is read, which leaves the old values in place.
            if (position + this.getSize() > buffer.Length)
              throw new Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + this.getSize() + " bytes)");

            this.id = NumberConvert.getUInt8(buffer, position);
            position += 1;
            
          
            // voltage_drive starts one byte after id, at position + 1.
            this.voltage_drive = NumberConvert.getUInt16(buffer, position);
            position += 2;
            
        }
        public byte[] getBuffer() {
            List<byte> buffer = new List<byte>();
            

            buffer.AddRange(NumberConvert.toBufferUInt8(this.id));
            
          
            // voltage_drive is written after id with the same 16-bit unsigned helper that
            // fromBuffer reads it with.
            buffer.AddRange(NumberConvert.toBufferUInt16(this.voltage_drive));
            
            return buffer.ToArray();
        }

        

        /// <summary>
        /// A null argument throws NullReferenceException when obj.id is read.
        /// </summary>
        public bool Equals(GetDriveAssistantStateMessageInjectDriveVoltage obj)
        {
            if (!this.id.Equals(obj.id)) return false;
            if (!this.voltage_drive.Equals(obj.voltage_drive)) return false;
           
            return true;
        }

        public void setDefaultValues()
        {
            throw new System.Exception("No default values available for this message");
        }
    }
}
