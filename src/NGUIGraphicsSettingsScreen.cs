/*
 * Lets the player step through screen resolutions, engine quality levels and reflection quality
 * levels, and toggle fullscreen and pixelate, but commits them only when the screen is
 * deactivated. PostActivation reads the live settings into the cached arrays, indices and button
 * labels. Clicks and horizontal axis input then move those indices with wrap-around through
 * NextOption and PrevOption, which change only labels. DeactivateScreen calls ApplyChanges, which
 * pushes resolution and quality to the engine, stores the reflection and pixelate choices in the
 * user's options and has each LODObject found recompute. InitCurrentGraphicsSettings must run
 * before any option change, because the arrays and labels are unset until then.
 */
using UnityEngine;
using System;

public class NGUIGraphicsSettingsScreen : NGUIBaseScreen 
{
	public UICheckbox fullscreenCheckbox;
	public UIButton resolutionButton;
	public UIButton qualityButton;
	public UIButton reflectionsQualityButton;
	public UICheckbox pixelateCheckbox;


	/// <summary>
	/// Option lists captured on each activation; the current* indices below point into these
	/// arrays.
	/// </summary>
	private string[] qualityLevels;
	private string[] reflectionQualityLevels;
	private Resolution[] availableResolutions;

	private int currentQualityLevel;
	private int currentReflectionQualityLevel;
	private int currentResolution;
	private bool fullscreen;

	/// <summary>
	/// First UILabel under each button, inactive children included, rewritten whenever its index
	/// changes.
	/// </summary>
	private UILabel resolutionButtonLabel;
	private UILabel qualityButtonLabel;
	private UILabel reflectionsQualityButtonLabel;

	public override ScreenType Type
	{
		get { return ScreenType.GraphicsSettings; }
	}

	// Use this for initialization
	void Start () 
	{
		Init ();

		// Clicks can only advance an option through NextOption; stepping back is possible only
		// through the horizontal axis in UpdateScreenInputs.
		UIEventListener.Get(resolutionButton.gameObject).onClick += this.OnChangeResolution;
		UIEventListener.Get(qualityButton.gameObject).onClick += this.OnChangeQuality;
		UIEventListener.Get(reflectionsQualityButton.gameObject).onClick += this.OnChangeReflectionQuality;
	}

	public override void DeactivateScreen ()
	{
		base.DeactivateScreen ();

		// Settings reach the engine only here, so cycling options before leaving the screen
		// changes nothing but labels.
		ApplyChanges ();
	}

	private void InitCurrentGraphicsSettings()
	{
		qualityLevels = QualitySettings.names;
		availableResolutions = Screen.resolutions;
		reflectionQualityLevels = CustomQualitySettings.ReflectionsLevelNames;

		fullscreen = Screen.fullScreen;
		fullscreenCheckbox.isChecked =fullscreen;

		// Init resolution
		int width = Screen.width;
		int height = Screen.height;

		// Assumes each button has at least one UILabel beneath it, because index 0 of the result
		// is taken directly.
		resolutionButtonLabel = resolutionButton.GetComponentsInChildren<UILabel>(true)[0];
		qualityButtonLabel = qualityButton.GetComponentsInChildren<UILabel>(true)[0];
		reflectionsQualityButtonLabel = reflectionsQualityButton.GetComponentsInChildren<UILabel>(true)[0];

		OptionsInfo options = GameSetupInfo.Instance.User.Options;

		currentQualityLevel = QualitySettings.GetQualityLevel();
		// The reflection level comes from saved user options rather than the engine, and it
		// indexes ReflectionsLevelNames directly, so it must lie within that array.
		currentReflectionQualityLevel = options.CustomQualitySettings.ReflectionsQualityLevel;
		qualityButtonLabel.text = qualityLevels[currentQualityLevel];
		reflectionsQualityButtonLabel.text = reflectionQualityLevels[currentReflectionQualityLevel];		
		pixelateCheckbox.isChecked = options.UsePixelatePostProcess;

		// Picks the first resolution whose width and height match the current screen, ignoring
		// refresh rate. For example, at 1920x1080 with the list [1280x720, 1920x1080], index 1 is
		// chosen. If nothing matches, index 0 is kept and the label keeps its previous text.
		currentResolution = 0;
		for ( int i = 0; i < availableResolutions.Length; i++ )
		{
			if ( width == availableResolutions[i].width && 
				 height == availableResolutions[i].height )
			{
				currentResolution = i;
				string stateResolution = availableResolutions[i].width.ToString () + " x " + availableResolutions[i].height.ToString ();
				resolutionButtonLabel.text = stateResolution;
				break;
			}
		}
	}

	public override void PostActivation ()
	{
		base.PostActivation ();

		InitCurrentGraphicsSettings ();
	}

