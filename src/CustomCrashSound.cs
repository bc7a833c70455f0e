/*
 * Holds the clip cars play instead of defaults when colliding with this object.
 */
using UnityEngine;

public class CustomCrashSound : MonoBehaviour
{
	public AudioClip sound;
}
