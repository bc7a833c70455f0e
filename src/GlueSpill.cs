using UnityEngine;

/// <summary>
/// Glue spill on the track: slows down rival cars driving into it, then disappears after its time.
/// </summary>
[RequireComponent(typeof(Collider))]
public class GlueSpill : BasePowerUpObject 
{
	private float lifeTimer;
	
	public float slowDownCoefficient = 0.4f;
	public float timeToDisappear = 20.0f;
	
	public override PowerUpType Type
	{
		get { return PowerUpType.GlueSpill; }
	}
	
	void Start() 
	{
		lifeTimer = 0;
	}

	void Update()
	{
		lifeTimer += Time.deltaTime;
		if (lifeTimer > timeToDisappear)
		{
			gameObject.SetActive(false);
			Destroy(gameObject);
		}
	}

	void OnTriggerEnter(Collider other)
	{
		// Car colliders sit on child objects, so the Car is looked up on the parent.
		Transform carTransform = other.transform.parent;
		Car car = (carTransform != null) ? carTransform.GetComponent<Car>() : null;
		if (car != null && car != owner && car.rigidbody != null)
		{
			// Keeps only part of the car's speed.
			car.rigidbody.velocity = slowDownCoefficient * car.rigidbody.velocity;
			
			// Record the metric event.
			MetricsManager.Instance.RecordMetricsEvent(new PowerUpEffectMetrics(car.logicPlayer, Type));
		}
	}
}
