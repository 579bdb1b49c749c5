using UnityEngine;

/// <summary>The game's helpers on controls that read the config tables: object icons, quality colours and quality marks.</summary>
public static class CommonUtilExtensions
{
    private static readonly Color32 _white = new Color32(255, 255, 255, 255);

    /// <summary>Name colours of qualities 1 (the best) to 4.</summary>
    private static readonly Color32[] _qualityColors =
    {
        new Color32(255, 150, 0, 255),
        new Color32(200, 80, 255, 255),
        new Color32(60, 150, 255, 255),
        new Color32(80, 220, 80, 255),
    };

    /// <summary>Quality marks of qualities 1 to 4.</summary>
    private static readonly string[] _qualityIcons = { "jia", "yi", "bing", "ding" };

    public static void SetIcon(this dfSprite sprite, int objectType, int typeId)
    {
        CommonUtil.SetIcon(sprite, objectType, typeId);
    }

    public static void SetIcon(this dfSprite sprite, ItemType objectType, int typeId)
    {
        CommonUtil.SetIcon(sprite, (int)objectType, typeId);
    }

    /// <summary>Colours the label by quality; white for no quality.</summary>
    public static void SetQualityColor(this dfLabel label, int quality)
    {
        label.Color = quality >= 1 && quality <= _qualityColors.Length ? _qualityColors[quality - 1] : _white;
    }

    /// <summary>Shows the quality mark; none for no quality.</summary>
    public static void SetQualityIcon(this dfSprite sprite, int quality)
    {
        sprite.SpriteName = quality >= 1 && quality <= _qualityIcons.Length ? _qualityIcons[quality - 1] : string.Empty;
    }
}
