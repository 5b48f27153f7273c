// Stand-in for the Unity player's own hands, which Unity has no API for: it steps frames, feeds the
// mouse and keys, sets serialized fields, marks prefabs and resets everything between runs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.Video;

namespace UnityEngine
{
    public static class Host
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroying = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour target, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static int frame;
        private static float fixedTime;

        internal static List<T> Live<T>()
        {
            return objects.Where(o => o.live).ToArray().SelectMany(o => o.components.ToArray())
                .Where(c => c is not Behaviour b || b.isOn).OfType<T>().ToList();
        }

        // Messages are found by name at any access level, as Unity does.
        internal static void Send(Behaviour target, string message, params object[] args)
        {
            Type type = target.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethod(message, Members);
                }

                messages[(type, message)] = method;
            }

            method?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : args, null);
        }

        private static void Broadcast(string message)
        {
            foreach (var behaviour in Live<Behaviour>())
            {
                if (behaviour.isOn)
                {
                    Send(behaviour, message);
                }
            }
        }

        public static void Step(float seconds = 1f / 60)
        {
            frame++;
            // Time moves by the given step, scaled, with no cap; Unity clamps a frame's deltaTime
            // to maximumDeltaTime, so Step(1) here runs about 50 FixedUpdates and an Update with
            // deltaTime 1 where Unity would stop near a third of a second.
            Time.time += seconds * Time.timeScale;
            Time.timeSinceLevelLoad += seconds * Time.timeScale;

            foreach (var behaviour in Live<Behaviour>().Where(b => !b.isStarted))
            {
                behaviour.isStarted = true;
                Send(behaviour, "Start");
            }

            while (fixedTime + Time.fixedDeltaTime <= Time.time)
            {
                fixedTime += Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                // Time.time here already reads the frame's end; inside FixedUpdate Unity returns
                // the fixed step's time instead.
                Broadcast("FixedUpdate");
                Physics2D.Simulate(Time.fixedDeltaTime);
            }

            Time.deltaTime = seconds * Time.timeScale;
            Broadcast("Update");

            foreach (var coroutine in coroutines.ToArray())
            {
                if (!coroutine.owner)
                {
                    coroutines.Remove(coroutine);
                }
                else if (coroutine.Due && coroutines.Contains(coroutine))
                {
                    coroutine.Resume();
                }
            }

            foreach (var invoke in invokes.Where(i => i.time <= Time.time).ToArray())
            {
                invokes.Remove(invoke);
                if (invoke.target)
                {
                    Send(invoke.target, invoke.method);
                }
            }

            foreach (var video in Live<VideoPlayer>())
            {
                video.Advance(seconds);
            }

            Broadcast("LateUpdate");

            while (destroying.Count > 0)
            {
                foreach (var obj in destroying.ToArray())
                {
                    destroying.Remove(obj);
                    if (!obj)
                    {
                        continue;
                    }

                    if (obj is GameObject gameObject)
                    {
                        gameObject.Kill();
                    }
                    else
                    {
                        ((Component)obj).Kill();
                    }
                }
            }

            Input.Clear();
        }

        /// <summary>
        /// Sets a field or property as a scene file would, at any access level.
        /// </summary>
        public static void Set(object target, string member, object value)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(member, Members);
                PropertyInfo property = type.GetProperty(member, Members);
                if (field != null)
                {
                    field.SetValue(target, value);
                    return;
                }

                if (property != null)
                {
                    property.SetValue(target, value);
                    return;
                }
            }

            throw new MissingMemberException(target.GetType().Name, member);
        }

        /// <summary>
        /// Takes a root object out of the scene as a prefab. Make it inactive first, so that nothing
        /// in it wakes before Instantiate copies it.
        /// </summary>
        public static GameObject Prefab(GameObject gameObject)
        {
            gameObject.prefab = true;
            gameObject.active = true;
            return gameObject;
        }

        public static void MoveMouse(Vector3 screenPosition)
        {
            Input.mousePosition = screenPosition;
        }

        public static void PressMouse(int button)
        {
            Input.buttonsDown.Add(button);
        }

        public static void ReleaseMouse(int button)
        {
            Input.buttonsUp.Add(button);
        }

        public static void PressKey(KeyCode key)
        {
            Input.keysDown.Add(key);
            InputAction.Press("<Keyboard>/" + key.ToString().ToLower());
        }

        public static void Reset()
        {
            foreach (var gameObject in objects.Where(o => o.transform.parent == null).ToArray())
            {
                gameObject.Kill();
            }

            objects.Clear();
            destroying.Clear();
            coroutines.Clear();
            invokes.Clear();
            frame = 0;
            fixedTime = 0;
            Time.Reset();
            Input.Clear();
            Input.mousePosition = default;
            Physics2D.Reset();
            InputAction.Reset();
            PlayerPrefs.Reset();
            SceneManager.Reset();
        }
    }
}
