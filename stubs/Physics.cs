// A stand-in for the game engine: bodies, contacts, the camera and ray casts; no collision detection.
using System;
using Numerics = System.Numerics;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force,
        Impulse
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;

        // Mass 1: a force acts for one physics step, an impulse at once.
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            velocity = velocity + (mode == ForceMode.Impulse ? force : force * Time.deltaTime);
        }

        // Floor friction takes 2% a step, and a slow body sleeps.
        internal void Step()
        {
            // Moves by velocity alone: there is no gravity here, unlike a Unity Rigidbody, which
            // falls unless useGravity is off, and nothing stops the body at other colliders.
            transform.position = transform.position + velocity * Time.deltaTime;
            velocity = velocity * 0.98f;
            if (velocity.magnitude < 0.1f)
            {
                velocity = new Vector3(0, 0, 0);
            }
        }
    }

    public class BoxCollider : Component
    {
    }

    public struct ContactPoint
    {
        public Vector3 normal;
    }

    public class Collision
    {
        internal Collision(GameObject other, Vector3 normal)
        {
            gameObject = other;
            contacts = new[] { new ContactPoint { normal = normal } };
        }

        public GameObject gameObject { get; }

        public Transform transform => gameObject.transform;

        public ContactPoint[] contacts { get; }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;
    }

    public struct RaycastHit
    {
        public Vector3 point;
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                GameObject camera = GameObject.FindGameObjectWithTag("MainCamera");
                return camera == null ? null : camera.GetComponent<Camera>();
            }
        }

        // A 1920 x 1080 screen with a 60 degree vertical field of view.
        public Ray ScreenPointToRay(Vector3 position)
        {
            // The screen size and field of view are fixed here, where Unity uses the actual screen
            // and the camera's fieldOfView.
            float scale = (float)Math.Tan(Math.PI / 6);
            Vector3 direction = new Vector3((position.x / 960 - 1) * scale * 1920 / 1080, (position.y / 540 - 1) * scale, 1);
            return new Ray { origin = transform.position, direction = transform.rotation.Rotate(Vector3.Normalize(direction)) };
        }
    }

    public static class Physics
    {
        // The nearest point where the ray meets the box of an active object with a BoxCollider.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            float nearest = float.PositiveInfinity;
            Numerics.Vector3 origin = ray.origin.ToNumerics();
            Numerics.Vector3 inverse = Numerics.Vector3.One / ray.direction.ToNumerics();
            foreach (GameObject box in Engine.objects)
            {
                if (!box.activeInHierarchy || box.GetComponent<BoxCollider>() == null)
                {
                    continue;
                }
                // Each box is taken as axis-aligned and sized by the object's scale alone, with
                // its rotation ignored, where Unity tests each collider as it is placed.
                Numerics.Vector3 half = box.transform.localScale.ToNumerics() / 2;
                Numerics.Vector3 low = (box.transform.position.ToNumerics() - half - origin) * inverse;
                Numerics.Vector3 high = (box.transform.position.ToNumerics() + half - origin) * inverse;
                Numerics.Vector3 enter = Numerics.Vector3.Min(low, high);
                Numerics.Vector3 exit = Numerics.Vector3.Max(low, high);
                float near = Math.Max(0, Math.Max(enter.X, Math.Max(enter.Y, enter.Z)));
                float far = Math.Min(exit.X, Math.Min(exit.Y, exit.Z));
                if (near <= far && near < nearest)
                {
                    nearest = near;
                    hitInfo.point = ray.origin + ray.direction * near;
                }
            }
            return nearest < float.PositiveInfinity;
        }
    }
}
