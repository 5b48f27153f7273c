// Stand-in for Unity's Input System: keyboard actions bound to one path. A key the host presses
// raises started on every enabled action bound to it, in the order they were enabled.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public struct InputBinding
    {
        public string path;

        public override string ToString() => path;
    }

    public class InputAction : IDisposable
    {
        private static readonly List<InputAction> enabledActions = new List<InputAction>();
        private readonly string name;

        public InputAction(string name = null, string binding = null)
        {
            this.name = name;
            bindings = new[] { new InputBinding { path = binding } };
        }

        public struct CallbackContext
        {
        }

        public event Action<CallbackContext> started;

        public InputBinding[] bindings { get; }

        public bool enabled => enabledActions.Contains(this);

        public InputAction Clone() => new InputAction(name, bindings[0].path);

        public void Enable()
        {
            if (!enabled)
            {
                enabledActions.Add(this);
            }
        }

        public void Disable() => enabledActions.Remove(this);

        public void Dispose() => Disable();

        internal static void Press(string path)
        {
            foreach (var action in enabledActions.ToArray())
            {
                if (action.enabled && action.bindings[0].path == path)
                {
                    // Only started is raised and the context carries no value; the real system
                    // also raises performed for a pressed button.
                    action.started?.Invoke(new CallbackContext());
                }
            }
        }

        internal static void Reset() => enabledActions.Clear();
    }
}
