// Stand-in for the Unity engine's Animator, AnimatorCullingMode, Animation and AnimationState: no
// poses are computed. An Animator keeps its parameters, speed and the last state played; an
// Animation keeps its states and advances their time while playing.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorCullingMode { AlwaysAnimate = 0 }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();

        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public AnimatorCullingMode cullingMode { get; set; }

        // Whether the avatar is humanoid; a model would say, the stand-in has none.
        public bool isHuman { get; set; }

        internal string stateName;
        internal int stateLayer;
        internal float normalizedTime;

        public void SetBool(string name, bool value) { m_Bools[name] = value; }

        public bool GetBool(string name)
        {
            bool v;
            return m_Bools.TryGetValue(name, out v) && v;
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            this.stateName = stateName;
            stateLayer = layer;
            this.normalizedTime = normalizedTime;
        }

        public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime)
        {
            Play(stateName, layer, normalizedTime);
        }

        public void ForceStateNormalizedTime(float normalizedTime) { this.normalizedTime = normalizedTime; }
    }

    public class AnimationState
    {
        public float time;
        public float speed = 1f;
    }

    public class Animation : Behaviour, IEnumerable
    {
        internal readonly List<AnimationState> states = new List<AnimationState>();

        internal bool isPlaying;

        // Plays from the start; false when there is no clip to play, as in Unity.
        public bool Play()
        {
            if (states.Count == 0) return false;
            foreach (AnimationState s in states) s.time = 0f;
            isPlaying = true;
            return true;
        }

        internal override void EngineFrame()
        {
            if (!isPlaying) return;
            foreach (AnimationState s in states) s.time += Time.deltaTime * s.speed;
        }

        public IEnumerator GetEnumerator() { return states.GetEnumerator(); }
    }
}
