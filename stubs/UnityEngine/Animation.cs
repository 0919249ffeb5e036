// Stand-in for Unity's Animator (bool parameters and the state they select), AnimationClip and AudioSource.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly List<string> trueBools = new List<string>();
        string played;

        public void SetBool(string name, bool value)
        {
            trueBools.Remove(name);
            if (value) { trueBools.Add(name); played = null; }
        }
        public bool GetBool(string name) => trueBools.Contains(name);
        public IEnumerable<string> TrueBools => trueBools;

        /// <summary>"Base Layer.NAME" of the bool set true last, unless Play or CrossFade chose a state since.</summary>
        public string CurrentState => played ?? (trueBools.Count > 0 ? "Base Layer." + trueBools.Last() : "Base Layer.New State");

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(CurrentState);
        public void Play(string stateName) => played = stateName.Contains(".") ? stateName : "Base Layer." + stateName;
        /// <summary>
        /// The hash becomes its decimal text used as a state name, unlike Unity, which looks the
        /// state up by hash.
        /// </summary>
        public void Play(int stateNameHash) => Play(stateNameHash.ToString());
        /// <summary>
        /// The transition time is ignored and the state switches at once, unlike Unity, which
        /// blends over that time.
        /// </summary>
        public void CrossFade(string stateName, float transitionDuration) => Play(stateName);
    }

    public struct AnimatorStateInfo
    {
        readonly string state;
        internal AnimatorStateInfo(string state) { this.state = state; }
        public bool IsName(string name) => state == name;
    }

    public class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    public class AnimationClip : Object
    {
        public float length;
        public readonly List<AnimationEvent> events = new List<AnimationEvent>();
        public void AddEvent(AnimationEvent evt) => events.Add(evt);
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool isPlaying { get; private set; }
        /// <summary>The clip heard last: PlayOneShot's or the source's own.</summary>
        public AudioClip playing { get; private set; }

        public void Play() { playing = clip; isPlaying = clip != null; }
        public void PlayOneShot(AudioClip oneShot) { playing = oneShot; isPlaying = true; }
        public void Stop() => isPlaying = false;
    }
}
