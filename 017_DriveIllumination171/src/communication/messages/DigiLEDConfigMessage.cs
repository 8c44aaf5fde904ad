/*
 * Serializes an LED configuration block laid out back to back: a two-byte version, a two-byte
 * ledcount, ten DigiLEDConfigProfile records, a two-byte configsize and a fixed 990-byte config
 * area. fromBuffer walks this layout with a running offset and hands each profile its own slice.
 * getBuffer emits the same order, so decoding then encoding keeps every field at its position. The
 * copy constructor and Equals both go deep into the profiles and the config bytes.
 */
using System;
using System.Collections.Generic;
using Launcher.Communication;

namespace DriveIllumination_1_7_1.communication.messages
{
	public class DigiLEDConfigMessage : IMessageData
	{
		public const int CONFIG_SIZE = 990;
		/// <summary>
		/// Total payload length is 2 + 2 + 2 * 10 + 2 + 990 = 1016 bytes with
		/// DigiLEDConfigProfile.SIZE at 2. Changing that size or the profile count moves every
		/// later field.
		/// </summary>
		public const int SIZE = 2 + 2 + DigiLEDConfigProfile.SIZE * 10 + 2 + CONFIG_SIZE;
		
        public static byte GETDIGILEDCONFIG = 15;
        public static byte SETDIGILEDCONFIG = 16;
        /// <summary>
        /// Layout version stamped into new instances through the initializer of the version field;
        /// fromBuffer overwrites it with the value read from the buffer.
        /// </summary>
        public static int VERSION = 2;
        
		public int version = VERSION;
		public int ledcount;
		/// <summary>
		/// Exactly ten profiles. fromBuffer, getBuffer, Equals and the copy constructor all index 0
		/// to 9 by hand, so the array must keep ten non-null entries.
		/// </summary>
		public DigiLEDConfigProfile[] profile = {new DigiLEDConfigProfile(), new DigiLEDConfigProfile(), new DigiLEDConfigProfile(), 
				new DigiLEDConfigProfile(), new DigiLEDConfigProfile(), new DigiLEDConfigProfile(), new DigiLEDConfigProfile(), 
				new DigiLEDConfigProfile(), new DigiLEDConfigProfile(), new DigiLEDConfigProfile()};
		/// <summary>
		/// Sent and read as its own field; the config array is always encoded at its full
		/// CONFIG_SIZE, whatever this value is.
		/// </summary>
		public int configsize;
		public byte[] config = new byte[CONFIG_SIZE];
		
        
		public DigiLEDConfigMessage() 
		{
		
		}

		public DigiLEDConfigMessage(byte[] buffer) 
		{
			if(buffer.Length != getSize())
			{
				throw new Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");
			}
			fromBuffer(buffer, 0);
		}
		
		public DigiLEDConfigMessage(DigiLEDConfigMessage obj) 
		{
            version = obj.version;
            ledcount = obj.ledcount;
            // Each profile is rebuilt through its copy constructor and config is cloned, so later
            // edits to the copy do not reach obj.
            profile = new DigiLEDConfigProfile[10];
            profile[0] = new DigiLEDConfigProfile(obj.profile[0]);
            profile[1] = new DigiLEDConfigProfile(obj.profile[1]);
            profile[2] = new DigiLEDConfigProfile(obj.profile[2]);
            profile[3] = new DigiLEDConfigProfile(obj.profile[3]);
            profile[4] = new DigiLEDConfigProfile(obj.profile[4]);
            profile[5] = new DigiLEDConfigProfile(obj.profile[5]);
            profile[6] = new DigiLEDConfigProfile(obj.profile[6]);
            profile[7] = new DigiLEDConfigProfile(obj.profile[7]);
            profile[8] = new DigiLEDConfigProfile(obj.profile[8]);
            profile[9] = new DigiLEDConfigProfile(obj.profile[9]);
            configsize = obj.configsize;
            config = (byte[])obj.config.Clone();
		}
		
		public int getSize() { return SIZE; }
		
		public string getName() { return "DigiLEDConfigMessage"; }
		
