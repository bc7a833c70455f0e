/// <summary>
/// Receives named int, float, string and ISerializable values; StartObject and EndObject calls mark
/// nested objects.
/// </summary>
public interface IBasicSerializer
{
    void StartObject(string attribName);
    void EndObject(string attribName);
    void Serialize(string attribName, int value);
    void Serialize(string attribName, float value);
    void Serialize(string attribName, string value);
    void Serialize(string attribName, ISerializable value);
}
