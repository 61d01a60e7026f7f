/*
 * Converts objects to and from XML strings, deserializing into whichever subclass of a base type
 * the root element names. The constructor scans the base type's assembly once and maps each
 * assignable type's short name to that type. Deserialize first reads only the root element name,
 * looks it up in that map, then builds an XmlSerializer for the type it found. Both parsing steps
 * disable external resolvers, and the reader also ignores DTDs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Serialization
{
    public class XSerializer : ISerializer
    {
        private readonly Type _baseType;

        internal Dictionary<string, Type> Types = new Dictionary<string, Type>();

        public XSerializer(Type baseType)
        {
            if (!baseType.IsClass) throw new ArgumentException("baseType have to be a class");
            _baseType = baseType;
            // Types.Add throws ArgumentException if two assignable types share a short name, even
            // when they are in different namespaces. The base type itself is included, since a
            // type is assignable from itself.
            foreach (Type type in baseType.Assembly.GetTypes())
                if (baseType.IsAssignableFrom(type)) Types.Add(type.Name, type);
        }

        public string Serialize<T>(T objectToSerialize)
        {
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
            XmlWriterSettings settings = new XmlWriterSettings
            {
                Encoding = new UTF8Encoding(), Indent = false, OmitXmlDeclaration = false
            };
            using (StringWriter stringWriter = new StringWriter())
            {
                using (XmlWriter xmlWriter = XmlWriter.Create(stringWriter, settings))
                    xmlSerializer.Serialize(xmlWriter, objectToSerialize);
                // By default the root element takes the class name of T, which is the key
                // Deserialize later looks up in Types.
                return stringWriter.ToString();
            }
        }

        internal string GetRootElementName(string xmlString)
        {
            if (string.IsNullOrEmpty(xmlString))
                throw new ArgumentNullException(nameof(xmlString), "String to desirialization can't be null");
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(xmlString);
            // The whole document is parsed just to read the root name, so malformed XML throws
            // XmlException here, before any type lookup.
            return xmlDoc.DocumentElement.Name;
        }

        public T Deserialize<T>(string stringToDeserialize)
        {
            string rootElementName = GetRootElementName(stringToDeserialize);
            if (!Types.ContainsKey(rootElementName))
                throw new KeyNotFoundException("There is no such class which is assigned from the " +
                                               _baseType.FullName);

            XmlReaderSettings readerSettings = new XmlReaderSettings
            {
                XmlResolver = null, DtdProcessing = DtdProcessing.Ignore
            };
            using (TextReader reader = new StringReader(stringToDeserialize))
            using (XmlReader xmlReader = XmlReader.Create(reader, readerSettings))
            {
                XmlSerializer xmlSerializer = new XmlSerializer(Types[rootElementName]);
                // The cast throws InvalidCastException when the root names a registered type that
                // is not a T.
                return (T)xmlSerializer.Deserialize(xmlReader);
            }
        }
    }
}
