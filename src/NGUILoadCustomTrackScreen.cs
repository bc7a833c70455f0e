/*
 * Lists .track files from the local tracks directory, followed by downloaded tracks, one per
 * button in a grid, and lets the player pick one to load. On each activation FillInFileList
 * rebuilds the name list and a parallel isDownloadedTrack flag list. It clones the last grid row
 * when there are more files than rows, and it disables spare rows and labels them <empty>.
 * Selecting a row, by click or by moving focus with the vertical axis, colours its label and
 * writes the file name and downloaded flag into the shared track info. Loading then switches to
 * car selection with the custom track scene set.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class NGUILoadCustomTrackScreen : NGUIBaseScreen 
{
	public UIButton backButton;
	public UIButton loadSelectedTrack;
	public UIGrid filesListGrid;
	
	/// <summary>
	/// Label colour for the selected row; the previously selected label goes back to white.
	/// </summary>
	public Color selectedFileColor = new Color(0.8f, 0.4f, 0.3f);

	private UILabel selectedLabel;
	private List<UIButton> fileListButtons;
	private List<string> files;
	/// <summary>
	/// Holds one flag per entry in files, at the same index: false for local tracks, true for
	/// downloaded ones.
	/// </summary>
	private List<bool> isDownloadedTrack = new List<bool>();

	public override ScreenType Type
	{
		get { return ScreenType.LoadCustomTrack; }
	}

	// Use this for initialization
	void Start () 
	{
		Init ();

		UIEventListener.Get(backButton.gameObject).onClick += this.OnGoBack;
		UIEventListener.Get(loadSelectedTrack.gameObject).onClick += this.OnLoadSelectedTrack;

		// Rows present in the grid at start get the click callback once here; rows cloned later
		// are wired in ExtendFileButtonsList.
		fileListButtons = GetListFileButtons();
		RegisterFileButtonCallbacks(fileListButtons);
	}

	public override void PostActivation ()
	{
		SetCareerBackground (false);

		// Rebuilds the files, flags and rows before focus is set, because the focus code below
		// reads fileListButtons.
		FillInFileList();
		// Load stays disabled until a row is selected. When a file exists, focusing row 0 below
		// selects it through FocusControl, which enables Load again.
		loadSelectedTrack.isEnabled = false;

		// Row 0 is enabled only when at least one file was found, because FillInFileList enables
		// exactly the first files.Count rows.
		if ( fileListButtons[0].isEnabled )
		{
			this.focusedWidget = 0;
		}
		else
		{
			this.focusedWidget = -1;		// No files found
		}

		// Every row has focus set or cleared, so a highlight left from an earlier visit is
		// removed; with focusedWidget at -1, no row is focused.
		for ( int i = 0; i < fileListButtons.Count; i++ )
		{
			bool selected = (i == this.focusedWidget);
			FocusControl(fileListButtons[i].gameObject, selected);
		}
	}

	public override void EnableMouseControl (bool enable)
	{
		base.EnableMouseControl (enable);

		// Disable all objects in the UIGRid that contains no file
		// This is needed because when enabling Mouse control, all the objects in the grid are enabled again

		if ( enable && files != null && fileListButtons != null )
		{
			// Rows from files.Count upward hold no file and are disabled again.
			for ( int i = files.Count; i < fileListButtons.Count; i++ )
			{
				fileListButtons[i].isEnabled = false;
			}
		}
	}

	// Private
	
	private void FillInFileList()
	{
		// List all files in the tracks directory
		files = FindTrackFilesInDirectory( LevelSerializer.GetTracksDir() );

		// init indicators of isDownloadedTrack
		isDownloadedTrack.Clear();
		for ( int j = 0; j < files.Count; j++ )
		{
			isDownloadedTrack.Add(false);
		}

		// List all downloaded files
		files.AddRange(FindTrackFilesInDirectory(UGCFilesUpdater.GetUGCTracksDir()));

		// update indicators of isDownloadedTrack
		while ( isDownloadedTrack.Count < files.Count )
		{
			// For example, 3 local and 2 downloaded files give flags [false, false, false, true,
			// true].
			isDownloadedTrack.Add(true);
		}

		// Re-reads the grid children so rows cloned on an earlier visit are included; their
		// callbacks were already added when they were cloned.
		fileListButtons = GetListFileButtons();
		if ( fileListButtons.Count < files.Count )
		{
			ExtendFileButtonsList(fileListButtons, files.Count);
		}

		int i = 0;
		// i carries over into the second loop, so that loop covers exactly the rows after the last
		// file.
		for ( ; i < files.Count; i++ )
		{
			fileListButtons[i].isEnabled = true;
			UILabel text = fileListButtons[i].GetComponentInChildren<UILabel>();
			if ( text != null )
			{
				// The label holds only the file name, and selection later copies it into
				// TrackInfo.filename.
				text.text = files[i];
			}
		}
		for ( ; i < fileListButtons.Count; i++ )
		{
			fileListButtons[i].isEnabled = false;
			UILabel text = fileListButtons[i].GetComponentInChildren<UILabel>();
			if ( text != null )
			{
				text.text = "<empty>";
			}
		}
	}

	private List<string> FindTrackFilesInDirectory(string dir)
	{
		List<string> filesFound = new List<string>();
		// Lists only top-level files. The extension is lower-cased, so X.TRACK matches. Only the
		// bare file name is kept, so the source directory is known only through isDownloadedTrack.
		string[] filePaths = Directory.GetFiles( dir );
		foreach ( string fullPath in filePaths)
		{
			string ext = Path.GetExtension(fullPath).ToLower();
			if ( ext == "track" || ext == ".track" )
			{
				string name = Path.GetFileName(fullPath);
				filesFound.Add(name);
			}
		}

		return filesFound;
	}
	
	private List<UIButton> GetListFileButtons()
	{
		int numChilds = filesListGrid.transform.childCount;
		List<UIButton> buttons = new List<UIButton>(numChilds);
		for ( int i = 0; i < numChilds; i++ )
		{
			Transform child = filesListGrid.transform.GetChild(i);
			UIButton button = child.GetComponentInChildren<UIButton>();
			buttons.Add(button);
		}
		
		return buttons;
	}
	
	private void ExtendFileButtonsList(List<UIButton> buttons, int newSize)
	{
		if ( buttons.Count >= newSize )
		{
			return;
		}
		
		// The row object is taken as the button's parent, so each button must sit one level under
		// its grid child, and the list must not be empty.
		GameObject lastButtonObject = buttons[buttons.Count - 1].transform.parent.gameObject;
		int oldSize = buttons.Count;
		for ( int i = oldSize; i < newSize; i++ )
		{
			// A clone has no click listeners of its own, so its button gets the file callback below.
			GameObject newButtonObject = Instantiate(lastButtonObject) as GameObject;
			newButtonObject.transform.parent = lastButtonObject.transform.parent;
			// Places each clone 40 units below the row it was copied from, in local space.
			newButtonObject.transform.localPosition = lastButtonObject.transform.localPosition + new Vector3(0.0f, -40.0f, 0.0f);
			newButtonObject.transform.localRotation = lastButtonObject.transform.localRotation;
			newButtonObject.transform.localScale = lastButtonObject.transform.localScale;
			newButtonObject.name = "item" + i;
			
			UIButton newButton = newButtonObject.GetComponentInChildren<UIButton>();
			DebugUtils.Assert( newButton != null, "WTF?! Duplicating an object with a button should provide another button!" );
			
			buttons.Add(newButton);
			UIEventListener.Get(newButton.gameObject).onClick += this.OnFileButtonClick;
			
			// The next clone is copied from this one, so offsets add up: three new rows land 40,
			// 80 and 120 units below the original last row.
			lastButtonObject = newButtonObject;
		}
	}	
	
	private void RegisterFileButtonCallbacks(List<UIButton> buttons)
	{
		for ( int i = 0; i < buttons.Count; i++ )
		{
			UIEventListener.Get(buttons[i].gameObject).onClick += this.OnFileButtonClick;
		}
	}

	protected override void UpdateInputs()
	{
		// Advances both timers each frame, then reads inputs and acts on them.
		timeSinceLastMove += Time.deltaTime;
		timeSinceLastPress += Time.deltaTime;
		
		GatherInputs();
		
		UpdateScreenInputs();
	}

	protected override void UpdateScreenInputs()
	{
		// Back or B returns to track selection. This is checked before the 0.2 second debounce, so
		// it is never delayed.
		if ( this.backPressed || this.bPressed )
		{
			OnGoBack(null);
		}

		if( timeSinceLastPress < 0.2f )
		{
			return;
		}
		
		// With no files, no row is enabled, so navigation and loading are both ignored.
		if( fileListButtons[0].isEnabled == false)
		{
			return;
		}
		
		if ( verticalAxis > 0.5f )
		{
			FocusControl(fileListButtons[focusedWidget].gameObject, false);
			
			// Move to next UI element
			this.focusedWidget++;
			// Moving down past the last row, or into the first disabled row, wraps to row 0; with
			// 3 files in 6 rows, focus goes 0, 1, 2, 0.
			if ( focusedWidget >= fileListButtons.Count || fileListButtons[focusedWidget].isEnabled == false )
			{
				this.focusedWidget = 0;
			}
			FocusControl(fileListButtons[focusedWidget].gameObject, true);
			
			timeSinceLastPress = 0.0f;
		}
		else if ( verticalAxis < -0.5f )
		{
			FocusControl(fileListButtons[focusedWidget].gameObject, false);
			
			// Select prev UI element
			this.focusedWidget--;
			if ( focusedWidget < 0 )
			{
				// Moving up from row 0 scans from the bottom for the last enabled row; with 3
				// files in 6 rows, focus lands on row 2.
				for (int i = fileListButtons.Count - 1; i >= 0; --i) 
				{
					focusedWidget = i;
					if (fileListButtons[i].isEnabled)
					{
						break;
					}
				}
			}
			FocusControl(fileListButtons[focusedWidget].gameObject, true);
			
			timeSinceLastPress = 0.0f;
		}

		// A or Start loads whichever row was last selected.
		if ( this.aPressed || this.startPressed )
		{
			OnLoadSelectedTrack(null);
		}
	}

	protected override void FocusControl(GameObject obj, bool focus) 
	{
		UIButtonScale buttonScale = obj.GetComponent<UIButtonScale>();
		if ( buttonScale != null )
		{
			buttonScale.FocusWidget(focus);
		}

		UIButton button = obj.GetComponent<UIButton>();
		if ( button != null )
		{
			// Focusing a row also selects it, so keyboard or controller navigation updates
			// TrackInfo the same way a click does.
			if ( focus ) OnFileButtonClick(obj);
			button.ForceHover(focus);
		}
	}

	private void OnGoBack(GameObject go)
	{
		menuManager.ChangeScreen(ScreenType.SelectTrack);
	}

	private void OnLoadSelectedTrack(GameObject go)
	{
		// Only the scene is chosen here; the file to load comes from TrackInfo, which was set at
		// selection.
		GameSetupInfo.Instance.LevelName = "CustomTrackScene";
		GameSetupInfo.Instance.LoadMenuScene = false;
		menuManager.ChangeScreen(ScreenType.SelectCar);
	}

	private void OnFileButtonClick(GameObject go)
	{
		UILabel label = go.GetComponentInChildren<UILabel>();
		if ( label )
		{
			//Reset previous label color
			if ( selectedLabel != null )
			{
				selectedLabel.color = Color.white;
			}

			selectedLabel = label;
			selectedLabel.color = selectedFileColor;
			// The slot's place in the grid is the file's index, so a local and a downloaded track
			// with the same name keep their own flags.
			int index = fileListButtons.IndexOf(go.GetComponent<UIButton>());
			bool isDownloaded = false;
			// An object not found in the list gives -1 and is treated as not downloaded.
			if (index >= 0 && index < isDownloadedTrack.Count)
			{
				isDownloaded = isDownloadedTrack[index];
			}
			GameSetupInfo.Instance.TrackInfo.filename = label.text;
			GameSetupInfo.Instance.TrackInfo.isDownloaded = isDownloaded;
			loadSelectedTrack.isEnabled = true;
		}
	}
}
