/*
 * Shows one notification popped from NotificationSystem on each activation, and returns to
 * NextScreen on any confirm or back input. NextScreen defaults to CareerMain in Start, and other
 * code can set it through its public setter before activation.
 */
using UnityEngine;

public class NGUINotificationScreen : NGUIBaseScreen 
{
	public UIButton backButton;
	public UILabel notificationLabel;
	public UISprite notificationSprite;

	private NotificationInfo notification;

	public ScreenType NextScreen
	{
		get;
		set;
	}

	public override ScreenType Type
	{
		get { return ScreenType.Notification; }
	}

	// Use this for initialization
	void Start () 
	{
		Init ();

		NextScreen = ScreenType.CareerMain;
		notification = new NotificationInfo();

		UIEventListener.Get(backButton.gameObject).onClick += this.OnGoBack;
	}

	public override void PostActivation ()
	{
		base.PostActivation ();

		SetCareerBackground(false);

		// Check pending notifications
		NotificationSystem notificationSystem = NotificationSystem.Instance;
		if ( notificationSystem.AnyNotificationScreenPending == false)
		{
			Debug.LogWarning("WTF?! We're in the notifications screen but there are no notifications pending in the system?!");
		}

		// Pops a notification even when none is pending, after only logging a warning; the
		// composed text then fills the label.
		notification = notificationSystem.PopNotificationScreen();
		string text = NotificationInfo.ComposeNotificationText(notification);
		notificationLabel.text = text;
	}

	protected override void UpdateScreenInputs ()
	{
		if ( timeSinceLastPress < 0.2f )
		{
			return;
		}

		// Any of A, B, Start or Back leaves the screen, subject to a 0.2 second debounce since the
		// last press.
		if ( this.aPressed || this.bPressed || this.startPressed || this.backPressed )
		{
			OnGoBack(null);
			timeSinceLastPress = 0.0f;
		}

	}

	public void OnGoBack(GameObject obj)
	{
		menuManager.ChangeScreen(NextScreen);
	}
}
