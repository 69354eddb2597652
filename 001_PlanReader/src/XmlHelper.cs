/*
 * Converts objects to and from XML with XmlSerializer. One method writes a single value of any
 * type T to an XML string that includes a declaration. The other splits an XML document into the
 * nodes chosen by an XPath and deserializes each node on its own as a T, giving a list.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace PlanReader
{
    public static class XmlHelper
    {
        public static string SerializeObjectList<T>(T value)
        {
            XmlSerializer XmlSerializer = new XmlSerializer(typeof(T));
            XmlWriterSettings XmlWriterSettings = new XmlWriterSettings();

            XmlWriterSettings.Encoding = new UnicodeEncoding(false, false);
            XmlWriterSettings.Indent = false;
            XmlWriterSettings.OmitXmlDeclaration = false;

            using (StringWriter textWriter = new StringWriter())
            {
                // The inner XmlWriter is disposed before textWriter.ToString() is read, so all
                // buffered output is flushed into the string first.
                using (XmlWriter xmlWriter = XmlWriter.Create(textWriter, XmlWriterSettings))
                {
                    XmlSerializer.Serialize(xmlWriter, value);
                }
                return textWriter.ToString();
            }
        }

        public static List<T> DeserializeObjectList<T>(string xml, string separatorNode)
        {
            var result = new List<T>();

            // An empty string gives an empty list without any parsing.
            if (xml == string.Empty)
                return result;

            XmlDocument myDocument = new XmlDocument();
            // With no resolver, external DTDs and entities are not fetched while loading.
            myDocument.XmlResolver = null;
            myDocument.LoadXml(xml);
            XmlElement  mainNode = myDocument.DocumentElement;
            // separatorNode is an XPath evaluated relative to the root element. For example, root
            // <Lists> with two <PlayList> children and separatorNode "PlayList" gives two PlayList
            // objects, so each selected node's name must match what XmlSerializer expects for T.
            XmlNodeList TransferElements = mainNode.SelectNodes(separatorNode);
            foreach(XmlNode transferElement in TransferElements)
            {
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                XmlReaderSettings settings = new XmlReaderSettings();
                using (StringReader textReader = new StringReader(transferElement.OuterXml))
                {
                    using (XmlReader xmlReader = XmlReader.Create(textReader, settings))
                    {
                        result.Add((T)serializer.Deserialize(xmlReader));
                    }
                }
            }
            return result;
        }

    }
}
