using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class PowerUpTests : GameTest
{
	const float Dt = 0.02f;

	LogicPlayer player, rival;

	static List<MetricsEvent> Metrics
	{
		get { return MetricsManager.Instance.Events; }
	}

	/// <summary>
	/// A quick race on test_track: the keyboard player beside one AI rival on the grid.
	/// </summary>
	void StartRace()
	{
		RaceManager race = RaceTests.StartRace();
		player = race.GetLocalPlayer();
		rival = race.GetLogicPlayer(1);
	}

	/// <summary>
	/// The player takes the power-up and uses it with the power-up control; the dropped object starts.
	/// </summary>
	T Drop<T>(PowerUpType type) where T : Component
	{
		player.PowerUpMgr.ForceAcquirePowerUp(type);
		Use();
		return (T)Object.FindObjectOfType(typeof(T));
	}

	/// <summary>
	/// A press of the power-up control, held for a few frames as a hand does.
	/// </summary>
	static void Use()
	{
		Input.SetKey(KeyCode.Space, true);
		EngineLoop.Run(0.1f, Dt);
		Input.SetKey(KeyCode.Space, false);
		EngineLoop.Step(Dt);
	}

	/// <summary>
	/// The car's collider enters the object's trigger.
	/// </summary>
	static void Touch(Component obj, LogicPlayer car)
	{
		obj.gameObject.SendMessage("OnTriggerEnter", car.GetComponentInChildren<Collider>());
	}

	static float Along(LogicPlayer car)
	{
		return Vector3.Dot(car.rigidbody.velocity, car.transform.forward);
	}

	[Fact]
	public void DrivingIntoAPickUpGivesItsPowerUpAndTheControlTriggersIt()
	{
		StartRace();
		PickUpItem item = Object.FindObjectsOfType(typeof(PickUpItem)).Cast<PickUpItem>().First(p => p.PowerUp == PowerUpType.Mine);
		IPowerUp triggered = null;
		player.PowerUpMgr.PowerUpTriggered += (p, powerUp) => triggered = powerUp;
		int first = Metrics.Count;

		Touch(item, player);
		Touch(item, rival);
		Assert.Equal(PowerUpType.Mine, player.CurrentPowerUpType);
		Assert.Equal(PowerUpType.Invalid, rival.CurrentPowerUpType);
		Assert.False(item.collider.enabled || item.renderer.enabled);

		Use();
		Assert.Equal(PowerUpType.Invalid, player.CurrentPowerUpType);
		Assert.Equal(PowerUpType.Mine, triggered.Type);
		Assert.NotNull(Object.FindObjectOfType(typeof(Mine)));
		Assert.Equal(new[] { typeof(PowerUpAcquiredMetrics), typeof(PowerUpUsedMetrics) }, Metrics.Skip(first).Select(m => m.GetType()));
		Assert.True(Metrics.Skip(first).All(m => m.Player == player && m.PowerUp == PowerUpType.Mine));

		// It comes back; a player holding a power-up doesn't take it. The manager switches them off
		// and puts them back at once.
		EngineLoop.Run(item.timeToRespawn, Dt);
		Assert.True(item.collider.enabled && item.renderer.enabled);
		PickUpManager manager = (PickUpManager)Object.FindObjectOfType(typeof(PickUpManager));
		manager.EnablePickUps(false);
		Assert.False(item.gameObject.activeSelf);
		manager.EnablePickUps(true);
		Touch(item, rival);
		manager.RespawnPickUps();
		Assert.True(item.gameObject.activeSelf && item.collider.enabled && item.renderer.enabled);
		player.PowerUpMgr.ForceAcquirePowerUp(PowerUpType.Missile);
		Touch(item, player);
		Assert.Equal(PowerUpType.Missile, player.CurrentPowerUpType);
		Assert.True(item.collider.enabled);
	}

	[Fact]
	public void BoostFillFillsTheBarAndWithAFullBarStaysHeld()
	{
		StartRace();
		Car car = player.CarComponent;
		car.BoostBar = 0.25f;
		player.PowerUpMgr.ForceAcquirePowerUp(PowerUpType.BoostFill);
		Use();
		Assert.Equal(1.0f, car.BoostBar);
		Assert.Equal(PowerUpType.Invalid, player.CurrentPowerUpType);

		player.PowerUpMgr.ForceAcquirePowerUp(PowerUpType.BoostFill);
		Use();
		Assert.Equal(PowerUpType.BoostFill, player.CurrentPowerUpType);
	}

	[Fact]
	public void OilSpillLiesOnTheGroundGrowsShrinksMakesARivalSlipperyButNotItsOwnerAndGoes()
	{
		StartRace();
		OilSpill oil = Drop<OilSpill>(PowerUpType.OilSpill);
		// On the ground's top, not at the point 0.1 above the car it was looked for from; the player's
		// camera looks at it for a moment.
		Assert.Equal(0.0f, oil.transform.position.y, 3);
		Assert.InRange(oil.transform.localScale.x, 0.01f, 0.5f);
		Transform cam = ((CameraManager)Object.FindObjectOfType(typeof(CameraManager))).GetPlayerGameCameraObj(0).transform;
		Assert.True(Vector3.Dot(cam.forward, (oil.transform.position - cam.position).normalized) > 0.99999f);

		// Both slide sideways; the rival's slippery wheels hold it less.
		int first = Metrics.Count;
		Touch(oil, player);
		Touch(oil, rival);
		player.rigidbody.velocity = 10 * player.transform.right;
		rival.rigidbody.velocity = 10 * rival.transform.right;
		EngineLoop.Run(0.1f, Dt);
		Assert.True(rival.rigidbody.velocity.magnitude > 1.5f * player.rigidbody.velocity.magnitude);
		Assert.Equal(rival, Assert.IsType<PowerUpEffectMetrics>(Assert.Single(Metrics.Skip(first))).Player);

		EngineLoop.Run(1, Dt);
		Assert.Equal(1.0f, oil.transform.localScale.x);
		EngineLoop.Run(17, Dt);
		Assert.InRange(oil.transform.localScale.x, 0.01f, 0.99f);
		Assert.True(Vector3.Dot(cam.forward, (oil.transform.position - cam.position).normalized) < 0.9999f);
		// The rival's wheels hold again.
		player.rigidbody.velocity = 10 * player.transform.right;
		rival.rigidbody.velocity = 10 * rival.transform.right;
		EngineLoop.Run(0.1f, Dt);
		Assert.Equal(player.rigidbody.velocity.magnitude, rival.rigidbody.velocity.magnitude, 3);
		EngineLoop.Run(2, Dt);
		Assert.True(oil == null);
	}

	[Fact]
	public void GlueSpillSlowsARivalButNotItsOwner()
	{
		StartRace();
		GlueSpill glue = Drop<GlueSpill>(PowerUpType.GlueSpill);
		player.rigidbody.velocity = 20 * player.transform.forward;
		rival.rigidbody.velocity = 20 * rival.transform.forward;
		Touch(glue, player);
		Touch(glue, rival);
		Assert.Equal(20, Along(player), 3);
		Assert.InRange(Along(rival), 1, 10);
	}

	[Fact]
	public void MineSetOffByARivalPushesEveryCarInRangeWithTheFalloffButNotByItsOwner()
	{
		StartRace();
		Mine mine = Drop<Mine>(PowerUpType.Mine);
		Touch(mine, player);
		Assert.True(mine.renderer.enabled);
		Assert.Equal(Vector3.zero, player.rigidbody.velocity);

		// The blast centre is a metre under the mine: the player is 1 away, the rival 12.5.
		Vector3 centre = mine.transform.position - new Vector3(0, 1, 0);
		rival.transform.position = mine.transform.position + new Vector3(Mathf.Sqrt(12.5f * 12.5f - 1), 0, 0);
		Touch(mine, rival);
		Assert.Equal(mine.explosionForce, player.rigidbody.velocity.magnitude, 2);
		Assert.Equal(0.5f * mine.explosionForce, rival.rigidbody.velocity.magnitude, 2);
		Assert.True(Vector3.Dot(rival.rigidbody.velocity, rival.transform.position - centre) > 0);
		Assert.False(mine.renderer.enabled);

		EngineLoop.Run(mine.timeToDestroyAfterExplosion + 0.1f, Dt);
		Assert.True(mine == null);
	}

	[Fact]
	public void TrapThrowsTheFirstRivalUpAndBackOnce()
	{
		StartRace();
		SpringTrap trap = Drop<SpringTrap>(PowerUpType.Trap);
		Touch(trap, player);
		Assert.Equal(Vector3.zero, player.rigidbody.velocity);
		Touch(trap, rival);
		Assert.Equal(trap.trapUpwardsForce, rival.rigidbody.velocity.y, 2);
		Assert.Equal(-trap.trapBackwardsForce, Along(rival), 2);
		Assert.True(trap.GetComponentInChildren<Animation>().isPlaying);

		rival.rigidbody.velocity = Vector3.zero;
		Touch(trap, rival);
		Assert.Equal(Vector3.zero, rival.rigidbody.velocity);
	}

	[Fact]
	public void MissileAimsAtTheCarAheadShowsTheCrosshairFliesToItAndPushesItBack()
	{
		StartRace();
		rival.transform.position = player.transform.position + 30 * player.transform.forward;
		player.PowerUpMgr.ForceAcquirePowerUp(PowerUpType.Missile);
		EngineLoop.Step(Dt);
		EngineLoop.Step(Dt);
		Assert.Equal(rival, ((MissilePowerUp)player.PowerUpMgr.CurrentPowerUp).CurrentTarget);
		AnimatedCrosshair crosshair = Assert.IsType<AnimatedCrosshair>(Assert.Single(Object.FindObjectsOfType(typeof(AnimatedCrosshair))));
		Assert.Equal(player, crosshair.Player);

		Use();
		Missile missile = (Missile)Object.FindObjectOfType(typeof(Missile));
		Assert.Empty(Object.FindObjectsOfType(typeof(AnimatedCrosshair)));
		EngineLoop.Run(0.3f, Dt);
		Assert.InRange(Vector3.Distance(missile.transform.position, rival.transform.position), 0, 3);
		Touch(missile, rival);
		Assert.Equal(-missile.explosionForce, Along(rival), 2);
		Assert.True(missile.explosionParent.gameObject.activeSelf && !missile.renderer.enabled);
		EngineLoop.Run(missile.timeToDestroyAfterExplosion + 0.1f, Dt);
		Assert.True(missile == null);

		// It also blows up on anything else it hits, pushing no one.
		int first = Metrics.Count;
		missile = Drop<Missile>(PowerUpType.Missile);
		Collider ground = Object.FindObjectsOfType(typeof(BoxCollider)).Cast<Collider>().First(c => c.gameObject.name == "Ground");
		missile.gameObject.SendMessage("OnTriggerEnter", ground);
		Assert.True(missile.explosionParent.gameObject.activeSelf && !missile.renderer.enabled);
		Assert.DoesNotContain(Metrics.Skip(first), m => m is PowerUpEffectMetrics);
	}

	[Fact]
	public void Ball8TurnsIntoAnotherPowerUpThatItsOwnerThenUses()
	{
		StartRace();
		int first = Metrics.Count;
		player.PowerUpMgr.ForceAcquirePowerUp(PowerUpType.Ball8);
		Use();
		PowerUpType held = player.CurrentPowerUpType;
		Assert.InRange(held, PowerUpType.BoostFill, PowerUpType.Missile);
		Assert.Equal(first, Metrics.Count);
		Use();
		Assert.Equal(PowerUpType.Invalid, player.CurrentPowerUpType);
		Assert.Equal(held, Assert.IsType<PowerUpUsedMetrics>(Assert.Single(Metrics.Skip(first))).PowerUp);
	}
}
