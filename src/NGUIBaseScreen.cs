using UnityEngine;
using FSMExtension;

/// <summary>
/// Base of the NGUI menu screens: fades in when the menu manager activates it and out when it
/// leaves, reads the menu inputs every frame and moves the focus over the screen's buttons.
/// </summary>
public abstract class NGUIBaseScreen : BaseScreen
{
	public const float FadeTime = 0.25f;

	// The menu inputs, all read in one place. Keys work beside the controller's axes and buttons.
	public const string HorizontalAxisName = "Horizontal";
	public const string VerticalAxisName = "Vertical";
	public const string AButtonName = "A";
	public const string BButtonName = "B";
	public const string XButtonName = "X";
	public const string YButtonName = "Y";
	public const string StartButtonName = "Start";
	public const string BackButtonName = "Back";

	protected MenuManager menuManager;

	private bool fadingIn;
	protected bool fadingOut;
	private float fadeTimer;

	protected float timeSinceLastPress;
	protected float timeSinceLastMove;
	protected float timeToChangeControl = 0.2f;

	protected float horizontalAxis;
	protected float verticalAxis;		// Positive moves down the screen, to the next widget
	protected bool aPressed;
	protected bool bPressed;
	protected bool xPressed;
	protected bool yPressed;
	protected bool startPressed;
	protected bool backPressed;

	protected GameObject[] iterativeWidgets = new GameObject[0];
	protected int focusedWidget;

	private bool postActivationPending;

	public bool FadingOut
	{
		get { return fadingOut; }
	}

	public bool Active { get; private set; }

	/// <summary>
	/// Axis value with the arrow keys taking precedence over the controller's stick.
	/// </summary>
	public static float ReadAxis(string axisName, KeyCode negativeKey, KeyCode positiveKey)
	{
		if ( Input.GetKey(positiveKey) )
		{
			return 1.0f;
		}
		if ( Input.GetKey(negativeKey) )
		{
			return -1.0f;
		}
		return Input.GetAxis(axisName);
	}

	public static bool ReadConfirm()
	{
		return Input.GetKey(KeyCode.Return) || Input.GetKey(KeyCode.KeypadEnter) || Input.GetButton(AButtonName);
	}

	protected void Init()
	{
		menuManager = FindObjectOfType(typeof(MenuManager)) as MenuManager;

		UIButton[] buttons = GetComponentsInChildren<UIButton>();
		iterativeWidgets = new GameObject[buttons.Length];
		for ( int i = 0; i < buttons.Length; i++ )
		{
			iterativeWidgets[i] = buttons[i].gameObject;
		}

		focusedWidget = 0;
	}

	void Update()
	{
		UpdateFading();

		if ( !fadingOut )
		{
			UpdateInputs();
			ScreenUpdate();
		}
	}

	/// <summary>
	/// Runs the pending PostActivation first, so it always follows the screen's Start, then moves
	/// the fade on. The end of a fade-out hands the change over to the menu manager.
	/// </summary>
	protected void UpdateFading()
	{
		if ( postActivationPending )
		{
			postActivationPending = false;
			PostActivation();
		}

		if ( !fadingIn && !fadingOut )
		{
			return;
		}

		fadeTimer += Time.deltaTime;
		float t = Mathf.Clamp01(fadeTimer / FadeTime);
		SetAlpha(fadingIn ? t : 1.0f - t);

		if ( t >= 1.0f )
		{
			if ( fadingIn )
			{
				fadingIn = false;
				RaiseFinishedFadingIn();
			}
			else
			{
				fadingOut = false;
				menuManager.OnScreenFadedOut(this);
			}
		}
	}

	private void SetAlpha(float alpha)
	{
		foreach ( UIWidget widget in GetComponentsInChildren<UIWidget>() )
		{
			Color color = widget.color;
			color.a = alpha;
			widget.color = color;
		}
	}

