/*
 * Shows a draggable, non-modal window whose contents a caller delegate draws, with a close button
 * near its top-right corner. The Builder validates the rectangle and draw delegate, creates a new
 * GameObject with the window, and takes a depth from a rotating range unless one is given. Start
 * picks a window id, loads the close texture and registers with GUIManager. OnGUI then draws the
 * window on each GUI event and keeps its dragged position, and destruction invokes OnClose.
 */
using UnityEngine;
using System;

public class NormalWindow : MonoBehaviour {

    /// <summary>
    /// Starts at -200 and is stepped down by NextDepth for each window built without an explicit
    /// depth, so newer windows get lower values and draw on top.
    /// </summary>
    static int depthForNormalWindow = -200;

    public class Builder
    {
        private static int id = 0;
        private static object forLock = new object();

        public GUISkin CustomSkin { get; set; }
        public Rect WindowRect { get; set; }
        public System.Action RenderWindow { get; set; }

        public int? Depth { get; set; }
        public int? GUIManagerIndex { get; set; }

        public System.Action OnClose { get; set; }

        public NormalWindow BuildAndRender()
        {
            CheckArguments();

            var uniqueObj = new GameObject(NextGameObjectName());
            var normalWindow = uniqueObj.AddComponent<NormalWindow>();
            var skin = (Resources.Load("NecromancerGUI") as GUISkin);

            normalWindow.WindowRect = WindowRect;
            normalWindow.RenderWindow = RenderWindow;

            normalWindow.Depth = Depth ?? NextDepth();
            normalWindow.GUIManagerIndex = GUIManagerIndex;
            normalWindow.CustomSkin = CustomSkin ?? skin;
            // A no-op default lets OnDestroy invoke OnClose without a null check.
            normalWindow.OnClose = OnClose ?? (() => { });

            return normalWindow;
        }

        private void CheckArguments()
        {
            if (WindowRect == default(Rect))
            {
                throw new ArgumentException("WindowRectが設定されてません。");
            }

            if (RenderWindow == null)
            {
                throw new ArgumentException("RenderWindowが設定されてません。");
            }
        }

        private static string NextGameObjectName()
        {
            lock (forLock)
            {
                id++;
            }
            return "NormalWindow_" + id;
        }

        public NormalWindow.Builder SetWindowRect(Rect windowRect)
        {
            WindowRect = windowRect;
            return this;
        }

        public NormalWindow.Builder SetRenderWindow(System.Action renderWindow)
        {
            RenderWindow = renderWindow;
            return this;
        }

        public NormalWindow.Builder SetCustomSkin(GUISkin skin)
        {
            CustomSkin = skin;
            return this;
        }

        public NormalWindow.Builder SetDepth(int depth)
        {
            Depth = depth;
            return this;
        }


        public NormalWindow.Builder SetOnClose(System.Action onClose)
        {
            OnClose = onClose;
            return this;
        }

        public NormalWindow.Builder SetGUIManagerIndex(int index)
        {
            GUIManagerIndex = index;
            return this;
        }
    }


    /// <summary>
    /// Position after dragging. GUI.Window returns the moved rectangle each frame, while WindowRect
    /// keeps the original size used for layout inside WindowFunction.
    /// </summary>
    private Rect WindowRectForMoving { get; set; }
    public GUISkin CustomSkin { get; set; }
    public Rect WindowRect { get; set; }
    public System.Action RenderWindow { get; set; }

    public int? Depth { get; set; }
    public int? GUIManagerIndex { get; set; }
    public System.Action OnClose { get; set; }


    private Texture2D CloseButton { get; set; }

    private int thisWindowId;

    private static int windowId;

    

    public static NormalWindow.Builder GetBuilder()
    {
        return new NormalWindow.Builder();
    }


	// Use this for initialization
	void Start () {

        // Ids come from a static counter shared by all NormalWindows.
        thisWindowId = NextWindowId();
        CloseButton = Resources.Load("CloseButton") as Texture2D;
        WindowRectForMoving = WindowRect;

        if (GUIManagerIndex == null)
        {
            GUIManager.Add(this);
        }
        else
        {
            GUIManager.Add(this, GUIManagerIndex);
        }
        
    }

    void OnDestroy()
    {
        OnClose();
    }


    void OnGUI()
    {

        GUI.skin = CustomSkin;
        GUI.depth = Depth.Value;

        // Feeding the returned rectangle back in is what makes a drag persist across frames.
        WindowRectForMoving = GUI.Window(thisWindowId, WindowRectForMoving, WindowFunction, string.Empty);

    }

    public void DestroyMyself()
    {
        Destroy(this.gameObject);
        Resources.UnloadUnusedAssets();
    }


    /// <summary>
    /// Returns 1, 2, ... 199, then 0, and starts over, so ids repeat after 200 windows.
    /// </summary>
    private static int NextWindowId()
    {
        windowId++;
        if(windowId >= 200)
        {
            windowId = 0;
        }

        return windowId;

    }


    /// <summary>
    /// The first call returns -201, and values go down to -400. The call after -400 wraps back to
    /// -200, so depths stay between -200 and -400.
    /// </summary>
    private static int NextDepth()
    {
        depthForNormalWindow--;

        if(depthForNormalWindow < -400)
        {
            depthForNormalWindow = -200;
        }

        return depthForNormalWindow;
    }


    private void WindowFunction(int windowId)
    {
        RenderWindow();
        RenderCloseButton();
        // Called after the content, so the content's controls take the mouse first and the rest of
        // the window acts as a drag handle.
        GUI.DragWindow(new Rect(0, 0, WindowRect.width, WindowRect.height));
    }

    private void RenderCloseButton()
    {
        var closeButtonSize = new Size(CloseButton.width, CloseButton.height);
        var style = new GUIStyle();
        var closePosition = new Point((WindowRect.width - closeButtonSize.Width) * 0.9f,
                                  (WindowRect.height - closeButtonSize.Height) * 0.2f);
        if (GUI.Button(new Rect(closePosition.X, closePosition.Y, closeButtonSize.W, closeButtonSize.H), CloseButton, style))
        {
            // Only calls GUIManager.Destroy; OnClose is left to OnDestroy.
            GUIManager.Destroy();
        }
    }

}
