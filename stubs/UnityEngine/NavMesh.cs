// Stands in for Unity's navigation agent: straight-line motion over the ground plane to its destination.
namespace UnityEngine.AI
{
	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		public float stoppingDistance;
		public bool hasPath { get; private set; }
		Vector3 dest;
		Vector3 vel;

		public Vector3 destination { get { return dest; } set { SetDestination(value); } }

		public bool SetDestination(Vector3 target)
		{
			dest = target;
			hasPath = true;
			return true;
		}

		Vector3 ToDest { get { Vector3 d = dest - transform.position; d.y = 0f; return d; } }

		// at most stoppingDistance once arrived (the last step may leave a rounding rest)
		public float remainingDistance { get { float r = hasPath ? ToDest.magnitude : 0f; return r <= stoppingDistance + 0.0001f ? Mathf.Min(r, stoppingDistance) : r; } }

		bool Arrived { get { return remainingDistance <= stoppingDistance; } }

		public Vector3 velocity { get { return !enabled || !hasPath || Arrived ? Vector3.zero : vel; } }

		internal override void EngineFixedStep(float dt)
		{
			vel = Vector3.zero;
			if (!enabled || !hasPath || Arrived)
				return;
			Vector3 d = ToDest;
			float step = Mathf.Min(speed * dt, d.magnitude - stoppingDistance);
			Vector3 dir = d.normalized;
			vel = dir * speed;
			transform.position += dir * step;
			transform.rotation = Quaternion.LookRotation(dir);
		}
	}
}
