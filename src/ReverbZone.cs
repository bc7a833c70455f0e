using UnityEngine;

/// <summary>
/// Trigger volume where car sounds get reverb (tunnels, under furniture); the times are how long the
/// effect takes to fade in on entering and out on leaving.
/// </summary>
public class ReverbZone : MonoBehaviour
{
	public float fadeInTime = 0.5f;
	public float fadeOutTime = 0.5f;
}
