using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Debug drawing: every frame it asks each DebugRenderObj to DebugRender, collecting the text lines
/// and lines they draw, and hands the lines to the engine's debug drawing.
/// </summary>
public class DrawHelper : MonoBehaviour
{
	struct Line
	{
		public Vector3 from;
		public Vector3 to;
		public Color color;
	}

	static List<string> textLines = new List<string>();
	static List<Line> lines = new List<Line>();

	/// <summary>
	/// The text lines drawn this frame.
	/// </summary>
	public static List<string> TextLines
	{
		get { return textLines; }
	}

	public static void DrawTextLine(string text)
	{
		textLines.Add(text);
	}

	public static void DrawLine(Vector3 from, Vector3 to, Color color)
	{
		Line line = new Line();
		line.from = from;
		line.to = to;
		line.color = color;
		lines.Add(line);
	}

	/// <summary>
	/// After every object has moved this frame.
	/// </summary>
	void LateUpdate()
	{
		textLines.Clear();
		lines.Clear();
		foreach (DebugRenderObj obj in FindObjectsOfType(typeof(DebugRenderObj)))
		{
			obj.DebugRender();
		}
		foreach (Line line in lines)
		{
			Debug.DrawLine(line.from, line.to, line.color);
		}
	}
}
