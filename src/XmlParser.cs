/*
 * Reads and writes any type that XmlSerializer can handle, either through Unity Resources or as
 * files under Application.persistentDataPath. Both save methods share one XmlWriterSettings, built
 * in the static constructor, that writes UTF-8 with four-space indents.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Xml;
using System.IO;
using System.Text;

public static class XmlParser
{
    private static XmlWriterSettings settings;

    static XmlParser()
    {
        settings = new XmlWriterSettings();
        settings.Encoding = Encoding.UTF8;
        settings.Indent = true;
        settings.IndentChars = "    ";
    }

    /// <summary>
    /// filename is a Resources path without an extension. Resources.Load returns null when the
    /// asset is missing, and then reading xmlcontent.text throws.
    /// </summary>
    public static T LoadResource<T>(string filename)
    {
        //  First, create the XmlSerializer object
        XmlSerializer serializer = new XmlSerializer(typeof(T));

        TextAsset xmlcontent = Resources.Load<TextAsset>(filename);

        using (StringReader stream = new System.IO.StringReader(xmlcontent.text)) {
            return (T) serializer.Deserialize(stream);
        }
    }

    /// <summary>
    /// File.OpenRead throws if the file does not exist, so callers can check FileExists first.
    /// </summary>
    public static T Load<T>(string filename)
    {
        string path = Application.persistentDataPath + "/" + filename;

        //  First, create the XmlSerializer object
        XmlSerializer serializer = new XmlSerializer(typeof(T));

        using (FileStream stream = File.OpenRead(path))
        {
            return (T)serializer.Deserialize(stream);
        }
    }

    public static void SaveResource<T>(T data, string filename) {
        // This path is relative to the working directory and points into the Resources folder that
        // LoadResource reads from.
        string filePath = "Assets/Resources/" + filename;
        XmlSerializer serializer = new XmlSerializer(typeof(T));
        using (XmlWriter writer = XmlWriter.Create(filePath, settings)) {
            serializer.Serialize(writer, data);
        };
    }

    public static void Save<T>(T data, string filename)
    {
        string filePath = Application.persistentDataPath + "/" + filename;
        XmlSerializer serializer = new XmlSerializer(typeof(T));
        // XmlWriter.Create replaces any existing file at this path.
        using (XmlWriter writer = XmlWriter.Create(filePath, settings))
        {
            serializer.Serialize(writer, data);
        };
    }

    public static bool FileExists(string filename){
        return File.Exists(Application.persistentDataPath + "/" + filename);
    }
}
