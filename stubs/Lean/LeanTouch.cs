// Stand-in for the Lean Touch plug-in (old API): fed by the console host's down/move/up commands.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lean
{
    public class LeanFinger
    {
        public int Index;
        public Vector2 ScreenPosition;
        public Vector2 StartScreenPosition;
    }

    public class LeanTouch : MonoBehaviour
    {
        public static LeanTouch Instance;
        public static Action<LeanFinger> OnFingerDown, OnFingerDrag, OnFingerUp;
        private static List<LeanFinger> Fingers = new List<LeanFinger>();

        private enum Kind { Down, Move, Up }
        private static readonly Queue<(Kind kind, int index, Vector2 pos)> queue = new Queue<(Kind, int, Vector2)>();

        // Stand-in, called by the host: each call queues one event, dispatched by the Instance's next Update.
        public static void SimulateDown(int index, Vector2 screenPosition) { queue.Enqueue((Kind.Down, index, screenPosition)); }
        public static void SimulateMove(int index, Vector2 screenPosition) { queue.Enqueue((Kind.Move, index, screenPosition)); }
        public static void SimulateUp(int index, Vector2 screenPosition) { queue.Enqueue((Kind.Up, index, screenPosition)); }

        private void OnEnable()
        {
            if (Instance == null) Instance = this;
        }

        private void OnDisable()
        {
            if (!ReferenceEquals(Instance, this)) return;
            Fingers.Clear();
            queue.Clear();
        }

        private void Update()
        {
            if (!ReferenceEquals(Instance, this)) return;
            while (queue.Count > 0)
            {
                var (kind, index, pos) = queue.Dequeue();
                LeanFinger finger = Fingers.Find(f => f.Index == index);
                if (kind == Kind.Down)
                {
                    if (finger != null) Fingers.Remove(finger);
                    finger = new LeanFinger { Index = index, ScreenPosition = pos, StartScreenPosition = pos };
                    Fingers.Add(finger);
                    OnFingerDown?.Invoke(finger);
                    continue;
                }
                if (finger == null) continue;
                finger.ScreenPosition = pos;
                if (kind == Kind.Move)
                {
                    OnFingerDrag?.Invoke(finger);
                }
                else
                {
                    OnFingerUp?.Invoke(finger);
                    Fingers.Remove(finger);
                }
            }
        }
    }
}

// Empty: GameManager also has `using Lean.Touch;` (the newer plug-in's namespace).
namespace Lean.Touch
{
    // A namespace is only seen through a referenced assembly when it holds a type.
    internal static class NamespaceMarker { }
}
