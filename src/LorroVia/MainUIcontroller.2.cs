using UnityEngine;
using System.Collections.Generic;
using Spine;
using Spark;
using Spark.Lua;
using SLua;

namespace LorroVia
{
    [SLua.CustomLuaClass]
    public class MainUIcontroller : MonoBehaviour
    {
        public delegate void VoidDelegate(GameObject go);
        public static MainUIcontroller instance;
        public VoidDelegate onClick;
       
        private GameObject ui;
        private GameObject uiTitle;
        private Camera camera;
        private List<Transform> transformList = new List<Transform>();
        private Canvas canvas;
        private float cameraScale = 6.65f;
        private float imageRatio = 1.0892054f;
        private float maxWHRatio = 0.75f;
        private float minWHRatio = 0.5622189f;
        private float minSpeed = 1.8f;
        private float maxSpeed = 2.5f;
        Vector3 originalPosition;
        private List<GameObject> layers = new List<GameObject>();
        private List<List<Transform>> transformInLayers = new List<List<Transform>>();
        private float[] layerMoveSpeedRatio = new float[7] { 2.5f, 1f, 0.9f, 0.8f, 0.7f, 0.6f, 0 };
        private int baseLayerIndex = 1;
        private struct animationElements
        {
            public Transform validGo;
            public Transform inValidGo;
            public Transform title;
            public int id;
        }

        private List<animationElements> elements = new List<animationElements>();

        private LuaFunction luaFunction = Spark.Lua.LuaVM.GetFunction("Profile.ScrollUI");

        bool isBuildPress = false;
        private bool pressed = false;
        private SkeletonAnimation jiayuan;
        private GameObject[] shuObjs = new GameObject[9];
        private List<MainPetIcon> pets = new List<MainPetIcon>();
        private List<Transform> petObjs = new List<Transform>();
        private List<SkeletonDataAsset> shuAssets = new List<SkeletonDataAsset>();
        private List<SkeletonAnimation> shus = new List<SkeletonAnimation>();
        private GameObject garden;
        private bool lastGardenShow = false;
        public bool NoAudioSwitch = false;
        private GameObject songli;
        private GameObject zhujiemian;
        public GameObject leftArrow;
        public GameObject rightArrow;
        public GameObject homeTown;
        public GameObject composeStudio;


        private static bool _responseClick = true;

        public static bool responseClick
        {
            get
            {
                return _responseClick;
            }
            set
            {
                // Turning click response off also cancels any drag in progress, so a later release
                // is not needed to stop scrolling.
                _responseClick = value;
                if (!value)
                {
                    if (instance != null)
                    {
                        instance.pressed = false;
                    }
                }
            }
        }

        public static bool enableSlide = true;

