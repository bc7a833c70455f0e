using UnityEngine;

/// <summary>
/// One racer of a race: name, who drives it and its car.
/// </summary>
public class PlayerSetupInfo
{
    public static InputType DefaultPlayerInputType = InputType.Keyboard;

    public PlayerSetupInfo()
    {
        Name = string.Empty;
        InputType = DefaultPlayerInputType;
        VehicleInfo = new VehicleSetupInfo();
    }

    public string Name { get; set; }
    public InputType InputType { get; set; }
    public VehicleSetupInfo VehicleInfo { get; private set; }
}
