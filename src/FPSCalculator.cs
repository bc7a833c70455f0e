using UnityEngine;

/// <summary>
/// Measures the frames per second, averaged over each half second.
/// </summary>
public class FPSCalculator : MonoBehaviour
{
	public const float UpdateInterval = 0.5f;

	private float timeElapsed;
	private int frames;

	public float FPS { get; private set; }

	void Update()
	{
		timeElapsed += Time.deltaTime;
		frames++;
		if ( timeElapsed >= UpdateInterval )
		{
			FPS = frames / timeElapsed;
			timeElapsed = 0.0f;
			frames = 0;
		}
	}
}
