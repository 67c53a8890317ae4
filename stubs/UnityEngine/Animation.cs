// Plain stand-in for the Unity engine (renders nothing): animators hold their parameters; legacy animations and
// particle systems count as running until their length has passed in game time. Clips carry no curves here.
// Run-time state lives outside the fields, so that an Instantiate copy (which copies an engine component's
// fields) starts fresh, as in the engine.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length;
        // the stand-in clip has no curves, so sampling leaves the object as it is
        public void SampleAnimation(GameObject go, float time) { }
    }

    public class Animation : Behaviour
    {
        public AnimationClip clip;
        public AnimationClip[] clips = new AnimationClip[0];   // the clips that Play(name) can find besides clip
        sealed class Run { public AnimationClip clip; public float startedAt; }
        static readonly ConditionalWeakTable<Animation, Run> s_Runs = new ConditionalWeakTable<Animation, Run>();

        public bool isPlaying => s_Runs.TryGetValue(this, out Run r) && Time.time - r.startedAt < r.clip.length;

        public bool Play()
        {
            if (clip == null) return false;
            s_Runs.AddOrUpdate(this, new Run { clip = clip, startedAt = Time.time });
            return true;
        }

        public bool Play(string name)
        {
            AnimationClip found = clip != null && clip.name == name ? clip : null;
            foreach (AnimationClip c in clips) if (found == null && c != null && c.name == name) found = c;
            if (found == null) return false;
            s_Runs.AddOrUpdate(this, new Run { clip = found, startedAt = Time.time });
            return true;
        }

        public void Stop() => s_Runs.Remove(this);
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
        sealed class Parameters
        {
            public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
            public readonly Dictionary<string, float> floats = new Dictionary<string, float>();
            public readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();
        }
        static readonly ConditionalWeakTable<Animator, Parameters> s_Parameters = new ConditionalWeakTable<Animator, Parameters>();
        Parameters P => s_Parameters.GetValue(this, _ => new Parameters());

        public void SetBool(string name, bool value) => P.bools[name] = value;
        public bool GetBool(string name) => P.bools.TryGetValue(name, out bool b) && b;
        public void SetFloat(string name, float value) => P.floats[name] = value;
        public float GetFloat(string name) => P.floats.TryGetValue(name, out float f) ? f : 0f;
        public void SetTrigger(string name) => P.bools[name] = true;   // a trigger reads back as a set bool
        public void SetLayerWeight(int layerIndex, float weight) => P.layerWeights[layerIndex] = weight;
        // no state machine here: starting a state changes nothing that can be read back
        public void Play(string stateName) { }
    }

    public class ParticleSystem : Component
    {
        public float duration = 5f;
        public float startLifetime = 5f;
        public bool loop = true;
        // game time each system was made (it plays on awake)
        static readonly ConditionalWeakTable<ParticleSystem, StrongBox<float>> s_Started = new ConditionalWeakTable<ParticleSystem, StrongBox<float>>();
        public ParticleSystem() { s_Started.AddOrUpdate(this, new StrongBox<float>(Time.time)); }

        // alive while it still emits or its last particles live; with children, any child system alive keeps it alive
        public bool IsAlive(bool withChildren)
        {
            bool alive = loop || (s_Started.TryGetValue(this, out StrongBox<float> b) && Time.time - b.Value < duration + startLifetime);
            if (alive || !withChildren) return alive;
            foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>())
                if (p != this && p.IsAlive(false)) return true;
            return false;
        }
    }
}
