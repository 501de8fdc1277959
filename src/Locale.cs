/*
 * Localizes UI text by using the Korean source string as the lookup key. LoadLocaleData reads the
 * bundled LocaleData XML into two static tables: one maps a row id to its translations, the other
 * pairs each Korean text with its id. GetText finds the id by Korean text and returns the column
 * for the device language. Both tables are static and shared by every Locale instance, so Init
 * must run before Text is called, or every lookup returns an empty string. MakeXML and
 * UpdateLocaleData write new XML files under Assets/Main/Resources/Text, keyed by the string hash
 * of the Korean text.
 */
using Server20;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One entry of the reverse index: key holds a Korean text exactly as stored in the data file, and
/// value holds the numeric id that selects its row in the translation table.
/// </summary>
public class KeyValue
{
	public string key;
	public int value;
}

public class Locale : Singleton<Locale>
{
	/// <summary>
	/// Loads only while the table is empty, because a second load would re-add the same ids and
	/// Dictionary.Add would throw on the duplicates.
	/// </summary>
	public void Init()
	{
		if (Locale.dictLocale.Count == 0)
		this.LoadLocaleData(Locale.dictLocale);
	}

	/// <summary>
	/// Scans the RawText resource for every Locale.Text("...") literal and writes Result.xml: first
	/// all rows already in LocaleData, then one row per new literal with only the Korean column
	/// filled.
	/// </summary>
	private void MakeXML()
	{
		Dictionary<int, string[]> dictionary = new Dictionary<int, string[]>();
		this.LoadLocaleData(dictionary);
		TextAsset textAsset = (TextAsset)Resources.Load("Text/RawText");
		string text = textAsset.ToString();
		List<string> list = new List<string>();
		int num = 0;
		for (;;)
		{
			// Each pass finds the next opening marker, takes the text up to the next quote-paren
			// and resumes searching from that closing position.
			int num2 = text.IndexOf("Locale.Text(\"", num);
			if (num2 == -1)
			{
				break;
			}
			int num3 = text.IndexOf("\")", num2);
			num = num3;
			num2 += "Locale.Text(\"".Length;
			num3 -= num2;
			string text2 = text.Substring(num2, num3);
			// Turns the two-character escape sequences written in source into real line breaks, so
			// the text matches what the running game passes to GetText.
			text2 = text2.Replace("\\r\\n", Environment.NewLine);
			bool flag = true;
			// Linear duplicate check, so a literal used in several places yields a single row.
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i] == text2)
				{
					flag = false;
					break;
				}
			}
			if (flag)
			{
				list.Add(text2);
			}
		}
		List<int> list2 = new List<int>();
		string path = "Assets/Main/Resources/Text/Result.xml";
		StreamWriter streamWriter = new StreamWriter(path, false);
		streamWriter.WriteLine("<resources>");
		foreach (KeyValuePair<int, string[]> current in dictionary)
		{
			string text3 = string.Format("\t<string name=\"{0}\">", current.Key);
			text3 += string.Format("\r\n\t\t<string name=\"English\">{0}</string>", current.Value[0]);
			text3 += string.Format("\r\n\t\t<string name=\"Korean\">{0}</string>", current.Value[1]);
			text3 += string.Format("\r\n\t\t<string name=\"Japanese\">{0}</string>", current.Value[2]);
			text3 += string.Format("\r\n\t\t<string name=\"ChineseSimplified\">{0}</string>", current.Value[3]);
			text3 += "\r\n\t</string>";
			streamWriter.WriteLine(text3);
		}
		for (int j = 0; j < list.Count; j++)
		{
			bool flag2 = true;
			// Stored keys spell line breaks as the literal /r/n, so the text is converted back
			// before hashing; the hash becomes the row id, and a literal whose hash is already a
			// row id is not written again.
			string s = list[j].Replace(Environment.NewLine, "/r/n");
			int hashCode = s.GetHashCode();
			string[] array;
			if (dictionary.TryGetValue(hashCode, out array))
			{
				flag2 = false;
			}
			else
			{
				string text4 = string.Format("\t<string name=\"{0}\">", hashCode);
				text4 += "\r\n\t\t<string name=\"English\"></string>";
				text4 += string.Format("\r\n\t\t<string name=\"Korean\">{0}</string>", s);
				text4 += "\r\n\t\t<string name=\"Japanese\"></string>";
				text4 += "\r\n\t\t<string name=\"ChineseSimplified\"></string>";
				text4 += "\r\n\t</string>";
				streamWriter.WriteLine(text4);
			}
			if (!flag2)
			{
				for (int k = 0; k < list2.Count; k++)
				{
					if (list2[k] == hashCode)
					{
						flag2 = false;
						break;
					}
				}
			}
			// Each newly written row is also logged with its hash.
			if (flag2)
			{
				UnityEngine.Debug.Log(string.Concat(new object[]
				{
					"key:",
					hashCode,
					",textList[i]:",
					list[j]
				}));
				list2.Add(hashCode);
			}
		}
		streamWriter.WriteLine("</resources>");
		streamWriter.Close();
	}

	/// <summary>
	/// Parses the LocaleData resource into the given table and appends to hashList. Each row's name
	/// attribute is its id, and its children supply texts in column order English, Korean,
	/// Japanese, ChineseSimplified; the Korean child becomes the lookup key.
	/// </summary>
	private void LoadLocaleData(Dictionary<int, string[]> dictLocale)
	{
		string path = "Text/LocaleData";
		TextAsset textAsset = (TextAsset)Resources.Load(path);
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.XmlResolver = null;
		xmlDocument.LoadXml(textAsset.text);
		// This returns the row elements and their nested language elements alike; the nested ones
		// have names like English, which fail to parse and leave the id at 0, so the check below
		// skips them.
		XmlNodeList elementsByTagName = xmlDocument.GetElementsByTagName("string");
		int num = 0;
		foreach (XmlNode xmlNode in elementsByTagName)
		{
			int num2;
			int.TryParse(xmlNode.Attributes["name"].Value, out num2);
			if (num2 != 0)
			{
				XmlNodeList childNodes = xmlNode.ChildNodes;
				// Fixed at four columns; a row with more than four children would index past the
				// array and throw.
				string[] array = new string[4];
				int num3 = 0;
				foreach (XmlNode xmlNode2 in childNodes)
				{
					array[num3] = xmlNode2.InnerText;
					// Index 1 is the Korean child, which GetText matches against.
					if (num3 == 1)
					{
						Locale.hashList.Add(new KeyValue
						{
							key = array[num3],
							value = num2
						});
					}
					num3++;
				}
				// Throws if two rows share an id.
				dictLocale.Add(num2, array);
				num++;
			}
		}
	}

	private XmlDocument GetXMLDoc(string path)
	{
		TextAsset textAsset = (TextAsset)Resources.Load(path);
		XmlDocument xmlDocument = new XmlDocument();
		xmlDocument.XmlResolver = null;
		xmlDocument.LoadXml(textAsset.text);
		return xmlDocument;
	}

	/// <summary>
	/// Rebuilds LocaleData into LocaleDataUpdate.xml, re-keying every row by the hash of its Korean
	/// text. When updateLanguage is not Korean, it also fills that language's column from the
	/// matching row of LocaleDataEn, LocaleDataJp or LocaleDataCn.
	/// </summary>
	private void UpdateLocaleData()
	{
		Dictionary<int, string[]> dictionary = new Dictionary<int, string[]>();
		XmlDocument xmlDoc = null;
		XmlNodeList xmlNodeList = null;
		if (Locale.updateLanguage != Server20.eSupportLanguage.Korean)
		{
			switch (Locale.updateLanguage)
			{
			case Server20.eSupportLanguage.English:
				xmlDoc = this.GetXMLDoc("Text/LocaleDataEn");
				break;
			case Server20.eSupportLanguage.Japanese:
				xmlDoc = this.GetXMLDoc("Text/LocaleDataJp");
				break;
			case Server20.eSupportLanguage.ChineseSimplified:
				xmlDoc = this.GetXMLDoc("Text/LocaleDataCn");
				break;
			}
			// The per-language file is keyed by its own row ids, which are looked up below by
			// Korean-text hash, so those ids must be the same hashes.
			xmlNodeList = xmlDoc.GetElementsByTagName("string");
			foreach (XmlNode xmlNode in xmlNodeList)
			{
				int num;
				int.TryParse(xmlNode.Attributes["name"].Value, out num);
				if (num != 0)
				{
					XmlNodeList childNodes = xmlNode.ChildNodes;
					string[] array = new string[4];
					int num2 = 0;
					foreach (XmlNode xmlNode2 in childNodes)
					{
						array[num2] = xmlNode2.InnerText;
						num2++;
					}
					dictionary.Add(num, array);
				}
			}
		}
		xmlDoc = this.GetXMLDoc("Text/LocaleData");
		xmlNodeList = xmlDoc.GetElementsByTagName("string");
		string path = "Assets/Main/Resources/Text/LocaleDataUpdate.xml";
		StreamWriter streamWriter = new StreamWriter(path, false);
		streamWriter.WriteLine("<resources>");
		foreach (XmlNode xmlNode3 in xmlNodeList)
		{
			int num3;
			int.TryParse(xmlNode3.Attributes["name"].Value, out num3);
			if (num3 != 0)
			{
				XmlNodeList childNodes2 = xmlNode3.ChildNodes;
				string[] array2 = new string[4];
				int num4 = 0;
				int num5 = 0;
				foreach (XmlNode xmlNode4 in childNodes2)
				{
					// Escaped line breaks become /r/n before hashing, so the id matches the one
					// MakeXML computes for the same text.
					array2[num4] = xmlNode4.InnerText.Replace("\\r\\n", "/r/n");
					if (num4 == 1)
					{
						num5 = array2[num4].GetHashCode();
					}
					num4++;
				}
				string[] array3;
				if (Locale.updateLanguage != Server20.eSupportLanguage.Korean && dictionary.TryGetValue(num5, out array3))
				{
					// The enum's integer value is used directly as a column index here and in
					// GetText, so its values must follow the column order English 0, Korean 1,
					// Japanese 2, ChineseSimplified 3.
					array2[(int)Locale.updateLanguage] = array3[(int)Locale.updateLanguage];
				}
				string text = string.Format("\t<string name=\"{0}\">", num5);
				text += string.Format("\r\n\t\t<string name=\"English\">{0}</string>", array2[0]);
				text += string.Format("\r\n\t\t<string name=\"Korean\">{0}</string>", array2[1]);
				text += string.Format("\r\n\t\t<string name=\"Japanese\">{0}</string>", array2[2]);
				text += string.Format("\r\n\t\t<string name=\"ChineseSimplified\">{0}</string>", array2[3]);
				text += "\r\n\t</string>";
				streamWriter.WriteLine(text);
			}
		}
		streamWriter.WriteLine("</resources>");
		streamWriter.Close();
	}

	public static string Text(string key)
	{
		return Singleton<Locale>.Instance.GetText(key);
	}

	/// <summary>
	/// Resolves a Korean source text to the device-language text. Example: on a Japanese device, a
	/// key found in hashList gives an id, and the row's Japanese column is returned with /r/n
	/// turned into line breaks; if that column is empty, the Korean text itself is returned.
	/// </summary>
	public string GetText(string text)
	{
		int num = 0;
		// Real line breaks become the /r/n spelling used in the stored keys.
		text = text.Replace("\r\n", "/r/n");
		// First match wins, and the scan is linear over every loaded key on each call.
		for (int i = 0; i < Locale.hashList.Count; i++)
		{
			if (Locale.hashList[i].key == text)
			{
				num = Locale.hashList[i].value;
				break;
			}
		}
		// An id of 0 means the text was not found, and an unknown text yields an empty string
		// rather than the key.
		if (num != 0)
		{
			string[] array;
			if (Locale.dictLocale.TryGetValue(num, out array))
			{
				string text2 = array[(int)this.GetCurrentSupportLanguage()].Replace("/r/n", Environment.NewLine);
				if (text2 == string.Empty)
				{
					return text.Replace("/r/n", Environment.NewLine);
				}
				return text2;
			}
			else
			{
				UnityEngine.Debug.Log("Not Found hashKey:" + num);
			}
			return string.Empty;
		}
		return string.Empty;
	}

	/// <summary>
	/// Maps the device language to a table column: all three Chinese variants use the Simplified
	/// column, and any language not listed falls back to English.
	/// </summary>
	public eSupportLanguage GetCurrentSupportLanguage()
	{
		switch (DataManager.GetSystemLanguage())
		{
		case SystemLanguage.Korean:
			return Server20.eSupportLanguage.Korean;
		case SystemLanguage.Japanese:
			return Server20.eSupportLanguage.Japanese;
		case SystemLanguage.Chinese:
		case SystemLanguage.ChineseSimplified:
		case SystemLanguage.ChineseTraditional:
			return Server20.eSupportLanguage.ChineseSimplified;
		}
		return Server20.eSupportLanguage.English;
	}

	/// <summary>
	/// Shared translation table from row id to the four column texts.
	/// </summary>
	private static Dictionary<int, string[]> dictLocale = new Dictionary<int, string[]>();

	/// <summary>
	/// Korean-text-to-id pairs in file order; because it is a list, a repeated Korean text resolves
	/// to its first row.
	/// </summary>
	private static List<KeyValue> hashList = new List<KeyValue>();

	/// <summary>
	/// Language whose column UpdateLocaleData merges in; Korean skips the merge.
	/// </summary>
	private static Server20.eSupportLanguage updateLanguage = Server20.eSupportLanguage.Korean;
}
