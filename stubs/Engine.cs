// A stand-in for the game engine: the host's side, which runs whole frames and reports the
// contacts that physics would.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.AI;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        // The running scene, in the order its objects were made.
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> destroyed = new List<GameObject>();
        internal static string sceneToLoad;

        public static void Reset()
        {
            objects.Clear();
            destroyed.Clear();
            sceneToLoad = null;
            SceneManager.builder = null;
            SceneManager.activeScene = null;
            Random.InitState(0);
        }

        // Takes the object out of the scene, to serve as an original for Instantiate.
        public static GameObject Prefab(GameObject gameObject)
        {
            objects.Remove(gameObject);
            gameObject.inScene = false;
            return gameObject;
        }

        public static void Run(float seconds)
        {
            for (int frame = (int)Math.Round(seconds / Time.deltaTime); frame > 0; frame--)
            {
                Frame();
            }
        }

        // OnCollisionEnter on each behaviour of each, the normal pointing from the other to itself.
        public static void Contact(GameObject a, GameObject b)
        {
            if (a == null || b == null || !a.activeInHierarchy || !b.activeInHierarchy)
            {
                return;
            }
            Touch(a, b);
            Touch(b, a);
        }

        private static void Touch(GameObject self, GameObject other)
        {
            Collision collision = new Collision(other, Vector3.Normalize(self.transform.position - other.transform.position));
            foreach (MonoBehaviour behaviour in self.components.OfType<MonoBehaviour>().ToList())
            {
                Send(behaviour, "OnCollisionEnter", collision);
            }
        }

        private static void Frame()
        {
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                if (!behaviour.started && behaviour.enabled && behaviour.gameObject.activeInHierarchy)
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            }
            // FixedUpdate runs exactly once per frame here, before bodies and agents step; Unity
            // runs it on its own fixed timestep, which can be zero or several times in one frame.
            Each("FixedUpdate");
            foreach (GameObject body in objects.ToList())
            {
                if (body.activeInHierarchy)
                {
                    body.GetComponent<Rigidbody>()?.Step();
                    body.GetComponent<NavMeshAgent>()?.Step();
                }
            }
            Each("Update");

            foreach (GameObject gone in destroyed)
            {
                Remove(gone);
            }
            destroyed.Clear();
            if (sceneToLoad != null)
            {
                string scene = sceneToLoad;
                sceneToLoad = null;
                foreach (GameObject gone in objects.Where(o => !o.kept).ToList())
                {
                    Remove(gone);
                }
                SceneManager.activeScene = scene;
                SceneManager.builder?.Invoke(scene);
            }
        }

        private static void Remove(GameObject gameObject)
        {
            gameObject.destroyed = true;
            gameObject.inScene = false;
            objects.Remove(gameObject);
        }

        private static List<MonoBehaviour> Behaviours()
        {
            return objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
        }

        private static void Each(string message)
        {
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                if (behaviour.started && behaviour.enabled && behaviour.gameObject.activeInHierarchy)
                {
                    Send(behaviour, message);
                }
            }
        }

        // Found by name, private or public, as the engine does.
        private static void Send(MonoBehaviour behaviour, string message, object argument = null)
        {
            MethodInfo method = behaviour.GetType().GetMethod(message, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }
}
