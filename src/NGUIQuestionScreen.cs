using UnityEngine;

/// <summary>
/// Asks the player a yes or no question for the menu manager: whether to play the tutorial first.
/// </summary>
public class NGUIQuestionScreen : NGUIBaseScreen
{
	public UILabel questionLabel;
	public UIButton yesButton;
	public UIButton noButton;

	public override ScreenType Type
	{
		get { return ScreenType.Question; }
	}

	void Start()
	{
		Init();

		UIEventListener.Get(yesButton.gameObject).onClick += this.OnYes;
		UIEventListener.Get(noButton.gameObject).onClick += this.OnNo;
	}

	public override void PostActivation()
	{
		SetCareerBackground(false);

		questionLabel.text = "Would you like to play the tutorial first?";
	}

	protected override void UpdateScreenInputs()
	{
		base.UpdateScreenInputs();

		if ( backPressed || bPressed )
		{
			OnNo(null);
		}
	}

	private void OnYes(GameObject go)
	{
		menuManager.OnPlayTutorialAnswered(true);
	}

	private void OnNo(GameObject go)
	{
		menuManager.OnPlayTutorialAnswered(false);
	}
}
