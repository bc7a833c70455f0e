using UnityEngine;

/// <summary>
/// Spring trap that launches the first rival car to touch it up and backwards with a spin, then
/// disappears shortly after.
/// </summary>
[RequireComponent(typeof(Collider))]
public class SpringTrap : BasePowerUpObject 
{
    public ParticleSystem	triggerFX;
	
    private bool			released;
    private float 			lifeTimer;
	private float 			timeAfterRelease;
	
	private Animation		animationComp;
	
	public float 			timeToDisappear = 30.0f;
	public float 			timeAfterReleaseToDisappear = 2.0f;
	public float			trapUpwardsForce = 15.0f;
	public float			trapBackwardsForce = 20.0f;
	public float 			explosionAngularImpulse = 8;
	public float			explosionEffectDuration = 0.75f;
	public float 			timeToStartReducingExplosionForce = 0.5f;
	
	public override PowerUpType Type
	{
		  get { return PowerUpType.Trap; }
	}
	
	void Start() 
	{
        lifeTimer = 0;
        animationComp = GetComponentInChildren<Animation>();
	}

    void Update()
    {
        // If the time of the existance of this object is too big or the trap was
        // released and we exceed the time to leave it on the track, remove it from the scene.
        lifeTimer += Time.deltaTime;
        if (released)
        {
            timeAfterRelease += Time.deltaTime;
        }
        // timeAfterRelease stays zero until release, so before that only the lifetime limit
        // applies.
        if (lifeTimer > timeToDisappear || timeAfterRelease > timeAfterReleaseToDisappear)
        {
            gameObject.SetActive(false);
            Destroy(gameObject);
        }
    }

    void OnTriggerEnter(Collider other)
    {
    	if (released)
    	{
    		return;
    	}

		// Check for Car component in the parent, as cars have only colliders
		// for intersection with other cars.
		Transform carTransform = other.transform.parent;
		Car car = (carTransform != null) ? carTransform.GetComponent<Car>() : null;
		// The owner can cross its own trap without setting it off.
		if (car != null && car != owner && !released)
		{
			// Set before applying effects so the trap fires once.
			released = true;
			ApplyExplosionToPlayer(car);
			
	 		// Record the metric event.
			MetricsManager.Instance.RecordMetricsEvent(new PowerUpEffectMetrics(car.logicPlayer, Type));
	            
			// Play explosion animation of the Trap and particle system.
			if (animationComp != null)
			{
				animationComp.Play();
			}
			
			if (triggerFX != null)
			{
	            triggerFX.Play(true);
	        }
        }
    }
	
	void ApplyExplosionToPlayer(Car car)
	{
		if (car == null)
		{
			return;
		}
	
        Vector3 force = car.transform.forward;
        // Pushes backwards against the car's heading and upwards, both scaled by mass.
        force = -trapBackwardsForce * car.mass * force;
		force += new Vector3(0.0f, trapUpwardsForce * car.mass, 0);
		
		// Determine angular velocity from rotation and eliminate any
		// X and Z rotations.
		Vector3 localX = new Vector3(-car.transform.forward.z, 0, car.transform.forward.x);
		localX.Normalize();
		Vector3 rotVel = explosionAngularImpulse * localX;

        car.AffectedByExplosion(force, rotVel, explosionEffectDuration, timeToStartReducingExplosionForce);
   	}
}