	protected override void UpdateScreenInputs ()
	{
		// Debounce: a held stick repeats a change only once per timeToChangeControl seconds,
		// because each change resets timeSinceLastPress.
		if ( timeSinceLastPress < timeToChangeControl )
		{
			return;
		}

		// Widgets without a UIButton ignore left and right; an axis value beyond 0.5 in either
		// direction counts as one step.
		UIButton focusedButton = iterativeWidgets[focusedWidget].GetComponent<UIButton>();
		if ( focusedButton != null )
		{
			if ( horizontalAxis > 0.5f )
			{
				this.NextOption(focusedButton);
				timeSinceLastPress = 0.0f;
			}
			else if ( horizontalAxis < -0.5f )
			{
				this.PrevOption(focusedButton);
				timeSinceLastPress = 0.0f;
			}
		}
	}

	private void NextOption(UIButton button)
	{
		if ( button == resolutionButton )	
		{
			// Wraps forward: with 5 resolutions, index 4 goes to 0.
			currentResolution = (currentResolution + 1) % availableResolutions.Length;
			resolutionButtonLabel.text = availableResolutions[currentResolution].width + " x " + availableResolutions[currentResolution].height;
		}
		else if ( button == qualityButton )			
		{
			currentQualityLevel = (currentQualityLevel + 1) % qualityLevels.Length;
			qualityButtonLabel.text = qualityLevels[currentQualityLevel];
		}
		else if ( button == reflectionsQualityButton )
		{
			currentReflectionQualityLevel = (currentReflectionQualityLevel + 1) % reflectionQualityLevels.Length;
			reflectionsQualityButtonLabel.text = reflectionQualityLevels[currentReflectionQualityLevel];
		}
	}
	
	private void PrevOption(UIButton button)
	{
		if ( button == resolutionButton )			
		{
			// Wraps backward: with 5 entries, index 0 goes to 4.
			currentResolution = ( currentResolution > 0 ) ? currentResolution - 1 : availableResolutions.Length-1;
			resolutionButtonLabel.text = availableResolutions[currentResolution].width + " x " + availableResolutions[currentResolution].height;
		}
		else if ( button == qualityButton )			
		{
			currentQualityLevel = ( currentQualityLevel > 0 ) ? currentQualityLevel - 1 : qualityLevels.Length-1;
			qualityButtonLabel.text = qualityLevels[currentQualityLevel];
		}
		else if ( button == reflectionsQualityButton )
		{
			currentReflectionQualityLevel = ( currentReflectionQualityLevel > 0 ) ? currentReflectionQualityLevel - 1 : reflectionQualityLevels.Length - 1;
			reflectionsQualityButtonLabel.text = reflectionQualityLevels[currentReflectionQualityLevel];
		}
	}

	public void ApplyChanges()
	{
		// Fullscreen is re-read from the checkbox here, so the toggle needs no handler of its own.
		fullscreen = fullscreenCheckbox.isChecked;
		int width = availableResolutions[currentResolution].width;
		int height = availableResolutions[currentResolution].height;

		Screen.SetResolution(width, height, fullscreen);

		if ( currentQualityLevel >= 0 )
		{
			// The true argument lets the engine also apply quality changes that are expensive to
			// switch.
			QualitySettings.SetQualityLevel(currentQualityLevel, true);
		}

		UserInfo userInfo = GameSetupInfo.Instance.User;
		OptionsInfo options = userInfo.Options;
		if ( currentReflectionQualityLevel >= 0 )
		{
			options.CustomQualitySettings.ReflectionsQualityLevel = currentReflectionQualityLevel;
		}
		
		//force recalculation of all LOD Models
		LODObject[] lodObjs = FindObjectsOfType(typeof(LODObject)) as LODObject[];
		// Runs after the quality level is set so that each LODObject in the scene re-evaluates
		// against the new setting.
		foreach ( LODObject obj in lodObjs )
		{
			obj.UpdateLODWithQualitySettings();
		}

		// Pixelate is saved only while its checkbox object is active, so a hidden checkbox leaves
		// the stored value unchanged.
		if ( pixelateCheckbox.gameObject.activeSelf )
		{
			options.UsePixelatePostProcess = pixelateCheckbox.isChecked;
		}
	}

	/// <summary>
	/// The clicked GameObject is ignored; each click advances its option by one.
	/// </summary>
	public void OnChangeResolution(GameObject obj)
	{
		NextOption(resolutionButton);
	}

	public void OnChangeQuality(GameObject obj)
	{
		NextOption(qualityButton);
	}

	public void OnChangeReflectionQuality(GameObject obj)
	{
		NextOption(reflectionsQualityButton);
	}
}
