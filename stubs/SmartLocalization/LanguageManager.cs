// Stand-in for the Smart Localization plug-in: texts by key from the language file in Resources.
using System.Collections.Generic;
using System.Xml.Linq;
using UnityEngine;

namespace SmartLocalization
{
	public class LanguageManager
	{
		/// <summary>The TextAsset under Resources: resx-style &lt;root&gt;&lt;data name="key"&gt;&lt;value&gt;text&lt;/value&gt;&lt;/data&gt;...&lt;/root&gt;.</summary>
		const string FileName = "Language";

		static LanguageManager instance;
		readonly Dictionary<string, string> texts = new Dictionary<string, string>();

		static LanguageManager()
		{
			StandIn.Resetting += () => { instance = null; };
		}

		public static LanguageManager Instance
		{
			get
			{
				if (instance == null) instance = new LanguageManager();
				return instance;
			}
		}

		LanguageManager()
		{
			TextAsset asset = Resources.Load<TextAsset>(FileName);
			if (asset == null) return;
			foreach (XElement data in XDocument.Parse(asset.text, LoadOptions.PreserveWhitespace).Root.Elements("data"))
			{
				XAttribute name = data.Attribute("name");
				XElement value = data.Element("value");
				if (name != null) texts[name.Value] = value != null ? value.Value : "";
			}
		}

		/// <summary>The text for key; the key itself when the file has no such key.</summary>
		public string GetTextValue(string key)
		{
			string text;
			return key != null && texts.TryGetValue(key, out text) ? text : key;
		}
	}
}
