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

    /// <summary>
    /// A player's controls in one frame.
    /// </summary>
    public struct Controls
    {
        public float throttle;      // 0..1
        public float brake;         // 0..1
        public float steer;         // -1 (left) .. 1 (right)
        public bool boost;
        public bool drift;
        public bool powerUp;        // Pressed this frame: PowerUpManager keeps trying until it triggers.
    }

    /// <summary>
    /// This frame's controls for an input type: the keyboard's arrows, LeftShift (boost), LeftControl
    /// (drift) and a press of Space (power-up); ControllerN's axes HorizontalN and VerticalN, buttons
    /// BoostN and DriftN and a press of PowerUpN; full throttle for StatsGathering; none for AI and
    /// Online players.
    /// </summary>
    public static Controls GetControls(InputType inputType)
    {
        Controls controls = new Controls();
        if (inputType == InputType.Keyboard)
        {
            controls.throttle = Input.GetKey(KeyCode.UpArrow) ? 1.0f : 0.0f;
            controls.brake = Input.GetKey(KeyCode.DownArrow) ? 1.0f : 0.0f;
            controls.steer = (Input.GetKey(KeyCode.RightArrow) ? 1.0f : 0.0f) - (Input.GetKey(KeyCode.LeftArrow) ? 1.0f : 0.0f);
            controls.boost = Input.GetKey(KeyCode.LeftShift);
            controls.drift = Input.GetKey(KeyCode.LeftControl);
            controls.powerUp = Input.GetKeyDown(KeyCode.Space);
        }
        else if (IsLocalPlayer(inputType))
        {
            int n = inputType - InputType.Controller1 + 1;
            float vertical = Input.GetAxis("Vertical" + n);
            controls.throttle = Mathf.Max(vertical, 0.0f);
            controls.brake = Mathf.Max(-vertical, 0.0f);
            controls.steer = Input.GetAxis("Horizontal" + n);
            controls.boost = Input.GetButton("Boost" + n);
            controls.drift = Input.GetButton("Drift" + n);
            controls.powerUp = Input.GetButtonDown("PowerUp" + n);
        }
        else if (inputType == InputType.StatsGathering)
        {
            controls.throttle = 1.0f;
        }
        return controls;
    }
}
