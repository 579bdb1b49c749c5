// Replacement of the Daikon Forge GUI library's image controls dfSprite (a sprite of the atlas, by
// name) and dfTextureSprite (a whole texture), written for this project.
using System;
using UnityEngine;

public class dfSprite : dfControl
{
    float fillAmount = 1f;

    public string SpriteName { get; set; }

    /// <summary>The filled part of the sprite, 0 to 1.</summary>
    public float FillAmount { get { return fillAmount; } set { fillAmount = Math.Max(0f, Math.Min(1f, value)); } }
}

public class dfTextureSprite : dfControl
{
    public Texture Texture { get; set; }
}
