using UnityEngine;

public delegate void PowerUpTriggeredDelegate(LogicPlayer player, IPowerUp powerUp);
public delegate void PowerUpAcquiredDelegate(LogicPlayer player, PowerUpType powerUpType);


/// <summary>
/// Holds one reusable instance of each power-up type for a player and drives acquiring, updating
/// and triggering the current one.
/// </summary>
public class PowerUpManager 
{
	private LogicPlayer		  	player;				// Logic player owner.
	private Car					car;				// Remote control car controller.
	private IPowerUp[]			powerUps;			// Power-Ups list.
	private IPowerUp			currentPowerUp;		// Active power-up (if any).
	private bool				triggeringPowerUp;	// Waiting for the power-up to trigger?
	
    // Delegates called when something interesting happens.
    public event PowerUpTriggeredDelegate		PowerUpTriggered; 
    public event PowerUpAcquiredDelegate		PowerUpAcquired; 

	public PowerUpManager(LogicPlayer player)
	{
		this.player = player;
		
		car = player.GetComponent<Car>();
		
		// Create one power-up object for each power-up type.
		int numPowerUps = 7;
		powerUps = new IPowerUp[numPowerUps];
		powerUps[0] = new BoostFillPowerUp();
		powerUps[1] = new OilSpillPowerUp();
		powerUps[2] = new GlueSpillPowerUp();
		powerUps[3] = new MinePowerUp();
		powerUps[4] = new TrapPowerUp();
		powerUps[5] = new MissilePowerUp(player);
		powerUps[6] = new Ball8PowerUp(player);
		
		// Check that there are power-ups for all power-up types and each power-up is in the right place
		//  according to its type.
        for (int i = 0; i < numPowerUps; ++i)
        {
			// Acquiring indexes this array by the type's int value, so each slot must hold the
			// matching type.
			DebugUtils.Assert(powerUps[i] != null && (int)powerUps[i].Type == i, 
				"Error! Power up for " + ((PowerUpType)i).ToString() + " not found or not valid!");
        }
	}

	// Getters and setters.
	public IPowerUp CurrentPowerUp 
	{  
		get { return currentPowerUp; }
	}
	
	public PowerUpType CurrentPowerUpType 
	{
		get 
		{ 
			if (currentPowerUp != null)
			{
				return currentPowerUp.Type;
			}
			else
			{
				return PowerUpType.Invalid;
			}
		}
	}
	
	public void Update()
	{
		// Update player inputs (checking if player tries to trigger power-up).
		UpdateInputs();
	
		// Update power up (useful for missiles, ghosts, etc).
		if (currentPowerUp != null)
		{
            
			currentPowerUp.Update();
		}
		
		// Try to trigger power up.
		if (triggeringPowerUp)
		{
			// Only set by UpdateInputs while a power-up is held, and cleared along with
			// currentPowerUp.
			DebugUtils.Assert(currentPowerUp != null, "How can we be triggering a power-up when it's null?!");
			// Try to trigger power-up.
			bool done = currentPowerUp.TriggerPowerUp(player);
			// A false result keeps triggeringPowerUp set, so the trigger is retried next frame.
			if (done)
			{
				triggeringPowerUp = false;
				
				// Broadcast power-up triggered event
				if (currentPowerUp.Used)
				{
					// Record the metric event.
					MetricsManager.Instance.RecordMetricsEvent(new PowerUpUsedMetrics(player, currentPowerUp.Type));

                    // Notify if someone wants it.
				    if (PowerUpTriggered != null)
				    {
					    PowerUpTriggered(player, currentPowerUp);
				    }
					
					// Get out of current power-up.
					currentPowerUp = null;
				}
			}
		}
	}
	
	public void AcquirePowerUp(PickUpItem pickUp)
	{
        // During replay the held power-up isn't changed, but the pick-up still disappears and the
        // event still fires.
        if (!player.InReplay)
        {
		    // Select power-up based on type.
		    PowerUpType powerUpType = pickUp.PowerUp;
		    
		    // Instances are reused, so Reset clears the used flag from any earlier use.
		    currentPowerUp = powerUps[(int)powerUpType];
		    currentPowerUp.Reset();

            // Record the metric event.
            MetricsManager.Instance.RecordMetricsEvent(new PowerUpAcquiredMetrics(player, powerUpType));
        }

		// Make the pick-up dissappear.
		pickUp.PickUpAcquired(player);
		
        // Broadcast power-up acquired event
        if (PowerUpAcquired != null)
        {
            PowerUpAcquired(player, pickUp.PowerUp);
        }
    }
    
    public void ForceAcquirePowerUp(PowerUpType powerUpType)
    {
        currentPowerUp = powerUps[(int)powerUpType];
        currentPowerUp.Reset();
    }
	
	void UpdateInputs()
	{
		// Only starts a trigger when a power-up is held.
		if (currentPowerUp != null && car.TriggerPowerUp) 
		{
			triggeringPowerUp = true;	
		}
	}
	
	// Out of the normal power-up logic.
	public void ForceTriggerPowerUp(PowerUpType powerUpType, Vector3 position, LogicPlayer target)
	{	
        // Uses the held power-up and ignores powerUpType; it needs a power-up already acquired.
        currentPowerUp.ForceTriggerPowerUp(player, position, target);
        
        // Clears any pending normal trigger so it can't fire again next frame.
        triggeringPowerUp = false;
				
        // Broadcast power-up triggered event
        if (currentPowerUp.Used)
        {
            // Record the metric event.
            MetricsManager.Instance.RecordMetricsEvent(new PowerUpUsedMetrics(player, currentPowerUp.Type));

			// Notify if someone wants it.
		    if (PowerUpTriggered != null)
		    {
			    PowerUpTriggered(player, currentPowerUp);
		    }
			
			// Get out of current power-up.
			currentPowerUp = null;
		}
	}
}
