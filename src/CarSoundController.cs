/*
 * Drives all audio for one car. Awake fills unset clips from shared defaults, then builds a child
 * object holding one looping source per engine layer plus skid, crash, gearbox, boost, wind and
 * one-shot sources. Update then sets volume and pitch each frame from the car's rpm, drift, boost
 * and ground speed. Engine layers are picked from normalized revs and crossfaded at most two at a
 * time. Gearbox, power-up and boost-bar events are subscribed lazily on the first Update, and
 * trigger zones fade a reverb filter on each engine source in and out. IsHuman switches a car
 * between audible playback and muted, distance-attenuated playback.
 */
using UnityEngine;

public class CarSoundController : DebugRenderObj
{
	/// <summary>
	/// Acts only on a change, so the 0.1 and 10 engine-volume scales undo each other instead of
	/// compounding: 0.4 becomes 0.04 when set false and 0.4 again when set true. It uses the
	/// sources created in Awake, so it must not be set before Awake runs.
	/// </summary>
	public bool IsHuman
	{
		get
		{
			return isHuman;
		}

		set
		{
			if (value != isHuman)
			{
				isHuman = value;
				// Non-human cars switch to logarithmic rolloff and mute every source except
				// crashAudio, whose sounds OnCollisionEnter already skips for them.
				if (!isHuman)
				{
					for (int i = 0; i < engineSounds.Length; ++i)
					{
						engineSounds[i].audioSource.rolloffMode = AudioRolloffMode.Logarithmic;
						engineSounds[i].audioSource.mute = true;
					}

					skidAudio.rolloffMode = AudioRolloffMode.Logarithmic;
					gearboxAudio.rolloffMode = AudioRolloffMode.Logarithmic;
					boostAudio.rolloffMode = AudioRolloffMode.Logarithmic;
					windAudio.rolloffMode = AudioRolloffMode.Logarithmic;

					engineMinVolume *= 0.1f;
					engineMaxVolume *= 0.1f;

					skidAudio.mute = true;
					gearboxAudio.mute = true;
					boostAudio.mute = true;
					windAudio.mute = true;
					powerUpAudio.mute = true;
				}
				else
				{
					for (int i = 0; i < engineSounds.Length; ++i)
					{
						engineSounds[i].audioSource.rolloffMode = AudioRolloffMode.Linear;
						engineSounds[i].audioSource.mute = false;
					}
					
					skidAudio.rolloffMode = AudioRolloffMode.Linear;
					gearboxAudio.rolloffMode = AudioRolloffMode.Linear;
					boostAudio.rolloffMode = AudioRolloffMode.Linear;
					windAudio.rolloffMode = AudioRolloffMode.Linear;

					engineMinVolume *= 10.0f;
					engineMaxVolume *= 10.0f;
					
					skidAudio.mute = false;
					gearboxAudio.mute = false;
					boostAudio.mute = false;
					windAudio.mute = false;
					powerUpAudio.mute = false;
				}
			}
		}
	}

	/// <summary>
	/// Read from the user's options on every access, so a settings change applies from the next
	/// frame.
	/// </summary>
	private float SoundVolume
	{
		get
		{
			return GameSetupInfo.Instance.User.Options.SoundVolume;
		}
	}

