// Stand-in for the Unity engine's Rigidbody: a body moved by its velocity each frame; forces change the velocity
// (no gravity, no collisions).
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		Vector3 acceleration, velocityChange, angularAcceleration, angularVelocityChange;

		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float mass { get; set; } = 1;
		public float drag { get; set; }
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		public Vector3 worldCenterOfMass { get { return transform.position; } }

		public Vector3 position
		{
			get { return transform.position; }
			set { transform.position = value; }
		}

		public void AddForce(Vector3 force)
		{
			AddForce(force, ForceMode.Force);
		}

		public void AddForce(Vector3 force, ForceMode mode)
		{
			Add(force, mode, ref acceleration, ref velocityChange);
		}

		public void AddTorque(Vector3 torque)
		{
			AddTorque(torque, ForceMode.Force);
		}

		public void AddTorque(Vector3 torque, ForceMode mode)
		{
			Add(torque, mode, ref angularAcceleration, ref angularVelocityChange);
		}

		void Add(Vector3 value, ForceMode mode, ref Vector3 perSecond, ref Vector3 now)
		{
			float m = mass > 0 ? mass : 1;
			switch (mode)
			{
				case ForceMode.Force: perSecond += value / m; break;
				case ForceMode.Acceleration: perSecond += value; break;
				case ForceMode.Impulse: now += value / m; break;
				default: now += value; break;
			}
		}

		// One frame step: the forces gathered since the last one change the velocity, which moves the body.
		internal void Step(float dt)
		{
			if (!isKinematic)
			{
				velocity = (velocity + acceleration * dt + velocityChange) * Mathf.Max(0, 1 - drag * dt);
				angularVelocity = (angularVelocity + angularAcceleration * dt + angularVelocityChange);
				transform.position += velocity * dt;
				float turn = angularVelocity.magnitude * dt * Mathf.Rad2Deg;
				if (turn > 0)
				{
					transform.rotation = Quaternion.AngleAxis(turn, angularVelocity) * transform.rotation;
				}
			}
			acceleration = velocityChange = angularAcceleration = angularVelocityChange = Vector3.zero;
		}
	}
}