        void Awake()
        {
            instance = this;

            GameObject main = Instantiate(Assets.Load<GameObject>("Prefabs/Model/jiemian_donghua/jiemian_main.prefab")) as GameObject;

            zhujiemian = main;
            if (main == null)
            {
                return;
            }
            main.transform.parent = this.transform;
            main.name = "jiemian_main";
            ui = main;
            // Expects children named Layer1..Layer7 under the prefab, one per entry in
            // layerMoveSpeedRatio. Only children with a Collider2D become clickable and get
            // brightness scaling.
            for (int i = 0; i < layerMoveSpeedRatio.Length; i++)
            {
                layers.Add(main.transform.Find("Layer" + (i + 1)).gameObject);
                var trans = layers[i].transform;
               
                transformInLayers.Add(new List<Transform>());
                for (int j = 0; j < trans.childCount; j++)
                {
                    var child = trans.GetChild(j);
                    InitAnim(child);
                  
                    if (child.GetComponent<Collider2D>() != null)
                    {
                        transformList.Add(child);
                        transformInLayers[i].Add(child);
                    }
                }
                // The last layer (Layer7) is the garden, and its visibility drives the music
                // switch in Update.
                if (i == layerMoveSpeedRatio.Length - 1)
                {
                    garden = layers[i];
                }
            }
            ui.transform.localPosition = new Vector3(0f, 0f, 5f);

            petObjs = new List<Transform>();
            pets = new List<MainPetIcon>();
            shus = new List<SkeletonAnimation>();
            // Five pet slots are fixed. SetPetIcons relies on this count.
            for (int i = 0; i < 5; i++)
            {
                petObjs.Add(Util.Find("Layer7/chongwu" + (i + 1), main.transform));
                pets.Add(CreatePetIcon(petObjs[i]));
                petObjs[i].GetComponent<BoxCollider2D>().size = new Vector2(1f, 2.1f);
                petObjs[i].GetComponent<BoxCollider2D>().center = new Vector2(0f, 0.52f);
            }
            shuObjs[0] = Assets.Load("Prefabs/Model/jiemian_jiayuan/zhujiemian_shu1.prefab", typeof(GameObject)) as GameObject;//shu1
            shuObjs[1] = Assets.Load("Prefabs/Model/jiemian_jiayuan/zhujiemian_shu2.prefab", typeof(GameObject)) as GameObject;//shu1
            shuObjs[2] = Assets.Load("Prefabs/Model/jiemian_jiayuan/zhujiemian_shu3.prefab", typeof(GameObject)) as GameObject;//shu1 
            shuObjs[3] = Assets.Load("Prefabs/Model/jiemian_jiayuan/zhiwu_2_1.prefab", typeof(GameObject)) as GameObject;//shu2     
            shuObjs[4] = Assets.Load("Prefabs/Model/jiemian_jiayuan/zhiwu_2_2.prefab", typeof(GameObject)) as GameObject;//shu2      
            shuObjs[5] = Assets.Load("Prefabs/Model/jiemian_jiayuan/zhiwu_2_3.prefab", typeof(GameObject)) as GameObject;//shu2         
            shuObjs[6] = Assets.Load("Prefabs/Model/jiemian_jiayuan/zhiwu_3_1.prefab", typeof(GameObject)) as GameObject;//shu3       
            shuObjs[7] = Assets.Load("Prefabs/Model/jiemian_jiayuan/zhiwu_3_2.prefab", typeof(GameObject)) as GameObject;//shu3        
            shuObjs[8] = Assets.Load("Prefabs/Model/jiemian_jiayuan/zhiwu_3_3.prefab", typeof(GameObject)) as GameObject;//shu3        

            shuAssets = new List<SkeletonDataAsset>();
            // Each tree prefab must contain at least one SkeletonAnimation, including inactive
            // ones, or indexing [0] throws. Order matters: SetPlant indexes (grade-1)*3 + step-1.
            shuAssets.Add(shuObjs[0].GetComponentsInChildren<SkeletonAnimation>(true)[0].skeletonDataAsset);
            shuAssets.Add(shuObjs[1].GetComponentsInChildren<SkeletonAnimation>(true)[0].skeletonDataAsset);
            shuAssets.Add(shuObjs[2].GetComponentsInChildren<SkeletonAnimation>(true)[0].skeletonDataAsset);
            shuAssets.Add(shuObjs[3].GetComponentsInChildren<SkeletonAnimation>(true)[0].skeletonDataAsset);
            shuAssets.Add(shuObjs[4].GetComponentsInChildren<SkeletonAnimation>(true)[0].skeletonDataAsset);
            shuAssets.Add(shuObjs[5].GetComponentsInChildren<SkeletonAnimation>(true)[0].skeletonDataAsset);
            shuAssets.Add(shuObjs[6].GetComponentsInChildren<SkeletonAnimation>(true)[0].skeletonDataAsset);
            shuAssets.Add(shuObjs[7].GetComponentsInChildren<SkeletonAnimation>(true)[0].skeletonDataAsset);
            shuAssets.Add(shuObjs[8].GetComponentsInChildren<SkeletonAnimation>(true)[0].skeletonDataAsset);

            jiayuan = Util.Find("Layer7/jiayuan", main.transform).GetComponentInChildren<SkeletonAnimation>();
            jiayuan.skeletonDataAsset.defaultMix = 0;//去除角色生成或改变动作时的过度效果
            songli = Util.Find("Layer7/songli", main.transform).gameObject;




           
            //箭头
            leftArrow = ui.transform.FindChild("zhishi_jiantou_1").gameObject;
            rightArrow = ui.transform.FindChild("zhishi_jiantou").gameObject;
            homeTown = ui.transform.FindChild("Layer2/jiayuan").gameObject;
            composeStudio = ui.transform.FindChild("Layer1/hecheng").gameObject;
            
            for (int i = 0; i < 5; i++)
            {
                //花
                GameObject ef = Instantiate(Assets.Load("Prefabs/Effect/UI/jiemian_jiayuan_c1.prefab") as GameObject) as GameObject;
                ef.transform.parent = petObjs[i];
                ef.transform.localScale = Vector3.one;
                ef.transform.localPosition = new Vector3(0, 0, -0.3f);
                //心
                GameObject ef2 = Instantiate(Assets.Load("Prefabs/Effect/UI/jiemian_jiayuan_z1.prefab") as GameObject) as GameObject;
                ef2.transform.parent = petObjs[i];
                ef2.transform.localScale = Vector3.one;
                ef2.transform.localPosition = new Vector3(0, 0, -0.3f);
            }
            InitElements();
            // Baseline for ScrollUI, which reports the layer's offset from this position to Lua.
            originalPosition = layers[baseLayerIndex].transform.position;
            SetCamera();

        }

