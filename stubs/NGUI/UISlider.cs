// Stand-in for the NGUI UI library's UISlider: a slider or progress bar, its value from 0 to 1.
using UnityEngine;

public class UISlider : MonoBehaviour
{
	public float sliderValue { get; set; } = 1;
}
