using UnityEngine;

/// <summary>
/// Missile that flies forward or homes on a target car and explodes on its first valid trigger
/// contact.
/// </summary>
[RequireComponent(typeof(Collider))]
public class Missile : BasePowerUpObject 
{
	public Car				target;
	
	public float 			maxFlyingTime = 10.0f;
	public float 			speed = 100.0f;
	public float			explosionForce = 15.0f;
	public float 			explosionAngularImpulse = 6;
	public float 			slipperyCoefForExplosionCar = 0.25f;
	public float			explosionEffectDuration = 0.5f;
	public float 			timeToStartReducingExplosionForce = 0.25f;
	public float			timeToDestroyAfterExplosion = 2;
	public float			explosionSoundVolume = 1.0f;
	
	public AudioClip 		explosionSound;
	public Transform		explosionParent;
	
	private int				triggersLayer;
	private float 			timer;
	private bool			explosionTriggered;
	private ParticleSystem[]	explosionFX;

	public override PowerUpType Type
	{
		  get { return PowerUpType.Missile; }
	}
	
	void Start() 
	{	
		// The layer index is cached so trigger volumes can be ignored in OnTriggerEnter.
		triggersLayer = LayerMask.NameToLayer("Triggers");
	
		if (explosionSound != null) 
		{
			if (audio == null)
			{
				gameObject.AddComponent<AudioSource>();
			}
		
			audio.clip = explosionSound;
			audio.volume = explosionSoundVolume;
			audio.playOnAwake = false;
			audio.loop = false;
		}

		// explosionParent must be assigned in the prefab; it is hidden until the blast.
		explosionFX = explosionParent.GetComponents<ParticleSystem>();
		explosionParent.gameObject.SetActive(false);
	}

    void Update()
    {
        // Update timer and if we exceed the time this power-up lasts
        // on the road, remove it from the scene.
        timer += Time.deltaTime;
		if (!explosionTriggered)
		{
	        if (timer > maxFlyingTime)
	        {
	            gameObject.SetActive(false);
	            Destroy(gameObject);
	        }

	        // Only update pos if the explosion is not triggered.
			float deltaTime = Time.deltaTime;
	        if (target != null)
	        {
		        // Orient towards target.
		        Vector3 targetPos = target.transform.position + new Vector3(0, 1.0f, 0);
		        transform.LookAt(targetPos);
		        Vector3 dir = targetPos - transform.position;
		        dir.Normalize();
		        // Moves straight toward the target each frame, so homing has no turn limit.
		        transform.position = transform.position + dir * deltaTime * speed;
	        }
	        else
	        {
	            // Update missile alone.
				transform.position = transform.position + 
		            transform.forward * deltaTime * speed;
	        }
		}
	    else
	    {
	        if (timer > timeToDestroyAfterExplosion)
	        {
	            gameObject.SetActive(false);
	            Destroy(gameObject);	
	        }
	    }
    }

    void OnTriggerEnter(Collider other)
    {
		if (explosionTriggered)
		{
			return;
		}

		// Do not intersect with triggers marking reverb, etc.
		if (other.GetComponent<ReverbZone>() != null ||
			other.gameObject.layer == triggersLayer)
		{
			return;
		}

		// Check for Car component in the parent, as cars have only colliders
		// for intersection with other cars.
		Transform carTransform = other.transform.parent;
		Car car = (carTransform != null) ? carTransform.GetComponent<Car>() : null;
		// The missile still explodes on non-car colliders and on its owner, only without pushing a
		// car.
		if (car != null && car != owner)
		{
			ApplyExplosionToPlayer(car);
		
	 		// Record the metric event.
			MetricsManager.Instance.RecordMetricsEvent(new PowerUpEffectMetrics(car.logicPlayer, Type));
		}

        // Foward the order to start the explosion FX to the children.
		if (explosionFX != null)
		{
			explosionParent.gameObject.SetActive(true);
			foreach (ParticleSystem fx in explosionFX)
			{	
        	    fx.Play();
			}
        }
        
        // Play sound.
		if (explosionSound != null)
		{
			audio.Play();
		}
		
        // Hide the actual missile object.
        renderer.enabled = false;
		// Set after the effects so further contacts are ignored.
		explosionTriggered = true;
		timer = 0;
    }
	
	void ApplyExplosionToPlayer(Car car)
	{
	    // Apply the force to the player's car.
        Vector3 force = -car.transform.forward;
        // Pushes the hit car backwards relative to its own heading, scaled by mass.
        force *= explosionForce * car.mass;
		
        Vector3 angularImpulse = new Vector3(0, 0, 0);
        // Random.Range with ints returns 0 or 1, so the spin direction is chosen at random.
        float multiplier = (Random.Range(0, 2) != 0) ? 1.0f : -1.0f;
        angularImpulse = new Vector3(0, multiplier * explosionAngularImpulse, 0);
        
        // Apply effects to the car that's been exploded
        car.SetSlipperyWheels(slipperyCoefForExplosionCar, explosionEffectDuration);
        car.AffectedByExplosion(force, angularImpulse, explosionEffectDuration, timeToStartReducingExplosionForce);
   	}
}
