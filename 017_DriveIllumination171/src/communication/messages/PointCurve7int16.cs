/*
 * Holds seven signed 16-bit points as a fixed 14-byte record. fromBuffer reads them one after
 * another with getInt16, and getBuffer writes them back in the same order with toBufferInt16.
 * These values go through the signed Int16 conversions rather than the UInt16 ones used by the
 * other records. The byte constructor demands exactly 14 bytes, while fromBuffer reads from any
 * offset that leaves enough room.
 */
using System;
using System.Collections.Generic;
using Launcher.Communication;

namespace DriveIllumination_1_7_1.communication.messages
{
	public class PointCurve7int16 : IMessageData
	{
		/// <summary>
		/// Seven points of two bytes each.
		/// </summary>
		public const int SIZE = 2 * 7;
		
		public int point1;
		public int point2;
		public int point3;
		public int point4;
		public int point5;
		public int point6;
		public int point7;
		
		public PointCurve7int16() 
		{
		
		}

		public PointCurve7int16(byte[] buffer) 
		{
			if(buffer.Length != getSize())
			{
				throw new Exception("messagesize(" + getSize() + " bytes) not equal to buffersize(" + buffer.Length + " bytes)");
			}
			fromBuffer(buffer, 0);
		}
		
		public PointCurve7int16(PointCurve7int16 obj) 
		{
            point1 = obj.point1;
            point2 = obj.point2;
            point3 = obj.point3;
            point4 = obj.point4;
            point5 = obj.point5;
            point6 = obj.point6;
            point7 = obj.point7;
		}
		
		public int getSize() { return SIZE; }
		
		public string getName() { return "PointCurve7int16"; }
		
		/// <summary>
		/// Point n sits at offset 2 * (n - 1) from position, so point7 starts 12 bytes in and the
		/// read ends at position + 14.
		/// </summary>
		public void fromBuffer(byte[] buffer, int position)
		{
			if(position + getSize() > buffer.Length)
			{
				throw new Exception("buffersize(" + buffer.Length.ToString() + " bytes) to small for message(" + getSize() + " bytes)");
			}
			point1 = NumberConvert.getInt16(buffer, position);
			position += 2;
			point2 = NumberConvert.getInt16(buffer, position);
			position += 2;
			point3 = NumberConvert.getInt16(buffer, position);
			position += 2;
			point4 = NumberConvert.getInt16(buffer, position);
			position += 2;
			point5 = NumberConvert.getInt16(buffer, position);
			position += 2;
			point6 = NumberConvert.getInt16(buffer, position);
			position += 2;
			point7 = NumberConvert.getInt16(buffer, position);
			position += 2;
		}
		
		/// <summary>
		/// Emits the points in the same order fromBuffer reads them, giving 14 bytes.
		/// </summary>
		public byte[] getBuffer()
		{
			List<byte> bytes = new List<byte>();
			bytes.AddRange(NumberConvert.toBufferInt16(point1));
			bytes.AddRange(NumberConvert.toBufferInt16(point2));
			bytes.AddRange(NumberConvert.toBufferInt16(point3));
			bytes.AddRange(NumberConvert.toBufferInt16(point4));
			bytes.AddRange(NumberConvert.toBufferInt16(point5));
			bytes.AddRange(NumberConvert.toBufferInt16(point6));
			bytes.AddRange(NumberConvert.toBufferInt16(point7));
			return bytes.ToArray();
		}
				
		/// <summary>
		/// Compares all seven points; obj must be non-null because its fields are read directly.
		/// </summary>
		public bool Equals(PointCurve7int16 obj) 
		{
			if( point1.Equals(obj.point1) && 
				point2.Equals(obj.point2) && 
				point3.Equals(obj.point3) && 
				point4.Equals(obj.point4) && 
				point5.Equals(obj.point5) && 
				point6.Equals(obj.point6) && 
				point7.Equals(obj.point7)  )
			{
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Always throws, which leaves every point at zero in a new instance.
		/// </summary>
		public void setDefaultValues()
		{
			throw new Exception("No default values available for this message");
		}
	}
}
