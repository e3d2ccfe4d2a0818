// Stand-in for Unity's 2D physics, plain: Rigidbody2D integrates its velocity (with gravity) each fixed step;
// there is no collision detection, the host delivers contacts by sending the trigger and collision messages.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }
    public enum ForceMode2D { Force, Impulse }
    [System.Flags]
    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4, FreezePosition = 3, FreezeAll = 7 }

    public class Rigidbody2D : Component
    {
        public Vector2 linearVelocity;
        public Vector2 velocity { get => linearVelocity; set => linearVelocity = value; }
        public float angularVelocity, gravityScale = 1f, mass = 1f, inertia = 1f;
        public RigidbodyType2D bodyType;
        public RigidbodyConstraints2D constraints;
        public bool simulated = true, freezeRotation;
        public bool isKinematic { get => bodyType == RigidbodyType2D.Kinematic; set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        Vector2? moveTo;

        public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }
        public float rotation { get => transform.eulerAngles.z; set => transform.eulerAngles = new Vector3(0, 0, value); }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (bodyType != RigidbodyType2D.Dynamic) return;
            linearVelocity += force / mass * (mode == ForceMode2D.Impulse ? 1f : Time.fixedDeltaTime);
        }
        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
        {
            if (bodyType != RigidbodyType2D.Dynamic) return;
            angularVelocity += torque / inertia * Mathf.Rad2Deg * (mode == ForceMode2D.Impulse ? 1f : Time.fixedDeltaTime);
        }
        public void MovePosition(Vector2 p) { moveTo = p; }

        // Bodies move in world space: a simulated body under this one in the hierarchy is not carried along.
        internal void Step(float dt)
        {
            if (!simulated || bodyType == RigidbodyType2D.Static) return;
            var riders = GetComponentsInChildren<Rigidbody2D>(true).Where(r => r != this && r.simulated && r.bodyType != RigidbodyType2D.Static).Select(r => (r, r.position)).ToList();
            Move(dt);
            foreach (var (r, p) in riders) r.position = p;
        }

        void Move(float dt)
        {
            if (moveTo != null) { position = moveTo.Value; moveTo = null; return; }
            // Gravity is a fixed -9.81 on y here; Unity takes it from Physics2D.gravity, whose
            // default is the same.
            if (bodyType == RigidbodyType2D.Dynamic) linearVelocity += new Vector2(0, -9.81f * gravityScale * dt);
            if ((constraints & RigidbodyConstraints2D.FreezePositionX) != 0) linearVelocity.x = 0;
            if ((constraints & RigidbodyConstraints2D.FreezePositionY) != 0) linearVelocity.y = 0;
            position += linearVelocity * dt;
            if ((constraints & RigidbodyConstraints2D.FreezeRotation) == 0 && !freezeRotation && angularVelocity != 0)
                rotation += angularVelocity * dt;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
    }
    public class BoxCollider2D : Collider2D { public Vector2 size = Vector2.one; }
    public class CircleCollider2D : Collider2D { public float radius = 0.5f; }
    public class PolygonCollider2D : Collider2D { }

    /// <summary>
    /// Only keeps its angle and magnitude; unlike Unity's effector it applies no force to bodies in
    /// its area.
    /// </summary>
    public class AreaEffector2D : Behaviour
    {
        public float forceAngle, forceMagnitude;
    }

    /// <summary>A contact, as the physics engine would hand it to OnCollisionEnter2D; the host makes it.</summary>
    public class Collision2D
    {
        public Collision2D(Collider2D collider, Collider2D otherCollider = null) { this.collider = collider; this.otherCollider = otherCollider; }
        public Collider2D collider { get; }
        public Collider2D otherCollider { get; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
        public Rigidbody2D rigidbody => collider.attachedRigidbody;
    }
}
