using UnityEngine;

/// <summary>
/// A character's 3D model, made from the model prefab Model/&lt;resource id&gt;. A hero type shows
/// the model of its base type (the forms of a hero share one). CurrentAnimator plays its animations.
/// </summary>
public class HeroModel : MonoBehaviour
{
    public const string ModelPath = "Model/";

    public Animator CurrentAnimator { get; private set; }

    public static HeroModel CreateByResourceID(int resourceId)
    {
        GameObject go = GameObjectExtensions.Create(ModelPath + resourceId);
        HeroModel model = go.AddComponent<HeroModel>();
        model.CurrentAnimator = go.GetComponent<Animator>();
        return model;
    }

    public static GameObject CreateCharByTypeID(int typeId, out HeroModel model)
    {
        model = CreateByResourceID(CortegeProperty.GetCortegeConfig(typeId).baseTypeID);
        return model.gameObject;
    }
}
