/*
 * Stand-in for the game engine's (UnityEngine) physics and camera, not a physics engine: bodies
 * keep velocity and spin and are moved by them each frame (no gravity, nothing collides; the host
 * reports contacts), forces change velocity by force x step. Physics.Raycast hits collider boxes
 * under a point; the camera is orthographic.
 */
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public Vector2 centerOfMass;
        public bool isKinematic;
        public bool freezeRotation;
        public bool fixedAngle;

        // Forces and torque do nothing on a kinematic body.
        public void AddForce(Vector2 force) { if (!isKinematic) velocity = velocity + force * Time.deltaTime; }
        /// <summary>
        /// AddForce above adds force × deltaTime and has no mass, unlike Unity, which divides by
        /// the body's mass. AddTorque likewise ignores inertia.
        /// </summary>
        public void AddRelativeForce(Vector2 force) { AddForce(Transform.Turn(force, transform.eulerAngles.z)); }
        public void AddTorque(float torque) { if (!isKinematic) angularVelocity += torque * Time.deltaTime; }

        internal void Step(float step)
        {
            if (isKinematic) return;
            transform.position = transform.position + (Vector3)velocity * step;
            if (!freezeRotation && !fixedAngle) transform.Rotate(0, 0, angularVelocity * step);
        }
    }

    public enum RigidbodyConstraints { None = 0, FreezeRotationZ = 128 }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public Vector3 centerOfMass;
        public float maxAngularVelocity = 7;
        public RigidbodyConstraints constraints;

        public void AddForce(Vector3 force) { velocity = velocity + force * Time.deltaTime; }
        // The spin's size is kept at most maxAngularVelocity.
        public void AddTorque(float x, float y, float z)
        {
            angularVelocity = angularVelocity + new Vector3(x, y, z) * Time.deltaTime;
            float size = angularVelocity.magnitude;
            if (size > maxAngularVelocity) angularVelocity = angularVelocity * (maxAngularVelocity / size);
        }
        /// <summary>
        /// This stub adds the torque in world axes, the same as AddTorque, unlike Unity, which
        /// first turns it into the body's local axes.
        /// </summary>
        public void AddRelativeTorque(float x, float y, float z) { AddTorque(x, y, z); }
    }

    public class Collider : Behaviour { }
    public class BoxCollider : Collider { public Vector3 size = Vector3.one; }
    public class MeshCollider : Collider { }
    public class PhysicMaterial : Object { }

    public struct WheelHit { }

    public class WheelCollider : Collider
    {
        public float motorTorque;
        public bool isGrounded;

        /// <summary>
        /// The hit stays empty, and grounding comes only from the isGrounded flag the host sets,
        /// unlike Unity, which fills the hit from a wheel cast.
        /// </summary>
        public bool GetGroundHit(out WheelHit hit) { hit = new WheelHit(); return isGrounded; }
        public void GetWorldPose(out Vector3 pos, out Quaternion quat) { pos = transform.position; quat = transform.rotation; }
    }

    public struct JointSuspension2D
    {
        public float dampingRatio;
        public float frequency;
    }

    public class WheelJoint2D : Behaviour
    {
        public JointSuspension2D suspension;
        public bool useMotor;
    }

    public class PhysicsMaterial2D : Object
    {
        public float friction = 0.4f;
        public float bounciness;
    }

    public class Collider2D : Behaviour { public PhysicsMaterial2D sharedMaterial; }
    public class BoxCollider2D : Collider2D { }
    public class CircleCollider2D : Collider2D { public float radius = 0.5f; }

    public class Collision2D
    {
        internal Collision2D(GameObject other) { gameObject = other; }
        public GameObject gameObject { get; private set; }
    }

    public struct RaycastHit2D { public float distance; }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);

        /// <summary>
        /// This stub always returns an empty hit whatever lies on the path, unlike Unity, which
        /// casts against 2D colliders.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return new RaycastHit2D(); }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Transform transform;
    }

    public static class Physics
    {
        // The ray runs along z; a collider is hit when its box holds the ray's x and y.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            Collider nearest = null;
            float nearestDistance = float.MaxValue;
            foreach (GameObject go in Engine.SceneObjects().Where(g => g.activeInHierarchy).ToList())
            {
                foreach (Collider c in go.GetComponents<Collider>())
                {
                    BoxCollider box = c as BoxCollider;
                    // A collider that is not a BoxCollider counts as a unit box scaled by its
                    // object, unlike Unity, which uses the collider's own shape.
                    Vector3 half = Vector3.Scale(box == null ? Vector3.one : box.size, go.transform.lossyScale) * 0.5f;
                    Vector3 centre = go.transform.position;
                    float distance = centre.z - ray.origin.z;
                    if (!c.enabled || Mathf.Abs(ray.origin.x - centre.x) > Mathf.Abs(half.x) || Mathf.Abs(ray.origin.y - centre.y) > Mathf.Abs(half.y)) continue;
                    if (distance < 0 || distance > maxDistance || distance >= nearestDistance) continue;
                    nearest = c;
                    nearestDistance = distance;
                }
            }
            if (nearest == null) return false;
            hitInfo.point = new Vector3(ray.origin.x, ray.origin.y, nearest.transform.position.z);
            hitInfo.transform = nearest.transform;
            return true;
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000;

        public static Camera main
        {
            get
            {
                GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
                return go == null ? null : go.GetComponent<Camera>();
            }
        }

        private float UnitsPerPixel { get { return orthographicSize * 2 / Screen.height; } }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 camera = transform.position;
            return new Vector3(camera.x + (position.x - Screen.width / 2f) * UnitsPerPixel, camera.y + (position.y - Screen.height / 2f) * UnitsPerPixel, camera.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 camera = transform.position;
            return new Vector3((position.x - camera.x) / UnitsPerPixel + Screen.width / 2f, (position.y - camera.y) / UnitsPerPixel + Screen.height / 2f, position.z - camera.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 origin = ScreenToWorldPoint(position);
            return new Ray(new Vector3(origin.x, origin.y, transform.position.z), new Vector3(0, 0, 1));
        }
    }
}
