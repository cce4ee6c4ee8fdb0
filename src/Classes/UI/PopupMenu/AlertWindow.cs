/*
 * Modal message box. A Builder creates a new GameObject with an AlertWindow and copies the
 * message, callback, depth and skin onto it. Start fills defaults and registers it with
 * GUIManager. OnGUI draws a centred 400x200 box whose OK button calls GUIManager.Destroy, plus a
 * full-screen ButtonForModal button whose clicks are marked used. OnOk runs from OnDestroy, so it
 * fires whenever the component is destroyed.
 */
using UnityEngine;

public class AlertWindow : MonoBehaviour {
  /// <summary>
  /// Shared by all windows without an explicit depth. NextDepth returns -501 down to -700, then
  /// wraps to -500 and continues.
  /// </summary>
  private static int depthForAlertWindow = -500;

  public string      Message                  { get; set; }
  public System.Action OnOk                     { get; set; }
  public int?          Depth                    { get; set; }
  public GUISkin       CustomSkin               { get; set; }

  private void Start()
  {
    // Defaults let OnDestroy call OnOk and OnGUI read Depth.Value without null checks.
    OnOk           = OnOk == null ? delegate() {} : OnOk;
    Depth          = Depth == null ? 0: Depth;

    GUIManager.Add(this);
  }

  private void OnGUI()
  {
    GUI.skin                = CustomSkin;
    GUI.depth               = Depth.Value;

    Size    windowSize      = new Size(400, 200);
    Rect    windowRect      = new Rect ((Screen.width - windowSize.W) / 2, (Screen.height - windowSize.H) / 2, windowSize.W, windowSize.H);

    GUI.Box (windowRect, string.Empty, "BoxForBG");

    Point titlePoint        = new Point (0, 50);

    GUI.BeginGroup(windowRect);

      Size labelSize = new Size (250, 90);
      Rect labelRect = new Rect ((windowRect.width - labelSize.W) / 2, titlePoint.Y, labelSize.W, labelSize.H);
      GUI.Label (labelRect, this.Message, "PlainText");

      Size buttonSize    = new Size (120, 30);
      Rect yesButtonRect = new Rect ((windowRect.width - buttonSize.W) / 2, titlePoint.Y + labelSize.H, buttonSize.W, buttonSize.H);
      if (GUI.Button(yesButtonRect, ("OK"))) {
        GUIManager.Destroy();
      }

    GUI.EndGroup();

    if (GUI.Button(new Rect(0, 0, Screen.width, Screen.height), string.Empty, "ButtonForModal")) {
      Event.current.Use();
    }
  }

  public static Builder GetBuilder()
  {
    return new Builder();
  }

  /// <summary>
  /// The callback runs on any destruction, including via DestroyMyself.
  /// </summary>
  private void OnDestroy()
  {
    OnOk();
  }

  public void DestroyMyself()
  {
    UnityEngine.Object.Destroy(this.gameObject);
    UnityEngine.Resources.UnloadUnusedAssets();

  }

  public class Builder
  {
    private static int   id       = 0;
    private static object forLock = new object();

    public string      Message                  { get; set; }
    public System.Action OnOk                     { get; set; }
    public int?          Depth                    { get; set; }
    public GUISkin       CustomSkin               { get; set; }

    public AlertWindow BuildAndRender()
    {
      GUISkin customSkin          = Resources.Load ("NecromancerGUI") as GUISkin;

      GameObject newGameObject    = new GameObject(NextGameObjectName());
      AlertWindow script          = newGameObject.AddComponent<AlertWindow>();
      script.Message              = this.Message;
      script.OnOk                 = this.OnOk;
      // An explicit depth wins; otherwise each window gets the next lower depth and, since lower
      // GUI.depth draws on top, sits above earlier ones.
      script.Depth                = this.Depth != null ? this.Depth.Value : NextDepth();
      script.CustomSkin           = this.CustomSkin ?? customSkin;

      return script;
    }

    private static string NextGameObjectName()
    {
      lock(forLock) {
        id++;
      }
      return "AlertWindow_" + id;
    }

    public Builder SetMessage(string message)
    {
      Message         = message;
      return this;
    }

    public Builder SetOnOk(System.Action onOk)
    {
      OnOk            = onOk;
      return this;
    }

    public Builder SetDepth(int depth)
    {
      Depth            = depth;
      return this;
    }

    public Builder SetCustomSkin(GUISkin skin)
    {
      CustomSkin            = skin;
      return this;
    }
  }

  private static int NextDepth()
  {
    depthForAlertWindow -= 1;
    if (depthForAlertWindow < -700) {
      depthForAlertWindow = -500;
    }

    return depthForAlertWindow;
  }
}
