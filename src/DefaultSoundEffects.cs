/*
 * Holds the level's sound clips and their volumes in inspector fields. It publishes the component
 * through a static Instance set in Awake, so other code can reach these defaults without a
 * reference of its own.
 */
using UnityEngine;

/// <summary>
/// The level's default sound effects and volumes, used for every car clip left empty and for race
/// events (pickups, power-ups, coins, boost bar full).
/// </summary>
public class DefaultSoundEffects : MonoBehaviour
{
	/// <summary>
	/// Null until some DefaultSoundEffects has run Awake; with several in the scene, the last one
	/// awoken wins.
	/// </summary>
	public static DefaultSoundEffects Instance
	{
		get
		{
			return instance;
		}
	}

	private void Awake()
	{
		instance = this;
	}

	public AudioClip			defaultGearUpSound;
	public float				defaultGearUpVolume = 1.0f;
	public AudioClip			defaultGearDownSound;
	public float				defaultGearDownVolume = 1.0f;
	public AudioClip			defaultCrashLowSpeedSound;
	public float				defaultCrashLowSpeedVolume = 1.0f;
	public AudioClip			defaultCrashHighSpeedSound;
	public float				defaultCrashHighSpeedVolume = 1.0f;
	public AudioClip			defaultSkiddingSound;
	public float				defaultSkiddingVolume = 1.0f;
	public AudioClip			defaultBoostSound;
	public float				defaultBoostVolume = 1.0f;
	/// <summary>
	/// The wind clip has ranges rather than a single value, from minWindVolume to maxWindVolume and
	/// from minWindPitch to maxWindPitch.
	/// </summary>
	public AudioClip			windSound;
	public float				minWindVolume;
	public float				maxWindVolume = 1.0f;
	public float				minWindPitch = 1.0f;
	public float				maxWindPitch = 2.5f;
	public AudioClip			coinCollectedSound;
	public float				coinCollectedVolume = 1.0f;
	public AudioClip			pickUpSound;
	public float				pickUpVolume = 1.0f;
	public AudioClip			gluePowerUpSound;
	public float				gluePowerUpVolume = 1.0f;
	public AudioClip			oilPowerUpSound;
	public float				oilPowerUpVolume = 1.0f;
	public AudioClip			minePowerUpSound;
	public float				minePowerUpVolume = 1.0f;
	public AudioClip			trapPowerUpSound;
	public float				trapPowerUpVolume = 1.0f;
	public AudioClip			missilePowerUpSound;
	public float				missilePowerUpVolume = 1.0f;
	public AudioClip			boostFullSound;
	public float				boostFullVolume = 1.0f;

	private static DefaultSoundEffects instance;
}
