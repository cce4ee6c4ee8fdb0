/*
 * Shows a modal window at a caller-given rectangle, with contents drawn by a caller delegate,
 * optional close, OK and cancel buttons, and a full-screen layer that swallows stray clicks. A
 * Builder validates the rectangle and the draw delegate. It then either creates a new GameObject
 * with the window or reconfigures an existing window passed to GetBuilder. Start defaults every
 * unset callback and flag, registers the window with GUIManager, and can switch off a GUICloser if
 * one exists. OnDestroy switches that GUICloser back on and invokes OnCancel.
 */
using UnityEngine;
using System;

public class ModalWindow : MonoBehaviour {

    public class Builder
    {
        /// <summary>
        /// Window to reconfigure instead of creating a new one. When it is null, BuildAndRender
        /// makes a fresh GameObject.
        /// </summary>
        private ModalWindow myself;

        public Builder(ModalWindow myself = null)
        {
            this.myself = myself;
        }

        /// <summary>
        /// Counts across all ModalWindow builders and is only used when a new GameObject is made,
        /// giving the names ModalWindow_1, ModalWindow_2 and so on.
        /// </summary>
        private static int id = 0;
        private static object forLock = new object();
      
        public Rect WindowRect { get; set; }
        public System.Action RenderWindow { get; set; }
        public System.Action OnOk { get; set; }
        public System.Action OnCancel { get; set; }
        public Func<bool> OnCheck { get; set; }

        public int? Depth { get; set; }

        /// <summary>
        /// Null means not set. On a new window Start turns it into true; on a reused window
        /// BuildAndRender keeps the window's current value.
        /// </summary>
        private bool? IsRenderOKButton { get; set; }
        private bool? IsRenderCancelButton { get; set; }
        private bool? IsRenderCloseButton { get; set; }
        private bool? IsCloseOnRightMouseDown { get; set; }
        public bool? IsDestroyMyself { get; set; }

        public int? GUIManagerIndex { get; set; }
        public GUISkin CustomSkin { get; set; }

        public ModalWindow BuildAndRender()
        {
            // Validation runs before any GameObject is created, so a rejected builder leaves
            // nothing behind.
            CheckArguments();

            var modalWindow = myself ?? new GameObject(NextGameObjectName()).AddComponent<ModalWindow>();

            modalWindow.WindowRect = WindowRect;
            modalWindow.RenderWindow = RenderWindow;
            // The ?? fallbacks keep a reused window's existing callbacks and flags when the
            // builder leaves them unset. On a new window they stay null until Start fills them.
            modalWindow.OnOk = OnOk ?? modalWindow.OnOk;
            modalWindow.OnCancel = OnCancel ?? modalWindow.OnCancel;
            modalWindow.OnCheck = OnCheck ?? modalWindow.OnCheck;
            // Unlike the fields around it, Depth is reset to 0 when unset, even on a reused
            // window. WindowRect, RenderWindow and GUIManagerIndex are always overwritten as well.
            modalWindow.Depth = Depth ?? 0;
            modalWindow.IsRenderOKButton = IsRenderOKButton ?? modalWindow.IsRenderOKButton;
            modalWindow.IsRenderCancelButton = IsRenderCancelButton ?? modalWindow.IsRenderCancelButton;
            modalWindow.IsRenderCloseButton = IsRenderCloseButton ?? modalWindow.IsRenderCloseButton;
            modalWindow.IsCloseOnRightMouseDown = IsCloseOnRightMouseDown ?? modalWindow.IsCloseOnRightMouseDown;
            modalWindow.IsDestroyMyself = IsDestroyMyself ?? modalWindow.IsDestroyMyself;
            modalWindow.GUIManagerIndex = GUIManagerIndex;
            modalWindow.CustomSkin = CustomSkin ?? (Resources.Load("NecromancerGUI") as GUISkin);

            return modalWindow;
        }


        private void CheckArguments()
        {
            // default(Rect) is all zeros, so only a rectangle whose x, y, width and height are all
            // 0 is rejected; a zero-size rectangle at another position passes.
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
            return "ModalWindow_" + id;
        }


        public ModalWindow.Builder SetWindowRect(Rect rect)
        {
            WindowRect = rect;
            return this;
        }


