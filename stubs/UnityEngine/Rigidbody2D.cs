// Stand-in for UnityEngine.Rigidbody2D (engine, not rebuilt): see README.md.
namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        // Mass 1 and the default fixed step of 0.02 s.
        private const float FixedStep = 0.02f;

        public Vector2 velocity { get; set; }
        public float drag { get; set; }
        public bool isKinematic { get; set; }

        public void AddForce(Vector2 force)
        {
            velocity = new Vector2(velocity.x + force.x * FixedStep, velocity.y + force.y * FixedStep);
        }

        public void MovePosition(Vector2 position)
        {
            transform.position = new Vector3(position.x, position.y, transform.position.z);
        }
    }
}
