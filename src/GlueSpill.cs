using UnityEngine;

/// <summary>
/// Glue spill on the track: lives, grows and shrinks as an oil spill does, but slows down the rival
/// cars driving into it.
/// </summary>
public class GlueSpill : OilSpill 
{
	public float slowDownCoefficient = 0.4f;
	
	public override PowerUpType Type
	{
		get { return PowerUpType.GlueSpill; }
	}

	void OnTriggerEnter(Collider other)
	{
		// Car colliders sit on child objects, so the Car is looked up on the parent.
		Transform carTransform = other.transform.parent;
		Car car = (carTransform != null) ? carTransform.GetComponent<Car>() : null;
		if (car != null && car != owner)
		{
			// Keeps only part of the car's speed.
			car.rigidbody.velocity = slowDownCoefficient * car.rigidbody.velocity;
			
			// Record the metric event.
			MetricsManager.Instance.RecordMetricsEvent(new PowerUpEffectMetrics(car.logicPlayer, Type));
		}
	}
}
