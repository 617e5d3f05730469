// A small working replacement of the maker's TortaVia.Utility library, written from its callers in src/.
using System.IO;
using System.Xml.Serialization;

namespace TortaVia.Utility.HelperClass
{
    /// <summary>
    /// XML serialisation of objects to and from strings.
    /// </summary>
    public static class Serializer
    {
        /// <summary>
        /// Serialises the object (by its run-time type) to an XML string.
        /// </summary>
        public static string XMLSerializer(object value)
        {
            var serializer = new XmlSerializer(value.GetType());
            using var writer = new StringWriter();
            serializer.Serialize(writer, value);
            return writer.ToString();
        }

        /// <summary>
        /// Reads an object of type <typeparamref name="T"/> back from an XML string; null or empty text gives default.
        /// </summary>
        public static T XMLDeserialize<T>(string xml)
        {
            if (string.IsNullOrEmpty(xml))
            {
                return default;
            }
            var serializer = new XmlSerializer(typeof(T));
            using var reader = new StringReader(xml);
            return (T)serializer.Deserialize(reader);
        }
    }
}