        public ModalWindow.Builder SetRenderWindow(System.Action render)
        {
            RenderWindow = render;
            return this;
        }


        public ModalWindow.Builder SetOnOk(System.Action onOk)
        {
            OnOk = onOk;
            return this;
        }

        public ModalWindow.Builder SetOnCheck(Func<bool> onCheck)
        {
            OnCheck = onCheck;
            return this;
        }

        public ModalWindow.Builder SetOnCancel(System.Action onCancel)
        {
            OnCancel = onCancel;
            return this;
        }

        public ModalWindow.Builder SetDepth(int depth)
        {
            Depth = depth;
            return this;
        }

        public ModalWindow.Builder SetIsRenderOkButton(bool flag)
        {
            IsRenderOKButton = flag;
            return this;
        }

        public ModalWindow.Builder SetIsRenderCancelButton(bool flag)
        {
            IsRenderCancelButton = flag;
            return this;
        }

        public ModalWindow.Builder SetIsRenderCloseButton(bool flag)
        {
            IsRenderCloseButton = flag;
            return this;
        }

        public ModalWindow.Builder SetIsCloseOnRightMouseDown(bool flag)
        {
            IsCloseOnRightMouseDown = flag;
            return this;
        }

        public ModalWindow.Builder SetIsDestroyMyselfOnOk(bool flag)
        {
            IsDestroyMyself = flag;
            return this;
        }

        public ModalWindow.Builder SetGUIManagerIndex(int index)
        {
            GUIManagerIndex = index;
            return this;
        }

        public ModalWindow.Builder SetCustomSkin(GUISkin skin)
        {
            CustomSkin = skin;
            return this;
        }
    }

    public Rect WindowRect { get; set; }
    public System.Action RenderWindow { get; set; }
    public System.Action OnOk { get; set; }
    public System.Action OnCancel { get; set; }
    public Func<bool> OnCheck { get; set; }

    public int? Depth { get; set; }

    private bool? IsRenderOKButton { get; set; }
    private bool? IsRenderCancelButton { get; set; }
    private bool? IsRenderCloseButton { get; set; }
    private bool? IsCloseOnRightMouseDown { get; set; }
    public bool? IsDestroyMyself { get; set; }

    public int? GUIManagerIndex { get; set; }
    public GUISkin CustomSkin { get; set; }

    private Texture2D CloseButton { get; set; }

    private GUICloser guiCloser;

    /// <summary>
    /// Passing an existing window makes BuildAndRender update that window rather than create a new
    /// one.
    /// </summary>
    public static ModalWindow.Builder GetBuilder(ModalWindow opener = null)
    {
        return new ModalWindow.Builder(opener);
    }

    public void DestroyMyself()
    {
        Destroy(this.gameObject);
        Resources.UnloadUnusedAssets();
    }



	// Use this for initialization
	void Start () {

        // The close texture is loaded here rather than in the Builder, and RenderCloseButton reads
        // its width and height.
        CloseButton = Resources.Load("CloseButton") as Texture2D;

        OnOk = OnOk ?? (() => { });
        // The default check always returns true, so without SetOnCheck the OK button always
        // proceeds.
        OnCheck = OnCheck ?? (() => { return true; });
        OnCancel = OnCancel ?? (() => { });

        Depth = Depth ?? 0;
        IsRenderCloseButton = IsRenderCloseButton ?? true;
        IsRenderOKButton = IsRenderOKButton ?? true;
        IsRenderCancelButton = IsRenderCancelButton ?? true;
        IsCloseOnRightMouseDown = IsCloseOnRightMouseDown ?? true;
        IsDestroyMyself = IsDestroyMyself ?? true;

        // Without an index the window is added with GUIManager's plain Add; with one, the index is
        // passed on.
        if (GUIManagerIndex == null)
        {
            GUIManager.Add(this);
        }
        else
        {
            GUIManager.Add(this, GUIManagerIndex);
        }

        // The GUICloser is found by GameObject name. If there is none, right-click closing is
        // neither turned off here nor turned back on in OnDestroy.
        var guiCloserObject = GameObject.Find("GUICloser");
        if(guiCloserObject!= null){
            guiCloser = guiCloserObject.GetComponent<GUICloser>();
            if (!IsCloseOnRightMouseDown.Value)
            {
                guiCloser.IsCloserEnabled = false;
            }
        }

	}



