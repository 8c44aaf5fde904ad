/*
 * Carries a baud rate and a command text in a fixed 68-byte layout under code 20. getBuffer writes
 * the baud rate as a 4-byte unsigned value, then the text in a 64-byte ASCII field. fromBuffer
 * reads the same fields in the same order from any offset, so both methods and SIZE (4+64) must
 * change together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Launcher.Communication;

namespace DriveAssistant_2_0_1.communication.messages
{
    public class BluetoothCommandMessage
    {
        public static byte BLUETOOTH_COMMAND = 20;

public const int SIZE = 68;

/// <summary>
/// Held as Int64 so the full unsigned 32-bit range read by fromBuffer fits without turning
/// negative.
/// </summary>
public Int64 baudrate = 0;
public String command = "";

        public BluetoothCommandMessage()
        {

        }

        public BluetoothCommandMessage(byte[] buffer)
        {
            // This constructor needs the exact length, while fromBuffer accepts a larger buffer
            // with an offset.
            if ( buffer.Length != this.getSize() )
            {
                throw (new Exception("messagesize(" + this.getSize().ToString() + " bytes) not equal to buffersize(" + buffer.Length.ToString() + " bytes)"));
            }
            this.fromBuffer(buffer, 0);
        }

        public BluetoothCommandMessage(BluetoothCommandMessage obj)
        {
this.baudrate = obj.baudrate;
this.command = obj.command;

        }

        public int getSize()
        {
            return SIZE;
        }

        public String getName()
        {
            return "BluetoothCommandMessage";
        }

        public void fromBuffer(byte[] buffer, int position)
        {
            // Example: a 100-byte buffer at position 40 needs 40+68=108 bytes, so it throws.
            if (position + this.getSize() > buffer.Length)
            {
                throw (new Exception("buffersize(" + buffer.Length.ToString() + " bytes) to small for message(" + this.getSize().ToString() + " bytes)"));
            }

this.baudrate = NumberConvert.getUInt32(buffer, position);
// position is a by-value copy, so these increments never move the caller's offset; a caller
// reading several messages must add getSize() itself.
position += 4;
this.command = NumberConvert.getStringASCII(buffer, position, 64);
position += 64;

        }

        public byte[] getBuffer()
        {
            List<Byte> buffer = new List<Byte>();

buffer.AddRange(NumberConvert.toBufferUInt32(this.baudrate));
buffer.AddRange(NumberConvert.toBufferStringASCII(this.command, 64));

            return buffer.ToArray();
        }

        public Boolean Equals(BluetoothCommandMessage obj)
        {
            if (this.baudrate.Equals(obj.baudrate) && this.command.Equals(obj.command)) 
            {
                return true;
            }
            return false;
        }

        public void setDefaultValues()
        {
            throw(new Exception("No default values available for this message"));
        }
    }
}
