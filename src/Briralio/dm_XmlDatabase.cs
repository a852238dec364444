/*
 * Holds an XML-serialized text table in which each TextKey element carries per-language
 * Localization texts. Lookups scan linearly and the first match wins. When the ID or the language
 * is missing, a marker string is returned instead of null.
 */
using System.Xml.Serialization;
using System.Collections.Generic;

namespace Briralio
{
	[XmlRoot("Database")]
	public class XmlDatabase
	{
		[XmlElement( "TextKey" )]
		public List<XmlTextKey> Keys { get; set; }

		public XmlDatabase()
		{
		}

		public string GetEntry( string id, string language )
		{
			for (int i = 0; i < Keys.Count; i++)
			{
				if (Keys[i].ID == id)
				{
					return Keys[i].GetEntry( language );
				}
			}
			return "MISSING ID ENTRY!!!";
		}
	}

	public class XmlTextKey
	{
		[XmlAttribute( "ID" )]
		public string ID { get; set; }

		[XmlElement( "Localization" )]
		public List<XmlLocalization> m_Localizations { get; set; }

		public XmlTextKey()
		{
		}

		public string GetEntry( string language )
		{
			for (int i = 0; i < m_Localizations.Count; i++)
			{
				// String == compares ordinally and is case-sensitive, so "en" and "EN" are
				// different languages.
				if (m_Localizations[i].Language == language)
				{
					return m_Localizations[i].DisplayText;
				}
			}
			return "MISSING LANGUAGE ENTRY!!!";
		} 
	}

	public class XmlLocalization
	{
		[XmlAttribute( "language" )]
		public string Language { get; set; }

		[XmlText]
		public string DisplayText { get; set; }

		public XmlLocalization()
		{
		}
	}
}