        private object CallLuaFunction(string funcName, params object[] args)
        {
            if (Main.instance != null)
            {
                return LuaVM.GetFunction(funcName).call(args);
            }
            return null;
        }

        // Use this for initialization
        private void InitElements()
        {
            if (ui != null)
            {
                GameObject uiWorld = null;
                uiWorld = LuaVM.GetFunction("Profile.GetMainWorldTitle").call() as GameObject;
                // These four arrays are parallel by index. conditionId 0 means always unlocked,
                // and any other value is a system id checked in Lua.
                string[] actionGo = { "Layer1/gonghui", "Layer3/jingling", "Layer2/jiayuan", "Layer1/huishou", "Layer3/zhaohuanjingling", "Layer3/xiaoniaoxueyuan", "Layer3/xiaoniaoshangdian" };
                string[] lockedGo = { "Layer1/gonghui_m", "Layer3/jingling_m", "Layer2/jiayuan_m", "Layer1/huishou_m","Layer3/zhaohuanjingling_m", "Layer3/xiaoniaoxueyuan_m", "Layer3/xiaoniaoshangdian_m" };
                string[] titleGo = { "Layer1/title_gonghui", "Layer3/title_jingling", "Layer2/title_jiayuan","Layer1/title_huishou", "Layer3/title_zhaohunjingling", "Layer3/title_xiaoniaoxueyuan", "Layer3/title_xiaoniaoshangdian" };
                int[] conditionId = { 5, 0, 19, 8, 0, 6, 26 };
                for (int i = 0; i < actionGo.Length; i++)
                {
                    Transform validGo = ui.transform.FindChild(actionGo[i]);
                    Transform inValidGo = ui.transform.FindChild(lockedGo[i]);
                    Transform title = uiWorld.transform.FindChild(titleGo[i]);
                    if (validGo == null)
                    {
                        Debug.Log(actionGo[i] + " not find!");
                    }
                    if (inValidGo == null)
                    {
                        Debug.Log(lockedGo[i] + " not find!");
                    }
                    if (title == null)
                    {
                        Debug.Log(titleGo[i] + " not find!");
                    }
                    animationElements ae = new animationElements();
                    ae.validGo = validGo;
                    ae.inValidGo = inValidGo;
                    ae.title = title;
                    ae.id = conditionId[i];
                    elements.Add(ae);
                }
            }
        }