		public void fromBuffer(byte[] buffer, int position)
		{
			if(position + getSize() > buffer.Length)
			{
				throw new Exception("buffersize(" + buffer.Length.ToString() + " bytes) to small for message(" + getSize() + " bytes)");
			}
			version = NumberConvert.getUInt16(buffer, position);
			position += 2;
			ledcount = NumberConvert.getUInt16(buffer, position);
			position += 2;
			// The bounds check above already covers all ten profiles, so their own checks cannot
			// fail here.
			profile[0].fromBuffer(buffer, position);
			position += DigiLEDConfigProfile.SIZE;
			profile[1].fromBuffer(buffer, position);
			position += DigiLEDConfigProfile.SIZE;
			profile[2].fromBuffer(buffer, position);
			position += DigiLEDConfigProfile.SIZE;
			profile[3].fromBuffer(buffer, position);
			position += DigiLEDConfigProfile.SIZE;
			profile[4].fromBuffer(buffer, position);
			position += DigiLEDConfigProfile.SIZE;
			profile[5].fromBuffer(buffer, position);
			position += DigiLEDConfigProfile.SIZE;
			profile[6].fromBuffer(buffer, position);
			position += DigiLEDConfigProfile.SIZE;
			profile[7].fromBuffer(buffer, position);
			position += DigiLEDConfigProfile.SIZE;
			profile[8].fromBuffer(buffer, position);
			position += DigiLEDConfigProfile.SIZE;
			profile[9].fromBuffer(buffer, position);
			position += DigiLEDConfigProfile.SIZE;
			// The offset here is 2 + 2 + 10 * 2 = 24 past the start, so config begins at 26.
			configsize = NumberConvert.getUInt16(buffer, position);
			position += 2;
			// Replaces the config array with the one returned by NumberConvert.getBuffer rather
			// than filling the existing array.
			config = NumberConvert.getBuffer(buffer, position, CONFIG_SIZE);
			position += CONFIG_SIZE;
		}
		
		public byte[] getBuffer()
		{
			List<byte> bytes = new List<byte>();
			bytes.AddRange(NumberConvert.toBufferUInt16(version));
			bytes.AddRange(NumberConvert.toBufferUInt16(ledcount));
			bytes.AddRange(profile[0].getBuffer());
			bytes.AddRange(profile[1].getBuffer());
			bytes.AddRange(profile[2].getBuffer());
			bytes.AddRange(profile[3].getBuffer());
			bytes.AddRange(profile[4].getBuffer());
			bytes.AddRange(profile[5].getBuffer());
			bytes.AddRange(profile[6].getBuffer());
			bytes.AddRange(profile[7].getBuffer());
			bytes.AddRange(profile[8].getBuffer());
			bytes.AddRange(profile[9].getBuffer());
			bytes.AddRange(NumberConvert.toBufferUInt16(configsize));
			bytes.AddRange(NumberConvert.toBuffer(config, CONFIG_SIZE));
			return bytes.ToArray();
		}
		
		public bool Equals(DigiLEDConfigMessage obj) 
		{
			// config is compared element by element through the structural comparer, not by
			// reference, and the profiles through their own Equals.
			if( version.Equals(obj.version) && 
				ledcount.Equals(obj.ledcount) && 
				profile[0].Equals(obj.profile[0]) && 
				profile[1].Equals(obj.profile[1]) && 
				profile[2].Equals(obj.profile[2]) && 
				profile[3].Equals(obj.profile[3]) && 
				profile[4].Equals(obj.profile[4]) && 
				profile[5].Equals(obj.profile[5]) && 
				profile[6].Equals(obj.profile[6]) && 
				profile[7].Equals(obj.profile[7]) && 
				profile[8].Equals(obj.profile[8]) && 
				profile[9].Equals(obj.profile[9]) && 
				configsize.Equals(obj.configsize) && 
				System.Collections.StructuralComparisons.StructuralEqualityComparer.Equals(config, obj.config)  )
			{
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Resets ledcount, configsize and the first four profiles, with only profile 0 marked
		/// active. version, config and profiles 4 to 9 keep their current values.
		/// </summary>
		public void setDefaultValues()
		{
			ledcount = 0;
			configsize = 0;
			profile[0].functioncount = 0;
			profile[0].activation = 1;
			profile[1].functioncount = 0;
			profile[1].activation = 0;
			profile[2].functioncount = 0;
			profile[2].activation = 0;
			profile[3].functioncount = 0;
			profile[3].activation = 0;
		}
	}
}
