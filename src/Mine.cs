using UnityEngine;

/// <summary>
/// Mine left on the track; on first contact by a rival car it pushes every player within range,
/// then hides and destroys itself.
/// </summary>
[RequireComponent(typeof(Collider))]
public class Mine : BasePowerUpObject 
{
	public AudioClip		explosionSound;
	public ParticleSystem 	explosionFX;
	
	private RaceManager		raceManager;
	private float 			timer;
	private bool			explosionTriggered;
	
	public float 	timeToDisappear = 30.0f;
	public float 	maxEffectRadius = 10.0f;
	/// <summary>
	/// noEffectRadius must stay larger than maxEffectRadius, or the falloff divides by zero or goes
	/// negative.
	/// </summary>
	public float 	noEffectRadius  = 15.0f;
	public float	explosionForce = 15.0f;
	public float	minStrengthToApplyAngularVel = 0.75f;
	public float 	explosionAngularImpulse = 6;
	public float 	slipperyCoefForExplosionCar = 0.25f;
	public float	explosionEffectDuration = 0.5f;
	public float 	timeToStartReducingExplosionForce = 0.25f;
	public float	timeToDestroyAfterExplosion = 2;
	public float	explosionSoundVolume = 1.0f;
	
	public override PowerUpType Type
	{
		  get { return PowerUpType.Mine; }
	}
	
	void Start() 
	{
		raceManager = (RaceManager)Object.FindObjectOfType(typeof(RaceManager));
        timer = 0;

		if (explosionSound != null) 
		{
			// Adds an AudioSource when missing so the explosion clip can be assigned below.
			if (audio == null)
			{
				gameObject.AddComponent<AudioSource>();
			}
		
			audio.clip = explosionSound;
			audio.volume = explosionSoundVolume;
			audio.playOnAwake = false;
			audio.loop = false;
		}
	}

    void Update()
    {
        // If the time of the existence of this object is too big
        // remove it from the scene.
        bool destroy = false;
		// Before the explosion the timer measures lifetime; after it, time since the blast,
		// because the blast resets it to zero.
		if (!explosionTriggered)
		{
	        timer += Time.deltaTime;
	        destroy = timer > timeToDisappear;
	    }
	    else
	    {
	        timer += Time.deltaTime;
	        destroy = timer > timeToDestroyAfterExplosion;
	    }
		if (destroy)
		{
            // Deactivating first stops triggers and rendering for the rest of this frame before
            // Destroy takes effect.
            gameObject.SetActive(false);
            Destroy(gameObject);
		}
    }

    void OnTriggerEnter(Collider other)
    {
		if (explosionTriggered)
		{
			return;
		}

		// Car colliders sit on child objects, so the Car is looked up on the parent.
		Transform carTransform = other.transform.parent; 
		Car car = (carTransform != null) ? carTransform.GetComponent<Car>() : null;
		// The owner can drive over its own mine without setting it off.
		if (car == null || car == owner)
		{
			return;
		}
		
		if (raceManager != null)
		{
			// The blast is applied to all players, including the one who triggered it, scaled by
			// distance.
			for (int i = 0; i < raceManager.NumPlayers; i++)
			{
				LogicPlayer player = raceManager.GetLogicPlayer(i);
				ApplyExplosionToPlayer(player.transform);
			}
		}
		
		// Record the metric event.
		MetricsManager.Instance.RecordMetricsEvent(new PowerUpEffectMetrics(car.logicPlayer, Type));
		
        // Foward the order to start the explosion FX to the children.
		if (explosionFX != null)
		{
        	explosionFX.Play(true);
        }
		if (explosionSound != null)
		{
			audio.Play();
		}
		
        // Hide the actual mine object.
		explosionTriggered = true;
		timer = 0;
        renderer.enabled = false;    
    }
	
	void ApplyExplosionToPlayer(Transform player)
	{
		Car car = player.GetComponent<Car>();
		
		// Only players with a car and a rigidbody are affected.
		if (car == null || player.rigidbody == null)
		{
			return;
		}
		
		// Measured from one unit below the mine, so the push also has an upward part.
		Vector3 myPos = transform.position - new Vector3(0, 1f, 0);
        Vector3 dirToPlayer = player.rigidbody.worldCenterOfMass - myPos;
		
		// Establish a circular effect area around the mine.
        float sqrDistance = dirToPlayer.sqrMagnitude;

        if (sqrDistance < noEffectRadius * noEffectRadius)
        {
            // If we are close enough, interpolate linearly from max 
            // force to no force.
            float percentMagnitude = 1;
            // Full force inside maxEffectRadius, fading linearly to zero at noEffectRadius; with
            // 10 and 15, a car 12.5 away gets 0.5.
            if (sqrDistance >= maxEffectRadius * maxEffectRadius)
            {
                float distance = Mathf.Sqrt(sqrDistance);
                percentMagnitude = 1 - (distance - maxEffectRadius) / 
                    (noEffectRadius - maxEffectRadius);

            }
           
            Vector3 force = dirToPlayer;
	        force.Normalize();
	        // Multiplied by mass so every car gets the same change in speed whatever it weighs.
	        force *= percentMagnitude * explosionForce * player.rigidbody.mass;
	        
	        // Apply the force to the player's car.
	        Vector3 angularImpulse = new Vector3(0, 0, 0);
	        // Only strong hits also spin the car; with the default 0.75 that means within 11.25
	        // units.
	        if (percentMagnitude > minStrengthToApplyAngularVel)
	        {
		        // Random.Range with ints excludes 2, so this is a coin flip for the spin
		        // direction.
		        float multiplier = (Random.Range(0, 2) != 0) ? 1.0f : -1.0f;
		        angularImpulse = new Vector3(0, multiplier * explosionAngularImpulse, 0);
    	    }
    	    
    	    // Apply effects to the car that's been exploded
            car.SetSlipperyWheels(slipperyCoefForExplosionCar, explosionEffectDuration);
            car.AffectedByExplosion(force, angularImpulse, explosionEffectDuration, timeToStartReducingExplosionForce);
   		}
   	}
}