	private void Awake()
	{
		car = GetComponent<Car>();

		// Must run before the sources are built below, since the clips and volumes assigned to
		// them come from the filled-in defaults.
		GetDefaultSounds();
	
		// Thresholds are kept squared so OnCollisionEnter can compare them with
		// relativeVelocity.sqrMagnitude without taking a square root.
		minSpeedForLowCrashSq = Utils.KmhToMs(minSpeedForLowCrashKmh);
		minSpeedForLowCrashSq *= minSpeedForLowCrashSq;
		minSpeedForHighCrashSq = Utils.KmhToMs(minSpeedForHighCrashKmh);
		minSpeedForHighCrashSq *= minSpeedForHighCrashSq;
		
		// Replaces the field's default of 14. NameToLayer gives -1 if no layer has this name, and
		// then no contact is filtered out as a wheel contact.
		wheelsLayer = LayerMask.NameToLayer("Wheels");

		GameObject audioSourcesRoot = new GameObject("CarAudioSources");
		audioSourcesRoot.transform.parent = transform;
		audioSourcesRoot.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		audioSourcesRoot.transform.localRotation = Quaternion.identity;
		
		// One reverb filter per engine source, index-matched with engineSounds; SetReverbIntensity
		// walks this array.
		reverbFilters = new AudioReverbFilter[engineSounds.Length];
		
		for (int i = 0; i < engineSounds.Length; ++i)
		{
			GameObject engineSoundsGameObject = new GameObject("Engine Sounds " + i.ToString());
			engineSoundsGameObject.transform.parent = audioSourcesRoot.transform;
			engineSoundsGameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
			engineSoundsGameObject.transform.localRotation = Quaternion.identity;
			engineSounds[i].audioSource = engineSoundsGameObject.AddComponent<AudioSource>();
			engineSounds[i].audioSource.clip = engineSounds[i].sound;
			engineSounds[i].audioSource.loop = true;
			// The source is stopped right after setup; UpdateEngineSound starts it only when its
			// rev band is selected.
			engineSounds[i].audioSource.playOnAwake = true;
			engineSounds[i].audioSource.volume = engineMinVolume;
			engineSounds[i].audioSource.pitch = engineSounds[i].minPitch;
			engineSounds[i].audioSource.rolloffMode = AudioRolloffMode.Linear;
			engineSounds[i].audioSource.Stop();
			
			reverbFilters[i] = engineSoundsGameObject.AddComponent<AudioReverbFilter>();
			// Filters start disabled; SetReverbIntensity enables them only while intensity is
			// above zero.
			reverbFilters[i].enabled = false;
		}

		skidAudio = audioSourcesRoot.AddComponent<AudioSource>();
		skidAudio.clip = skidSound;
		skidAudio.loop = true;
		skidAudio.playOnAwake = true;
		// Skid loops from the start at zero volume; UpdateDriftingSound makes it audible by
		// changing volume only and never calls Play.
		skidAudio.volume = 0.0f;
		skidAudio.rolloffMode = AudioRolloffMode.Linear;
		skidAudio.Play();

		// Crash has no fixed clip; each hit passes its own clip to PlayOneShot.
		crashAudio = audioSourcesRoot.AddComponent<AudioSource>();
		crashAudio.loop = false;
		crashAudio.playOnAwake = false;
		crashAudio.rolloffMode = AudioRolloffMode.Linear;
		crashAudio.Stop();

		gearboxAudio = audioSourcesRoot.AddComponent<AudioSource>();
		gearboxAudio.clip = shiftGearUpSound;
		gearboxAudio.volume = shiftGearUpVolume;
		gearboxAudio.loop = false;
		gearboxAudio.playOnAwake = false;
		gearboxAudio.rolloffMode = AudioRolloffMode.Linear;
		gearboxAudio.Stop();

		// Started and paused by the UpdateBoostSound state machine rather than here.
		boostAudio = audioSourcesRoot.AddComponent<AudioSource>();
		boostAudio.clip = boostSound;
		boostAudio.volume = boostSoundVolume;
		boostAudio.loop = true;
		boostAudio.playOnAwake = false;
		boostAudio.rolloffMode = AudioRolloffMode.Linear;
		boostAudio.Stop();

		windAudio = audioSourcesRoot.AddComponent<AudioSource>();
		windAudio.clip = windSound;
		windAudio.volume = minWindVolume;
		windAudio.pitch = minWindPitch;
		windAudio.loop = true;
		windAudio.playOnAwake = true;
		windAudio.rolloffMode = AudioRolloffMode.Linear;
		windAudio.Play();

		// Checked after GetDefaultSounds, so the wind source is muted only when neither the
		// inspector nor the defaults supplied a clip.
		if (windSound == null)
		{
			windAudio.mute = true;
		}

		// Shared one-shot source for power-up, coin, boost-bar and race event sounds.
		powerUpAudio = audioSourcesRoot.AddComponent<AudioSource>();
		powerUpAudio.loop = false;
		powerUpAudio.playOnAwake = false;
		powerUpAudio.rolloffMode = AudioRolloffMode.Linear;
		powerUpAudio.Stop();
	}

	private void Update()
	{
		// Need to do this in Update because they are not available in time in Start...
		if (!callbacksRegistered)
		{
			RegisterCallbacks();
		}

		float dt = Time.deltaTime;
		// Feeds the crash cooldown; OnCollisionEnter resets it to zero whenever a crash sound
		// plays.
		timeSinceLastCrash += dt;
		
		UpdateEngineSound();
		UpdateDriftingSound();
		UpdateBoostSound(dt);
		UpdateWindSound();
		UpdateReverb(dt);
	}
	
