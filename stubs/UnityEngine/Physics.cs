// Stand-in for the engine's 2D physics, plainly: bodies turn forces and torques into velocities
// and move their transforms each step; raycasts test the boxes of active BoxCollider2D. No gravity,
// joints or collisions (the host sends trigger messages itself).
using System.Linq;

namespace UnityEngine
{
    public class PhysicsMaterial2D : Object
    {
        public float friction = 0.4f;
    }

    public class Rigidbody2D : Component
    {
        Vector2 force;
        float torque;

        public Vector2 velocity;
        /// <summary>Degrees per second.</summary>
        public float angularVelocity;
        public float mass = 1f;
        /// <summary>
        /// Stays 1 unless set; Unity works out inertia from the body's mass and its attached
        /// colliders.
        /// </summary>
        public float inertia = 1f;
        public Vector2 centerOfMass;
        public bool simulated = true;
        public PhysicsMaterial2D sharedMaterial;

        public void AddForce(Vector2 f) => force += f;
        public void AddTorque(float t) => torque += t;

        internal void Step(float dt)
        {
            if (!simulated || !gameObject.activeInHierarchy) return;
            velocity += force / mass * dt;
            angularVelocity += torque / inertia * Mathf.Rad2Deg * dt;
            force = Vector2.zero;
            torque = 0f;
            transform.position += (Vector3)(velocity * dt);
            transform.rotation = Quaternion.Euler(0, 0, angularVelocity * dt) * transform.rotation;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class Collision2D
    {
        public Collider2D collider;
    }

    public struct JointMotor2D
    {
        public float motorSpeed;
        public float maxMotorTorque;
    }

    public struct JointSuspension2D
    {
        public float dampingRatio;
        public float frequency;
        public float angle;
    }

    public class WheelJoint2D : Behaviour
    {
        public Rigidbody2D connectedBody;
        public Vector2 anchor;
        public bool useMotor;
        public JointMotor2D motor;
        public JointSuspension2D suspension;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public float distance;
        public Vector2 point;

        public Transform transform => collider?.transform;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        internal static void Step(float dt)
        {
            foreach (GameObject go in EngineLoop.SceneObjects())
                foreach (Rigidbody2D body in go.components.OfType<Rigidbody2D>())
                    body.Step(dt);
        }

        /// <summary>The nearest active box on the mask's layers that the ray meets within distance.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            RaycastHit2D best = new RaycastHit2D { distance = float.MaxValue };
            Vector2 dir = direction / direction.magnitude;
            foreach (GameObject go in EngineLoop.SceneObjects())
            {
                if ((layerMask & (1 << go.layer)) == 0) continue;
                // Only BoxCollider2D is tested, as an axis-aligned box that ignores the
                // transform's rotation; Unity's raycast meets every 2D collider shape and turns
                // boxes with their transforms.
                foreach (BoxCollider2D box in go.components.OfType<BoxCollider2D>())
                {
                    if (!box.isActiveAndEnabled) continue;
                    Vector3 scale = box.transform.lossyScale;
                    Vector2 center = (Vector2)box.transform.position + new Vector2(box.offset.x * scale.x, box.offset.y * scale.y);
                    Vector2 half = new Vector2(Mathf.Abs(box.size.x * scale.x) / 2, Mathf.Abs(box.size.y * scale.y) / 2);
                    if (Slab(origin.x, dir.x, center.x - half.x, center.x + half.x, out float inX, out float outX)
                        && Slab(origin.y, dir.y, center.y - half.y, center.y + half.y, out float inY, out float outY))
                    {
                        float enter = System.Math.Max(0f, System.Math.Max(inX, inY));
                        float exit = System.Math.Min(outX, outY);
                        if (enter <= exit && enter <= distance && enter < best.distance)
                            best = new RaycastHit2D { collider = box, distance = enter, point = origin + dir * enter };
                    }
                }
            }
            return best.collider == null ? new RaycastHit2D() : best;
        }

        static bool Slab(float o, float d, float min, float max, out float tIn, out float tOut)
        {
            if (System.Math.Abs(d) < 1e-9f)
            {
                tIn = float.MinValue;
                tOut = float.MaxValue;
                return o >= min && o <= max;
            }
            float a = (min - o) / d, b = (max - o) / d;
            tIn = System.Math.Min(a, b);
            tOut = System.Math.Max(a, b);
            return true;
        }
    }
}
