// Stand-in for the NGUI UI library's UICheckbox: a box that is checked or not.
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
	public bool isChecked { get; set; }
}
