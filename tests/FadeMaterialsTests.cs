/*
 * FadeOut and FadeIn on the castle's FadeMaterials component must take the material's alpha to 0
 * and back to 1 over three seconds of game time.
 */
using UnityEngine;
using Xunit;

public class FadeMaterialsTests {
    [Fact]
    public void FadeOutAndFadeInMoveTheMaterialsAlphaOverThreeSeconds() {
        var play = Play.NewGame();
        var castle = GameObject.Find("Castle_グネッテンバッハ");
        var fade = castle.AddComponent<FadeMaterials>();
        var material = castle.GetComponent<Renderer>().material;

        fade.FadeOut();
        // The iTween ValueTo stub sends exactly "to" on its last tick, so the alpha can be
        // compared with exact equality.
        play.Do("wait 3");
        Assert.Equal(0f, material.color.a);
        Assert.Equal(Color.blue.b, material.color.b);

        fade.FadeIn();
        play.Do("wait 3");
        Assert.Equal(1f, material.color.a);
    }
}