	void OnGUI () {

        GUI.skin = CustomSkin;
        // Depth and the flags read with .Value depend on the defaults that Start applies.
        GUI.depth = Depth.Value;

        GUI.Box(WindowRect, string.Empty, "BoxForBG");
        // Inside the group, the close button, RenderWindow's controls and the buttons all use
        // coordinates relative to WindowRect's top-left corner.
        GUI.BeginGroup(WindowRect);

        
        if (IsRenderCloseButton.Value)
        {
            RenderCloseButton();
        }
        RenderWindow();

        RenderButtons();
        GUI.EndGroup();



        // Drawn after the window, so it only gets clicks the window's controls did not take, and
        // using the event keeps those clicks from reaching GUI behind it.
        if (GUI.Button(new Rect(0, 0, Screen.width, Screen.height), string.Empty, "ButtonForModal"))
        {
            Event.current.Use();
        }
	
	}


    


    /// <summary>
    /// Turns the GUICloser back on even when this window did not turn it off. OnCancel is invoked
    /// on every destruction, whichever button led here.
    /// </summary>
    void OnDestroy()
    {
        if (guiCloser != null)
        {
            guiCloser.IsCloserEnabled = true;
        }
        OnCancel();
        Resources.UnloadUnusedAssets();

    }

    private void RenderCloseButton()
    {
        var closeButtonSize = new Size(CloseButton.width, CloseButton.height);
        var style = new GUIStyle();
        // Places the close button near the top right: for a 500x300 window and a 40x40 texture,
        // x=(500-40)*0.9=414 and y=(300-40)*0.2=52.
        var closePosition = new Point((WindowRect.width - closeButtonSize.Width) * 0.9f,
                                  (WindowRect.height - closeButtonSize.Height) * 0.2f);
        // An empty GUIStyle draws only the texture, without the skin's button background.
        if (GUI.Button(new Rect(closePosition.X, closePosition.Y, closeButtonSize.W, closeButtonSize.H), CloseButton, style))
        {
            // Calls GUIManager.Destroy and then OnCancel directly; OnDestroy also invokes OnCancel
            // when the object is destroyed.
            GUIManager.Destroy();
            OnCancel();
        }
    }


    private void RenderButtons()
    {
        var buttonSize = new Size(120, 30);
        var buttonSpacing = 10;

        Point basePoint;
        // With both buttons, the pair and the 10-pixel gap are centred together: a 500-wide window
        // gives x=(500-240-10)/2=125, so OK spans 125-245 and cancel 255-375. With one button, a
        // single 120-wide slot is centred at x=(500-120)/2=190.
        if (IsRenderOKButton.Value && IsRenderCancelButton.Value)
        {
            basePoint = new Point((WindowRect.width - (buttonSize.W * 2) - buttonSpacing) / 2, 0);
        }
        else
        {
            basePoint = new Point((WindowRect.width - buttonSize.W) / 2, 0);
        }

        // Buttons sit a tenth of the window height above the bottom edge: for height 300,
        // y=300-30-30=240.
        var topSpacing = WindowRect.height / 10;

        if (IsRenderOKButton.Value)
        {
            if (GUI.Button(new Rect(basePoint.X, WindowRect.height - buttonSize.H - topSpacing, buttonSize.W, buttonSize.H), "実行"))
            {
                // If OnCheck returns false, the click does nothing and OnOk is not called. If
                // IsDestroyMyself is false, OnOk runs but GUIManager.Destroy is skipped.
                if (OnCheck())
                {
                    if (IsDestroyMyself.Value)
                    {
                        GUIManager.Destroy();
                    }
                    OnOk();
                }
            }
        }


        if (IsRenderCancelButton.Value)
        {
            // Cancel is placed one button width plus the gap to the right of basePoint, whether or
            // not OK is shown.
            if (GUI.Button(new Rect(basePoint.X + buttonSize.W + buttonSpacing, WindowRect.height - buttonSize.H - topSpacing, buttonSize.W, buttonSize.H), "閉じる"))
            {
                GUIManager.Destroy();
                OnCancel();
            }
        }
    }
}
