/*
 * Each value is written as a tag byte, its name and then its data, with strings length-prefixed by
 * BinaryWriter. An object is written as a start tag and its name, then its values, then a bare end
 * tag. SaveToMemory gives the object its own type name as the attribute name and returns the
 * written bytes.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// Writes named, typed values into a byte buffer; objects nest between StartObject and EndObject.
/// BinaryDeserializer reads the buffer back.
/// </summary>
public class BinarySerializer : IBasicSerializer
{
    public const byte TagStartObject = 1;
    public const byte TagEndObject = 2;
    public const byte TagInt = 3;
    public const byte TagFloat = 4;
    public const byte TagString = 5;

    private BinaryWriter writer;

    public bool SaveToMemory(ISerializable obj, out byte[] buffer)
    {
        MemoryStream stream = new MemoryStream();
        writer = new BinaryWriter(stream);
        obj.Serialize(this, obj.GetType().Name);
        writer.Flush();
        buffer = stream.ToArray();
        writer = null;
        return true;
    }

    public void StartObject(string attribName)
    {
        writer.Write(TagStartObject);
        writer.Write(attribName);
    }

    public void EndObject(string attribName)
    {
        // No name follows the end tag, because the reader stops on that tag before it reads a
        // name.
        writer.Write(TagEndObject);
    }

    public void Serialize(string attribName, int value)
    {
        writer.Write(TagInt);
        writer.Write(attribName);
        writer.Write(value);
    }

    public void Serialize(string attribName, float value)
    {
        writer.Write(TagFloat);
        writer.Write(attribName);
        writer.Write(value);
    }

    public void Serialize(string attribName, string value)
    {
        writer.Write(TagString);
        writer.Write(attribName);
        // A null string is stored as empty, so it reads back as an empty string, not null.
        writer.Write(value ?? string.Empty);
    }

    public void Serialize(string attribName, ISerializable value)
    {
        value.Serialize(this, attribName);
    }
}
