// Stand-in for UnityEngine.Rigidbody2D (engine, not rebuilt): see README.md.
namespace UnityEngine
{
    // Mass 1, no gravity (top-down). Physics2DWorld moves a non-kinematic body by its velocity each fixed step and applies drag.
    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float drag { get; set; }
        public bool isKinematic { get; set; }
        public float gravityScale { get; set; } = 1f;

        public Rigidbody2D()
        {
            Physics2DWorld.Add(this);
        }

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        public void AddForce(Vector2 force)
        {
            if (!isKinematic)
            {
                velocity = new Vector2(velocity.x + force.x * Time.fixedDeltaTime, velocity.y + force.y * Time.fixedDeltaTime);
            }
        }

        // Moves at once, stopping the body's non-trigger colliders at non-trigger colliders tagged "Block".
        public void MovePosition(Vector2 position)
        {
            Vector3 p = transform.position;
            Vector2 d = Physics2DWorld.BodyMove(this, new Vector2(position.x - p.x, position.y - p.y));
            transform.position = new Vector3(p.x + d.x, p.y + d.y, p.z);
        }
    }
}
