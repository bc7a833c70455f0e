/// <summary>
/// An object that writes its state as named values and reads it back by the same names.
/// </summary>
public interface ISerializable
{
    void Serialize(IBasicSerializer serializer, string attribName);

    /// <summary>
    /// Returns false when some value was missing; the members it couldn't read keep their values.
    /// </summary>
    bool Deserialize(IBasicDeserializer deserializer);
}
