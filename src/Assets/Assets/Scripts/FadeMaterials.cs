/*
 * Tweens the alpha of every material on this object's renderer between opaque and transparent over
 * three seconds. iTween drives the value and calls back into setAlpha on each update.
 */
using UnityEngine;

public class FadeMaterials : MonoBehaviour {

    /// <summary>
    /// 徐々に消える
    /// </summary>
    public void FadeOut()
    {
        // iTween calls the method named under onupdate on this GameObject with each interpolated
        // value, so setAlpha must keep that name and its float parameter.
        iTween.ValueTo(gameObject, iTween.Hash("from", 1f,
                "to", 0f,
                "time", 3f,
                "easetype", "linear",
                "onupdate", "setAlpha"));
    }


    /// <summary>
    /// 徐々に表示
    /// </summary>
    public void FadeIn()
    {
        iTween.ValueTo(gameObject, iTween.Hash("from", 0f,
                "to", 1f,
                "time", 3f,
                "easetype", "linear",
                "onupdate", "setAlpha"));
    }


    /// <summary>
    /// フェード
    /// </summary>
    /// <param name="newAlpha">設定するAlphaの値</param>
    public void setAlpha(float newAlpha)
    {
        // Only alpha is replaced; each material's RGB values are kept.
        Material[] newMaterials = renderer.materials;

        foreach (var material in newMaterials)
        {
            material.color = new Color(material.color.r, material.color.g, material.color.b, newAlpha);
        }
    }
}
