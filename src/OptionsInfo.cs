/*
 * Holds the player's options with their defaults, and writes them to and reads them from a
 * serializer as one named object, storing the enums and the pixelate flag as integers. Deserialize
 * reads all five attributes and reports whether every one was found.
 */
using UnityEngine;

/// <summary>
/// The player's options, saved with the profile.
/// </summary>
public class OptionsInfo : ISerializable
{
    public OptionsInfo()
    {
        PreferredInputType = InputType.Keyboard;
        SoundVolume = 1.0f;
        PreferredCameraType = CameraType.Far;
        CustomQualitySettings = new CustomQualitySettings();
        UsePixelatePostProcess = false;
    }

    public InputType PreferredInputType { get; set; }
    public float SoundVolume { get; set; }
    public CameraType PreferredCameraType { get; set; }
    /// <summary>
    /// Set only here; Deserialize changes its reflections level in place, and that level is the
    /// only part of it that is saved.
    /// </summary>
    public CustomQualitySettings CustomQualitySettings { get; private set; }
    public bool UsePixelatePostProcess { get; set; }

    public void Serialize(IBasicSerializer serializer, string attribName)
    {
        serializer.StartObject(attribName);
        serializer.Serialize("inputType", (int)PreferredInputType);
        serializer.Serialize("soundVolume", SoundVolume);
        serializer.Serialize("cameraType", (int)PreferredCameraType);
        serializer.Serialize("reflectionsQuality", CustomQualitySettings.ReflectionsQualityLevel);
        serializer.Serialize("pixelate", UsePixelatePostProcess ? 1 : 0);
        serializer.EndObject(attribName);
    }

    public bool Deserialize(IBasicDeserializer deserializer)
    {
        // Each local starts from the current value, so a value the deserializer leaves untouched
        // is written back unchanged.
        bool loaded = true;
        int inputType = (int)PreferredInputType;
        float soundVolume = SoundVolume;
        int cameraType = (int)PreferredCameraType;
        int reflectionsQuality = CustomQualitySettings.ReflectionsQualityLevel;
        int pixelate = UsePixelatePostProcess ? 1 : 0;
        // The call comes before && loaded so every attribute is still read after one fails; loaded
        // stays true only if all five succeed.
        loaded = deserializer.Deserialize("inputType", ref inputType) && loaded;
        loaded = deserializer.Deserialize("soundVolume", ref soundVolume) && loaded;
        loaded = deserializer.Deserialize("cameraType", ref cameraType) && loaded;
        loaded = deserializer.Deserialize("reflectionsQuality", ref reflectionsQuality) && loaded;
        loaded = deserializer.Deserialize("pixelate", ref pixelate) && loaded;
        PreferredInputType = (InputType)inputType;
        SoundVolume = soundVolume;
        PreferredCameraType = (CameraType)cameraType;
        CustomQualitySettings.ReflectionsQualityLevel = reflectionsQuality;
        // Any nonzero value counts as on, not only the 1 that Serialize writes.
        UsePixelatePostProcess = pixelate != 0;
        return loaded;
    }
}
