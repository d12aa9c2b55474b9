// Stand-in for Unity's physics and navigation components (BoxCollider, Rigidbody2D,
// UnityEngine.AI.NavMeshAgent and NavMeshObstacle): no physics or path finding runs; they hold
// the values the client sets.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public sealed class BoxCollider : Collider
	{
	}

	public sealed class Rigidbody2D : Component
	{
		public Vector2 velocity { get; set; }
		/// Kept as the velocity it gives a body of mass 1 over one physics step.
		public void AddForce(Vector2 force) { velocity += force * Time.fixedDeltaTime; }
	}
}

namespace UnityEngine.AI
{
	public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }

	public sealed class NavMeshAgent : Behaviour
	{
		public Vector3 destination { get; set; }
		public Vector3 velocity { get; set; }
		public bool isStopped { get; set; }
		public bool updatePosition { get; set; } = true;
		public bool updateRotation { get; set; } = true;
		public bool pathPending { get { return false; } }
		public NavMeshPathStatus pathStatus { get; private set; }

		public bool SetDestination(Vector3 target) {
			destination = target;
			pathStatus = NavMeshPathStatus.PathComplete;
			return true;
		}
		public void ResetPath() { destination = transform.position; }
	}

	public sealed class NavMeshObstacle : Behaviour
	{
	}
}
