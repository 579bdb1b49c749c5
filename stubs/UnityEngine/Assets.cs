// Stand-in for the Unity engine's asset and effect classes, written for this project: Texture,
// ParticleSystem, Animation, Animator. Nothing is drawn; each keeps the state the game sets and
// counts what it was told to play, so a host can see it.
namespace UnityEngine
{
    public class Texture : Object { }

    public class ParticleSystem : Component
    {
        public bool loop { get; set; } = true;
        public int playCount { get; private set; }
        public void Play() { playCount++; }
    }

    public class Animation : Behaviour
    {
        public WrapMode wrapMode { get; set; }
        public int playCount { get; private set; }
        public bool Play() { playCount++; return true; }
    }

    public class Animator : Behaviour
    {
        /// <summary>The triggers set so far, in order.</summary>
        public readonly System.Collections.Generic.List<int> triggers = new System.Collections.Generic.List<int>();
        public static int StringToHash(string name) { return name.GetHashCode(); }
        public void SetTrigger(int id) { triggers.Add(id); }
    }
}
