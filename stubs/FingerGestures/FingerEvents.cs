// Stand-in for FingerGestures' finger event types (FingerDownEvent, FingerUpEvent, FingerMotionEvent), which its
// detectors send by SendMessage; the game reads the finger's Index and the screen Position.
using UnityEngine;

public class FingerGestures
{
    public class Finger
    {
        public int Index { get; internal set; }

        internal Finger(int index) { Index = index; }
    }
}

public class FingerEvent
{
    public FingerGestures.Finger Finger { get; internal set; }
    public Vector2 Position { get; internal set; }
}

public class FingerDownEvent : FingerEvent { }

public class FingerUpEvent : FingerEvent { }

public class FingerMotionEvent : FingerEvent { }