	private void OnCollisionEnter(Collision collision)
	{
		// Only human cars play crash sounds, and at most one per minTimeBetweenCrashSounds
		// seconds.
		if (!isHuman)
		{
			return;
		}
		
		if (timeSinceLastCrash < minTimeBetweenCrashSounds)
		{
			return;
		}
		
		// A hit counts only if some contact has no wheel-layer collider on either side, so
		// contacts made only through wheels make no crash sound.
		int numValidContacts = 0;
		foreach (ContactPoint contactPoint in collision.contacts)
		{
			if (contactPoint.thisCollider.gameObject.layer != wheelsLayer && contactPoint.otherCollider.gameObject.layer != wheelsLayer)
			{
				++numValidContacts;
			}
		}
		if (numValidContacts == 0)
		{
			return;
		}
		
		// A CustomCrashSound on the struck collider or its children replaces the default clip for
		// both speed tiers.
		CustomCrashSound customCrashSound = collision.collider.GetComponentInChildren<CustomCrashSound>();
		AudioClip crashSound = null;
		if (customCrashSound != null)
		{
			crashSound = customCrashSound.sound;
		}
		
		float relativeSpeedSq = collision.relativeVelocity.sqrMagnitude;
		
		// Example with 10 and 70 km/h limits: a 30 km/h hit passes only the low threshold and
		// plays the low-speed clip. Under 10 km/h nothing plays and the cooldown is not reset.
		if (relativeSpeedSq > minSpeedForHighCrashSq)
		{
			float volume = crashHighSpeedVolume * SoundVolume;
			if (crashSound != null)
			{
				crashAudio.PlayOneShot(crashSound, volume);
			}
			else
			{
				crashAudio.PlayOneShot(crashHighSpeed, volume);
			}
			timeSinceLastCrash = 0.0f;
		}
		else if (relativeSpeedSq > minSpeedForLowCrashSq)
		{
			float volume = crashLowSpeedVolume * SoundVolume;
			if (crashSound != null)
			{
				crashAudio.PlayOneShot(crashSound, volume);
			}
			else
			{
				crashAudio.PlayOneShot(crashLowSpeed, volume);
			}
			timeSinceLastCrash = 0.0f;
		}
	}
	
	private void OnTriggerEnter(Collider trigger)
	{
		// Entering any collider with a ReverbZone starts a fade-in that uses that zone's own
		// duration.
		ReverbZone reverbZone = trigger.GetComponent<ReverbZone>();
		if (reverbZone != null)
		{
			EnterReverbZone(reverbZone.fadeInTime);
		}
	}
	
	private void OnTriggerExit(Collider trigger)
	{
		// Leaving a ReverbZone collider starts a fade-out with that zone's own fade-out time.
		ReverbZone reverbZone = trigger.GetComponent<ReverbZone>();
		if (reverbZone != null)
		{
			ExitReverbZone(reverbZone.fadeOutTime);
		}
	}
	
	public override void DebugRender()
	{
		// The text is rebuilt in UpdateEngineSound only while DrawCarAudioInfo is true, so this
		// shows the engine selection from the latest update.
		if (DrawCarAudioInfo)
		{
			DrawHelper.DrawTextLine(logInfoStr);
		}
	}

	private void GetDefaultSounds()
	{
		// Returns without changes when no DefaultSoundEffects instance exists, leaving unset clips
		// null.
		DefaultSoundEffects defaults = DefaultSoundEffects.Instance;
		if (defaults == null)
		{
			return;
		}

		// Only clips left unset are filled. The inspector volume is then multiplied by the default
		// volume, so it acts as a scale: 0.5 times a default of 0.8 gives 0.4.
		if (shiftGearUpSound == null)
		{
			shiftGearUpSound = defaults.defaultGearUpSound;
			shiftGearUpVolume *= defaults.defaultGearUpVolume;
		}

		if (shiftGearDownSound == null)
		{
			shiftGearDownSound = defaults.defaultGearDownSound;
			shiftGearDownVolume *= defaults.defaultGearDownVolume;
		}

		if (crashLowSpeed == null)
		{
			crashLowSpeed = defaults.defaultCrashLowSpeedSound;
			crashLowSpeedVolume *= defaults.defaultCrashLowSpeedVolume;
		}

		if (crashHighSpeed == null)
		{
			crashHighSpeed = defaults.defaultCrashHighSpeedSound;
			crashHighSpeedVolume *= defaults.defaultCrashHighSpeedVolume;
		}

		if (skidSound == null)
		{
			skidSound = defaults.defaultSkiddingSound;
			skidSoundMaxVolume *= defaults.defaultSkiddingVolume;
		}

		if (boostSound == null)
		{
			boostSound = defaults.defaultBoostSound;
			boostSoundVolume *= defaults.defaultBoostVolume;
		}

		// Wind differs from the others: the default's volumes and pitches replace the inspector
		// values outright instead of scaling them.
		if (windSound == null)
		{
			windSound = defaults.windSound;
			minWindVolume = defaults.minWindVolume;
			maxWindVolume = defaults.maxWindVolume;
			minWindPitch = defaults.minWindPitch;
			maxWindPitch = defaults.maxWindPitch;
		}
	}
	
