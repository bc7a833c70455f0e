using UnityEngine;

/// <summary>
/// Oil spill on the track: grows in, makes rival cars slippery on contact, then shrinks away and is
/// destroyed.
/// </summary>
[RequireComponent(typeof(Collider))]
public class OilSpill : BasePowerUpObject 
{
    private float lifeTimer;
	
    public float slipperyCoefficient = 0.25f;
	public float timeToAffectPlayers = 3.0f;
    public float timeToDisappear = 20.0f;
	public float growTime = 0.5f;
	public float shrinkTime = 5.0f;
	
	public override PowerUpType Type
	{
		  get { return PowerUpType.OilSpill; }
	}
	
	void Start() 
	{
        lifeTimer = 0;
	}

    void Update()
    {
        // Update timer of life and kill object whenever it's longer than
        //  the amount it can last.
        lifeTimer += Time.deltaTime;
		
		UpdateScale();
		
        // With the default shrinkTime the scale reaches zero at exactly this moment.
        if (lifeTimer > timeToDisappear)
        {
            gameObject.SetActive(false);
            Destroy(gameObject);
        }
    }

    void OnTriggerEnter(Collider other)
    {
		// Check for Car component in the parent, as cars have only colliders
		// for intersection with other cars.
		Transform carTransform = other.transform.parent;
		Car car = (carTransform != null) ? carTransform.GetComponent<Car>() : null;
		// Each trigger entry applies again, so one car can be affected more than once.
		if (car != null && car != owner)
		{
	        car.SetSlipperyWheels(slipperyCoefficient, timeToAffectPlayers);
  
			// Record the metric event.
			MetricsManager.Instance.RecordMetricsEvent(new PowerUpEffectMetrics(car.logicPlayer, Type));
			}
    }
	
	void UpdateScale()
	{
		float scale = 1;
		if (lifeTimer < growTime)
		{
			// Grows from 0 to full size over growTime; at 0.25 with 0.5 growTime the scale is 0.5.
			scale = lifeTimer / growTime;
		}
		else if (lifeTimer > timeToDisappear - shrinkTime)
		{
			// Shrinks over the last shrinkTime seconds; with 20 and 5, at 17.5 the scale is 0.5.
			float diffTime = lifeTimer - (timeToDisappear - shrinkTime);
			scale = 1.0f - diffTime / shrinkTime;
		}
		
		// Clamped so a growTime longer than the shrink start can't push the scale out of 0..1.
		scale = Mathf.Clamp01(scale);
		
		transform.localScale = new Vector3(scale, scale, scale);
	}
}
