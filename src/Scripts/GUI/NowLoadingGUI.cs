/*
 * Shows a loading screen: a background at its native size, with a blinking loading image in the
 * bottom-right corner. When the component is created through Load, it also switches to the given
 * scene. Load adds the component to a new GameObject and sets nextScene and isChangeFrame before
 * Unity runs Start. Start therefore sees the flag and waits one frame before calling
 * Application.LoadLevel.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// ゲームの起動時に出るロード画面
/// </summary>
public class NowLoadingGUI : ApplicationGUI
{
    public Texture2D bg;
    public Texture2D nowLoadingImage;
    public string nextScene;

    /// <summary>
    /// 画像読み込みの関係で生成タイミングを遅らせるためのフラグ
    /// </summary>
    protected bool isChangeFrame = false;

    private float interval = 0;

    protected override void TemplateOnGUI()
    {
        // A lower GUI.depth is drawn on top, so -100 keeps the loading screen above other GUI.
        GUI.depth = -100;

        GUI.Box(new Rect(0f, 0f, bg.width, bg.height), bg, string.Empty);

        interval += Time.deltaTime;
        // interval grows by the frame time. The image is drawn while interval is under one second
        // and skipped on the frame it reaches one second, when it restarts from zero.
        if (interval < 1f)
        {
            var offset = new Point(10, 10);
            GUI.Label(new Rect(Screen.width - nowLoadingImage.width - offset.X,
                      Screen.height - nowLoadingImage.height - offset.Y,
                      nowLoadingImage.width,
                      nowLoadingImage.height), nowLoadingImage, string.Empty);
        }
        else
        {
            interval = 0f;
        }

    }

    protected override void TemplateAwake()
    {
        if (bg == null)
        {
            bg = Resources.Load("slash_it_1024_768") as Texture2D;
        }
        if (nowLoadingImage == null)
        {
            nowLoadingImage = Resources.Load("nowLoading001") as Texture2D;
        }
    }

    private void OnDestroy()
    {
        this.bg = null;
        this.nowLoadingImage = null;
        Resources.UnloadUnusedAssets();
    }

    IEnumerator Start()
    {
        if (isChangeFrame)
        {
            yield return null;
            Application.LoadLevel(nextScene);
            yield return null;
        }
    }

    /// <summary>
    /// 次シーンの読み込み開始時に呼び出す
    /// </summary>
    public static NowLoadingGUI Load(string nextScene)
    {
        NowLoadingGUI gui = new GameObject("NowLoadingGUI", typeof(NowLoadingGUI)).GetComponent<NowLoadingGUI>();
        gui.nextScene = nextScene;
        gui.isChangeFrame = true;
        return gui;
    }
}