	protected virtual void UpdateInputs()
	{
		timeSinceLastMove += Time.deltaTime;
		timeSinceLastPress += Time.deltaTime;

		GatherInputs();

		// Up and down move the focus over the screen's buttons, one step every timeToChangeControl.
		if ( iterativeWidgets.Length > 1 && timeSinceLastMove >= timeToChangeControl && Mathf.Abs(verticalAxis) > 0.5f )
		{
			FocusControl(iterativeWidgets[focusedWidget], false);
			int step = verticalAxis > 0.0f ? 1 : iterativeWidgets.Length - 1;
			focusedWidget = (focusedWidget + step) % iterativeWidgets.Length;
			FocusControl(iterativeWidgets[focusedWidget], true);
			timeSinceLastMove = 0.0f;
		}

		UpdateScreenInputs();
	}

	protected void GatherInputs()
	{
		horizontalAxis = ReadAxis(HorizontalAxisName, KeyCode.LeftArrow, KeyCode.RightArrow);
		verticalAxis = ReadAxis(VerticalAxisName, KeyCode.UpArrow, KeyCode.DownArrow);

		bool enter = Input.GetKey(KeyCode.Return) || Input.GetKey(KeyCode.KeypadEnter);
		aPressed = ReadConfirm();
		bPressed = Input.GetButton(BButtonName);
		xPressed = Input.GetButton(XButtonName);
		yPressed = Input.GetButton(YButtonName);
		startPressed = enter || Input.GetButton(StartButtonName);
		backPressed = Input.GetKey(KeyCode.Escape) || Input.GetKey(KeyCode.Backspace) || Input.GetButton(BackButtonName);
	}

	/// <summary>
	/// Confirm clicks the focused button.
	/// </summary>
	protected virtual void UpdateScreenInputs()
	{
		if ( iterativeWidgets.Length == 0 || timeSinceLastPress < timeToChangeControl )
		{
			return;
		}

		if ( aPressed || startPressed )
		{
			iterativeWidgets[focusedWidget].SendMessage("OnClick");
			timeSinceLastPress = 0.0f;
		}
	}

	protected virtual void ScreenUpdate()
	{
	}

	protected virtual void FocusControl(GameObject obj, bool focus)
	{
		UIButtonScale buttonScale = obj.GetComponent<UIButtonScale>();
		if ( buttonScale != null )
		{
			buttonScale.FocusWidget(focus);
		}

		UIButton button = obj.GetComponent<UIButton>();
		if ( button != null )
		{
			button.ForceHover(focus);
		}
	}

	/// <summary>
	/// With the mouse every button takes clicks again.
	/// </summary>
	public virtual void EnableMouseControl(bool enable)
	{
		if ( !enable )
		{
			return;
		}

		foreach ( GameObject widget in iterativeWidgets )
		{
			widget.GetComponent<UIButton>().isEnabled = true;
		}
	}

	/// <summary>
	/// Starts the fade in; PostActivation follows on the screen's next frame.
	/// </summary>
	public void ActivateScreen()
	{
		Active = true;
		fadingIn = true;
		fadingOut = false;
		fadeTimer = 0.0f;
		timeSinceLastPress = 0.0f;
		timeSinceLastMove = 0.0f;
		postActivationPending = true;
		SetAlpha(0.0f);
	}

	public virtual void PostActivation()
	{
	}

	public void FadeOut()
	{
		fadingIn = false;
		fadingOut = true;
		fadeTimer = 0.0f;
	}

	public virtual void DeactivateScreen()
	{
		ForceDeactivateScreen();
	}

	/// <summary>
	/// Stops at once, with no fade and none of the screen's own leaving steps.
	/// </summary>
	public void ForceDeactivateScreen()
	{
		Active = false;
		fadingIn = false;
		fadingOut = false;
		postActivationPending = false;
	}

	/// <summary>
	/// Lets the screen choose the background scene shown behind it; false keeps the current one.
	/// </summary>
	public virtual bool ChangeSceneIndex(ref int sceneIndex)
	{
		return false;
	}

	protected void SetCareerBackground(bool show)
	{
		menuManager.SceneController.ShowCareerBackground(show);
	}
}
