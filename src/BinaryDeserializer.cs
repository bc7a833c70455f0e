using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Reads what BinarySerializer wrote. The whole buffer is first read into nested objects of named
/// values; the object then reads its values by name from the current object, so the order and any
/// values added or dropped since the save don't matter.
/// </summary>
public class BinaryDeserializer : IBasicDeserializer
{
    private Dictionary<string, object> current;

    private BinaryDeserializer(Dictionary<string, object> root)
    {
        current = root;
    }

    /// <summary>
    /// Returns false when the stream can't be read or the object reports missing values.
    /// </summary>
    public static bool LoadFromStream(ISerializable obj, Stream stream)
    {
        Dictionary<string, object> document;
        try
        {
            document = ReadObject(new BinaryReader(stream), false);
        }
        catch (Exception e)
        {
            Debug.LogWarning("Error reading serialized data: " + e.Message);
            return false;
        }

        // The buffer holds one object: the one that was saved
        foreach (object value in document.Values)
        {
            Dictionary<string, object> root = value as Dictionary<string, object>;
            if (root != null)
            {
                return obj.Deserialize(new BinaryDeserializer(root));
            }
        }
        return false;
    }

    /// <summary>
    /// Returns false when there is no such file.
    /// </summary>
    public static bool LoadFromFile(ISerializable obj, string fullPath)
    {
        if (!File.Exists(fullPath))
        {
            return false;
        }
        using (FileStream stream = File.OpenRead(fullPath))
        {
            return LoadFromStream(obj, stream);
        }
    }

    private static Dictionary<string, object> ReadObject(BinaryReader reader, bool nested)
    {
        Dictionary<string, object> values = new Dictionary<string, object>();
        while (nested || reader.BaseStream.Position < reader.BaseStream.Length)
        {
            byte tag = reader.ReadByte();
            if (tag == BinarySerializer.TagEndObject)
            {
                break;
            }
            string name = reader.ReadString();
            switch (tag)
            {
                case BinarySerializer.TagStartObject:
                    values[name] = ReadObject(reader, true);
                    break;
                case BinarySerializer.TagInt:
                    values[name] = reader.ReadInt32();
                    break;
                case BinarySerializer.TagFloat:
                    values[name] = reader.ReadSingle();
                    break;
                case BinarySerializer.TagString:
                    values[name] = reader.ReadString();
                    break;
                default:
                    throw new InvalidDataException("Unknown tag " + tag);
            }
        }
        return values;
    }

    public bool Deserialize(string attribName, ref int value)
    {
        return Read(attribName, ref value);
    }

    public bool Deserialize(string attribName, ref float value)
    {
        return Read(attribName, ref value);
    }

    public bool Deserialize(string attribName, ref string value)
    {
        return Read(attribName, ref value);
    }

    public bool Deserialize(string attribName, ISerializable value)
    {
        Dictionary<string, object> child = null;
        if (!Read(attribName, ref child))
        {
            return false;
        }
        Dictionary<string, object> parent = current;
        current = child;
        bool loaded = value.Deserialize(this);
        current = parent;
        return loaded;
    }

    /// <summary>
    /// Sets the value only when the current object holds that name with a value of that type.
    /// </summary>
    private bool Read<T>(string attribName, ref T value)
    {
        object stored;
        if (!current.TryGetValue(attribName, out stored) || !(stored is T))
        {
            return false;
        }
        value = (T)stored;
        return true;
    }
}
