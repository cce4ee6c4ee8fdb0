/*
 * Shows a centred, fixed-size confirmation box with a message and two buttons, on top of a
 * full-screen layer that swallows stray clicks. Callers fill a Builder, and its BuildAndRender
 * creates a fresh GameObject carrying the window and copies the settings onto it. Start then
 * replaces missing callbacks and registers the window with GUIManager, and OnGUI draws the window
 * on each GUI event. Either button calls GUIManager.Destroy, and destroying the object invokes
 * OnCancel.
 */
using UnityEngine;

public class ConfirmWindow : MonoBehaviour{

    public class Builder
    {        
        /// <summary>
        /// Shared by every Builder, so names count up across all confirm windows: the first build
        /// is named ConfirmWindow_1 and the next ConfirmWindow_2.
        /// </summary>
        private static int id = 0;
        private static object forLock = new object();

        public string Message { get; set; }
        public System.Action OnOk { get; set; }
        public System.Action OnCancel { get; set; }
        public MonoBehaviour Opener { get; set; }

        public int? Depth { get; set; }

        public GUISkin CustomSkin { get; set; }

        /// <summary>
        /// Settings are copied right after AddComponent, and Unity runs Start later, so Start sees
        /// these values and only fills what is still null. The default skin is loaded on every
        /// call, even when a custom skin is given.
        /// </summary>
        public ConfirmWindow BuildAndRender()
        {
            var skin = Resources.Load("NecromancerGUI") as GUISkin;

            var uniqueObj = new GameObject(NextGameObjectName());
            var confirmWindow = uniqueObj.AddComponent<ConfirmWindow>();

            confirmWindow.Message = Message;
            confirmWindow.OnOk = OnOk;
            confirmWindow.OnCancel = OnCancel;
            confirmWindow.Opener = Opener;
            confirmWindow.Depth = Depth ?? 0;
            confirmWindow.CustomSkin = CustomSkin ?? skin;

            return confirmWindow;
        }

        private static string NextGameObjectName()
        {
            lock (forLock)
            {
                id++;
            }
            return "ConfirmWindow_" + id;
        }


        public ConfirmWindow.Builder SetMessage(string message)
        {
            Message = message;
            return this;
        }

        public ConfirmWindow.Builder SetOnOk(System.Action onOk)
        {
            OnOk = onOk;
            return this;
        }

        public ConfirmWindow.Builder SetOnCancel(System.Action onCancel)
        {
            OnCancel = onCancel;
            return this;
        }


        public ConfirmWindow.Builder SetOpener(MonoBehaviour opener)
        {
            Opener = opener;
            return this;
        }


        public ConfirmWindow.Builder SetDepth(int depth)
        {
            Depth = depth;
            return this;
        }


        public ConfirmWindow.Builder SetCustomSkin(GUISkin customSkin)
        {
            CustomSkin = customSkin;
            return this;
        }

    }

    public string Message { get; set; }
    public System.Action OnOk { get; set; }
    public System.Action OnCancel { get; set; }
    public MonoBehaviour Opener { get; set; }

    public int? Depth { get; set; }

    public GUISkin CustomSkin { get; set; }


    public static ConfirmWindow.Builder GetBuilder()
    {
        return new ConfirmWindow.Builder();
    }


    /// <summary>
    /// Null callbacks become empty delegates, so the button handlers and OnDestroy can invoke them
    /// without null checks.
    /// </summary>
    void Start()
    {
        OnOk = OnOk ?? (() => { });
        OnCancel = OnCancel ?? (() => { });
        Depth = Depth ?? 0;

        GUIManager.Add(this);
    }


    /// <summary>
    /// Runs on every destruction, whichever button led to it, so OnCancel also fires after the left
    /// button.
    /// </summary>
    void OnDestroy()
    {
        OnCancel();
    }

    /// <summary>
    /// Destroys the whole GameObject the Builder created, then asks Unity to release assets that
    /// are no longer referenced.
    /// </summary>
    public void DestroyMyself()
    {
        Destroy(this.gameObject);
        Resources.UnloadUnusedAssets();
    }


    void OnGUI()
    {
        GUI.skin = CustomSkin;
        // Depth is non-null here because both the Builder and Start default it to 0. Lower values
        // are drawn above higher ones.
        GUI.depth = Depth.Value;


        var windowSize = new Size(400, 200);
        // Centres the 400x200 box: on a 1920x1080 screen it sits at x=(1920-400)/2=760,
        // y=(1080-200)/2=440.
        var boxRect = new Rect((Screen.width - windowSize.W) / 2, (Screen.height - windowSize.H) / 2, windowSize.W, windowSize.H);
        var paddingTop = 40;
        

        var messageSize = new Size(250, 90);

        GUI.Box(boxRect, string.Empty, "BoxForBG");

        // Inside the group, coordinates are relative to the box, so the message label lands at
        // x=(400-250)/2=75, y=40.
        GUI.BeginGroup(boxRect);

        GUI.Label(new Rect((boxRect.width - messageSize.W) / 2, paddingTop, messageSize.W, messageSize.H),
            this.Message, "PlainText");

        renderButtons(boxRect, paddingTop, messageSize);


        GUI.EndGroup();


        // Drawn after the box's controls, so it only sees clicks they did not take. Using the
        // event keeps those clicks from reaching other OnGUI code behind the window.
        if (GUI.Button(new Rect(0, 0, Screen.width, Screen.height), string.Empty, "ButtonForModal"))
        {
            Event.current.Use();
        }
    }


    private void renderButtons(Rect windowRect, int paddingTop, Size messageSize)
    {
        var buttonSize = new Size(120, 30);

        // The group holds both 120-wide buttons side by side: 240 wide, at x=(400-240)/2=80 and
        // y=40+90=130 in the box, so the row ends at 160 of the box's 200.
        GUI.BeginGroup(new Rect((windowRect.width - buttonSize.W * 2) / 2, paddingTop + messageSize.H,
            buttonSize.W * 2, buttonSize.H));

        // Left button: calls GUIManager.Destroy, a second time when an Opener is set, and only
        // then runs OnOk.
        if (GUI.Button(new Rect(0, 0, buttonSize.W, buttonSize.H), "実行"))
        {
            GUIManager.Destroy();
            if (Opener != null)
            {
                GUIManager.Destroy();
            }
            OnOk();
        }


        // Right button: calls GUIManager.Destroy and does not invoke OnCancel itself; that is left
        // to OnDestroy.
        if (GUI.Button(new Rect(buttonSize.W, 0, buttonSize.W, buttonSize.H), "取消"))
        {
            GUIManager.Destroy();
        }
        GUI.EndGroup();
    }
}
