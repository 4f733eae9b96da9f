/*
 * Reads and writes one object of type T as XML through XmlSerializer, which serializes public
 * fields and properties only. Saving creates the target folder first and overwrites any existing
 * file.
 */
using System.IO;
using System.Xml.Serialization;

namespace Framework.Utils.Serialization
{
    /// <summary>
    /// Loads and saves objects as XML files.
    /// </summary>
    public static class Dumper
    {
        public static T LoadObjectFromXML<T>(string path)
        {
            using (var stream = File.OpenRead(path))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }

        public static void SaveObjectToXML<T>(T obj, string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (var stream = File.Create(path))
            {
                new XmlSerializer(typeof(T)).Serialize(stream, obj);
            }
        }
    }
}
