using UnityEngine;

/// <summary>
/// Pick-up on the track: gives its power-up to a car that drives into it while holding none, then
/// hides and comes back after a while.
/// </summary>
[RequireComponent(typeof(Collider))]
public class PickUpItem : MonoBehaviour 
{
	public PowerUpType powerUp = PowerUpType.BoostFill;
	public float timeToRespawn = 5.0f;
	
	private float respawnTimer;
	
	public PowerUpType PowerUp
	{
		get { return powerUp; }
	}
	
	void Update()
	{
		if (respawnTimer > 0)
		{
			respawnTimer -= Time.deltaTime;
			if (respawnTimer <= 0)
			{
				Respawn();
			}
		}
	}
	
	void OnTriggerEnter(Collider other)
	{
		// Car colliders sit on child objects, so the Car is looked up on the parent.
		Transform carTransform = other.transform.parent;
		Car car = (carTransform != null) ? carTransform.GetComponent<Car>() : null;
		if (car != null && respawnTimer <= 0 && car.logicPlayer.CurrentPowerUpType == PowerUpType.Invalid)
		{
			car.logicPlayer.PowerUpMgr.AcquirePowerUp(this);
		}
	}
	
	public void PickUpAcquired(LogicPlayer player)
	{
		respawnTimer = timeToRespawn;
		Show(false);
	}
	
	public void Respawn()
	{
		respawnTimer = 0;
		Show(true);
	}
	
	void Show(bool show)
	{
		collider.enabled = show;
		foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
		{
			r.enabled = show;
		}
	}
}
