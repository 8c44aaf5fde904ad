using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.XPath;

namespace FenroNor.component
{
  public class StringResourceFile
  {
	private Dictionary<string, string> strings = new Dictionary<string, string>(500);

	public void loadFromString(string xml)
	{
	  using (XmlReader reader = XmlReader.Create(new StringReader(xml)))
	  {
		string key = "";
		while (reader.Read())
		{
		  switch (reader.NodeType)
		  {
			case XmlNodeType.Element:
			  // Only elements with a name attribute set the key, so text belongs to the nearest
			  // preceding element that has a name attribute.
			  key = reader.GetAttribute("name") ?? key;
			  break;
			case XmlNodeType.Text:
			  // A duplicate name throws on Add. The literal two-character sequence backslash-n
			  // becomes a real newline.
			  strings.Add(key, (reader.Value).Replace("\\n", "\n"));
			  break;
			case XmlNodeType.EndElement:
			  break;
			case XmlNodeType.ProcessingInstruction:
			  break;
			case XmlNodeType.Comment:
			  break;
			case XmlNodeType.XmlDeclaration:
			  break;
		  }
		}
	  }
	}

	public String getString(string res)
	{
	  string value = "";
		try
		{
		  // A missing key yields an empty string, not an exception.
		  value = strings[res];
		}
		catch
		{
		}
	  return value;
	}

	public void clear()
	{
	  strings.Clear();
	}
  }
}
