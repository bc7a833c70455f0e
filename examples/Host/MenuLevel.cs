using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds what the menu level's scene holds: a MenuManager with every screen, each screen's UI
/// widgets as new children, and the 3D scene behind the menus. Art is a blank placeholder.
/// </summary>
public static class MenuLevel
{
	public const string Name = "Menu";
	public const int NumTrackSlots = 3;

	public static void Register()
	{
		Application.RegisterLevel(Name, () => Build());
	}

	public static MenuManager Build()
	{
		MenuManager manager = new GameObject("MenuManager").AddComponent<MenuManager>();
		GameObject root = manager.gameObject;

		MenusSceneController scene = new GameObject("MenusScene").AddComponent<MenusSceneController>();
		scene.backgroundScenes = new GameObject[] { Child(scene.gameObject, "MainMenuScene"), Child(scene.gameObject, "GarageScene") };
		scene.careerBackground = Child(scene.gameObject, "CareerBackground");
		scene.carPosition = Child(scene.gameObject, "CarPosition").transform;
		scene.backgroundScenes[1].SetActive(false);
		scene.careerBackground.SetActive(false);
		manager.sceneController = scene;

		NGUIOptionsScreen options = AddScreen<NGUIOptionsScreen>(root);
		AddScreen<OptionsGameTab>(options.gameObject);
		AddScreen<NGUIGraphicsSettingsScreen>(options.gameObject);
		AddScreen<OptionsControlsTab>(options.gameObject);

		NGUILoadCustomTrackScreen loadTrack = AddScreen<NGUILoadCustomTrackScreen>(root);
		for ( int i = 0; i < NumTrackSlots; i++ )
		{
			AddWidget(typeof(UIButton), Child(loadTrack.filesListGrid.gameObject, "item" + i), "Button");
		}

		manager.screens = new NGUIBaseScreen[]
		{
			AddScreen<NGUIInitialScreen>(root),
			AddScreen<NGUIMainMenuScreen>(root),
			options,
			loadTrack,
			AddScreen<NGUINotificationScreen>(root),
			AddScreen<NGUIRaceResultsScreen>(root),
			AddScreen<NGUIQuestionScreen>(root),
			AddScreen<NGUIOnlineMessageScreen>(root), // online
			AddScreen<NGUIOnlineLobbyScreen>(root), // online
		};
		return manager;
	}

	/// <summary>
	/// A screen on a new child, its public widget fields filled as a scene file would hold them.
	/// </summary>
	public static T AddScreen<T>(GameObject parent) where T : Component
	{
		return (T)AddWidget(typeof(T), parent, typeof(T).Name);
	}

	/// <summary>
	/// Adds a component of that type on a new child and fills its empty public fields of component
	/// types (and arrays of them) with new children; a button gets a label and a sprite.
	/// </summary>
	static Component AddWidget(Type type, GameObject parent, string name)
	{
		GameObject go = Child(parent, name);
		Component widget = go.AddComponent(type);
		if ( widget is UIButton )
		{
			AddWidget(typeof(UILabel), go, "Label");
			AddWidget(typeof(UISprite), go, "Background");
		}
		foreach ( FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance) )
		{
			if ( typeof(Component).IsAssignableFrom(field.FieldType) && field.GetValue(widget) == null )
			{
				field.SetValue(widget, AddWidget(field.FieldType, go, field.Name));
			}
			else if ( field.FieldType.IsArray && typeof(Component).IsAssignableFrom(field.FieldType.GetElementType()) && field.GetValue(widget) != null )
			{
				Array items = (Array)field.GetValue(widget);
				for ( int i = 0; i < items.Length; i++ )
				{
					items.SetValue(AddWidget(field.FieldType.GetElementType(), go, field.Name + i), i);
				}
			}
		}
		return widget;
	}

	/// <summary>
	/// A new object under the parent.
	/// </summary>
	public static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}
}
