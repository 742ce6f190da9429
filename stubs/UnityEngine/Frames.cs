// Stand-in for the Unity engine, not the engine: this entry point is its own, not a Unity API. A
// host calls it to run frames the way Unity does: Awake for every live behaviour before any Start,
// Start before the first Update, FixedUpdate at fixed 0.02 s steps, Update once a frame, then the
// coroutines whose wait has passed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Frames
    {
        private const float FIXED_STEP = 0.02f;
        private const float FRAME_TIME = 1f / 30f;

        internal static List<GameObject> objects = new List<GameObject>();
        internal static bool quit;

        private static List<KeyValuePair<IEnumerator, float>> routines = new List<KeyValuePair<IEnumerator, float>>();
        private static float fixedTime;
        private static int pressed = -1;

        /// <summary>
        /// Forgets every object, coroutine and time of the scene before, so a new scene can be built.
        /// </summary>
        public static void Reset()
        {
            objects.Clear();
            routines.Clear();
            Time.time = 0f;
            fixedTime = 0f;
            quit = false;
            pressed = -1;
        }

        /// <summary>
        /// GetMouseButtonDown(button) is true during the next frame only.
        /// </summary>
        public static void Press(int button)
        {
            pressed = button;
        }

        /// <summary>
        /// Runs frames of FRAME_TIME seconds for the given time, at least one; false once Application.Quit was called.
        /// </summary>
        public static bool Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FRAME_TIME));
            for (int i = 0; i < frames && !quit; i++)
            {
                Step();
            }
            return !quit;
        }

        private static void Step()
        {
            Input.buttonDown = pressed;
            pressed = -1;
            Time.time += FRAME_TIME;
            foreach (MonoBehaviour behaviour in Live(b => !b.awoken))
            {
                behaviour.awoken = true;
                Send(behaviour, "Awake");
            }
            foreach (MonoBehaviour behaviour in Live(b => b.enabled && !b.started))
            {
                behaviour.started = true;
                Send(behaviour, "Start");
            }
            Time.deltaTime = FIXED_STEP;
            while (fixedTime + FIXED_STEP <= Time.time)
            {
                fixedTime += FIXED_STEP;
                foreach (MonoBehaviour behaviour in Live(b => b.enabled && b.started))
                {
                    Send(behaviour, "FixedUpdate");
                }
            }
            Time.deltaTime = FRAME_TIME;
            foreach (MonoBehaviour behaviour in Live(b => b.enabled && b.started))
            {
                Send(behaviour, "Update");
            }
            foreach (KeyValuePair<IEnumerator, float> routine in routines.ToArray())
            {
                if (routine.Value < Time.time)
                {
                    routines.Remove(routine);
                    StartCoroutine(routine.Key);
                }
            }
            Input.buttonDown = -1;
        }

        /// <summary>
        /// Runs the routine up to its next yield and keeps it until its wait has passed.
        /// </summary>
        internal static void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                WaitForSeconds wait = routine.Current as WaitForSeconds;
                routines.Add(new KeyValuePair<IEnumerator, float>(routine, Time.time + (wait == null ? 0f : wait.seconds)));
            }
        }

        internal static T Find<T>() where T : Component
        {
            foreach (GameObject gameObject in objects)
            {
                T found = gameObject.GetComponent<T>();
                if (found != null && gameObject.activeInHierarchy)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// Behaviours on active objects that meet the test, as they stand now.
        /// </summary>
        private static List<MonoBehaviour> Live(Func<MonoBehaviour, bool> test)
        {
            List<MonoBehaviour> live = new List<MonoBehaviour>();
            foreach (GameObject gameObject in objects.ToArray())
            {
                if (gameObject.activeInHierarchy)
                {
                    foreach (Component component in gameObject.components.ToArray())
                    {
                        MonoBehaviour behaviour = component as MonoBehaviour;
                        if (behaviour != null && test(behaviour))
                        {
                            live.Add(behaviour);
                        }
                    }
                }
            }
            return live;
        }

        /// <summary>
        /// Calls the behaviour's own method of that name, private or public, if it has one.
        /// </summary>
        private static void Send(MonoBehaviour behaviour, string message)
        {
            MethodInfo method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (method != null)
            {
                ((System.Action)Delegate.CreateDelegate(typeof(System.Action), behaviour, method))();
            }
        }
    }
}
