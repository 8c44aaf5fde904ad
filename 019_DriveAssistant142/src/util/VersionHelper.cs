/*
 * Static helpers that turn a device version message into display strings and compare version
 * numbers. Serial, hardware, bootloader, software and build-time fields are each formatted
 * separately, and all-0xffff or all-0xff fields are treated as unset. A nested comparer orders
 * directory names by their dot-separated numeric parts, and compareVersion compares dotted version
 * strings field by field.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DriveAssistant_1_4_2.communication.messages;

namespace DriveAssistant_1_4_2.util
{
	public class VersionHelper
	{
		/// <summary>
		/// Sorts descending on the text after the last backslash: names with more dot-separated
		/// parts come first, then higher numbers part by part. Example: 1.10.0 against 1.4.2 both
		/// have three parts, and at index 1 10.CompareTo(4) is positive, so 1.10.0 sorts first.
		/// </summary>
		public class DirectorySort : IComparer<string>
		{
			public int Compare( string x, string y )
			{
				x = x.Substring( x.LastIndexOf( "\\" ) + 1 );
				y = y.Substring( y.LastIndexOf( "\\" ) + 1 );

				string[] i = x.Split( new char[] { '.' } );
				string[] j = y.Split( new char[] { '.' } );
				if( i.Count() != j.Count() ) return ( j.Count().CompareTo( i.Count() ) );
				if( i.Count() == 0 ) return ( y.CompareTo( x ) );
				for( int n = 0; n < i.Count(); n++ )
				{
					int r = Convert.ToInt32( j[n] ).CompareTo( Convert.ToInt32( i[n] ) );
					if( r != 0 )
					{
						return r;
					}
				}
				return ( 0 );
			}
		}

		public static int getDeviceServoCount( VersionMessage version )
		{
			return 2;
		}

		public static bool isMLINK( VersionMessage version )
		{
			return false;
		}

		public static string getDeviceSerialString( VersionMessage version )
		{
			return version.serialnumber.ToString( "X08" );
		}

		public static string getDeviceSerialStringDisplay( VersionMessage version )
		{
			// Spaces are inserted from the right so earlier indexes stay valid: 0x1A2B3C4D gives
			// 1A2B3C4D, then 1A2B3C 4D, then 1A2B 3C 4D, and finally 1A 2B 3C 4D.
			return version.serialnumber.ToString( "X08" ).Insert( 6, " " ).Insert( 4, " " ).Insert( 2, " " );
		}

		public static string getDeviceFirmwareFileString( VersionMessage version )
		{
			return "firmware.upd";
		}

		public static string getDeviceIDString( VersionMessage version )
		{
			
			return "";
			
		}
		public static string getDeviceNameString( VersionMessage version )
		{
			
			return "Drive Assistant";
			
		}

		public static string getHardwareVersionString( VersionMessage version )
		{
			return version.hardware_major + "." + version.hardware_minor;
		}

		public static string getBootloaderVersionString( VersionMessage version )
		{
			return version.bootloader_major + "." + version.bootloader_minor;
		}

		public static string getSoftwareVersionString( VersionMessage version )
		{
			string v = "";
			// All three fields at 0xffff yield "empty"; only patch at 0xffff yields "Testing
			// major.minor", such as Testing 1.4; otherwise the result is major.minor.patch.
			if( ( version.major == 0xffff ) && ( version.minor == 0xffff ) && ( version.patch == 0xffff ) )
			{
				v = "empty";
			}
			else
			{
				if( version.patch == 0xffff )
				{
					v = "Testing " + version.major + "." + version.minor;
				}
				else
				{
					v = version.major + "." + version.minor + "." + version.patch;
				}
			}
			return v;
		}

		public static string getSoftwareDateString( VersionMessage version )
		{
			if( ( version.timestamp_year == 0xffff ) && ( version.timestamp_month == 0xff ) && ( version.timestamp_minute == 0xff ) && ( version.timestamp_hour == 0xff ) && ( version.timestamp_day == 0xff ) )
				return "-";

			return version.timestamp_day.ToString( "D2" ) + "." +
				version.timestamp_month.ToString( "D2" ) + "." +
				version.timestamp_year.ToString( "D4" ) + ", " +
				version.timestamp_hour.ToString( "D2" ) + ":" +
				version.timestamp_minute.ToString( "D2" );
		}

		public static string getSoftwareTimestampString( VersionMessage version )
		{
			// Uses the same fields as the date string, concatenated with no separators in year,
			// month, day, hour, minute order and zero-padded to the same widths.
			return version.timestamp_year.ToString( "D4" ) +
				version.timestamp_month.ToString( "D2" ) +
				version.timestamp_day.ToString( "D2" ) +
				version.timestamp_hour.ToString( "D2" ) +
				version.timestamp_minute.ToString( "D2" );
		}

		/// <summary>
		/// Vergleich zweier Software-Versionen
		/// </summary>
		/// <param name="v1">Version 1</param>
		/// <param name="v2">Version 2</param>
		/// <returns>
		/// &lt; 0 : Version 1 ist kleiner als Version 2
		/// = 0 : beide Versionen identisch
		/// &gt; 0 : Version 1 ist größer als Version 2
		/// </returns>
		public static int compareVersion( string v1, string v2 )
		{
			// Identical strings return 0 at once. Otherwise fields are parsed as integers and
			// compared left to right over v1's parts, and the first difference decides: 1.4.2
			// against 1.4.10 gives -1 at the third field.
			if( v1 == v2 )
				return 0;

			string[] v1s = v1.Split( new char[] { '.' } );
			string[] v2s = v2.Split( new char[] { '.' } );
			for( int i = 0; i < v1s.Length; i++ )
			{
				int t1 = Convert.ToInt32( v1s[i] );
				int t2 = Convert.ToInt32( v2s[i] );

				if( t1 > t2 ) return 1;
				if( t1 < t2 ) return -1;
			}

			return 0;
		}
	}
}
