/*
 * Holds one configuration: a one-byte activation value followed by twelve LEDConfiguration blocks,
 * and converts it to and from a fixed byte layout. fromBuffer and getBuffer walk the fields in the
 * same order, activation first and then led[0] to led[11], handing each block to
 * LEDConfiguration's own fromBuffer or getBuffer, so a buffer made by getBuffer reads back into
 * equal values. The buffer constructor checks the length before decoding. setDefaultValues writes
 * into the twelve LED objects in place, so it depends on the field initializer having created
 * them. ModeConfigurationDataMessage embeds one instance after its three header bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Launcher.Communication;

namespace DriveIllumination_1_7_1.communication.messages
{
    public class ModeConfiguration : IMessageData
    {
        /// <summary>
        /// SIZE is 337 bytes: 1 for activation plus 12 blocks of 28. The 28 is written out here,
        /// but fromBuffer advances by LEDConfiguration.SIZE, so the two must stay equal for the
        /// length checks to match what is actually read.
        /// </summary>
        public const int SIZE = 1 + 12*28;
        
        /// <summary>
        /// Occupies the first byte of the layout, ahead of every LED block, and is read and written
        /// through NumberConvert's UInt8 helpers.
        /// </summary>
        public int activation;
        /// <summary>
        /// The initializer fills all twelve slots when the object is created, before any
        /// constructor body runs, so the buffer constructor's fromBuffer call and setDefaultValues
        /// can write into led[n] without creating objects first; the copy constructor replaces this
        /// array with one of its own.
        /// </summary>
        public LEDConfiguration[] led = new LEDConfiguration[12] { new LEDConfiguration(), new LEDConfiguration(), new LEDConfiguration(), new LEDConfiguration(),
                                                                    new LEDConfiguration(), new LEDConfiguration(), new LEDConfiguration(), new LEDConfiguration(),
                                                                    new LEDConfiguration(), new LEDConfiguration(), new LEDConfiguration(), new LEDConfiguration()};

        /// <summary>
        /// Leaves activation at 0 and the twelve LED objects as LEDConfiguration's parameterless
        /// constructor makes them; setDefaultValues has to be called separately to get the defined
        /// defaults.
        /// </summary>
        public ModeConfiguration()
        {
        }

        /// <summary>
        /// Accepts only a buffer of exactly SIZE (337) bytes and throws otherwise, so a whole
        /// 340-byte ModeConfigurationDataMessage buffer is rejected here; an embedded block has to
        /// be read with fromBuffer and an offset. A null buffer throws NullReferenceException at
        /// the Length access.
        /// </summary>
        public ModeConfiguration(byte[] buffer)
        {
            if (buffer.Length != getSize()) throw new Exception("messagesize(" + getSize().ToString() + " bytes) not equal to buffersize(" + buffer.Length.ToString() + " bytes)");
            fromBuffer(buffer, 0);
        }

        /// <summary>
        /// Copies activation and builds a new twelve-slot array of new LEDConfiguration objects,
        /// each constructed from the matching element of obj, so the two instances do not share the
        /// array or its element objects. A null obj, or one whose led array holds fewer than twelve
        /// entries, makes this throw.
        /// </summary>
        public ModeConfiguration(ModeConfiguration obj)
        {
            activation = obj.activation;
            // Replaces the array made by the field initializer; the twelve objects created there
            // are dropped.
            led = new LEDConfiguration[12];
            led[0] = new LEDConfiguration(obj.led[0]);
            led[1] = new LEDConfiguration(obj.led[1]);
            led[2] = new LEDConfiguration(obj.led[2]);
            led[3] = new LEDConfiguration(obj.led[3]);
            led[4] = new LEDConfiguration(obj.led[4]);
            led[5] = new LEDConfiguration(obj.led[5]);
            led[6] = new LEDConfiguration(obj.led[6]);
            led[7] = new LEDConfiguration(obj.led[7]);
            led[8] = new LEDConfiguration(obj.led[8]);
            led[9] = new LEDConfiguration(obj.led[9]);
            led[10] = new LEDConfiguration(obj.led[10]);
            led[11] = new LEDConfiguration(obj.led[11]);
        }

        /// <summary>
        /// Returns the fixed SIZE; both the bound check in fromBuffer and the exact-length check in
        /// the buffer constructor rely on it.
        /// </summary>
        public int getSize()
        {
            return SIZE;
        }

        public string getName()
        {
            return "ModeConfiguration";
        }

        /// <summary>
        /// Decodes SIZE bytes starting at position. The check allows trailing bytes: with a
        /// 340-byte buffer, position 3 passes (3 + 337 = 340) but position 4 throws (341 &gt; 340).
        /// position is a local copy, so the caller's offset is not moved and the caller must
        /// advance it by SIZE, as ModeConfigurationDataMessage does.
        /// </summary>
        public void fromBuffer(Byte[] buffer, int position)
        {
            if ((position +  getSize()) > buffer.Length) throw new Exception("buffersize(" + buffer.Length.ToString() + " bytes) to small for message(" + getSize().ToString() + " bytes)");

            // activation is taken from the byte at position itself, before any LED block.
            activation = NumberConvert.getUInt8(buffer, position); position += 1;
            // Each LEDConfiguration takes 28 bytes, so LED n starts at position + 1 + 28*n and
            // led[11] at position + 309.
            led[0].fromBuffer(buffer, position); position += LEDConfiguration.SIZE;
            led[1].fromBuffer(buffer, position); position += LEDConfiguration.SIZE;
            led[2].fromBuffer(buffer, position); position += LEDConfiguration.SIZE;
            led[3].fromBuffer(buffer, position); position += LEDConfiguration.SIZE;
            led[4].fromBuffer(buffer, position); position += LEDConfiguration.SIZE;
            led[5].fromBuffer(buffer, position); position += LEDConfiguration.SIZE;
            led[6].fromBuffer(buffer, position); position += LEDConfiguration.SIZE;
            led[7].fromBuffer(buffer, position); position += LEDConfiguration.SIZE;
            led[8].fromBuffer(buffer, position); position += LEDConfiguration.SIZE;
            led[9].fromBuffer(buffer, position); position += LEDConfiguration.SIZE;
            led[10].fromBuffer(buffer, position); position += LEDConfiguration.SIZE;
            // The last advance leaves the local position at the start plus 337, one past this
            // block; the value is not returned.
            led[11].fromBuffer(buffer, position); position += LEDConfiguration.SIZE;
        }

        /// <summary>
        /// Writes in exactly the order fromBuffer reads: activation as one byte, then led[0] to
        /// led[11]. The result is 1 byte plus whatever each LEDConfiguration.getBuffer returns,
        /// which equals SIZE only while each block yields 28 bytes. Reordering any line here or in
        /// fromBuffer breaks the round trip.
        /// </summary>
        public byte[] getBuffer()
        {
            List<byte> buffer = new List<byte>();
            buffer.AddRange(NumberConvert.toBufferUInt8(activation));
            buffer.AddRange(led[0].getBuffer());
            buffer.AddRange(led[1].getBuffer());
            buffer.AddRange(led[2].getBuffer());
            buffer.AddRange(led[3].getBuffer());
            buffer.AddRange(led[4].getBuffer());
            buffer.AddRange(led[5].getBuffer());
            buffer.AddRange(led[6].getBuffer());
            buffer.AddRange(led[7].getBuffer());
            buffer.AddRange(led[8].getBuffer());
            buffer.AddRange(led[9].getBuffer());
            buffer.AddRange(led[10].getBuffer());
            buffer.AddRange(led[11].getBuffer());

            return buffer.ToArray();
        }

        /// <summary>
        /// Compares activation and then each LED in index order through LEDConfiguration.Equals,
        /// and &amp;&amp; stops at the first difference. This is an overload taking
        /// ModeConfiguration, not an override of Object.Equals(object), so a call through an
        /// object-typed reference falls back to reference equality. A null obj throws
        /// NullReferenceException.
        /// </summary>
        public bool Equals(ModeConfiguration obj)
        {
            if (activation.Equals(obj.activation) == true &&
                led[0].Equals(obj.led[0]) == true &&
                led[1].Equals(obj.led[1]) == true &&
                led[2].Equals(obj.led[2]) == true &&
                led[3].Equals(obj.led[3]) == true &&
                led[4].Equals(obj.led[4]) == true &&
                led[5].Equals(obj.led[5]) == true &&
                led[6].Equals(obj.led[6]) == true &&
                led[7].Equals(obj.led[7]) == true &&
                led[8].Equals(obj.led[8]) == true &&
                led[9].Equals(obj.led[9]) == true &&
                led[10].Equals(obj.led[10]) == true &&
                led[11].Equals(obj.led[11]) == true)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Overwrites every value in place instead of creating objects, so references to led[n] or
        /// its config entries held elsewhere see the new values. It indexes config[0] to config[3]
        /// and each entry's curve, so every LEDConfiguration must already hold four config entries
        /// with a non-null curve, or a write throws.
        /// </summary>
        public void setDefaultValues()
        {
            // The top-level activation byte defaults to 0, unlike each LED's first config entry,
            // which defaults to 1.
            activation = 0;

            // Every LED gets the same pattern: config[0] is its only entry with activation 1, and
            // config[1] to config[3] keep activation 0; all four entries get function 0, smooth 0
            // and curve points 0, 127 and 255.
            led[0].config[0].function = 0;
            led[0].config[0].activation = 1;
            // The three curve points are set in ascending order, from the lowest byte value
            // through 127 to the highest.
            led[0].config[0].curve.point1 = 0;
            led[0].config[0].curve.point2 = 127;
            led[0].config[0].curve.point3 = 255;
            led[0].config[0].smooth = 0;
            // config[1] differs from config[0] only in its activation, which is 0 here.
            led[0].config[1].function = 0;
            led[0].config[1].activation = 0;
            led[0].config[1].curve.point1 = 0;
            led[0].config[1].curve.point2 = 127;
            led[0].config[1].curve.point3 = 255;
            led[0].config[1].smooth = 0;
            led[0].config[2].function = 0;
            led[0].config[2].activation = 0;
            led[0].config[2].curve.point1 = 0;
            led[0].config[2].curve.point2 = 127;
            led[0].config[2].curve.point3 = 255;
            led[0].config[2].smooth = 0;
            led[0].config[3].function = 0;
            led[0].config[3].activation = 0;
            led[0].config[3].curve.point1 = 0;
            led[0].config[3].curve.point2 = 127;
            led[0].config[3].curve.point3 = 255;
            led[0].config[3].smooth = 0;
            // led[1] repeats led[0]'s values exactly, and the same block follows for led[2] to
            // led[11], so changing a default means editing all twelve copies.
            led[1].config[0].function = 0;
            led[1].config[0].activation = 1;
            led[1].config[0].curve.point1 = 0;
            led[1].config[0].curve.point2 = 127;
            led[1].config[0].curve.point3 = 255;
            led[1].config[0].smooth = 0;
            led[1].config[1].function = 0;
            led[1].config[1].activation = 0;
            led[1].config[1].curve.point1 = 0;
            led[1].config[1].curve.point2 = 127;
            led[1].config[1].curve.point3 = 255;
            led[1].config[1].smooth = 0;
            led[1].config[2].function = 0;
            led[1].config[2].activation = 0;
            led[1].config[2].curve.point1 = 0;
            led[1].config[2].curve.point2 = 127;
            led[1].config[2].curve.point3 = 255;
            led[1].config[2].smooth = 0;
            led[1].config[3].function = 0;
            led[1].config[3].activation = 0;
            led[1].config[3].curve.point1 = 0;
            led[1].config[3].curve.point2 = 127;
            led[1].config[3].curve.point3 = 255;
            led[1].config[3].smooth = 0;
            led[2].config[0].function = 0;
            led[2].config[0].activation = 1;
            led[2].config[0].curve.point1 = 0;
            led[2].config[0].curve.point2 = 127;
            led[2].config[0].curve.point3 = 255;
            led[2].config[0].smooth = 0;
            led[2].config[1].function = 0;
            led[2].config[1].activation = 0;
            led[2].config[1].curve.point1 = 0;
            led[2].config[1].curve.point2 = 127;
            led[2].config[1].curve.point3 = 255;
            led[2].config[1].smooth = 0;
            led[2].config[2].function = 0;
            led[2].config[2].activation = 0;
            led[2].config[2].curve.point1 = 0;
            led[2].config[2].curve.point2 = 127;
            led[2].config[2].curve.point3 = 255;
            led[2].config[2].smooth = 0;
            led[2].config[3].function = 0;
            led[2].config[3].activation = 0;
            led[2].config[3].curve.point1 = 0;
            led[2].config[3].curve.point2 = 127;
            led[2].config[3].curve.point3 = 255;
            led[2].config[3].smooth = 0;
            led[3].config[0].function = 0;
            led[3].config[0].activation = 1;
            led[3].config[0].curve.point1 = 0;
            led[3].config[0].curve.point2 = 127;
            led[3].config[0].curve.point3 = 255;
            led[3].config[0].smooth = 0;
            led[3].config[1].function = 0;
            led[3].config[1].activation = 0;
            led[3].config[1].curve.point1 = 0;
            led[3].config[1].curve.point2 = 127;
            led[3].config[1].curve.point3 = 255;
            led[3].config[1].smooth = 0;
            led[3].config[2].function = 0;
            led[3].config[2].activation = 0;
            led[3].config[2].curve.point1 = 0;
            led[3].config[2].curve.point2 = 127;
            led[3].config[2].curve.point3 = 255;
            led[3].config[2].smooth = 0;
            led[3].config[3].function = 0;
            led[3].config[3].activation = 0;
            led[3].config[3].curve.point1 = 0;
            led[3].config[3].curve.point2 = 127;
            led[3].config[3].curve.point3 = 255;
            led[3].config[3].smooth = 0;
            // led[4] starts the second third of the LEDs; its block matches led[0] to led[3] line
            // for line.
            led[4].config[0].function = 0;
            led[4].config[0].activation = 1;
            led[4].config[0].curve.point1 = 0;
            led[4].config[0].curve.point2 = 127;
            led[4].config[0].curve.point3 = 255;
            led[4].config[0].smooth = 0;
            led[4].config[1].function = 0;
            led[4].config[1].activation = 0;
            led[4].config[1].curve.point1 = 0;
            led[4].config[1].curve.point2 = 127;
            led[4].config[1].curve.point3 = 255;
            led[4].config[1].smooth = 0;
            led[4].config[2].function = 0;
            led[4].config[2].activation = 0;
            led[4].config[2].curve.point1 = 0;
            led[4].config[2].curve.point2 = 127;
            led[4].config[2].curve.point3 = 255;
            led[4].config[2].smooth = 0;
            led[4].config[3].function = 0;
            led[4].config[3].activation = 0;
            led[4].config[3].curve.point1 = 0;
            led[4].config[3].curve.point2 = 127;
            led[4].config[3].curve.point3 = 255;
            led[4].config[3].smooth = 0;
            led[5].config[0].function = 0;
            led[5].config[0].activation = 1;
            led[5].config[0].curve.point1 = 0;
            led[5].config[0].curve.point2 = 127;
            led[5].config[0].curve.point3 = 255;
            led[5].config[0].smooth = 0;
            led[5].config[1].function = 0;
            led[5].config[1].activation = 0;
            led[5].config[1].curve.point1 = 0;
            led[5].config[1].curve.point2 = 127;
            led[5].config[1].curve.point3 = 255;
            led[5].config[1].smooth = 0;
            led[5].config[2].function = 0;
            led[5].config[2].activation = 0;
            led[5].config[2].curve.point1 = 0;
            led[5].config[2].curve.point2 = 127;
            led[5].config[2].curve.point3 = 255;
            led[5].config[2].smooth = 0;
            led[5].config[3].function = 0;
            led[5].config[3].activation = 0;
            led[5].config[3].curve.point1 = 0;
            led[5].config[3].curve.point2 = 127;
            led[5].config[3].curve.point3 = 255;
            led[5].config[3].smooth = 0;
            led[6].config[0].function = 0;
            led[6].config[0].activation = 1;
            led[6].config[0].curve.point1 = 0;
            led[6].config[0].curve.point2 = 127;
            led[6].config[0].curve.point3 = 255;
            led[6].config[0].smooth = 0;
            led[6].config[1].function = 0;
            led[6].config[1].activation = 0;
            led[6].config[1].curve.point1 = 0;
            led[6].config[1].curve.point2 = 127;
            led[6].config[1].curve.point3 = 255;
            led[6].config[1].smooth = 0;
            led[6].config[2].function = 0;
            led[6].config[2].activation = 0;
            led[6].config[2].curve.point1 = 0;
            led[6].config[2].curve.point2 = 127;
            led[6].config[2].curve.point3 = 255;
            led[6].config[2].smooth = 0;
            led[6].config[3].function = 0;
            led[6].config[3].activation = 0;
            led[6].config[3].curve.point1 = 0;
            led[6].config[3].curve.point2 = 127;
            led[6].config[3].curve.point3 = 255;
            led[6].config[3].smooth = 0;
            // led[7] through led[10] follow the same four-entry pattern, with only config[0]
            // activated.
            led[7].config[0].function = 0;
            led[7].config[0].activation = 1;
            led[7].config[0].curve.point1 = 0;
            led[7].config[0].curve.point2 = 127;
            led[7].config[0].curve.point3 = 255;
            led[7].config[0].smooth = 0;
            led[7].config[1].function = 0;
            led[7].config[1].activation = 0;
            led[7].config[1].curve.point1 = 0;
            led[7].config[1].curve.point2 = 127;
            led[7].config[1].curve.point3 = 255;
            led[7].config[1].smooth = 0;
            led[7].config[2].function = 0;
            led[7].config[2].activation = 0;
            led[7].config[2].curve.point1 = 0;
            led[7].config[2].curve.point2 = 127;
            led[7].config[2].curve.point3 = 255;
            led[7].config[2].smooth = 0;
            led[7].config[3].function = 0;
            led[7].config[3].activation = 0;
            led[7].config[3].curve.point1 = 0;
            led[7].config[3].curve.point2 = 127;
            led[7].config[3].curve.point3 = 255;
            led[7].config[3].smooth = 0;
            led[8].config[0].function = 0;
            led[8].config[0].activation = 1;
            led[8].config[0].curve.point1 = 0;
            led[8].config[0].curve.point2 = 127;
            led[8].config[0].curve.point3 = 255;
            led[8].config[0].smooth = 0;
            led[8].config[1].function = 0;
            led[8].config[1].activation = 0;
            led[8].config[1].curve.point1 = 0;
            led[8].config[1].curve.point2 = 127;
            led[8].config[1].curve.point3 = 255;
            led[8].config[1].smooth = 0;
            led[8].config[2].function = 0;
            led[8].config[2].activation = 0;
            led[8].config[2].curve.point1 = 0;
            led[8].config[2].curve.point2 = 127;
            led[8].config[2].curve.point3 = 255;
            led[8].config[2].smooth = 0;
            led[8].config[3].function = 0;
            led[8].config[3].activation = 0;
            led[8].config[3].curve.point1 = 0;
            led[8].config[3].curve.point2 = 127;
            led[8].config[3].curve.point3 = 255;
            led[8].config[3].smooth = 0;
            led[9].config[0].function = 0;
            led[9].config[0].activation = 1;
            led[9].config[0].curve.point1 = 0;
            led[9].config[0].curve.point2 = 127;
            led[9].config[0].curve.point3 = 255;
            led[9].config[0].smooth = 0;
            led[9].config[1].function = 0;
            led[9].config[1].activation = 0;
            led[9].config[1].curve.point1 = 0;
            led[9].config[1].curve.point2 = 127;
            led[9].config[1].curve.point3 = 255;
            led[9].config[1].smooth = 0;
            led[9].config[2].function = 0;
            led[9].config[2].activation = 0;
            led[9].config[2].curve.point1 = 0;
            led[9].config[2].curve.point2 = 127;
            led[9].config[2].curve.point3 = 255;
            led[9].config[2].smooth = 0;
            led[9].config[3].function = 0;
            led[9].config[3].activation = 0;
            led[9].config[3].curve.point1 = 0;
            led[9].config[3].curve.point2 = 127;
            led[9].config[3].curve.point3 = 255;
            led[9].config[3].smooth = 0;
            led[10].config[0].function = 0;
            led[10].config[0].activation = 1;
            led[10].config[0].curve.point1 = 0;
            led[10].config[0].curve.point2 = 127;
            led[10].config[0].curve.point3 = 255;
            led[10].config[0].smooth = 0;
            led[10].config[1].function = 0;
            led[10].config[1].activation = 0;
            led[10].config[1].curve.point1 = 0;
            led[10].config[1].curve.point2 = 127;
            led[10].config[1].curve.point3 = 255;
            led[10].config[1].smooth = 0;
            led[10].config[2].function = 0;
            led[10].config[2].activation = 0;
            led[10].config[2].curve.point1 = 0;
            led[10].config[2].curve.point2 = 127;
            led[10].config[2].curve.point3 = 255;
            led[10].config[2].smooth = 0;
            led[10].config[3].function = 0;
            led[10].config[3].activation = 0;
            led[10].config[3].curve.point1 = 0;
            led[10].config[3].curve.point2 = 127;
            led[10].config[3].curve.point3 = 255;
            led[10].config[3].smooth = 0;
            // led[11] is the last block; once it is done, all 48 config entries (12 LEDs times 4)
            // have been written.
            led[11].config[0].function = 0;
            led[11].config[0].activation = 1;
            led[11].config[0].curve.point1 = 0;
            led[11].config[0].curve.point2 = 127;
            led[11].config[0].curve.point3 = 255;
            led[11].config[0].smooth = 0;
            led[11].config[1].function = 0;
            led[11].config[1].activation = 0;
            led[11].config[1].curve.point1 = 0;
            led[11].config[1].curve.point2 = 127;
            led[11].config[1].curve.point3 = 255;
            led[11].config[1].smooth = 0;
            led[11].config[2].function = 0;
            led[11].config[2].activation = 0;
            led[11].config[2].curve.point1 = 0;
            led[11].config[2].curve.point2 = 127;
            led[11].config[2].curve.point3 = 255;
            led[11].config[2].smooth = 0;
            led[11].config[3].function = 0;
            led[11].config[3].activation = 0;
            led[11].config[3].curve.point1 = 0;
            led[11].config[3].curve.point2 = 127;
            led[11].config[3].curve.point3 = 255;
            led[11].config[3].smooth = 0;
        }

    }
}