	private void RegisterCallbacks()
	{
		// Requires car.gearbox, car.logicPlayer and its PowerUpMgr to exist; callbacksRegistered
		// keeps Update from subscribing these handlers again.
		car.gearbox.GearShiftedUp += OnGearShiftedUp;
		car.gearbox.GearShiftedDown += OnGearShiftedDown;
		car.logicPlayer.PowerUpMgr.PowerUpAcquired += OnPowerUpAcquired;
		car.logicPlayer.PowerUpMgr.PowerUpTriggered += OnPowerUpTriggered;
		car.BoostBarFull += OnBoostBarFull;

		callbacksRegistered = true;
	}

	private void UpdateEngineSound()
	{
		if (engineSounds.Length == 0)
		{
			return;
		}
		
		float rpm = car.engine.rpm;
		// Normalizes rpm to 0 at minEngineRPM and 1 at maxEngineRPM. Values that fall in no band
		// select nothing and fall back to sound 0.
		float revs = (rpm - car.engine.minEngineRPM) / (car.engine.maxEngineRPM - car.engine.minEngineRPM);
		
		int numPlayingSounds = 0;
		// At most two bands play at once; a third overlapping band is paused like the unselected
		// ones.
		int[] playingSounds = {-1, -1};

		for (int i = 0; i < engineSounds.Length; ++i)
		{
			if (engineSounds[i].minRevsProp <= revs && engineSounds[i].maxRevsProp >= revs && numPlayingSounds < 2)
			{
				playingSounds[numPlayingSounds] = i;
				++numPlayingSounds;
			}
			else
			{
				// Unselected sources are paused and silenced on every update.
				engineSounds[i].audioSource.Pause();
				engineSounds[i].audioSource.volume = 0.0f;
			}
		}
		
		if (DrawCarAudioInfo)
		{
			logInfoStr = string.Format("Revs = {0} ({1:0.000}) selected indexes = {2} and {3}\n", rpm, revs, playingSounds[0], playingSounds[1]);
		}
		
		// When no band covers revs, sound 0 plays alone at full weight, even though the loop above
		// just paused it; the Play call below starts it again.
		if (numPlayingSounds == 0)
		{
			numPlayingSounds = 1;
			playingSounds[0] = 0;
		}

		float[] soundVolumes;
		if (numPlayingSounds == 2)
		{
			// Make sure the first playing sound has the lowest min rev. prop
			if (engineSounds[playingSounds[0]].minRevsProp > engineSounds[playingSounds[1]].minRevsProp)
			{
				// Swap sounds
				int firstSound = playingSounds[0];
				playingSounds[0] = playingSounds[1];
				playingSounds[1] = firstSound;
			}

			soundVolumes = new float[2];
			// Crossfades across the overlap between the upper band's min and the lower band's max.
			// Example: bands 0–0.6 and 0.4–1 at revs 0.45 give prop (0.45−0.4)/(0.6−0.4) = 0.25,
			// so the volumes are 0.75 and 0.25.
			float prop = (revs - engineSounds[playingSounds[1]].minRevsProp) / (engineSounds[playingSounds[0]].maxRevsProp - engineSounds[playingSounds[1]].minRevsProp);
			soundVolumes[0] = (1.0f - prop);
			soundVolumes[1] = prop;
		}
		else
		{
			soundVolumes = new float[1] {1.0f};
		}
		
		// Mathf.Lerp clamps its factor, so overall engine volume stays between engineMinVolume and
		// engineMaxVolume even when revs leave 0..1.
		float engineVolume = Mathf.Lerp(engineMinVolume, engineMaxVolume, revs);

		for (int i = 0; i < numPlayingSounds; ++i)
		{
			int j = playingSounds[i];
			// Pitch follows the position inside this sound's own band: band 0–0.6 at revs 0.5
			// gives prop 0.833 and, with pitches 1 to 1.5, a pitch of about 1.42.
			float prop = (revs - engineSounds[j].minRevsProp) / (engineSounds[j].maxRevsProp - engineSounds[j].minRevsProp);
			float pitch = Mathf.Lerp(engineSounds[j].minPitch, engineSounds[j].maxPitch, prop);
			float volume = soundVolumes[i] * engineVolume * SoundVolume;
			// While the game is paused by a timeScale of 0, pausedVolumeMultiplier (0 by default)
			// silences or dims the engine.
			if (Time.timeScale == 0.0f)
			{
				volume *= pausedVolumeMultiplier;
			}

			if (DrawCarAudioInfo)
			{
				logInfoStr += string.Format("Sound[{0}] volume = {1:0.00} ({2:0.00} * {3:0.00} * {4:0.00}), pitch = {5:0.00}\n", j, volume, soundVolumes[i], engineVolume, SoundVolume, pitch);
			}
			
			engineSounds[j].audioSource.volume = volume;
			engineSounds[j].audioSource.pitch = pitch;

			// Play is called only when the source is not playing, so the looping sources are not
			// restarted every frame.
			if (!engineSounds[j].audioSource.isPlaying)
			{
				engineSounds[j].audioSource.Play();
			}
		}
	}

