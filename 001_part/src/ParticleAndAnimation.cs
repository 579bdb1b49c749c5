/*
 * Restarts every particle system and legacy Animation on this object and its children, either
 * looping or playing once; Start uses the single-play mode.
 */
using UnityEngine;

public class ParticleAndAnimation : MonoBehaviour
{
    void Start()
    {
      PlayOnce();
    }

    [ContextMenu("Play Loop")]
    public void PlayLoop()
    {
      // The true argument also collects components on inactive children, so they get the loop
      // setting before they are activated.
      ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>(true);
      foreach(ParticleSystem particle in particles)
      {
        particle.loop = true;
        particle.Play();
      }

      Animation[] animations = GetComponentsInChildren<Animation>(true);
      foreach(Animation animation in animations)
      {
        animation.wrapMode = WrapMode.Loop;
        animation.Play();
      }
    }

    [ContextMenu("Play Once")]
    public void PlayOnce()
    {
      ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>(true);
      foreach(ParticleSystem particle in particles)
      {
        particle.loop = false;
        particle.Play();
      }

      Animation[] animations = GetComponentsInChildren<Animation>(true);
      foreach(Animation animation in animations)
      {
        // Once stops the clip when it reaches its end and resets its time to the start.
        animation.wrapMode = WrapMode.Once;
        animation.Play();
      }
    }
}
