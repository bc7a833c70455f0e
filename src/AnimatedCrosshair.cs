using UnityEngine;

/// <summary>
/// Missile crosshair shown over the target of a player's missile; it pulses while it is shown.
/// </summary>
public class AnimatedCrosshair : MonoBehaviour 
{
	public float pulsesPerSecond = 2.0f;
	public float pulseAmount = 0.2f;
	
	private LogicPlayer player;
	private float timer;
	
	public LogicPlayer Player
	{
		get { return player; }
		set { player = value; }
	}
	
	void Update()
	{
		// The missile power-up places and aims it; here it only pulses in size.
		timer += Time.deltaTime;
		float scale = 1.0f + pulseAmount * Mathf.Sin(2.0f * Mathf.PI * pulsesPerSecond * timer);
		transform.localScale = new Vector3(scale, scale, scale);
	}
}
