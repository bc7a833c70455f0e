/// <summary>
/// Reads values by name inside the current object; a missing name returns false and leaves the
/// value as it was.
/// </summary>
public interface IBasicDeserializer
{
    bool Deserialize(string attribName, ref int value);
    bool Deserialize(string attribName, ref float value);
    bool Deserialize(string attribName, ref string value);
    bool Deserialize(string attribName, ISerializable value);
}
