using UnityEngine;

/// <summary>
/// The in-game tutorial's blocking screen: a title, a main text and the pictures of the controls
/// each lesson shows. While it is shown, the menus' confirm control dismisses it.
/// </summary>
public class InGameTutorialScreen : MonoBehaviour
{
	public delegate void ScreenDismissedDelegate();

	public event ScreenDismissedDelegate ScreenDismissed;

	public string TitleText
	{
		get
		{
			return titleLabel.text;
		}

		set
		{
			titleLabel.text = value;
		}
	}

	public string MainText
	{
		get
		{
			return mainTextLabel.text;
		}

		set
		{
			mainTextLabel.text = value;
		}
	}

	public void HideAllLabelsAndPics()
	{
		UIWidget[] pics = { arrowsPic, leftTriggerPic, rightTriggerPic, leftStickPic, buttonAPic, buttonBPic, buttonXPic,
			controlPic, boostBarPic, shiftPic, pickUpPic, spacebarPic, powerUpBoostPic, powerUpGluePic, powerUpOilPic,
			powerUpMinePic, powerUpTrapPic, powerUpMissilePic };
		foreach (UIWidget pic in pics)
		{
			pic.enabled = false;
		}
	}

	private void Update()
	{
		// On the press only, so one press dismisses one screen.
		bool confirmPressed = Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetButtonDown(NGUIBaseScreen.AButtonName);
		if (confirmPressed && ScreenDismissed != null)
		{
			ScreenDismissed();
		}
	}

	public UILabel titleLabel;
	public UILabel mainTextLabel;

	public UIWidget arrowsPic;
	public UIWidget leftTriggerPic;
	public UIWidget rightTriggerPic;
	public UIWidget leftStickPic;
	public UIWidget buttonAPic;
	public UIWidget buttonBPic;
	public UIWidget buttonXPic;
	public UIWidget controlPic;
	public UIWidget boostBarPic;
	public UIWidget shiftPic;
	public UIWidget pickUpPic;
	public UIWidget spacebarPic;
	public UIWidget powerUpBoostPic;
	public UIWidget powerUpGluePic;
	public UIWidget powerUpOilPic;
	public UIWidget powerUpMinePic;
	public UIWidget powerUpTrapPic;
	public UIWidget powerUpMissilePic;
}