	private void UpdateDriftingSound()
	{
		if (car.drifting)
		{
			timeDrifting += Time.deltaTime;
			// Volume ramps in over timeDriftingForMaxVolume: with 0.1 s, after 0.05 s of drifting
			// it is half of skidSoundMaxVolume, before the user volume is applied.
			float propMaxVolume = Mathf.Min(timeDrifting / timeDriftingForMaxVolume, 1.0f);
			
			float volume = skidSoundMaxVolume * propMaxVolume;
			volume *= SoundVolume;
			if (Time.timeScale == 0.0f)
			{
				volume *= pausedVolumeMultiplier;
			}

			skidAudio.volume = volume;
		}
		else
		{
			// Leaving a drift resets the ramp, so each new drift starts quiet again.
			timeDrifting = 0.0f;
			skidAudio.volume = 0.0f;
		}
	}

	private void UpdateBoostSound(float dt)
	{
		// Cycles NotPlaying → FadingIn → Playing → FadingOut → NotPlaying; boostTimer counts up
		// during the fade-in and down during the fade-out.
		switch (boostState)
		{
		case SoundState.NotPlaying:
			{
				if (car.boosting)
				{
					boostState = SoundState.FadingIn;
					boostAudio.Play();
					boostTimer = 0.0f;
				}
			}
			break;
	
		case SoundState.Playing:
			{
				if (!car.boosting)
				{
					boostTimer = boostFadeOutTime;
					boostState = SoundState.FadingOut;
				}
			}
			break;
	
		case SoundState.FadingIn:
			{
				// FadingIn does not check car.boosting, so a boost that ends early still completes
				// the fade-in and only starts fading out on the next update. Example: a 0.25 s
				// fade-in with the timer at 0.1 gives 0.4 of boostSoundVolume.
				boostTimer += dt;
				
				if (boostTimer >= boostFadeInTime)
				{					
					boostAudio.volume = boostSoundVolume;
					boostState = SoundState.Playing;
				}
				else
				{
					float propVolume = boostTimer / boostFadeInTime;
					boostAudio.volume = propVolume * boostSoundVolume;	
				}
			}
			break;
	
		case SoundState.FadingOut:
			{
				// Boosting again during the fade-out does not interrupt it; the sound reaches
				// NotPlaying first and then restarts with a new fade-in.
				boostTimer -= dt;
				
				if (boostTimer <= 0.0f)
				{
					boostAudio.Pause();
					boostTimer = 0.0f;
					boostAudio.volume = boostSoundVolume;
					boostState = SoundState.NotPlaying;
				}
				else
				{
					float propVolume = boostTimer / boostFadeOutTime;
					boostAudio.volume = propVolume * boostSoundVolume;
				}
			}
			break;
		}
	}
	
