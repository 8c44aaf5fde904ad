/*
 * Loads name-to-text pairs from an XML string into a dictionary and looks them up by name,
 * returning an empty string for unknown names.
 */
namespace DriveAssistant_2_1_0.component {
	//--------------------------------------------------------------------------
	// string resources
	//--------------------------------------------------------------------------
	public class StringResourceFile {
		////////////////////////////////////////////////////////////////
		// load from string
		////////////////////////////////////////////////////////////////
		public void	loadFromString(string xml) {
			using(System.Xml.XmlReader r = System.Xml.XmlReader.Create(new System.IO.StringReader(xml))) {
				string resname = "";

				while(r.Read()) {
					switch(r.NodeType) {
						// Every element start, nested or not, replaces the current key with its
						// name attribute, which is null when the attribute is absent.
						case System.Xml.XmlNodeType.Element: resname = r.GetAttribute("name"); break;
						// Text is stored under the most recent element's key. A repeated name
						// makes Add throw, so call clear before reloading. A literal backslash-n
						// becomes a line break.
						case System.Xml.XmlNodeType.Text: strings.Add(resname, r.Value.Replace("\\n", "\n")); break;
					}
				}
			}
		}

		////////////////////////////////////////////////////////////////
		// get string
		////////////////////////////////////////////////////////////////
		public string getString(string res) {
			string s = "";

			if(strings.ContainsKey(res)) {
				s = strings[res];
			}
			return s;
		}

		////////////////////////////////////////////////////////////////
		// クリア
		////////////////////////////////////////////////////////////////
		public void clear() {
			strings.Clear();
		}

		////////////////////////////////////////////////////////////////
		//フィールド
		private System.Collections.Generic.Dictionary<string, string>	strings	= new System.Collections.Generic.Dictionary<string, string>(500);
	}
}