        void SetActiveChildren(Transform go, bool b)
        {
            if (go == null)
                return;
            for (int i = 0; i < go.childCount; i++)
            {
                go.GetChild(i).gameObject.SetActive(b);
            }
        }

        public void RefreshElements()
        {
            for (int i = 0; i < elements.Count; i++)
            {
                if (elements[i].id > 0)
                {
                    // The cast assumes Lua returns a boolean. CallLuaFunction returns null when
                    // Main.instance is absent, and the unboxing then throws.
                    bool b = (bool)this.CallLuaFunction("Profile.IsSystemValid", elements[i].id);
                    if (b)
                    {
                        SetActiveChildren(elements[i].validGo, true);
                        elements[i].inValidGo.gameObject.SetActive(false);
                        elements[i].title.gameObject.SetActive(true);
                    }
                    else
                    {
                        SetActiveChildren(elements[i].validGo, false);
                        elements[i].inValidGo.gameObject.SetActive(true);
                        elements[i].title.gameObject.SetActive(false);
                    }
                }
                else
                {
                    SetActiveChildren(elements[i].validGo, true);
                    elements[i].inValidGo.gameObject.SetActive(false);
                    elements[i].title.gameObject.SetActive(true);
                }
            }
        }

        [HideInInspector]
        public bool enabledScroll = false;
        
        private float maxOffSet;

        private void SetPos(Vector3 pos)
        {
            Vector3 globalPos;
            float brightValue = 1;
            float decScale = 1;
            float h = 8f;

            for (int i = 0; i < layers.Count; i++)
            {
                globalPos = pos;
                // Each layer moves by the drag offset times its own ratio, which gives the
                // parallax. The last layer has ratio 0, so it stays fixed.
                globalPos.x *= layerMoveSpeedRatio[i];
                layers[i].transform.localPosition = globalPos;
                for (int j = 0; j < transformInLayers[i].Count; j++)
                {
                    //2018.4.27新版亮光效果
                    decScale = transformInLayers[i][j].position.x;
                    // Brightness falls off with the square of the item's world x: 1 - x²/h². With
                    // h = 8, x = 0 gives full scale 1, x = 4 gives 0.75, and |x| >= 8 clamps to 0,
                    // so items shrink away from screen centre.
                    decScale *= (decScale * (-1 / Mathf.Pow(h, 2)));
                    brightValue = Mathf.Clamp(decScale + 1, 0, 1);
                    transformInLayers[i][j].localScale = new Vector3(brightValue, brightValue, 1);

                }
            }
         
        }

        void Start()
        {
            for (int i = 0; i < transformList.Count; i++)
            {
                SparkEventListener.Get(transformList[i].gameObject).onClick = OnClick;
                SparkEventListener.Get(transformList[i].gameObject).onPress = OnPress;
                if (transformList[i].gameObject.name == "xiaoniao")
                {
                    bird = transformList[i].gameObject;
                }

                transformList[i].gameObject.AddComponent<ClickSound>();
            }

            canvas = GameObject.Find("Canvas").GetComponent<Canvas>();
            // Locked means the view is parked at the left limit with scrolling disabled.
            LockGarden(!enabledScroll);
            uiTargetPos = 0f;
            SetPos(Vector3.zero);
            ScrollUI();
        }