	private void UpdateWindSound()
	{
		// Wind scales up to 200 km/h of ground speed; beyond that, prop stays at 1.
		float maxSpeed = Utils.KmhToMs(200f);
		float prop = Mathf.Clamp01(car.groundSpeed / maxSpeed);
		
		windAudio.pitch = Mathf.Lerp(minWindPitch, maxWindPitch, prop);
		// Volume uses prop squared so wind stays quiet at low speed. At half the top speed, pitch
		// is midway (1.75 with defaults 1 and 2.5) but volume is only a quarter of the way.
		windAudio.volume = Mathf.Lerp(minWindVolume, maxWindVolume, prop * prop);
	}
	
	/// <summary>
	/// Null clips and zero or negative volumes are ignored; the volume is passed as given, without
	/// the user's sound volume option.
	/// </summary>
	public void PlayRaceEventSound(AudioClip sound, float volume)
	{
		if (sound != null && volume > 0.0f)
		{
			powerUpAudio.PlayOneShot(sound, volume);
		}
	}

	public void PlayCoinCollectedSound()
	{
		DefaultSoundEffects defaults = DefaultSoundEffects.Instance;
		if (defaults != null)
		{
			AudioClip coinSound = defaults.coinCollectedSound;
			float volume = defaults.coinCollectedVolume;
			if (coinSound != null && volume > 0.0f)
			{
				powerUpAudio.PlayOneShot(coinSound, volume);
			}
		}
	}

	/// <summary>
	/// Boost and wind are left playing. Engine sources start again on the next UpdateEngineSound,
	/// but skid stays silent because its updates change only its volume.
	/// </summary>
	public void KillSounds()
	{
		for (int i = 0; i < engineSounds.Length; ++i)
		{
			engineSounds[i].audioSource.Stop();
		}
		crashAudio.Stop();
		powerUpAudio.Stop();
		skidAudio.Stop();
		gearboxAudio.Stop();
	}

	/// <summary>
	/// Destroy removes the components at the end of the frame, while the references are cleared at
	/// once. Boost and wind sources and the reverb filters are kept.
	/// </summary>
	public void DestroyAudioSources()
	{
		for (int i = 0; i < engineSounds.Length; ++i)
		{
			Destroy(engineSounds[i].audioSource);
			engineSounds[i].audioSource = null;
		}
		Destroy(crashAudio);
		Destroy(powerUpAudio);
		Destroy(skidAudio);
		Destroy(gearboxAudio);
		
		crashAudio = null;
		powerUpAudio = null;
		skidAudio = null;
		gearboxAudio = null;
	}

	/// <summary>
	/// Only the fading states do work; each counts reverbTimer down and maps it to an intensity
	/// through reverbZoneFadeTime.
	/// </summary>
	private void UpdateReverb(float deltaTime)
	{
		switch (reverbState)
		{
		case ReverbState.NotInReverbZone:
			break;
		case ReverbState.InReverbZone:
			break;
		case ReverbState.FadingIn:
			// The timer starts at the fade time and counts down to zero.
			reverbTimer -= deltaTime;
			if (reverbTimer <= 0.0f)
			{
				SetReverbIntensity(1.0f);
				reverbState = ReverbState.InReverbZone;
			}
			else
			{
				// Intensity grows from 0 to 1 as the timer runs out.
				float propVolume = 1.0f - reverbTimer / reverbZoneFadeTime;
				SetReverbIntensity(propVolume);
			}
			break;
		case ReverbState.FadingOut:
			reverbTimer -= deltaTime;
			if (reverbTimer <= 0.0f)
			{
				SetReverbIntensity(0.0f);
				reverbState = ReverbState.NotInReverbZone;
			}
			else
			{
				// Example: a 0.5 s fade-out with 0.2 s left gives intensity 0.4, which sets
				// density and diffusion to 40.
				float propVolume = reverbTimer / reverbZoneFadeTime;
				SetReverbIntensity(propVolume);
			}
			break;
		default:
			DebugUtils.Assert(false, "Invalid reverb state");
			break;
		}
	}

	/// <summary>
	/// Ignored while already in or fading into a zone, so overlapping zones don't restart the fade.
	/// From FadingOut it restarts the fade-in at intensity 0 with the new zone's time, not from the
	/// current level.
	/// </summary>
	private void EnterReverbZone(float fadeInTime)
	{
		if (reverbState == ReverbState.InReverbZone || reverbState == ReverbState.FadingIn)
		{
			return;
		}
		reverbState = ReverbState.FadingIn;
		reverbZoneFadeTime = fadeInTime;
		reverbTimer = fadeInTime;
	}
	
