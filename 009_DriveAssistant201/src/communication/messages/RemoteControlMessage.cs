/*
 * Holds a nine-byte control frame: a one-byte checktime, signed 16-bit throttle and stear, and
 * unsigned 16-bit mode and gain. The array constructor or fromBuffer fill the fields at fixed
 * offsets, getBuffer writes them out in the same order, and REMOTECONTROL is the byte code kept
 * with it. Both directions hard-code the same widths, so SIZE, fromBuffer and getBuffer must
 * change together.
 */
using System;
using System.Collections.Generic;

namespace DriveAssistant_2_0_1.communication.messages
{
    public class RemoteControlMessage
    {
        /// <summary>
        /// checktime 1 + throttle 2 + stear 2 + mode 2 + gain 2 = 9.
        /// </summary>
        public const int SIZE = 9;

        public static byte REMOTECONTROL = 150;

        public int checktime;
        /// <summary>
        /// throttle and stear use the signed 16-bit converters in both directions, while mode and
        /// gain use the unsigned ones.
        /// </summary>
        public int throttle;
        public int stear;
        public int mode;
        public int gain;

        public RemoteControlMessage()
        {
        }

        public RemoteControlMessage(byte[] buffer)
        {
            if (buffer.Length != getSize())
                throw new Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");
            fromBuffer(buffer,0);
        }

        public RemoteControlMessage(RemoteControlMessage obj)
        {
            checktime = obj.checktime;
            throttle = obj.throttle;
            stear = obj.stear;
            mode = obj.mode;
            gain = obj.gain;
        }

        public int getSize()
        {
            return SIZE;
        }

        public string getName()
        {
            return "RemoteControlMessage";
        }

        public void fromBuffer(byte[] buffer, int position)
        {
            if ((position + getSize()) > buffer.Length)
                throw new Exception("buffersize(" + buffer.Length + " bytes) to small for message(" + getSize() + " bytes)");
            // Offsets from position: checktime 0, throttle 1, stear 3, mode 5, gain 7; gain's
            // second byte sits at position + 8, the ninth byte.
            checktime = Launcher.Communication.NumberConvert.getUInt8(buffer, position);
            position += 1;
            throttle = Launcher.Communication.NumberConvert.getInt16(buffer, position);
            position += 2;
            stear = Launcher.Communication.NumberConvert.getInt16(buffer, position);
            position += 2;
            mode = Launcher.Communication.NumberConvert.getUInt16(buffer, position);
            position += 2;
            gain = Launcher.Communication.NumberConvert.getUInt16(buffer, position);
            position += 2;

        }

        public byte[] getBuffer()
        {
            List<byte> buffer = new List<byte>();
            // Written in the same order fromBuffer reads, so the first byte of the output is
            // checktime and the last two are gain.
            buffer.AddRange(Launcher.Communication.NumberConvert.toBufferUInt8(checktime));
            buffer.AddRange(Launcher.Communication.NumberConvert.toBufferInt16(throttle));
            buffer.AddRange(Launcher.Communication.NumberConvert.toBufferInt16(stear));
            buffer.AddRange(Launcher.Communication.NumberConvert.toBufferUInt16(mode));
            buffer.AddRange(Launcher.Communication.NumberConvert.toBufferUInt16(gain));

            return buffer.ToArray();
        }

        public bool Equals(RemoteControlMessage obj)
        {
            // All five fields must match, checktime included.
            if (checktime.Equals(obj.checktime) &&
                throttle.Equals(obj.throttle) &&
                stear.Equals(obj.stear) &&
                mode.Equals(obj.mode) &&
                gain.Equals(obj.gain))
            { return true; }
            return false;
        }


        public void setDefaultValues()
        {
            throw new Exception("No default values available for this message");
        }
    }
}
