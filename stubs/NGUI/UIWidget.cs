// Stand-in for the NGUI UI library's UIWidget: the base of labels and sprites, keeping their colour and depth.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color { get; set; } = Color.white;
	public int depth { get; set; }
}