	/// <summary>
	/// From FadingIn, the fade-out begins at full intensity with the new time, not at the partial
	/// level already reached.
	/// </summary>
	private void ExitReverbZone(float fadeOutTime)
	{
		if (reverbState == ReverbState.NotInReverbZone || reverbState == ReverbState.FadingOut)
		{
			return;
		}
		reverbState = ReverbState.FadingOut;
		reverbZoneFadeTime = fadeOutTime;
		reverbTimer = fadeOutTime;
	}

	/// <summary>
	/// Maps 0..1 to density and diffusion of 0..100 on every engine reverb filter, and turns the
	/// filters off at exactly 0.
	/// </summary>
	private void SetReverbIntensity(float intensity)
	{
		for (int i = 0; i < reverbFilters.Length; ++i)
		{
			reverbFilters[i].density = 100f * intensity;
			reverbFilters[i].diffusion = 100f * intensity;
			
			bool enableFilter = intensity > 0.0f;
			reverbFilters[i].enabled = enableFilter;
		}
	}

	public void OnGearShiftedUp(Gearbox gearbox)
	{
		// Skip the first one, its from 1->1 which is standing still
		if (gearbox.currentGear > 1)
		{
			// The source volume is set before PlayOneShot, which plays at the source volume, so
			// up-shifts and down-shifts keep their own levels.
			gearboxAudio.volume = shiftGearUpVolume;
			gearboxAudio.PlayOneShot(shiftGearUpSound);
		}
	}

	public void OnGearShiftedDown(Gearbox gearbox)
	{
		// Shifts that land in gear 1 or below stay silent, matching the up-shift rule.
		if (gearbox.currentGear > 1)
		{
			gearboxAudio.volume = shiftGearDownVolume;
			gearboxAudio.PlayOneShot(shiftGearDownSound);
		}
	}

	public void OnPowerUpAcquired(LogicPlayer player, PowerUpType powerUpType)
	{
		// Only play sound for local player
		if (player.IsLocalPlayer)
		{
			// Play the corresponding pickup sound
			DefaultSoundEffects defaults = DefaultSoundEffects.Instance;
			// Every power-up type uses the same pickup clip; missing defaults, a null clip or a
			// zero volume play nothing.
			if (defaults != null)
			{
				AudioClip powerUpSound = defaults.pickUpSound;
				float volume = defaults.pickUpVolume;
				if (powerUpSound != null && volume > 0.0f)
				{
					powerUpAudio.PlayOneShot(powerUpSound, volume);
				}
			}
		}
	}

	public void OnPowerUpTriggered(LogicPlayer player, IPowerUp powerUp)
	{
		// Only play sound for local player
		if (player.IsLocalPlayer)
		{
			// Play the corresponding use sound
			DefaultSoundEffects defaults = DefaultSoundEffects.Instance;
			if (defaults != null)
			{
				AudioClip powerUpSound = null;
				float volume = 0.0f;
				// Ball8 and any unlisted type keep a null clip, so the check below plays nothing.
				switch (powerUp.Type)
				{
				case PowerUpType.GlueSpill:
					powerUpSound = defaults.gluePowerUpSound;
					volume = defaults.gluePowerUpVolume;
					break;
				case PowerUpType.OilSpill:
					powerUpSound = defaults.oilPowerUpSound;
					volume = defaults.oilPowerUpVolume;
					break;
				case PowerUpType.Mine:
					powerUpSound = defaults.minePowerUpSound;
					volume = defaults.minePowerUpVolume;
					break;
				case PowerUpType.Trap:
					powerUpSound = defaults.trapPowerUpSound;
					volume = defaults.trapPowerUpVolume;
					break;
				case PowerUpType.Missile:
					powerUpSound = defaults.missilePowerUpSound;
					volume = defaults.missilePowerUpVolume;
					break;
				case PowerUpType.Ball8:
					break;
				}
	
				if (powerUpSound != null && volume > 0.0f)
				{
					powerUpAudio.PlayOneShot(powerUpSound, volume);
				}
			}
		}
	}

