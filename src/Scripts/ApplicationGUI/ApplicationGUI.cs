/*
 * Base class for GUI behaviours. Each Unity message is forwarded to a protected virtual method
 * that subclasses override. RenderPager draws a page-navigation strip for list screens.
 */
using UnityEngine;

/// <summary>
/// GUIの基底クラス。
/// Unityから呼ばれるメッセージをテンプレートメソッドに振り分ける。
/// </summary>
public class ApplicationGUI : MonoBehaviour {

    void Awake() {
        TemplateAwake();
    }

    void Start() {
        TemplateStart();
    }

    void Update() {
        TemplateUpdate();
    }

    void OnGUI() {
        TemplateOnGUI();
    }

    void OnMouseUpAsButton() {
        TemplateOnMouseUpAsButton();
    }

    protected virtual void TemplateAwake() {
    }

    protected virtual void TemplateStart() {
    }

    protected virtual void TemplateUpdate() {
    }

    protected virtual void TemplateOnGUI() {
    }

    protected virtual void TemplateOnMouseUpAsButton() {
    }

    /// <summary>
    /// ページ送り(page、ページ番号、&lt;、&gt;)を描画する
    /// </summary>
    protected void RenderPager<T>(Point point, Paginator<T> paginator, ref int page) {
        GUI.BeginGroup(new Rect(point.X, point.Y, 200, 30));
        GUI.Label(new Rect(0, 0, 40, 30), "page", "PlainText");
        GUI.Label(new Rect(50, 0, 40, 30), paginator.Page.ToString(), "PlainText");
        GUI.enabled = paginator.hasPreviousPage();
        if (GUI.Button(new Rect(100, 0, 50, 30), "<")) {
            page--;
        }
        GUI.enabled = true;
        GUI.enabled = paginator.hasNextPage();
        if (GUI.Button(new Rect(150, 0, 50, 30), ">")) {
            page++;
        }
        GUI.enabled = true;
        GUI.EndGroup();
    }
}