        private void SetCamera()
        {
            Camera myCamera = this.gameObject.GetComponent<Camera>();
            if (myCamera != null)
            {
                float aspectRatio = (float)UnityEngine.Screen.width / (float)UnityEngine.Screen.height;
                myCamera.orthographicSize = cameraScale;
                // Horizontal scroll limit in world units. It is the width by which the image is
                // wider than the screen. With cameraScale 6.65, imageRatio 1.089 and aspect 0.5625
                // it is about 3.50. It is 0 when the screen is at least as wide as the image.
                maxOffSet = (imageRatio > aspectRatio) ? cameraScale * (imageRatio - aspectRatio) : 0f;
                // World units per screen pixel. The orthographic height is 2 * cameraScale, spread
                // over Screen.height pixels.
                factor = cameraScale * 2 / UnityEngine.Screen.height;
                aspectRatio = Mathf.Clamp(aspectRatio, minWHRatio, maxWHRatio);
                // The front layer's speed is interpolated linearly across the clamped aspect
                // range. Aspect 0.5622 gives 1.8, aspect 0.75 gives 2.5, and 0.656 gives about
                // 2.15. This overwrites the default 2.5 in layerMoveSpeedRatio[0].
                layerMoveSpeedRatio[0] = (aspectRatio - minWHRatio) / (maxWHRatio - minWHRatio) * (maxSpeed - minSpeed) + minSpeed;
            }
            camera = myCamera;
        }

        private float factor = 7.5f;

        private float uiTargetPos;

        private float lastInputXpos;

        public bool gardenMode = false;

        private Vector2 inputOrigPos = Vector2.zero;
        private Vector3 uiOrigPos = Vector3.zero;


        void Update()
        {
            if (Input.GetMouseButtonDown(0) && responseClick)
            {
                // A press begins a drag only if it is not over a UGUI element, unless a building
                // was just pressed. This lets drags start on building colliders.
                if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject() || isBuildPress)//如果没有点击UGUI 或者有build点击
                {
                    pressed = true;
                    inputOrigPos = Input.mousePosition;
                    uiOrigPos = layers[baseLayerIndex].transform.localPosition;
                }
            }
            if (Input.GetMouseButtonUp(0) && responseClick)
            {
                pressed = false;
                inputOrigPos = Vector2.zero;
            }
            if (pressed && enabledScroll && !gardenMode && responseClick && enableSlide)
            {
                Vector3 pos = uiOrigPos;
                float diff = Input.mousePosition.x - inputOrigPos.x;
                if (diff != 0)
                {
                    pos.x = pos.x + diff * factor;
                    pos.x = Mathf.Clamp(pos.x, -maxOffSet, maxOffSet);
                    SetPos(pos);
                    StopAllBuildPress();
                    // Adds a little inertia. The target runs past the current position by 0.05
                    // times the last frame's pointer movement, so release eases on. lastInputXpos
                    // of 0 counts as no previous sample.
                    uiTargetPos = pos.x - ((lastInputXpos == 0) ? 0 : (lastInputXpos - Input.mousePosition.x) * 0.05f);
                    float moff = 0.3f;
                    // The target is kept 0.3 inside the hard limit. The eased position therefore
                    // stops short of the edge, even though a drag can reach it.
                    uiTargetPos = Mathf.Clamp(uiTargetPos, -maxOffSet + moff, maxOffSet - moff);
                    lastInputXpos = Input.mousePosition.x;
                    ScrollUI();
                }
            }
            else
            {
                // Eases toward the target only while not dragging. The 0.1 dead zone stops endless
                // tiny SmoothDamp steps. velocity is reset each frame, so each step starts from
                // rest.
                if (Mathf.Abs(ui.transform.localPosition.x - uiTargetPos) > 0.1f)
                {
                    float velocity = 0;
                    float uiPosX = Mathf.SmoothDamp(layers[baseLayerIndex].transform.localPosition.x, uiTargetPos, ref velocity, 0.05f);//0.05
                    SetPos(new Vector3(uiPosX, layers[baseLayerIndex].transform.localPosition.y, layers[baseLayerIndex].transform.localPosition.z));
                    ScrollUI();
                }
            }

