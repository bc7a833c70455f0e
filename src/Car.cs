using UnityEngine;

public delegate void CarEventDelegate(Car car);

/// <summary>
/// Remote control car driven by its player's controls. The engine's torque reaches the wheels through
/// the gearbox, drag grows with the square of the speed, and the car moves through its rigidbody's
/// velocity along its forward direction, steering by turning about the up axis.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class Car : MonoBehaviour
{
	public const float Gravity = 9.81f;

	public LogicPlayer logicPlayer;
	public Engine engine = new Engine();
	public Gearbox gearbox = new Gearbox();

	public float wheelRadius = 0.35f;
	public Vector3 dragMultiplier = new Vector3(0.0f, 0.0f, 0.4f);	// Only z, along the car, is used: drag = z * speed².
	public float rollingResistance = 150.0f;
	public float brakeForce = 9000.0f;
	public float reverseForce = 3000.0f;
	public float maxReverseSpeedKmh = 30.0f;
	public float turnRate = 90.0f;				// Degrees per second at full steer.
	public float driftTurnRate = 140.0f;
	public float sideGrip = 8.0f;				// How fast sideways sliding dies out, per second.
	public float driftSideGrip = 1.5f;
	public float minDriftSpeedKmh = 30.0f;
	public float boostForce = 5000.0f;
	public float boostDrainPerSecond = 0.35f;
	public float driftFillPerSecond = 0.25f;

	public bool drifting;
	public bool boosting;
	public float groundSpeed;					// m/s
	public float mass = 1000.0f;
	public bool TriggerPowerUp;					// The power-up control of this frame.

	public event CarEventDelegate BoostBarFull;

	private float boostBar;
	private float grip = 1.0f;
	private float slipperyTimer;
	private float explosionTimer = -1.0f;
	private float explosionDuration;
	private float explosionFadeTime;
	private Vector3 explosionSpin;
	private float groundHeight;

	/// <summary>
	/// 0..1; reaching 1 raises BoostBarFull once, until the bar drops again.
	/// </summary>
	public float BoostBar
	{
		get { return boostBar; }
		set
		{
			bool wasFull = boostBar >= 1.0f;
			boostBar = Mathf.Clamp01(value);
			if (!wasFull && boostBar >= 1.0f && BoostBarFull != null)
			{
				BoostBarFull(this);
			}
		}
	}

	void Awake()
	{
		logicPlayer = GetComponent<LogicPlayer>();
		mass = rigidbody.mass;
	}

	void Start()
	{
		groundHeight = transform.position.y;
	}

	void Update()
	{
		float dt = Time.deltaTime;
		if (dt <= 0.0f)
		{
			return;
		}
		mass = rigidbody.mass;

		BaseInputController.Controls controls = BaseInputController.GetControls(logicPlayer.InputType);
		float explosionFade = UpdateEffects(dt);
		if (explosionFade > 0.0f)
		{
			// Thrown about by an explosion: the player has no control.
			controls = new BaseInputController.Controls();
		}
		TriggerPowerUp = controls.powerUp;

		Vector3 forward = transform.forward;
		Vector3 velocity = rigidbody.velocity;
		float forwardSpeed = Vector3.Dot(velocity, forward);
		float verticalSpeed = velocity.y;
		Vector3 side = velocity - forwardSpeed * forward - new Vector3(0.0f, verticalSpeed, 0.0f);

		bool grounded = transform.position.y <= groundHeight + 0.01f && verticalSpeed <= 0.0f;
		if (grounded)
		{
			transform.position = new Vector3(transform.position.x, groundHeight, transform.position.z);
			verticalSpeed = 0.0f;
		}
		else
		{
			verticalSpeed -= Gravity * dt;
		}

		// The engine follows the wheels through the gearbox, which shifts by itself.
		float wheelRPM = Mathf.Abs(forwardSpeed) / wheelRadius * 60.0f / (2.0f * Mathf.PI);
		engine.UpdateRPM(wheelRPM, gearbox.TotalRatio);
		gearbox.UpdateGear(engine.rpm);
		engine.UpdateRPM(wheelRPM, gearbox.TotalRatio);

		float force = 0.0f;
		boosting = false;
		drifting = false;
		if (grounded)
		{
			force += controls.throttle * engine.Torque * gearbox.TotalRatio / wheelRadius;
			if (controls.brake > 0.0f)
			{
				if (forwardSpeed > 0.5f)
				{
					force -= controls.brake * brakeForce;
				}
				else if (forwardSpeed > -Utils.KmhToMs(maxReverseSpeedKmh))
				{
					force -= controls.brake * reverseForce;
				}
			}
			boosting = controls.boost && boostBar > 0.0f;
			if (boosting)
			{
				force += boostForce;
				BoostBar = boostBar - boostDrainPerSecond * dt;
			}
			force *= grip;
			drifting = controls.drift && Mathf.Abs(controls.steer) > 0.1f && Mathf.Abs(forwardSpeed) > Utils.KmhToMs(minDriftSpeedKmh);
			if (drifting)
			{
				BoostBar = boostBar + driftFillPerSecond * dt;
			}
		}
		force -= dragMultiplier.z * forwardSpeed * Mathf.Abs(forwardSpeed);
		float newSpeed = forwardSpeed + force / mass * dt;
		if (grounded && controls.throttle <= 0.0f)
		{
			// Rolling resistance stops a coasting car, without pushing it backwards.
			float roll = rollingResistance / mass * dt;
			newSpeed = Mathf.Abs(newSpeed) <= roll ? 0.0f : newSpeed - Mathf.Sign(newSpeed) * roll;
			if (controls.brake > 0.0f && forwardSpeed > 0.5f && newSpeed < 0.0f)
			{
				newSpeed = 0.0f;
			}
		}

		// Steering turns the car about the up axis; it needs the car rolling, and reverses going backwards.
		float yaw = 0.0f;
		if (grounded)
		{
			float rate = drifting ? driftTurnRate : turnRate;
			yaw = controls.steer * rate * grip * Mathf.Clamp(forwardSpeed / 5.0f, -1.0f, 1.0f) * dt;
			side *= Mathf.Clamp01(1.0f - (drifting ? driftSideGrip : sideGrip) * grip * dt);
		}
		yaw += explosionSpin.y * Mathf.Rad2Deg * explosionFade * dt;
		transform.rotation = Quaternion.AngleAxis(yaw, Vector3.up) * transform.rotation;

		Vector3 planar = newSpeed * transform.forward + side;
		rigidbody.velocity = planar + new Vector3(0.0f, verticalSpeed, 0.0f);
		groundSpeed = planar.magnitude;
	}

	/// <summary>
	/// Counts down the slippery wheels and the explosion; returns how much of the explosion's spin is
	/// left (1 until it starts fading, then down to 0 at its end).
	/// </summary>
	float UpdateEffects(float dt)
	{
		if (slipperyTimer > 0.0f)
		{
			slipperyTimer -= dt;
			if (slipperyTimer <= 0.0f)
			{
				grip = 1.0f;
			}
		}

		if (explosionTimer < 0.0f)
		{
			return 0.0f;
		}
		explosionTimer += dt;
		if (explosionTimer >= explosionDuration)
		{
			explosionTimer = -1.0f;
			return 0.0f;
		}
		if (explosionTimer <= explosionFadeTime)
		{
			return 1.0f;
		}
		return 1.0f - (explosionTimer - explosionFadeTime) / (explosionDuration - explosionFadeTime);
	}

	/// <summary>
	/// The wheels keep only slipperyCoef of their grip (traction, steering and side grip) for duration seconds.
	/// </summary>
	public void SetSlipperyWheels(float slipperyCoef, float duration)
	{
		grip = slipperyCoef;
		slipperyTimer = duration;
	}

	/// <summary>
	/// Pushes the car by force (already scaled by its mass) and spins it about the up axis; it has no
	/// control for duration seconds and the spin fades out after timeToStartReducingForce.
	/// </summary>
	public void AffectedByExplosion(Vector3 force, Vector3 angularImpulse, float duration, float timeToStartReducingForce)
	{
		rigidbody.velocity = rigidbody.velocity + (1.0f / mass) * force;
		explosionSpin = angularImpulse;
		explosionDuration = duration;
		explosionFadeTime = timeToStartReducingForce;
		explosionTimer = 0.0f;
	}

	public void ResetBoost()
	{
		boostBar = 0.0f;
		boosting = false;
	}

	/// <summary>
	/// Stops the car where it stands and clears its effects, gear and drift.
	/// </summary>
	public void ResetCar()
	{
		rigidbody.velocity = new Vector3(0.0f, 0.0f, 0.0f);
		groundSpeed = 0.0f;
		drifting = false;
		boosting = false;
		grip = 1.0f;
		slipperyTimer = 0.0f;
		explosionTimer = -1.0f;
		gearbox.currentGear = 1;
		engine.rpm = engine.minEngineRPM;
		groundHeight = transform.position.y;
	}
}
