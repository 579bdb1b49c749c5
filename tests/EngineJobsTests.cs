/*
 * Checks ParticleAndAnimation on the bare engine loop started by EngineHost.Start, without a game
 * server. The effect holds an inactive child with a ParticleSystem and a child with an Animation.
 * After two steps both must have played once without looping, and PlayLoop and PlayOnce must
 * switch their looping.
 */
using System.IO;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class ParticleAndAnimationTests
{
    [Fact]
    public void StartPlaysEachEffectOnceAndTheMenuEntriesSwitchLooping()
    {
        string dir = Path.Combine(Path.GetTempPath(), "pa-test");
        EngineHost.Start(dir, dir);
        GameObject effect = new GameObject("Effect");
        GameObject hidden = new GameObject("Hidden");
        hidden.transform.SetParent(effect.transform);
        // The particle child is inactive, yet one play is expected, so the script must reach
        // particles on inactive children too.
        hidden.SetActive(false);
        ParticleSystem particles = hidden.AddComponent<ParticleSystem>();
        Animation animation = new GameObject("Anim").AddComponent<Animation>();
        animation.transform.SetParent(effect.transform);
        ParticleAndAnimation script = effect.AddComponent<ParticleAndAnimation>();

        EngineHost.Step(0.1f);
        EngineHost.Step(0.1f);
        Assert.Equal(1, particles.playCount);
        Assert.False(particles.loop);
        Assert.Equal(WrapMode.Once, animation.wrapMode);

        script.PlayLoop();
        Assert.True(particles.loop);
        Assert.Equal(WrapMode.Loop, animation.wrapMode);
        Assert.Equal(2, animation.playCount);

        script.PlayOnce();
        Assert.False(particles.loop);
        Assert.Equal(WrapMode.Once, animation.wrapMode);
        EngineHost.Shutdown();
    }
}