            RefreshArrow();
            // Music changes only when the garden layer's visibility flips, not every frame.
            // Random.Range(-5,5) picks track 0 for 1..4 and track 1 for -5..0, so track 1 is
            // chosen slightly more often.
            if(lastGardenShow!= garden.activeInHierarchy)
            {
                if (garden.activeInHierarchy)
                {
                    Util.PlayBGMList("Audio/Interface/seltenor_menu_MASTER3.1.ogg,Audio/Interface/main_interface_birds_sounds_BGM.ogg", UnityEngine.Random.Range(-5, 5) > 0 ? 0 : 1, true);
                }else
                {
                    Util.PlayBGMList("Audio/Interface/main_interface_BGM.ogg,Audio/Interface/main_interface_sea_side_BGM.ogg", UnityEngine.Random.Range(-5, 5) > 0 ? 0 : 1, true);
                }
            }
            lastGardenShow = garden.activeInHierarchy;
            // Takes back the static slot if it was cleared, for example by another instance's
            // OnDestroy.
            if (instance == null)
            {
                instance = this;
            }
        }

        private void RefreshArrow()
        {
            if (rightArrow.activeSelf)
            {
                
                Vector3 canvasPosition = homeTown.transform.position;
                if (this.canvas.renderMode == RenderMode.ScreenSpaceOverlay)
                {
                    canvasPosition = this.camera.WorldToViewportPoint(canvasPosition);
                }
                else
                {
                    canvasPosition = this.camera.WorldToViewportPoint(canvasPosition);
                }
                // The hint arrow hides once the target has scrolled inside 90% of the viewport
                // width, and Lua is notified only once because activeSelf is then false.
                if (canvasPosition.x <= 0.9f)
                {
                    rightArrow.SetActive(false);
                    Spark.Lua.LuaVM.GetFunction("Profile.HomeTownChecked").call();
                    Spark.Lua.LuaVM.GetFunction("Profile.TryShowCompose").call();
                }
            }
            if(leftArrow.activeSelf)
            {
                Vector3 canvasPosition = composeStudio.transform.position;
                if (this.canvas.renderMode == RenderMode.ScreenSpaceOverlay)
                {
                    canvasPosition = this.camera.WorldToViewportPoint(canvasPosition);
                }
                else
                {
                    canvasPosition = this.camera.WorldToViewportPoint(canvasPosition);
                }
                // Mirrors the right arrow: hides once the left target is past 10% of the viewport.
                if (canvasPosition.x >= 0.1f)
                {
                    leftArrow.SetActive(false);
                    Spark.Lua.LuaVM.GetFunction("Profile.ComposeChecked").call();
                }
            }
        }

        public void SetTargetPos(float pos)//For NewbieGuide
        {
            pos = Mathf.Clamp(pos, -maxOffSet, maxOffSet);
            uiTargetPos = pos;
        }

        private void OnDisable()
        {
            pressed = false;
            // If leaving while the garden music played, this restores the main theme unless
            // NoAudioSwitch suppresses it.
            if (lastGardenShow && !NoAudioSwitch)
            {
                Util.PlayBGMList("Audio/Interface/main_interface_BGM.ogg,Audio/Interface/main_interface_birds_sounds_BGM.ogg", UnityEngine.Random.Range(-5, 5) > 0 ? 0 : 1, true);
                lastGardenShow = false;
            }
        }

        void OpenUI(params object[] ui)
        {
           
            Spark.Lua.LuaVM.GetFunction("Profile.MainUI.OpenUI").call(ui);
        }

        void InitAnim(Transform trans)
        {
            SkeletonAnimation anim = trans.GetComponentInChildren<SkeletonAnimation>();
            if (anim != null  && anim.skeleton != null)
            {
                Spine.Animation actionAnimation = anim.skeleton.Data.FindAnimation("action");
                Spine.Animation idleAnimation = anim.skeleton.Data.FindAnimation("idle");
                if (idleAnimation != null)
                {
                    anim.state.SetAnimation(0, idleAnimation, true);
                }
                
                //混合
                if (actionAnimation != null && idleAnimation != null)
                {
                    // Blends 0.2s from action back to idle, so releasing a press does not snap.
                    anim.state.Data.SetMix(actionAnimation, idleAnimation, 0.2f);
                }
            }
        }

