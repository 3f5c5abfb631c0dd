/*
 * Shows a map-editor cursor icon that follows the mouse and reflects a tool mode chosen from the
 * keyboard. Update maps key releases to the shared static currentState. Show moves a generated UI
 * Image to the mouse and swaps its sprite only when currentState differs from lastState. Awake
 * must build that Image before Start begins its endless red pulse, and Show needs the texture
 * field for the chosen mode to be set.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CursorEdit : MonoBehaviour
{
    //战场光标状态
    public enum TCursorState
    {
        /// <summary>
        /// Both entries carry a TCursorStruct attribute holding an ID and a frame count, which can
        /// be read back by reflection.
        /// </summary>
        [TCursorStruct(0, 0)]
        None = 0,
        [TCursorStruct(1, 1)]
        cCatch = 1,

    }

    //光标的状态
    public enum State
    {
        /// <summary>
        /// NONE and choose share the value 0 with Normal, so a switch on State handles all three as
        /// Normal; the other members run from 1 (DragLine) to 9 (OneSupply).
        /// </summary>
        Normal = 0,
        DragLine,
        HQ,
        CA,
        DTA,
        RADAR,
        RENDOM,
        DELETE,
        TimeDTA,
        OneSupply,
        NONE = Normal,
        choose = Normal
    }
    
    //鼠标光标状态
    public static State currentState = State.Normal;

    /// <summary>
    /// Each texture must really be a Texture2D, because Show casts it explicitly and the cast
    /// throws otherwise.
    /// </summary>
    public Texture LineTex;
    public Texture HQTex;
    public Texture CATex;
    public Texture DTATex;
    public Texture RadarTex;
    public Texture RendomTex;
    public Texture DELETETex;
    public Texture TimeDtaTex;
    public Texture OneSupplyTex;

    public State state = State.Normal;
    //上一次状态
    State lastState = State.Normal;
    public static CursorEdit Instance;

    public Image mouse;

    Rect CursorRect = new Rect();

    private void Awake()
    {
        Instance = this;
        // The cursor Image gets its own Canvas with sortingOrder 10 so it draws above
        // lower-ordered canvases. It is parented beside this object, ignores raycasts, and stays
        // hidden until Show picks a sprite.
        mouse = new GameObject().AddComponent<Image>();
        mouse.gameObject.AddComponent<Canvas>().sortingOrder = 10; 
        this.mouse.name = "Mouse";
        mouse.transform.SetParent(this.transform.parent);
        mouse.transform.localScale = Vector3.one;
        mouse.raycastTarget = false;
        mouse.enabled = false;
    }

    private void Start()
    {
        // Ping-pongs forever (-1 loops, Yoyo) between the Image's colour and red, taking 0.5
        // seconds each way.
        mouse.DOColor(Color.red, 0.5f).SetLoops(-1, LoopType.Yoyo).Play();
    }

    /// <summary>
    /// Only one key is handled per frame, because the else-if chain checks LeftControl, then F1,
    /// F8, F2 to F7 and Delete; releasing two keys in the same frame keeps only the earliest in
    /// that order.
    /// </summary>
    private void Update()
    {
        //不用状态
        if (Input.GetKeyUp(KeyCode.LeftControl))
        {
            // LeftControl is the only key that hides the Image here; the other keys just change
            // currentState and leave the drawing to Show.
            currentState = State.Normal;
            mouse.enabled = false;
        }

        //拖拽线路状态
        else if (Input.GetKeyUp(KeyCode.F1))
        {
            NDebug.Log("1111", string.Empty);
            currentState = State.DragLine;         
        }
        //拖拽营地状态
        else if (Input.GetKeyUp(KeyCode.F8))
        {
            currentState = State.HQ;
        }
        //拖拽攻击资源点状态
        else if (Input.GetKeyUp(KeyCode.F2))
        {
            currentState = State.CA;
        }
        //拖拽争夺资源点状态
        else if (Input.GetKeyUp(KeyCode.F3))
        {
            currentState = State.DTA;
        }
        //雷达站
        else if (Input.GetKeyUp(KeyCode.F4))
        {
            currentState = State.RADAR;
        }
        //随机
        else if (Input.GetKeyUp(KeyCode.F5))
        {
            currentState = State.RENDOM;
        }
        //循环争夺点
        else if (Input.GetKeyUp(KeyCode.F6))
        {
            currentState = State.TimeDTA;
        }
        //inhomogeneity资源
        else if (Input.GetKeyUp(KeyCode.F7))
        {
            currentState = State.OneSupply;
        }
        else if  (Input.GetKeyUp(KeyCode.Delete))
           {
            currentState = State.DELETE;
        }
    }

	public void Show ()
	{
        // Converts the mouse's screen position through Camera.main, then zeroes the local z so the
        // Image stays on its parent's plane.
        mouse.transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        mouse.transform.localPosition = new Vector3(mouse.transform.localPosition.x, mouse.transform.localPosition.y, 0);
        // Sprites are rebuilt only on a mode change, so calling Show repeatedly in the same state
        // only moves the Image.
        if (currentState != lastState)
        {
            NDebug.Log(currentState, string.Empty);
            lastState = currentState;
            // Enabled before the switch so every mode except Normal is visible; Normal, NONE and
            // choose turn it off again.
            mouse.enabled = true;
            switch (currentState)
            {
                case State.Normal:
                    mouse.enabled = false;
                    break;
                case State.DragLine:
                    // Each mode change builds a new Sprite over the whole texture at 100 pixels
                    // per unit. width / 2 is integer division, so a 65-pixel-wide texture gives
                    // 32.
                    mouse.sprite = Sprite.Create((Texture2D)LineTex, new Rect(0, 0, LineTex.width, LineTex.height), new Vector2(LineTex.width / 2, LineTex.height / 2),100);
                    break;
                case State.HQ:
                    mouse.sprite = Sprite.Create((Texture2D)HQTex, new Rect(0, 0, HQTex.width, HQTex.height), new Vector2(HQTex.width / 2, HQTex.height / 2), 100);
                    break;
                case State.CA:
                    mouse.sprite = Sprite.Create((Texture2D)CATex, new Rect(0, 0, CATex.width, CATex.height), new Vector2(CATex.width / 2, CATex.height / 2), 100);
                    break;
                case State.DTA:
                    mouse.sprite = Sprite.Create((Texture2D)DTATex, new Rect(0, 0, DTATex.width, DTATex.height), new Vector2(DTATex.width / 2, DTATex.height / 2), 100);
                    break;
                case State.RADAR:
                    mouse.sprite = Sprite.Create((Texture2D)RadarTex, new Rect(0, 0, RadarTex.width, RadarTex.height), new Vector2(RadarTex.width / 2, RadarTex.height / 2), 100);
                    break;
                case State.RENDOM:
                    mouse.sprite = Sprite.Create((Texture2D)RendomTex, new Rect(0, 0, RendomTex.width, RendomTex.height), new Vector2(RendomTex.width / 2, RendomTex.height / 2), 100);
                    break;
                case State.DELETE:
                    mouse.sprite = Sprite.Create((Texture2D)DELETETex, new Rect(0, 0, DELETETex.width, DELETETex.height), new Vector2(DELETETex.width / 2, DELETETex.height / 2), 100);
                    break;
                case State.TimeDTA:
                    mouse.sprite = Sprite.Create((Texture2D)TimeDtaTex, new Rect(0, 0, TimeDtaTex.width, TimeDtaTex.height), new Vector2(TimeDtaTex.width / 2, TimeDtaTex.height / 2), 100);
                    break;
                case State.OneSupply:
                    mouse.sprite = Sprite.Create((Texture2D)OneSupplyTex, new Rect(0, 0, OneSupplyTex.width, OneSupplyTex.height), new Vector2(OneSupplyTex.width / 2, OneSupplyTex.height / 2), 100);
                    break;
               
            }
        }
    }

    public void OnGUI()
	{
		
	}

    /// <summary>
    /// The two constructor values are kept in private fields behind getters, so the attribute's
    /// data cannot change after it is applied.
    /// </summary>
    public class TCursorStruct : System.Attribute
    {
        public TCursorStruct(int ID, byte framecount)
        {
            _ID = ID;
            _framecount = framecount;
        }
        private int _ID;
        public int ID
        {
            get
            {
                return _ID;
            }
        }
        private byte _framecount;
        public byte framecount
        {
            get
            {
                return _framecount;
            }
        }
    }
}
