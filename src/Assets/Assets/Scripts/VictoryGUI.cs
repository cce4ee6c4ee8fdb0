/*
 * Shows a victory image, centred horizontally and a quarter of the way down the screen, on a
 * GameObject created by Load.
 */
using UnityEngine;

public class VictoryGUI : ApplicationGUI {

    private Texture2D victoryImage = default(Texture2D);



    protected override void TemplateAwake()
    {
        // The texture is loaded only once per instance.
        if (victoryImage == null)
        {
            victoryImage = Resources.Load("victory") as Texture2D;
        }

     
    }
    

    protected override void TemplateOnGUI()
    {

        // -1000 is lower than the window depths used elsewhere, so the image draws above those
        // windows.
        GUI.depth = -1000;
        //画像を表示させるまで
        GUI.Label(new Rect(
            (Screen.width - victoryImage.width) / 2, //画像を配置させたい横幅
            Screen.height / 4, //画像を配置させたい高さ
            victoryImage.width, //画像の横幅
            victoryImage.height), //画像の縦幅
            victoryImage, //表示させる画像ファイル
            string.Empty);




    }


    void OnDestroy()
    {
        // Dropping the reference before UnloadUnusedAssets lets the texture be released.
        victoryImage = null;
        Resources.UnloadUnusedAssets();
    }


    public static VictoryGUI Load()
    {
        var go = new GameObject("VictoryGUI", typeof(VictoryGUI));
        return go.GetComponent<VictoryGUI>();
    }
}