        void PlayAnim(Transform trans, string animName, bool loop = false)
        {
            SkeletonAnimation anim = trans.GetComponentInChildren<SkeletonAnimation>();
            if (anim != null)
            {
                Spine.Animation animation = anim.skeleton.Data.FindAnimation(animName);
                // Skips restarting when the named animation is already set, so repeated calls
                // every drag frame do not reset it.
                if (animation != null && anim.AnimationName != animName)
                {
                    anim.state.SetAnimation(0, animation, loop);
                }
            }
        }
        
        MainPetIcon CreatePetIcon(Transform root)
        {
            GameObject icon = GameObject.Instantiate(Assets.Load("Other/GameObject/MainPetIcon") as GameObject) as GameObject;
            MainPetIcon iconCom = icon.AddComponent<MainPetIcon>();
            iconCom.transform.parent = root;
            iconCom.transform.localScale = Vector3.one;
            iconCom.transform.localPosition = new Vector3(0f, 0.4f, -0.5f);
            return iconCom;
        }

        public void SetPetIcons(string[] list)
        {
            for (int i = 0; i < list.Length; i++)
            {
                // Each entry is "assetId,flag". Flag 4 shows the heart effect and flag 5 the
                // flower effect. At most five entries fit the pet slots. Slots past the list are
                // hidden.
                string[] data = list[i].Split(',');
                int showFlag = int.Parse(data[1]);
                pets[i].SetAssetId(data[0]);
                petObjs[i].gameObject.SetActive(true);
                // Looks up the effects by the default "(Clone)" names given to the instances
                // created in Awake.
                Transform zEf = petObjs[i].Find("jiemian_jiayuan_c1(Clone)");
                Transform xEf = petObjs[i].Find("jiemian_jiayuan_z1(Clone)");
                xEf.gameObject.SetActive((showFlag == 4));
                zEf.gameObject.SetActive((showFlag == 5));
            }
            for (var i = list.Length; i < 5; i++)
            {
                petObjs[i].gameObject.SetActive(false);
            }
            
        }

        public void OnClick(GameObject go)
        {
            if (onClick != null)
            {
                if (responseClick)
                {
                    onClick(go);
                }
            }
        }

        GameObject bird;

        void OnPress(GameObject go, bool press)
        {
            // The named object shares its touch with the bird, so pressing it animates the bird
            // instead.
            if (go.name == "zhanji" && bird != null)//拖车和鸟共享触摸
            {
                go = bird;
            }
            if (press)
            {
                PlayAnim(go.transform, "action", true);
            }
            else
            {
                PlayAnim(go.transform, "idle", true);
            }
            // Remembered so Update can start a drag from a press on a building even when the
            // pointer is over UI.
            isBuildPress = press;

        }

        private Transform pressEffect = null;

        void StopAllBuildPress()
        {
            for (int i = 0; i < transformList.Count; i++)
            {
                PlayAnim(transformList[i], "idle", true);
            }
        }

        private void ScrollUI()
        {
            // The world offset is converted through the viewport into canvas space, screen points
            // for overlay and world points otherwise, so Lua can move UI in step.
            Vector3 uiMove = layers[baseLayerIndex].transform.position - originalPosition;
            if (this.canvas.renderMode == RenderMode.ScreenSpaceOverlay)
            {
                uiMove = this.camera.WorldToViewportPoint(uiMove);
                uiMove = this.canvas.camera.ViewportToScreenPoint(uiMove);
            }
            else
            {
                uiMove = this.camera.WorldToViewportPoint(uiMove);
                uiMove = this.canvas.camera.ViewportToWorldPoint(uiMove);
            }
            // 通知Lua
            luaFunction.call(uiMove);
        }


