/*
 * Fills one shared static list of firmware type entries. load clears the list and adds a fixed
 * entry with id 0. It then adds entries from the language-matching sections of every *.wsinfo file
 * in the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace DriveAssistant_2_0_1.util
{
	class WingstabiFirmwareTypes
	{
		public class Item
		{
			public int id;
			public string text, path;

			public override string ToString()
			{
				return text;
			}
        }
        static List<Item> list = new List<Item>();

        public static void load( string path, string lang )
        {
            list.Clear();

			Item i = new Item();
			i.id = 0;
			i.path = "wingstabi";
			i.text = "WINGSTABI";
			list.Add( i );
			
			foreach( string f in Directory.GetFiles(path, "*.wsinfo") )
			{
				if( File.Exists( f ) )
				{
					string[] lines = File.ReadAllLines( f, Encoding.Default );
					// Copying restarts enabled for each file, so lines before the first [section]
					// header are taken whatever the language. A header enables copying only if its
					// name equals lang, ignoring case.
					bool copy = true;
					foreach( string line in lines )
					{
						string l = line.Trim();

						if( l.StartsWith( "[" ) )
						{
							copy = ( l.Trim( new char[] { '[', ']' } ).ToUpper() == lang.ToUpper() );
						}
						else if( ( l != "" ) && ( copy == true ) )
						{
							string[] tokens = l.Split( new char[] { ';' } );
							// Entry lines are id;path;text, and lines with any other number of
							// fields are skipped.
							if( tokens.Length == 3 )
							{
								Item item = new Item();
								item.id = Convert.ToInt16( tokens[0] );
								item.path = tokens[1].Trim();
								item.text = tokens[2].Trim();
								list.Add( item );
							}
						}
					}
				}
			}
        }

        public static List<Item> getList()
        {
            return list;
        }

        public static bool isEmpty()
        {
            return ( list.Count == 0 );
        }
    }
}
