// A stand-in for the game engine: animation, sound, navigation, scenes, text and input, each
// keeping what the scripts hand it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public HashSet<string> triggers { get; } = new HashSet<string>();

        public void SetTrigger(string name)
        {
            triggers.Add(name);
        }

        public void ResetTrigger(string name)
        {
            triggers.Remove(name);
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public List<AudioClip> played { get; } = new List<AudioClip>();

        public void PlayOneShot(AudioClip clip)
        {
            played.Add(clip);
        }
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        private Vector3? destination;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }

        // Straight toward the destination at 3.5 units a second; there is no navigation mesh.
        internal void Step()
        {
            if (!enabled || destination == null)
            {
                return;
            }
            Vector3 offset = destination.Value - transform.position;
            float step = 3.5f * Time.deltaTime;
            transform.position = offset.magnitude <= step ? destination.Value : transform.position + offset * (step / offset.magnitude);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Host side: builds a scene by its name, and the name of the one that runs.
        public static Action<string> builder;
        public static string activeScene;

        // Takes effect at the end of the frame.
        public static void LoadScene(string sceneName)
        {
            Engine.sceneToLoad = sceneName;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }
}

namespace UnityEngine.InputSystem
{
    public class InputValue
    {
        private readonly object value;

        public InputValue(object value)
        {
            this.value = value;
        }

        public T Get<T>()
        {
            return (T)value;
        }
    }
}
