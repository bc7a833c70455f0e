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
	/// The car comes onto the object from a few metres behind it; the engine tells both of the contact.
	/// </summary>
	static void Enter(Component obj, LogicPlayer car)
	{
		Vector3 at = new Vector3(obj.transform.position.x, 0, obj.transform.position.z);
		car.transform.position = at - 5 * Vector3.forward;
		EngineLoop.Step(Dt);
		car.transform.position = at;
		EngineLoop.Step(Dt);
	}

	static float Along(LogicPlayer car)
	{
		return Vector3.Dot(car.rigidbody.velocity, car.transform.forward);
	}

	[Fact]
	public void DrivingIntoAPickUpGivesItsPowerUpAndTheControlTriggersIt()
	{
		// The first row of pick-ups, half-way down the first straight, holds boost fills.
		StartRace();
		PickUpItem item = Object.FindObjectsOfType(typeof(PickUpItem)).Cast<PickUpItem>()
			.First(p => Mathf.Abs(p.transform.position.x - player.transform.position.x) < 1);
		IPowerUp triggered = null;
		player.PowerUpMgr.PowerUpTriggered += (p, powerUp) => triggered = powerUp;
		int first = Metrics.Count;

		Input.SetKey(KeyCode.UpArrow, true);
		ExtrasTests.RunUntil(() => player.CurrentPowerUpType != PowerUpType.Invalid, 30);
		Input.SetKey(KeyCode.UpArrow, false);
		Assert.Equal(PowerUpType.BoostFill, player.CurrentPowerUpType);
		Assert.False(item.collider.enabled || item.renderer.enabled);
		Enter(item, rival);
		Assert.Equal(PowerUpType.Invalid, rival.CurrentPowerUpType);

		Use();
		Assert.Equal(PowerUpType.Invalid, player.CurrentPowerUpType);
		Assert.Equal(PowerUpType.BoostFill, triggered.Type);
		Assert.Equal(new[] { typeof(PowerUpAcquiredMetrics), typeof(PowerUpUsedMetrics) }, Metrics.Skip(first).Select(m => m.GetType()));
		Assert.True(Metrics.Skip(first).All(m => m.Player == player && m.PowerUp == PowerUpType.BoostFill));

		// It comes back, to the rival standing on it; a player holding a power-up doesn't take it. The
		// manager switches them off and puts them back at once.
		EngineLoop.Run(item.timeToRespawn, Dt);
		Assert.Equal(PowerUpType.BoostFill, rival.CurrentPowerUpType);
		Assert.False(item.collider.enabled || item.renderer.enabled);
		PickUpManager manager = (PickUpManager)Object.FindObjectOfType(typeof(PickUpManager));
		manager.EnablePickUps(false);
		Assert.False(item.gameObject.activeSelf);
		manager.EnablePickUps(true);
		manager.RespawnPickUps();
		Assert.True(item.gameObject.activeSelf && item.collider.enabled && item.renderer.enabled);
		player.PowerUpMgr.ForceAcquirePowerUp(PowerUpType.Missile);
		Enter(item, player);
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
		Enter(oil, player);
		Enter(oil, rival);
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
		Enter(glue, player);
		Enter(glue, rival);
		Assert.InRange(Along(player), 19, 20);
		Assert.InRange(Along(rival), 1, 10);
	}

	[Fact]
	public void MineSetOffByARivalPushesEveryCarInRangeWithTheFalloffButNotByItsOwner()
	{
		StartRace();
		// Dropped under its owner's car, it lies still.
		Mine mine = Drop<Mine>(PowerUpType.Mine);
		Assert.True(mine.renderer.enabled);
		Assert.Equal(Vector3.zero, player.rigidbody.velocity);

		// The blast centre is a metre under the mine: the rival driving onto it is 1 away, the player 12.5.
		Vector3 centre = mine.transform.position - new Vector3(0, 1, 0);
		player.transform.position = mine.transform.position + new Vector3(Mathf.Sqrt(12.5f * 12.5f - 1), 0, 0);
		Enter(mine, rival);
		Assert.Equal(mine.explosionForce, rival.rigidbody.velocity.magnitude, 2);
		Assert.Equal(0.5f * mine.explosionForce, player.rigidbody.velocity.magnitude, 2);
		Assert.True(Vector3.Dot(player.rigidbody.velocity, player.transform.position - centre) > 0);
		Assert.False(mine.renderer.enabled);

		EngineLoop.Run(mine.timeToDestroyAfterExplosion + 0.1f, Dt);
		Assert.True(mine == null);
	}

	[Fact]
	public void TrapThrowsTheFirstRivalUpAndBackOnce()
	{
		StartRace();
		// Dropped under its owner's car, it stays set.
		SpringTrap trap = Drop<SpringTrap>(PowerUpType.Trap);
		Assert.Equal(Vector3.zero, player.rigidbody.velocity);
		int first = Metrics.Count;
		Enter(trap, rival);
		Assert.Equal(trap.trapUpwardsForce, rival.rigidbody.velocity.y, 2);
		Assert.Equal(-trap.trapBackwardsForce, Along(rival), 2);
		Assert.True(trap.GetComponentInChildren<Animation>().isPlaying);

		Enter(trap, rival);
		Assert.Single(Metrics.Skip(first));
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
		ExtrasTests.RunUntil(() => !missile.renderer.enabled, 1);
		Assert.InRange(Vector3.Distance(missile.transform.position, rival.transform.position), 0, 3);
		Assert.Equal(-missile.explosionForce, Along(rival), 2);
		Assert.True(missile.explosionParent.gameObject.activeSelf);
		EngineLoop.Run(missile.timeToDestroyAfterExplosion + 0.1f, Dt);
		Assert.True(missile == null);

		// With no car in range it flies through the reverb zone, over the first pick-ups, and blows up on
		// a wall beyond them, pushing no one.
		int first = Metrics.Count;
		rival.transform.position = player.transform.position + 150 * player.transform.right;
		GameObject wall = new GameObject("Wall");
		wall.transform.position = player.transform.position + 250 * player.transform.forward;
		wall.AddComponent<BoxCollider>().size = new Vector3(20, 10, 1);
		missile = Drop<Missile>(PowerUpType.Missile);
		ExtrasTests.RunUntil(() => !missile.renderer.enabled, 3);
		Assert.InRange(Vector3.Distance(missile.transform.position, wall.transform.position), 0, 3);
		Assert.True(missile.explosionParent.gameObject.activeSelf);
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
		Assert.Equal(held, Assert.Single(Metrics.Skip(first).OfType<PowerUpUsedMetrics>()).PowerUp);
	}
}