        public void SetTree(int index, int step,int infoSeedId=100000001)
        {
            int grade = 1;
            if (infoSeedId == 100000001)
            {
                grade = 1;
            }else if (infoSeedId == 100000002)
            {
                grade = 2;
            }else if (infoSeedId == 100000003)
            {
                grade = 3;
            }

            Transform trans = Util.Find("Layer7/shu" + index, zhujiemian.transform);
            // Clears the previous tree before adding the new one.
            foreach (Transform child in trans)
            {
                Destroy(child.gameObject);
            }
            // Always instantiates the first prefab of the index's group. SetPlant then swaps in
            // the skeleton data for the actual grade and step. index starts at 1.
            GameObject go = GameObject.Instantiate(shuObjs[(index - 1)*3]) as GameObject;
            go.transform.parent = trans;
            go.gameObject.layer = trans.gameObject.layer;
            go.transform.localPosition = new Vector3(0f, 0f, -0.1f);
            SetPlant(go.GetComponentInChildren<SkeletonAnimation>(), step, grade);


            PlayAnim(go.transform, "idle", true);
        }

        void SetPlant( SkeletonAnimation animation, int step ,int grade=1)
        {
            if (animation == null)
            {
                return;
            }
            if (step == 0)
            {
                animation.skeletonDataAsset = null;
                animation.gameObject.SetActive(false);
            }
            else
            {

                // grade 1..3 and step 1..3 map to 0..8. For example grade 2, step 3 gives 5. Step
                // 0 hides the plant instead.
                animation.skeletonDataAsset = shuAssets[(grade-1)*3 + step - 1];
                animation.gameObject.SetActive(true);
                animation.Reset();
            }
        }


        public void ShowGiftBox(bool show)
        {
            if (show)
            {
                PlayAnim(jiayuan.transform, "idle1", true);
                songli.GetComponent<MeshRenderer>().enabled = true;
            }
            else
            {
                songli.GetComponent<MeshRenderer>().enabled = false;
            }
        }

        public void LockGarden(bool v)
        {
            if (v)
            {
                uiTargetPos = -maxOffSet;
                SetPos(new Vector3(uiTargetPos, 0f, 0f));
            }
            enabledScroll = !v;
        }


        public void SetActive(string name, bool v)
        {
            for (int i = 0; i < transformList.Count; i++)
            {
                if (transformList[i].name == name)
                {
                    transformList[i].gameObject.SetActive(v);
                    break;
                }
            }
        }

        public void SetGardenMode(bool v)
        {
            gardenMode = v;
            Transform ui = this.ui.transform;
            for (int i = 0; i < ui.childCount; i++)
            {
                Transform tr = ui.GetChild(i);
                if (tr == leftArrow.transform  || tr == rightArrow.transform)
                {
                    if (v)
                    {
                        //头像界面屏蔽箭头
                        tr.gameObject.SetActive(false);
                    }
                    continue;
                }
                // When v is true only Layer7 stays visible. When v is false everything except
                // Layer7 is visible. The arrows are skipped here, so leaving garden mode does not
                // re-show them.
                tr.gameObject.SetActive(tr.name == "Layer7" == v);
            }
        }

        public void SetFriendMode(bool v)
        {
            jiayuan.state.SetAnimation(0, v ? "idle1" : "idle", true);
        }

        public void SetActives(string[] names, bool v)
        {
            for (int i = 0; i < transformList.Count; i++)
            {
                if (System.Array.IndexOf(names, transformList[i].name) > -1)
                {
                    transformList[i].gameObject.SetActive(v);
                }
            }
        }

        

        public object GetLayerSpeed()
        {
            LuaTable table = new LuaTable(LuaVM.luaSvr.luaState);
            for (int i = 0; i < layerMoveSpeedRatio.Length; i++)
            {
                table[i + 1] = layerMoveSpeedRatio[i];
            }
            return table;
        }

        public object GetLayers()
        {
            LuaTable table = new LuaTable(LuaVM.luaSvr.luaState);
            for (int i = 0; i < layers.Count; i++)
            {
                table[i + 1] = layers[i];
            }
            return table;
        }

        void OnDestroy()
        {
            instance = null;
        }
    }
}