	/// <summary>
	/// The car argument is the one raising the event and shadows the car field.
	/// </summary>
	public void OnBoostBarFull(Car car)
	{
		// Only play sound for local player
		if (car.logicPlayer.IsLocalPlayer)
		{
			// Play the corresponding use sound
			DefaultSoundEffects defaults = DefaultSoundEffects.Instance;
			if (defaults != null)
			{
				AudioClip powerUpSound = defaults.boostFullSound;
				float volume = defaults.boostFullVolume;
	
				if (powerUpSound != null && volume > 0.0f)
				{
					powerUpAudio.PlayOneShot(powerUpSound, volume);
				}
			}
		}
	}
	
	/// <summary>
	/// Static, so one switch turns the debug text on for every car.
	/// </summary>
	public static bool DrawCarAudioInfo = false;

	/// <summary>
	/// One engine layer: minRevsProp..maxRevsProp is its band in normalized revs from 0 to 1,
	/// mapped across minPitch..maxPitch; audioSource is created in Awake.
	/// </summary>
	[System.Serializable]
	public class EngineSound
	{
		public AudioClip			sound;
		public float				minRevsProp;
		public float				maxRevsProp = 1f;
		public float				minPitch = 1f;
		public float				maxPitch = 1.5f;
		
		internal AudioSource		audioSource;
	}

	public enum ReverbState
	{
		NotInReverbZone, FadingIn, InReverbZone, FadingOut,
	}

	public enum SoundState
	{
		NotPlaying, FadingIn, Playing, FadingOut,
	}

	/// <summary>
	/// Overlapping bands are crossfaded, and UpdateEngineSound plays at most two at once.
	/// </summary>
	public EngineSound[]		engineSounds;

	public float				engineMinVolume = 0.4f;
	public float				engineMaxVolume = 1.0f;	
	public AudioClip			shiftGearUpSound;
	public float				shiftGearUpVolume = 1.0f;
	public AudioClip			shiftGearDownSound;
	public float				shiftGearDownVolume = 1.0f;
	public AudioClip			crashLowSpeed;
	public float				crashLowSpeedVolume = 1.0f;
	public AudioClip			crashHighSpeed;
	public float				crashHighSpeedVolume = 1.0f;
	public float 				minSpeedForLowCrashKmh = 10.0f;
	public float 				minSpeedForHighCrashKmh = 70.0f;
	public float				minTimeBetweenCrashSounds = 0.25f;
	public AudioClip			skidSound;
	public float				skidSoundMaxVolume = 0.5f;
	public float				timeDriftingForMaxVolume = 0.1f;
	public AudioClip			boostSound;
	public float				boostSoundVolume = 1.0f;
	public float				boostFadeInTime = 0.25f;
	public float				boostFadeOutTime = 0.5f;
	public AudioClip			windSound;
	public float				minWindVolume;
	public float				maxWindVolume = 1.0f;
	public float				minWindPitch = 1.0f;
	public float				maxWindPitch = 2.5f;
	
	/// <summary>
	/// Applied to engine and skid volume while timeScale is 0; a value of 0 mutes them.
	/// </summary>
	public float				pausedVolumeMultiplier = 0.0f;
	
	/// <summary>
	/// Starts true to match the unmuted, linear-rolloff setup built in Awake.
	/// </summary>
	private bool				isHuman = true;

	private bool				callbacksRegistered = false;
	
	private Car					car;
	
	private float				minSpeedForLowCrashSq;
	private float				minSpeedForHighCrashSq;
	
	/// <summary>
	/// Overwritten in Awake by the Wheels layer lookup.
	/// </summary>
	private int					wheelsLayer = 14;

	private AudioSource			crashAudio;
	private AudioSource			skidAudio;
	private AudioSource			gearboxAudio;
	private AudioSource			boostAudio;
	private AudioSource			windAudio;
	private AudioSource			powerUpAudio;
	
	private float				timeDrifting;
	/// <summary>
	/// Starts at 0, so no crash sound can play until minTimeBetweenCrashSounds has passed.
	/// </summary>
	private float				timeSinceLastCrash;
	private SoundState			boostState = SoundState.NotPlaying;
	private float				boostTimer;
	
	// Reverb
	private ReverbState			reverbState = ReverbState.NotInReverbZone;
	/// <summary>
	/// Divisor for the current fade, set per zone on entry and exit so fade-in and fade-out times
	/// can differ.
	/// </summary>
	private float				reverbZoneFadeTime = 0.25f;
	private float				reverbTimer;
	private AudioReverbFilter[] reverbFilters;
	
	private string				logInfoStr = string.Empty;
}
