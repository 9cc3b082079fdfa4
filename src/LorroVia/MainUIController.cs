/*
 * Builds and drives a scrolling, layered main screen. Awake instantiates the scene, collects each
 * layer's clickable children, adds pet icons and overlays, loads the plant prefabs with their
 * skeleton data, and measures the camera. Update turns horizontal mouse drags into an offset, and
 * SetPos applies it to each layer at its own speed ratio while shrinking clickable children near
 * the edges. After the layers move, ScrollUI reports the offset to Lua. Lua calls back through the
 * public methods to toggle features, pets, trees and garden mode, and the static instance and
 * responseClick gate input.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using SLua;
using Spark;
using Spark.Lua;
using Spine;
using Spine.Unity;
using SparkPicking;

namespace LorroVia
{
	[CustomLuaClass]
	public class MainUIController : MonoBehaviour
	{
		/// <summary>
		/// Every layer child that has a Collider2D, used for click and press listeners, name-based
		/// toggles and resetting animations.
		/// </summary>
		private List<Transform> transformList = new List<Transform>();
		/// <summary>
		/// The same clickable children grouped by layer index, so SetPos can rescale each layer's
		/// children.
		/// </summary>
		private List<List<Transform>> transformInLayers = new List<List<Transform>>();
		public static MainUIController instance;
		public VoidDelegate onClick;
		private GameObject ui;
		private GameObject uiTitle;
		private Camera camera;
		private Canvas canvas;
		/// <summary>
		/// Orthographic size, which is half the visible height in world units; SetCamera derives
		/// maxOffSet and factor from it.
		/// </summary>
		private float cameraScale = 6.65f;
		private Vector3 originalPosition;
		/// <summary>
		/// Width-to-height ratio compared against the screen's; whatever the screen lacks becomes
		/// scroll range, e.g. a 0.5625 screen gives maxOffSet = 6.65 * (1.0892054 - 0.5625) ≈ 3.50.
		/// </summary>
		private float imageRatio = 1.0892054f;
		/// <summary>
		/// Screen ratios between minWHRatio and maxWHRatio map linearly onto minSpeed..maxSpeed for
		/// layer 0's speed.
		/// </summary>
		private float maxWHRatio = 0.75f;
		private float minWHRatio = 0.5622189f;
		private float minSpeed = 1.8f;
		private float maxSpeed = 2.5f;
		private bool isBuildPress;
		private SkeletonAnimation jiayuan;
		private GameObject songli;
		private List<MainPetIcon> pets;
		private List<Transform> petObjs;
		
		
		private List<GameObject> layers = new List<GameObject>();
		/// <summary>
		/// Per-layer multiplier on the drag offset; its length sets how many layers Awake looks up,
		/// entry 0 is overwritten by SetCamera, and the last layer's 0 keeps it fixed.
		/// </summary>
		private float[] layerMoveSpeedRatio = new float[7]{ 2.5f, 1f, 0.9f, 0.8f, 0.7f, 0.6f, 0f };
		/// <summary>
		/// Reference layer for drag origin, easing and ScrollUI; its ratio is 1, so its x equals
		/// the raw offset.
		/// </summary>
		private int baseLayerIndex = 1;
		private List<animationElements> elements = new List<animationElements>();
		private List<SkeletonAnimation> shus;
		private List<SkeletonDataAsset> shuAssets;
		/// <summary>
		/// Resolved once when the component is created, and called by ScrollUI whenever the layers
		/// move.
		/// </summary>
		private LuaFunction luaFunction = LuaVM.GetFunction ("Profile.ScrollUI");
		/// <summary>
		/// Nine plant prefabs in three grades of three stages; SetTree and SetPlant index it
		/// grade-major.
		/// </summary>
		private GameObject[] shuObjs = new GameObject[9];
		private GameObject bird;
		
		private GameObject garden;
		private bool lastGardenShow = false;

		public bool NoAudioSwitch;
		
		private GameObject zhujiemian;
		public GameObject leftArrow, rightArrow, homeTown, composeStudio;
		private bool pressed;
		
		/// <summary>
		/// X position the base layer eases toward whenever no drag is applied.
		/// </summary>
		private float uiTargetPos;
		
		/// <summary>
		/// Mouse x from the previous drag frame, with 0 meaning none yet; used to push the target
		/// ahead of the drag.
		/// </summary>
		private float lastInputXpos;
		
		private Vector2 inputOrigPos = Vector2.zero;
		private Vector3 uiOrigPos = Vector3.zero;
		/// <summary>
		/// World units per screen pixel; SetCamera recomputes it.
		/// </summary>
		private float factor = 7.5f;
		/// <summary>
		/// Half-range of horizontal scrolling, 0 when the screen is at least as wide as imageRatio.
		/// </summary>
		private float maxOffSet;
		private static bool _responseClick = true;
		public static bool responseClick {
			get {return _responseClick;}
			set {
				_responseClick = value; 
				// Turning clicks off also ends any drag in progress.
				if(!value && instance != null)
					instance.pressed = false;
			}
		}
		[HideInInspector]
		public bool enabledScroll;
		public static bool enableSlide = true;
		
		private void Awake()
		{
			instance = this;
			// A building's click opens its Lua screen, unless Lua hands its own handler.
			onClick = go => OpenUI(go.name);
			
			//ui main
			GameObject main = GameObjectControl.Instant(Spark.Assets.Load<GameObject>(Util.GetVid("define_jiemian_main")));
			zhujiemian = main;
			// If the main prefab fails to load, the remaining setup is skipped.
			if(main == null){
				return;
			}
			main.transform.parent = this.transform;
			main.name = "jiemian_main";
			ui = main;
			//anim
			for(int i = 0; i < layerMoveSpeedRatio.Length; i++)
			{
				// Layers are looked up as Layer1, Layer2 and so on, one per speed ratio.
				layers.Add(main.transform.Find("Layer" + (i + 1)).gameObject);
					Transform layer = layers[i].transform;
					transformInLayers.Add(new List<Transform>());
					for(int j = 0; j < layer.childCount; j++)
					{
						Transform child = layer.GetChild(j);
						InitAnim(child);
						// Every child gets its idle animation, but only those with a Collider2D
						// become clickable and take part in edge scaling.
						if(child.GetComponent<Collider2D>() != null)
						{
							transformList.Add(child);
							transformInLayers[i].Add(child);
						}
					}
				// Layer7; Update switches the background music when its active state changes.
				if(i == 6)
				{	
					garden = layers[i];
				}
			}
			ui.transform.localPosition = new Vector3(0, 0, 5);
			petObjs = new List<Transform>();
			pets = new List<MainPetIcon>();
			shus = new List<SkeletonAnimation>();
			// Five pet slots, Layer7/chongwu1 to chongwu5, each gets an icon and an enlarged,
			// raised hit box.
			for (int i = 0; i < 5; i++) {
				petObjs.Add (Util.Find ("Layer7/chongwu" + (i + 1), main.transform));
				pets.Add (CreatePetIcon(petObjs[i]));
				
				petObjs[i].GetComponent<BoxCollider2D>().size = new Vector2(1f, 2.1f);
				petObjs[i].GetComponent<BoxCollider2D>().center = new Vector2(0f, 0.52f);
			}
			shuObjs[0] = Spark.Assets.Load (Util.GetVid ("define_zhujiemian_shu1"), typeof(GameObject)) as GameObject;
			shuObjs[1] = Spark.Assets.Load (Util.GetVid ("define_zhujiemian_shu2"), typeof(GameObject)) as GameObject;
			shuObjs[2] = Spark.Assets.Load (Util.GetVid ("define_zhujiemian_shu3"), typeof(GameObject)) as GameObject;
			
			shuObjs[3] = Spark.Assets.Load (Util.GetVid ("zhiwu_2_1"), typeof(GameObject)) as GameObject;
			shuObjs[4] = Spark.Assets.Load (Util.GetVid ("zhiwu_2_2"), typeof(GameObject)) as GameObject;
			shuObjs[5] = Spark.Assets.Load (Util.GetVid ("zhiwu_2_3"), typeof(GameObject)) as GameObject;
			
			shuObjs[6] = Spark.Assets.Load (Util.GetVid ("zhiwu_3_1"), typeof(GameObject)) as GameObject;
			shuObjs[7] = Spark.Assets.Load (Util.GetVid ("zhiwu_3_2"), typeof(GameObject)) as GameObject;
			shuObjs[8] = Spark.Assets.Load (Util.GetVid ("zhiwu_3_3"), typeof(GameObject)) as GameObject;
			
			shuAssets = new List<SkeletonDataAsset>();
			// The first SkeletonAnimation of each prefab, including inactive ones, supplies the
			// skeleton data that SetPlant swaps in.
			shuAssets.Add(shuObjs[0].GetComponentsInChildren<SkeletonAnimation>(true)[0].skeletonDataAsset);
			shuAssets.Add(shuObjs[1].GetComponentsInChildren<SkeletonAnimation>(true)[0].skeletonDataAsset);
			shuAssets.Add(shuObjs[2].GetComponentsInChildren<SkeletonAnimation>(true)[0].skeletonDataAsset);
			shuAssets.Add(shuObjs[3].GetComponentsInChildren<SkeletonAnimation>(true)[0].skeletonDataAsset);
			shuAssets.Add(shuObjs[4].GetComponentsInChildren<SkeletonAnimation>(true)[0].skeletonDataAsset);
			shuAssets.Add(shuObjs[5].GetComponentsInChildren<SkeletonAnimation>(true)[0].skeletonDataAsset);
			shuAssets.Add(shuObjs[6].GetComponentsInChildren<SkeletonAnimation>(true)[0].skeletonDataAsset);
			shuAssets.Add(shuObjs[7].GetComponentsInChildren<SkeletonAnimation>(true)[0].skeletonDataAsset);
			shuAssets.Add(shuObjs[8].GetComponentsInChildren<SkeletonAnimation>(true)[0].skeletonDataAsset);
			
			jiayuan = Util.Find ("Layer7/jiayuan", main.transform).GetComponentInChildren<SkeletonAnimation>();
			// A default mix of zero makes this skeleton switch animations without blending.
			jiayuan.skeletonDataAsset.defaultMix = 0f;
			songli = Util.Find ("Layer7/songli", main.transform).gameObject;
			
			leftArrow = ui.transform.FindChild ("zhishi_jiantou_1").gameObject;
			rightArrow = ui.transform.FindChild ("zhishi_jiantou").gameObject;
			homeTown = ui.transform.FindChild ("Layer2/jiayuan").gameObject;
			composeStudio = ui.transform.FindChild ("Layer1/hecheng").gameObject;
			// Each pet slot gets two status overlays, which SetPetIcons later finds by name and
			// shows according to the pet's status.
			for(int i = 0; i < 5; i ++){
				GameObject chongwu_c = GameObjectControl.Instant(Spark.Assets.Load(Util.GetVid("define_jiemian_jiayuan_c1")) as GameObject);
				chongwu_c.transform.parent = this.petObjs[i];
				chongwu_c.transform.localScale = Vector3.one;
				chongwu_c.transform.localPosition = new Vector3(0, 0, -0.3f);
				
				GameObject chongwu_z = GameObjectControl.Instant(Spark.Assets.Load(Util.GetVid("define_jiemian_jiayuan_z1")) as GameObject);
				chongwu_z.transform.parent = this.petObjs[i];
				chongwu_z.transform.localScale = Vector3.one;
				chongwu_z.transform.localPosition = new Vector3(0, 0, -0.3f);
			}
			InitElements();
			// Captured before any SetPos call, so ScrollUI reports the offset from the starting
			// position.
			originalPosition = layers [baseLayerIndex].transform.position;
			SetCamera();
		}

		/// <summary>
		/// Runs the named Lua function only while Main.instance exists; otherwise it returns null.
		/// </summary>
		private object CallLuaFunction(string funcName, params object[] args){
			if(Main.instance != null){
				return LuaVM.GetFunction(funcName).call(args);
			}
			return null;
		}

		private void InitElements(){
			if(ui != null){
				GameObject gameObject = null;
				gameObject = LuaVM.GetFunction("Profile.GetMainWorldTitle").call() as GameObject;
				
				// names, mNames and tNames are parallel arrays: the element, its counterpart with
				// the _m suffix and its title, all at the same index.
				string[] names = new string[]{
					"Layer1/gonghui",
					"Layer3/jingling",
					"Layer2/jiayuan",
					"Layer1/huishou",
					"Layer3/zhaohuanjingling",
					"Layer3/xiaoniaoxueyuan",
					"Layer3/xiaoniaoshangdian",
					"Layer3/xilian"
				};	
				string[] mNames = new string[]{
					"Layer1/gonghui_m",
					"Layer3/jingling_m",
					"Layer2/jiayuan_m",
					"Layer1/huishou_m",
					"Layer3/zhaohuanjingling_m",
					"Layer3/xiaoniaoxueyuan_m",
					"Layer3/xiaoniaoshangdian_m",
					"Layer3/xilian_m"
				};	
				string[] tNames = new string[]{
					"Layer1/title_gonghui",
					"Layer3/title_jingling",
					"Layer2/title_jiayuan",
					"Layer1/title_huishou",
					"Layer3/title_zhaohunjingling",
					"Layer3/title_xiaoniaoxueyuan",
					"Layer3/title_xiaoniaoshangdian",
					"Layer3/title_xilian"
				};
				// An id of 0 means the element is always available; other ids are passed to
				// Profile.IsSystemValid by RefreshElements.
				int[] bindingIds = new int[]{5, 0, 19, 8, 0, 6, 26, 28};

				for(int i = 0;i < names.Length;i ++){
					Transform t1 = ui.transform.FindChild(names[i]);
					Transform t2 = ui.transform.FindChild(mNames[i]);
					// Titles are searched under the object returned by Lua, not under the main UI.
					Transform t3 = gameObject.transform.FindChild(tNames[i]);

					// A missing entry is only logged, and the element is still stored with a null
					// reference.
					if(t1 == null){Debug.Log(names[i] + " not find!");}
					if(t2 == null){Debug.Log(mNames[i] + " not find!");}
					if(t3 == null){Debug.Log(tNames[i] + " not find!");}
					
					animationElements ae = new animationElements();
					ae.validGo = t1;
					ae.inValidGo = t2;
					ae.title = t3;
					ae.id = bindingIds[i];
					elements.Add(ae);
				}
			}
		}

		/// <summary>
		/// Toggles only the children, not the node itself; a null node is ignored.
		/// </summary>
		private void SetActiveChildren(Transform go, bool b){
			if(go == null){return;}
			for(int i = 0;i < go.childCount; i ++){
				go.GetChild(i).gameObject.SetActive(b);
			}
		}

		public void RefreshElements(){
			for(int i = 0;i < elements.Count; i ++){
				// Available elements show the children of validGo and the title and hide the _m
				// counterpart; unavailable ones do the reverse.
				if(elements[i].id > 0){
					object o = CallLuaFunction("Profile.IsSystemValid", elements[i].id);
					if((bool)o){
						SetActiveChildren(elements[i].validGo, true);
						elements[i].inValidGo.gameObject.SetActive(false);
						elements[i].title.gameObject.SetActive(true);
					}else{
						SetActiveChildren(elements[i].validGo, false);
						elements[i].inValidGo.gameObject.SetActive(true);
						elements[i].title.gameObject.SetActive(false);
					}
				}else{
					SetActiveChildren(elements[i].validGo, true);
					elements[i].inValidGo.gameObject.SetActive(false);
					elements[i].title.gameObject.SetActive(true);
				}
			}
		}

		/// <summary>
		/// Each layer's local x is pos.x times its speed ratio, and y and z are copied from pos.
		/// </summary>
		private void SetPos(Vector3 pos)
		{
			for(int i = 0; i < layers.Count; i++)
			{
				Vector3 v = pos;
				v.x *= layerMoveSpeedRatio[i];
				layers[i].transform.localPosition = v;
				
				float maxDis = 8;
				float childX = 1, scale = 1, fator = 1;
				for(int j = 0; j < transformInLayers[i].Count; j++)
				{
					childX = transformInLayers[i][j].position.x;
					// Together with the next line this gives scale = clamp(1 - x² / 64, 0, 1) on
					// world x, e.g. x = 4 gives 0.75 and |x| ≥ 8 gives 0.
					fator = -1 / Mathf.Pow(maxDis, 2) * childX;
					scale = Mathf.Clamp(fator * childX + 1, 0, 1);
					transformInLayers[i][j].localScale = new Vector3(scale, scale, 1);
				}
				
			}
		}

		void Start ()
		{
			// Listeners are attached here because Awake fills transformList first.
			for(int i = 0; i < transformList.Count; i ++)
			{
				SparkEventListener.Get(transformList[i].gameObject).onClick = OnClick;
				SparkEventListener.Get(transformList[i].gameObject).onPress = OnPress;
				// The child named xiaoniao is kept so OnPress can animate it when zhanji is
				// pressed.
				if(transformList[i].gameObject.name == "xiaoniao"){
					bird = transformList[i].gameObject;
				}
				transformList[i].gameObject.AddComponent<ClickSound>();
			}
			
			//update camera
			canvas = GameObject.Find("Canvas").GetComponent<Canvas>();
			LockGarden(!enabledScroll);
			// The layers start at zero offset, and Lua receives the starting position.
			uiTargetPos = 0;
			SetPos(Vector3.zero);
			ScrollUI();
		}

		private void SetCamera()
		{
			Camera c = this.gameObject.GetComponent<Camera>();
			if(c != null)
			{
				// Example: a 1080x1920 screen gives ratio 0.5625 and factor = 13.3 / 1920 ≈
				// 0.0069, and clamping leaves layer 0's speed just above 1.8; a ratio of 0.75 or
				// more gives 2.5.
				float ratio = (float)Screen.width / (float)Screen.height;
				c.orthographicSize = cameraScale;
				maxOffSet = imageRatio > ratio ? cameraScale * (imageRatio - ratio) : 0;
				factor = cameraScale * 2 / Screen.height;
				ratio = Mathf.Clamp(ratio, minWHRatio, maxWHRatio);
				layerMoveSpeedRatio[0] = (ratio - minWHRatio) / (maxWHRatio - minWHRatio) * (maxSpeed - minSpeed) + minSpeed;
			}
			
			// Stays null when this object has no Camera component.
			camera = c;
		}

		void Update ()
		{
			if(Input.GetMouseButtonDown(0) && responseClick)
			{
				// A press starts a drag only when the pointer isn't over an event-system object,
				// or when a building is held down.
				if(!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject() || isBuildPress)
				{
					pressed = true;
					inputOrigPos = Input.mousePosition;
					uiOrigPos = layers[baseLayerIndex].transform.localPosition;
				}
			}
			
			if(Input.GetMouseButtonUp(0) && responseClick)
			{
				pressed = false;
				inputOrigPos = Vector2.zero;
			}
			
			// The drag is absolute: the origin layer position plus the total mouse delta times
			// factor, clamped to ±maxOffSet.
			if(pressed && enabledScroll && !gardenMode && responseClick && enableSlide)
			{	
				Vector3 uiTargetPos = uiOrigPos;
				float d = Input.mousePosition.x - inputOrigPos.x;
				if(d != 0)
				{
					uiTargetPos.x += d * factor;
					uiTargetPos.x = Mathf.Clamp(uiTargetPos.x, -maxOffSet, maxOffSet);
					SetPos(uiTargetPos);
					// Once the view moves, building press animations go back to idle.
					StopAllBuildPress();
					// The target runs ahead by 0.05 units per pixel moved since the last frame,
					// e.g. 20 px to the right puts it 1.0 further right, so release coasts
					// slightly; it is kept 0.3 inside the bounds.
					this.uiTargetPos = uiTargetPos.x - (lastInputXpos == 0 ? 0 : (lastInputXpos - Input.mousePosition.x) * 0.05f);
					float offset = 0.3f;
					this.uiTargetPos = Mathf.Clamp(this.uiTargetPos, -maxOffSet + offset, maxOffSet - offset);
					lastInputXpos = Input.mousePosition.x;
					ScrollUI();
				}
			}
			else if(Mathf.Abs(layers[baseLayerIndex].transform.localPosition.x - uiTargetPos) > 0.1f)
			{
				// Velocity restarts at zero each frame, so each step is computed from rest with a
				// 0.05 s smooth time.
				float t = 0;
				float x = Mathf.SmoothDamp(layers[baseLayerIndex].transform.localPosition.x, uiTargetPos, ref t, 0.05f);
				SetPos(new Vector3(x, layers[baseLayerIndex].transform.localPosition.y, layers[baseLayerIndex].transform.localPosition.z));
				ScrollUI();
			}

			RefreshArrow();

			if(lastGardenShow != garden.activeInHierarchy)
			{
				if(garden.activeInHierarchy)
				{
					// Random.Range(-5, 5) returns -5 to 4, so index 0 is picked for 1 to 4 (40%)
					// and index 1 otherwise (60%).
					Util.PlayBGMList("Audio/Interface/kunlun_menu_MASTER3.1.ogg,Audio/Interface/main_interface_birds_sounds_BGM.ogg", UnityEngine.Random.Range(-5, 5) > 0 ? 0 : 1, true, 1, 0);
				}
				else
				{
					Util.PlayBGMList("Audio/Interface/main_interface_BGM.ogg,Audio/Interface/main_interface_sea_side_BGM.ogg", UnityEngine.Random.Range(-5, 5) > 0 ? 0 : 1, true, 1, 0);
				}
			}
			lastGardenShow = garden.activeInHierarchy;	
			// Restores the static reference if it was cleared.
			if(instance == null){instance = this;}
		}

		void RefreshArrow(){
			if(rightArrow.activeSelf){
				Vector3 pos = homeTown.transform.position;
				if(canvas.renderMode == RenderMode.ScreenSpaceOverlay){
					pos = camera.WorldToViewportPoint(pos);
				}else{
					pos = camera.WorldToViewportPoint(pos);
				}
				// The right arrow hides once the home town's viewport x is at or below 1.04, just
				// past the right edge, and Lua is told.
				if(pos.x <= 1.04f){
					rightArrow.SetActive(false);
					LuaVM.GetFunction("Profile.HomeTownChecked").call(null);
					LuaVM.GetFunction("Profile.TryShowCompose").call(null);
				}
			}
			
			if(leftArrow.activeSelf){
				Vector3 pos = composeStudio.transform.position;
				if(canvas.renderMode == RenderMode.ScreenSpaceOverlay){
					pos = camera.WorldToViewportPoint(pos);
				}else{
					pos = camera.WorldToViewportPoint(pos);
				}
				// The left arrow hides once the compose studio's viewport x reaches 0.1.
				if(pos.x >= 0.1f){
					leftArrow.SetActive(false);
					LuaVM.GetFunction("Profile.ComposeChecked").call(null);
				}
			}
		}

		/// <summary>
		/// Only sets the goal; Update eases the layers toward it on later frames.
		/// </summary>
		public void SetTargetPos(float pos)
		{
			pos = Mathf.Clamp(pos, -maxOffSet, maxOffSet);
			uiTargetPos = pos;
		}
		void OnDisable()
		{
			pressed = false;
			// Leaving while the garden is shown restores non-garden music unless NoAudioSwitch is
			// set; the reset lets garden music start again on re-enable.
			if(lastGardenShow && !NoAudioSwitch)
			{
				Util.PlayBGMList("Audio/Interface/main_interface_BGM.ogg,Audio/Interface/main_interface_birds_sounds_BGM.ogg", UnityEngine.Random.Range(-5, 5) > 0 ? 0 : 1, true, 1, 0);
				lastGardenShow = false;
			}
		}

		void OpenUI(params object[] ui){
			LuaVM.GetFunction("Profile.MainUI.OpenUI").call(ui);
		}

		/// <summary>
		/// Starts a looping idle and sets a 0.2 s blend from action to idle.
		/// </summary>
		void InitAnim(Transform trans)
		{
			SkeletonAnimation skeletonAnim = trans.GetComponentInChildren<SkeletonAnimation>();
			if(skeletonAnim != null && skeletonAnim.skeleton != null)
			{
				Spine.Animation a = skeletonAnim.skeleton.Data.FindAnimation("action");
				Spine.Animation d = skeletonAnim.skeleton.Data.FindAnimation("idle");
				if(d != null){
					skeletonAnim.state.SetAnimation(0, d, true);
				}
				if(a != null && d != null){
					skeletonAnim.state.Data.SetMix(a, d, 0.2f);
				}
			}
		}
		
		void PlayAnim(Transform trans, string animName, bool loop = false)
		{
			SkeletonAnimation skeletonAnim = trans.GetComponentInChildren<SkeletonAnimation>();
			if(skeletonAnim != null)
			{
				Spine.Animation a = skeletonAnim.skeleton.Data.FindAnimation(animName);
				// Skips when that animation is already current, so repeated calls don't restart
				// it.
				if(a != null && skeletonAnim.AnimationName != animName)
				{
					skeletonAnim.state.SetAnimation(0, a, loop);
				}
			}
		}

	    /// <summary>
	    /// One feature element: its valid object, its _m counterpart, its title and its
	    /// availability id.
	    /// </summary>
	    private struct animationElements{
			public Transform validGo;
			public Transform inValidGo;
			public Transform title;
			public int id;
	    }

		/// <summary>
		/// The icon sits slightly above and in front of its slot.
		/// </summary>
		MainPetIcon CreatePetIcon(Transform root){
			GameObject go = GameObjectControl.Instant(Spark.Assets.Load(Util.GetVid("define_main_pet_icon")) as GameObject);
			MainPetIcon icon = go.AddComponent<MainPetIcon>();
			icon.transform.parent = root;
			icon.transform.localScale = Vector3.one;
			icon.transform.localPosition = new Vector3(0, 0.4f, -0.5f);
			return icon;
		}
		
		/// <summary>
		/// Each entry reads "assetId,status": status 4 shows the z overlay, 5 the c overlay, and
		/// other values neither; e.g. {"a,4"} shows slot 0 with z and hides slots 1 to 4.
		/// </summary>
		public void SetPetIcons(string[] list){
			for (int i = 0; i < list.Length; i++) {
				string[] info = list[i].Split(new char[]{','});
				int petStatus = int.Parse (info [1]);
				pets [i].SetAssetId (info [0]);
				this.petObjs [i].gameObject.SetActive (true);

				Transform chongwu_c = this.petObjs [i].Find ("jiemian_jiayuan_c1(Clone)");
				Transform chongwu_z = this.petObjs [i].Find ("jiemian_jiayuan_z1(Clone)");
				chongwu_z.gameObject.SetActive(petStatus == 4 ? true: false);
				chongwu_c.gameObject.SetActive(petStatus == 5 ? true : false);
			}
			// Slots beyond the list are hidden.
			for(int i = list.Length; i < 5; i ++){
				this.petObjs[i].gameObject.SetActive(false);
			}
		}
		
		public void OnClick(GameObject go)
		{
			if(onClick != null && responseClick)
			{
				onClick(go);
			}
		}
		private Transform pressEffect;
		private void OnPress(GameObject go, bool press)
		{
			// Presses on zhanji animate the bird instead.
			if(go.name == "zhanji" && bird != null)
			{
				go = bird;
			}
			if(press)
			{
				PlayAnim(go.transform, "action", true);
			}
			else
			{
				PlayAnim(go.transform, "idle", true);
			}
			// Remembered so Update can start a drag even when the press lands over an event-system
			// object.
			isBuildPress = press;
		}

		public bool gardenMode;
		void StopAllBuildPress()
		{
			for(int i = 0; i < transformList.Count; i ++)
			{
				PlayAnim(transformList[i], "idle", true);
			}
		}

		void ScrollUI(){
			// The base layer's world offset from its start, converted to screen pixels for an
			// overlay canvas or to the canvas camera's world space otherwise.
			Vector3 v = layers[baseLayerIndex].transform.position - originalPosition;
			if(canvas.renderMode == RenderMode.ScreenSpaceOverlay){
				v = camera.WorldToViewportPoint(v);
				v = camera.ViewportToScreenPoint(v);
			}else{
				v = camera.WorldToViewportPoint(v);
				v = canvas.camera.ViewportToWorldPoint(v);
			}
			luaFunction.call(v);
		}
		
		public void SetTree(int index, int step, int infoSeedId = 100000001)
		{			
			int grade = 1;
			// Unrecognised seed ids keep grade 1.
			if(infoSeedId == 100000001)
			{
				grade = 1;
			}
			else if(infoSeedId == 100000002)
			{
				grade = 2;
			}
			else if(infoSeedId == 100000003)
			{
				grade = 3;
			}
			
			
			Transform parent = Util.Find("Layer7/shu" + index, zhujiemian.transform);
			// Destroy takes effect at the end of the frame, so the loop visits every existing
			// child.
			foreach(Transform child in parent)
			{
				GameObject.Destroy(child.gameObject);
			}
			// The slot index picks the prefab (first stage of its group), while grade and step
			// pick the skeleton data, e.g. index 2, seed 100000003, step 2 uses shuObjs[3] with
			// shuAssets[7].
			GameObject go = GameObjectControl.Instant(shuObjs[(index - 1) * 3]);
			go.transform.parent = parent;
			go.gameObject.layer = parent.gameObject.layer;
			go.transform.localPosition = new Vector3(0, 0, -0.1f);
			SetPlant(go.GetComponentInChildren<SkeletonAnimation>(), step, grade);
			PlayAnim(go.transform, "idle", true);
		}
		
		private void SetPlant(SkeletonAnimation animation, int step, int grade = 1)
		{
			if(animation == null)
			{
				return;
			}
			// Step 0 hides the plant; steps 1 to 3 select a stage within the grade.
			if(step == 0)
			{
				animation.skeletonDataAsset = null;
				animation.gameObject.SetActive(false);
			}
			else
			{
				animation.skeletonDataAsset = shuAssets[(grade - 1) * 3 + step - 1];
				animation.gameObject.SetActive(true);
				animation.Reset();
			}
		}
		
		public void ShowGiftBox(bool show)
		{
			if(show)
			{
				PlayAnim(jiayuan.transform, "idle1", true);
				songli.GetComponent<MeshRenderer>().enabled = true;
			}
			else
			{
				// Hiding does not revert the animation set when showing.
				songli.GetComponent<MeshRenderer>().enabled = false;
			}
		}

		public void LockGarden(bool v){
			// Locking snaps the view to the left limit; either way scrolling is turned off while
			// locked and back on when unlocked.
			if(v){
				uiTargetPos = -maxOffSet;
				SetPos(new Vector3(uiTargetPos, 0, 0));
			}
			enabledScroll = !v;
		}
		
		public void SetActive(string name, bool v){
			for(int i = 0; i < transformList.Count; i ++){
				// Only the first child with a matching name is changed.
				if(transformList[i].name == name){
					transformList[i].gameObject.SetActive(v);
					break;
				}
			}
		}
		
		public void SetGardenMode(bool v){
			//ui
			gardenMode = v;
			Transform trans = this.ui.transform;
			for(int i = 0; i < trans.childCount; i ++){
				Transform child = trans.GetChild(i);
				// Arrows are hidden on entering garden mode and left as they are on leaving.
				if(child == leftArrow.transform || child == rightArrow.transform){
					if(v){child.gameObject.SetActive(false);}
					continue;
				}
				// Parsed as (name == "Layer7") == v: only Layer7 is visible in garden mode, and
				// every other child is visible otherwise.
				child.gameObject.SetActive(child.name == "Layer7" == v);
			}
		}

		public void SetFriendMode(bool v){
			//jiayuan status.
			this.jiayuan.state.SetAnimation(0, v ? "idle1" : "idle", true);
		}

		public void SetActives(string[] names, bool v){
			for(int i = 0; i < transformList.Count; i ++){
				// Unlike SetActive, every child with a matching name is changed.
				if(Array.IndexOf(names, transformList[i].name) > -1){
					transformList[i].gameObject.SetActive(v);
				}
			}
		}

		public object GetLayerSpeed(){
			LuaTable t = new LuaTable(LuaVM.luaSvr.luaState);
			for(int i = 0;i < layerMoveSpeedRatio.Length;i ++){
				// Lua tables are 1-based, so entry i goes to key i + 1.
				t[i+1] = layerMoveSpeedRatio[i];
			}
			return t;
		}

		public object GetLayers(){
			LuaTable t = new LuaTable(LuaVM.luaSvr.luaState);
			for(int i = 0;i < layers.Count;i ++){
				t[i+1] = layers[i];
			}
			return t;
		}

		void OnDestroy()
		{
			if(onClick != null)
			{
				onClick = null;
			}
			// Clears the static reference so no caller keeps a destroyed controller.
			instance = null;
		}
		
		public delegate void VoidDelegate(GameObject go);
	}
}
