using System.IO;
using System.IO.Compression;
using System.Text;

namespace DriveIllumination_1_7_1.util
{
	/// <summary>
	/// Reads a profile zip (the defaults the frame's mode menu lists), as the Drive Assistant's
	/// ConfigHelper does.
	/// </summary>
	public class ConfigHelper
	{
		/// <summary>
		/// The language file is matched without regard to case; its first line becomes the name.
		/// </summary>
		public static AdditionalInfo loadAdditionalInfo(string filename, string language)
		{
			AdditionalInfo info = new AdditionalInfo();
			using(ZipArchive zip = ZipFile.OpenRead(filename))
			{
				foreach(ZipArchiveEntry entry in zip.Entries)
				{
					if(entry.Name.ToUpper() == (language + ".txt").ToUpper())
					{
						using(StreamReader reader = new StreamReader(entry.Open(), Encoding.Default))
						{
							string line = reader.ReadLine();
							info.name = (line != null) ? line.Trim() : "";
						}
					}
				}
			}
			return info;
		}

		public class AdditionalInfo
		{
			public string name = "";
		}
	}
}
