/*
 * Runs a keyboard-driven debug overlay. Each option binds a key, optionally with Ctrl and/or
 * Shift, to a callback, and Update polls every option each frame and calls the callback of any
 * whose combination was just released. Start registers F1, whose callback flips a flag. While that
 * flag is set, DebugRender draws one line per option through DrawHelper, in registration order.
 */
using UnityEngine;
using System.Collections.Generic;

public class DebugInfoManager : DebugRenderObj
{
    public Transform playerVehicle;

	void Start () 
    {
        RegisterCommonOptions();
	}
	
	/// <summary>
	/// IsTriggered keeps held state between calls, so it is evaluated for every option every frame
	/// rather than stopping at the first hit.
	/// </summary>
	void Update () 
    {
        foreach (DebugInfoOption option in options)
        {
            if (option.IsTriggered())
                option.triggerDelegate(option);
        }
	}

    public delegate void TriggerDebugInfoOptionDelegate(DebugInfoOption option);
    public class DebugInfoOption
    {
        public DebugInfoOption(KeyCode key, bool control, bool shift, string text, TriggerDebugInfoOptionDelegate triggerDelegate)
        {
            this.text = text;
            this.control = control;
            this.shift = shift;
            this.key = key;
            
            this.triggerDelegate = triggerDelegate;
        }

        /// <summary>
        /// Modifiers come first, then the key name and the label; Ctrl and Shift with key F2 and
        /// text "X" gives "Ctrl + Shift + F2 - X".
        /// </summary>
        public string ComposeMessage()
        {
            string message = string.Empty;
            if (control)
                message += "Ctrl + ";
            if (shift)
                message += "Shift + ";

            message += key.ToString();
            message += " - ";
            message += text;
            
            return message;
        }

        /// <summary>
        /// Fires on release, not on press. Frame 1 with the combination held sets keyPressed and
        /// returns false; frame 2 still held returns false; frame 3 after letting go clears
        /// keyPressed and returns true once.
        /// </summary>
        public bool IsTriggered()
        {
            bool leftCtrl = Input.GetKey(KeyCode.LeftControl);
            bool rightCtrl = Input.GetKey(KeyCode.RightControl);
            bool leftShift = Input.GetKey(KeyCode.LeftShift);
            bool rightShift = Input.GetKey(KeyCode.RightShift);
            if (keyPressed)
            {
                // Letting go of a required modifier also ends the hold, so releasing Ctrl before
                // the key fires the option. Extra modifiers held down never block a match.
                keyPressed = Input.GetKey(key) && (!control || (leftCtrl || rightCtrl)) && (!shift || (leftShift || rightShift));
                return !keyPressed;
            }

            keyPressed = Input.GetKey(key) && (!control || (leftCtrl || rightCtrl)) && (!shift || (leftShift || rightShift));
            
            return false;
        }

        public string text;
        public bool control;
        public bool shift;
        public KeyCode key;
        public TriggerDebugInfoOptionDelegate triggerDelegate;

        /// <summary>
        /// True when the combination was held at the previous call.
        /// </summary>
        bool keyPressed;
    };

    /// <summary>
    /// No duplicate check: two options on the same combination both fire.
    /// </summary>
    public void RegisterDebugInfoOption(KeyCode key, bool control, bool shift, string text, TriggerDebugInfoOptionDelegate triggerDelegate)
    {
        options.Add(new DebugInfoOption(key, control, shift, text, triggerDelegate));
    }

    protected void RegisterCommonOptions()
    {
        RegisterDebugInfoOption(KeyCode.F1, false, false, "Show list of options", OnShowListOptions);
    }

    public override void DebugRender()
    {
        if (showListOptions)
            ShowListOptions();
    }

    void ShowListOptions()
    {
        foreach (DebugInfoOption option in options)
        {
            string message = option.ComposeMessage();
            DrawHelper.DrawTextLine(message);
        }
    }

    public void OnShowListOptions(DebugInfoOption option)
    {
        // Each trigger toggles the list, so the first F1 release shows it and the next one hides
        // it.
        showListOptions = !showListOptions;
    }

    bool showListOptions;
    List<DebugInfoOption> options = new List<DebugInfoOption>();

};
