using UnityEngine;

/// <summary>
/// Drives a car from one source of input.
/// </summary>
public class BaseInputController
{
    /// <summary>
    /// True for the inputs of a person at this machine: the keyboard and controllers 1 to 4.
    /// </summary>
    public static bool IsLocalPlayer(InputType inputType)
    {
        return inputType >= InputType.Keyboard && inputType <= InputType.Controller4;
    }
}
