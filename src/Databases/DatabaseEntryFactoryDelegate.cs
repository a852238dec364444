/*
 * Signature for methods that build a database entry from XML.
 */
using System.Xml;
namespace Databases {
	public delegate DatabaseEntry DatabaseEntryFactoryDelegate(XmlReader reader);
}
