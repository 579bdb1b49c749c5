using UnityEngine;

/// <summary>The sound switches of the settings: sound effects and music, kept in PlayerPrefs (on by default).</summary>
public static class AudioController
{
    private const string EffectKey = "audio_effect_on";
    private const string MusicKey = "audio_music_on";

    public static bool EffectOn
    {
        get { return PlayerPrefs.GetInt(EffectKey, 1) != 0; }
    }

    public static bool MusicOn
    {
        get { return PlayerPrefs.GetInt(MusicKey, 1) != 0; }
    }

    public static void TurnOnOffEffect(bool on)
    {
        PlayerPrefs.SetInt(EffectKey, on ? 1 : 0);
        PlayerPrefs.Save();
    }

    public static void TurnOnOffMusic(bool on)
    {
        PlayerPrefs.SetInt(MusicKey, on ? 1 : 0);
        PlayerPrefs.Save();
    }
}
