using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class TipsManager : MonoBehaviour
{
    /// <summary>
    /// Looked up in Awake on the current EventSystem's object; Update and ShowTips read the last
    /// pointer data from it.
    /// </summary>
    private StandaloneInputModuleCustom inputModule;
    private MaskableGraphic[] mGraphics;
    /// <summary>
    /// The object the tips are shown for; SetAlpha(0) clears it.
    /// </summary>
    protected GameObject targetGO;
    private float createTime;
    private CommonTipsType curType;
    private object curObj;
    /// <summary>
    /// Fade-in time in seconds: 0.05 s after ShowTips, alpha is 0.05 / 0.1 = 0.5.
    /// </summary>
    private float timeAlpha0ToAlpha1 = 0.1f;
    /// <summary>
    /// Starts at -1, so the SetAlpha(0) call in Start always writes to the graphics.
    /// </summary>
    private float alphaValue = -1;
    private float priceOffset = 55;
    private Vector2[] backGroundSize = new Vector2[] { new Vector2(305, 278), new Vector2(305, 218), new Vector2(380, 198), new Vector2(340, 202), new Vector2(380, 147), new Vector2(264, 82), new Vector2(157, 88) };
    private int[] midHeight = new int[] { 130, 80, 60, 64, 60, 10, 0 };
    /// <summary>
    /// Assigned in Start, so ShowTips does nothing until then.
    /// </summary>
    public static TipsManager instance = null;
    void Awake()
    {
        inputModule = EventSystem.current.gameObject.GetComponent<StandaloneInputModuleCustom>();
    }
    // Use this for initialization
    void Start()
    {
        instance = this;
        mGraphics = GetComponentsInChildren<MaskableGraphic>(true);
        SetAlpha(0);
    }
    private void SetAlpha(float val)
    {
        if (val == 0)
        {
            targetGO = null;
        }
        if (val == alphaValue)
        {
            return;
        }
        for (int i = 0; i < mGraphics.Length; i++)
        {
            MaskableGraphic graphic = mGraphics[i];
            Color c = graphic.color;
            c.a = val;
            graphic.color = c;
        }
        alphaValue = val;
    }
    // Update is called once per frame
    void Update()
    {
        PointerEventData data = inputModule.GetLastPointerEventDataPublic(-1);
        if (data != null)
        {
            // Moves the tips to the end of its siblings so they draw over them.
            transform.SetAsLastSibling();
            // Hides the tips when a press lands on an object other than targetGO, or when a raw
            // press has no handler.
            if ((data.pointerPress == null && data.rawPointerPress != null) || (data.pointerPress != null && data.pointerPress != targetGO))
            {
                SetAlpha(0);
            }
            else
            {
                float val = (Time.time - createTime) / timeAlpha0ToAlpha1;
                // The 0.01 floor keeps alpha above 0 on the frame the tips appear, because
                // SetAlpha(0) would clear targetGO.
                val = Mathf.Max(val, 0.01f);
                if (targetGO != null)
                {
                    SetAlpha(Mathf.Clamp01(val));
                }
            }
        }
    }
    private void SetPosition()
    {
    }
    public void SetTips()
    {
        SetPosition();
    }
    public static void ShowTips(CommonTipsType type, object obj, GameObject go)
    {
        if (instance != null && obj != null && go != null)
        {
            PointerEventData data = instance.inputModule.GetLastPointerEventDataPublic(-1);
            instance.curType = type;
            instance.curObj = obj;
            instance.createTime = Time.time;
            // Must run before targetGO is set, since SetAlpha(0) nulls targetGO.
            instance.SetAlpha(0);
            instance.targetGO = go;
            instance.SetTips();
        }
    }
}
