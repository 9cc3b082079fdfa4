/*
 * Drives a horizontally scrolling stage map: a container under this orthographic camera is dragged
 * or flicked along x, then eased onto one of 20 chapter slots. Awake builds the container, a
 * parallax cloud layer and a line-info object, then SetCamera derives scroll bounds and the
 * pixel-to-world factor from the screen. Update turns pointer input into drag, flick or settle
 * motion. Each move goes through ScrollUI, which reports a fade ratio, keeps nearby chapter
 * prefabs loaded and sends the container's screen offset to Lua. SetMaxChapter limits how far
 * right the map scrolls.
 */
using UnityEngine;
using System;
using DG.Tweening;
using UnityEngine.EventSystems;
using Spark;
using Spark.Lua;
using SLua;

namespace LorroVia
{
	[CustomLuaClass]
	public class StageUIcontroller : MonoBehaviour {
		public delegate void AlphaChangeDelegate(float alpha);
		public delegate void VoidDelegate(bool show, int index);
		/// <summary>
		/// Raised with (false, 0) when a drag starts moving the map, and with (true, chapter) once
		/// the map settles within 0.1 of its target.
		/// </summary>
		public VoidDelegate OnPosition;
		/// <summary>
		/// Receives GetDistanceRatioToCenter on every ScrollUI call: 0 on a chapter center, 1
		/// midway between two chapters.
		/// </summary>
		public AlphaChangeDelegate OnAlphaChange;

		[HideInInspector]
		public int standardHeight = 1334;

		private float cameraScale = 6.67f; //2 * cameraScale 是 屏幕高度
		/// <summary>
		/// Map width divided by 1334; SetMaxChapter rewrites it, and farRight is derived from it.
		/// </summary>
		private float imageRatio = 12.821589f;
		/// <summary>
		/// Layout sizes in image pixels. With cameraScale, each pixel becomes 0.005 world units
		/// (6.67 / 1334), so a 750-pixel stage is 7.5 units wide and the extendMargin gap before
		/// chapter 11 is 10.52 units.
		/// </summary>
		private float imageMargin = 160f;
		private float stageWidth = 750f;
		private float imageWidth = 1334f;
		private float extendMargin = 2104f;
		private GameObject ui;
		private GameObject cloud;
		private Camera camera;
		private Canvas canvas;
		private Vector3 originalPosition;
		private Vector2 inputOrigPos = Vector2.zero;
		private Vector3 uiOrigPos = Vector3.zero;
		/// <summary>
		/// World units per screen pixel of drag. SetCamera replaces this default with 2 *
		/// cameraScale / Screen.height, e.g. 0.01 on a 1334-pixel-high screen.
		/// </summary>
		private float factor = 7.5f;
		private bool isBuildPress;
		private GameObject cloud1;
		private GameObject cloud2;
		/// <summary>
		/// Clamp limits for the container x: farLeft is the start (largest) value, farRight the
		/// most negative, reached by dragging toward later chapters.
		/// </summary>
		private float farLeft;
		private float farRight;
		public float cloudSpeed = 0.5f;
		private float starTime;
		/// <summary>
		/// Resolved once when the component is constructed, then called by ScrollUI on every move.
		/// </summary>
		LuaFunction luaFunction = LuaVM.GetFunction("Profile.ScrollStageUI");
		/// <summary>
		/// Only slots near the current view hold an instance; SetChapterObj creates and destroys
		/// them as the map moves, using the prefab name at the same index.
		/// </summary>
		private GameObject[] chapterObj = new GameObject[14];
		private string[] chapterObjName = new string[]{	"ditu01.prefab",
														"ditu02.prefab",
														"ditu03.prefab",
														"ditu04.prefab",
														"ditu05.prefab",
														"ditu06_1.prefab",
														"ditu07.prefab",
														"ditu01_1.prefab",
														"ditu01_2.prefab",
														"ditu01_3.prefab",
														"ditu01_4.prefab",
														"ditu01_5.prefab",
														"ditu01_6.prefab",
														"ditu01_7.prefab"};
		private GameObject[] fireEffects = new GameObject[2];
		private bool showFire = true;
		private GameObject fireEntity;

		private RectTransform t;
		private LineRenderer line1;
		private LineRenderer line2;
		private LineRenderer line3;
		public LineInfocontroller lineInfo;
		private bool pressed;
		public float slideTime = 0.05f;
		/// <summary>
		/// The x the container eases toward in Update while not pressed.
		/// </summary>
		private float uiTargetPos;
		private float lastInputXpos;

		private bool enabledScroll;
		/// <summary>
		/// Static, so one flag freezes every instance: Update returns at once, stopping input,
		/// settling and cloud drift.
		/// </summary>
		public static bool isLock = false;
		private float slideSpeed;
		/// <summary>
		/// Highest chapter that GotoChapter and GotoNearestChapter will target; set by
		/// SetMaxChapter.
		/// </summary>
		private int maxChapter = 1;
		public bool inPosition;
		private int startChapter;
		/// <summary>
		/// Press-time sample used on release to compute slideSpeed; a lastSampleTime of 0 means no
		/// sample is pending.
		/// </summary>
		private float lastSampleTime;
		private float lastSamplePos;
		/// <summary>
		/// The ui container must exist before SetCamera, which reads and positions it. Each null
		/// prefab load returns early, skipping the objects after it and SetCamera.
		/// </summary>
		void Awake() {
			canvas = GameObject.Find("Canvas").GetComponent<Canvas>();
			camera = gameObject.GetComponent<Camera>();
			GameObject go;
			go = new GameObject();
			if(go == null) {
				return;
			}
			go.transform.parent = transform;
			go.transform.localPosition = Vector3.zero;
			go.name = "tuitu";
			ui = go;

			go = GameObjectControl.Instant(Assets.Load<UnityEngine.Object>(Util.GetVid("define_beijingyun")));
			if(go == null) {
				return;
			}
			go.transform.parent = transform;
			Vector3 v3;
			v3 = go.transform.localPosition;
			// Places the cloud layer 5.6 units above the camera center and at z 0.1.
			v3.y = 7.7f - 2.1f;
			v3.z = 0.1f;
			go.transform.localPosition = v3;
			go.name = "cloud";
			cloud = go;
			cloud1 = cloud.transform.FindChild("beijingyun1").gameObject;
			cloud2 = cloud.transform.FindChild("beijingyun2").gameObject;

			go = GameObjectControl.Instant(Assets.Load<UnityEngine.Object>(Util.GetVid("define_line_info")));
			if(go == null) {
				return;
			}
			go.transform.parent = transform;
			v3 = Vector3.zero;
			go.transform.localPosition = v3;
			go.name = "LineInfo";
			lineInfo = go.GetComponent<LineInfocontroller>();
			// The line-info object gets this camera and the canvas so it can map between them.
			lineInfo.camera = camera;
			lineInfo.canvas = canvas;
			SetCamera();
			// Start time for the steady cloud drift computed in Update.
			starTime = Time.time;
		}

		/// <summary>
		/// Leapfrogs the two cloud children so they keep covering the origin. "one" is the left
		/// child and "two" the right, judged by local x, and each is tested with the cloud layer's
		/// own x added.
		/// </summary>
		void CheckCloud() {
			GameObject one;
			GameObject two;
			if(cloud1.transform.localPosition.x < cloud2.transform.localPosition.x) {
				one = cloud1;
				two = cloud2;
			}
			else {
				one = cloud2;
				two = cloud1;
			}
			Vector3 v3;
			// If even the left child has passed 0, the right one jumps 26.68 to the left; e.g.
			// cloud x 1 and left child x 0.5 give 1.5 > 0. The mirror case moves the left child
			// 26.68 to the right.
			if(one.transform.localPosition.x + cloud.transform.localPosition.x > 0) {
				v3 = two.transform.localPosition;
				v3.x -= 26.68f;
				two.transform.localPosition = v3;
			}
			else if(two.transform.localPosition.x + cloud.transform.localPosition.x < 0) {
				v3 = one.transform.localPosition;
				v3.x += 26.68f;
				one.transform.localPosition = v3;
			}
		}

		void SetCamera() {
			Camera cam = camera;
			if (cam != null) {
				float imageScaleRatio = (float)Screen.width / (float)Screen.height;
				cam.orthographicSize = cameraScale;
				// farLeft = cameraScale * (1 - aspect) and farRight = -cameraScale * (2 *
				// imageRatio - aspect - 1). On a 750x1334 screen (aspect 0.562) with the default
				// imageRatio, these give about 2.92 and -160.6.
				farLeft = cameraScale * (1f - imageScaleRatio);
				farRight = -(cameraScale * (imageRatio - imageScaleRatio + imageRatio - 1f));
				uiOrigPos = ui.transform.localPosition;
				// Chapter 1 slot: 6.67 * 2 * (667 - 160 - 375) / 1334 = 1.32.
				uiOrigPos.x = cameraScale * (2f * (imageWidth / 2f - imageMargin - stageWidth / 2f) / imageWidth);
				ui.transform.localPosition = uiOrigPos;
				uiTargetPos = uiOrigPos.x;
				// World-position baseline that ScrollUI subtracts to get the container's offset.
				originalPosition = ui.transform.position;
				factor = (cameraScale * 2f) / Screen.height;
			}
			ScrollUI();
		}

		void Update() {
			if (isLock) {
				return;
			}

			// Starts a drag on mouse-down or on a first touch beginning, unless the pointer is
			// over an EventSystem UI object. The touch's fingerId is passed so that touch presses
			// are tested too.
			if ((Input.GetMouseButtonDown(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)) && !EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1)) {
				pressed = true;
				inputOrigPos = Input.mousePosition;
				uiOrigPos = ui.transform.localPosition;
				startChapter = GetChapter();
				lastSampleTime = Time.time;
				lastSamplePos = ui.transform.localPosition.x;
			}

			if (Input.GetMouseButtonUp(0)) {
				if(lastSampleTime != 0) {
					// Average speed over the whole drag in units per second; it is positive when
					// the map moved left toward later chapters.
					slideSpeed = (lastSamplePos - ui.transform.localPosition.x)/(Time.time - lastSampleTime);
					lastSampleTime = 0;
					lastSamplePos = 0;
				}
				pressed = false;
				inputOrigPos = Vector2.zero;
				lastInputXpos = 0;
				// A flick faster than 10 units/s that has not yet crossed into another chapter
				// steps one chapter in the flick direction. E.g. dragging from -13.68 to -16.68 in
				// 0.2 s gives 15; GetChapter is still 3, so the call is GotoChapter(4). Anything
				// else snaps to the nearest slot.
				if(Mathf.Abs(slideSpeed) > 10) {
					if(startChapter == GetChapter()) {
						if(slideSpeed < 0) {
							GotoChapter(startChapter - 1);
						}
						else {
							GotoChapter(startChapter + 1);
						}
					}
					else {
						GotoNearestChapter();
					}
				}
				else {
					GotoNearestChapter();
				}
				slideSpeed = 0;
				lastSampleTime = 0;
			}

			if(pressed) {
				Vector3 newPos = uiOrigPos;
				float deltaX = Input.mousePosition.x - inputOrigPos.x;
				if(deltaX != 0) {
					// Position is the press-time x plus total pointer travel times factor, so it
					// does not build up per-frame error.
					newPos.x += deltaX * factor;
					newPos.x = Mathf.Clamp(newPos.x, farRight, farLeft);
					ui.transform.localPosition = newPos;
					uiTargetPos = newPos.x - (lastInputXpos == 0 ? 0 : (lastInputXpos - Input.mousePosition.x) * 0.05f);
					uiTargetPos = Mathf.Clamp(newPos.x, farRight, farLeft);
					lastInputXpos = Input.mousePosition.x;
					ScrollUI();

					if(inPosition) {
						inPosition = false;
						if(OnPosition != null) {
							OnPosition(inPosition, 0);
						}
					}

					// Hitting the right clamp, which SetMaxChapter ties to the last open chapter,
					// ends the drag and calls the Lua lock UI function.
					if(uiTargetPos == farRight) {
						pressed = false;
						LuaVM.GetFunction("Profile.showStageLockUI").call();
					}
				}
			}
			else {
				// While released, SmoothDamp with a fresh zero velocity moves the map part of the
				// way each frame until it is within 0.1. OnPosition then fires once with the
				// settled chapter.
				if(Mathf.Abs(ui.transform.localPosition.x - uiTargetPos) > 0.1f) {
					float ref_velocity = 0;
					float newX = Mathf.SmoothDamp(ui.transform.localPosition.x, uiTargetPos, ref ref_velocity, slideTime);
					ui.transform.localPosition = new Vector3(newX, ui.transform.localPosition.y, ui.transform.localPosition.z);
					ScrollUI();
				}
				else {
					if(!inPosition) {
						inPosition = true;
						if(OnPosition != null) {
							OnPosition(inPosition, GetChapter());
						}
					}
				}
			}

			Vector3 cloudPos = cloud.transform.localPosition;
			// Clouds follow the map at 40% of its x for parallax, plus a steady drift of
			// cloudSpeed units per second.
			cloudPos.x = ui.transform.localPosition.x * 0.4f + (Time.time - starTime) * cloudSpeed;
			cloud.transform.localPosition = cloudPos;
			CheckCloud();
		}

		/// <summary>
		/// Clears the drag so that re-enabling does not resume a stale press.
		/// </summary>
		void OnDisable() {
			pressed = false;
		}

		public void ScrollUI() {
			if (OnAlphaChange != null) {
				OnAlphaChange(GetDistanceRatioToCenter());
			}
			SetChapterObj();
			// The container's world displacement since SetCamera is mapped through this camera's
			// viewport. It goes into the canvas camera's world space, or into screen pixels for an
			// overlay canvas, and is then passed to Lua.
			Vector3 titleScreenPos = ui.transform.position - originalPosition;
			if (canvas.renderMode != RenderMode.ScreenSpaceOverlay) {
				titleScreenPos = camera.WorldToViewportPoint(titleScreenPos);
				titleScreenPos = canvas.camera.ViewportToWorldPoint(titleScreenPos);
			} else {
				titleScreenPos = camera.WorldToViewportPoint(titleScreenPos);
				titleScreenPos = camera.ViewportToScreenPoint(titleScreenPos);
			}
			luaFunction.call(titleScreenPos);
		}

		/// <summary>
		/// Finds the nearest of 20 slot centers: slot i is at 1.32 - 7.5i for i &lt; 10 and at -9.2
		/// - 7.5i from i = 10, the extra 10.52 being extendMargin. A slot past maxChapter is
		/// stepped back by one, then the target is set and clamped; Update performs the move.
		/// </summary>
		public void GotoNearestChapter() {
			Vector3 localPos = ui.transform.localPosition;
			float oldMin = 10000000f;
			float distance = 0;
			int minPos = 0;
			for(int i = 0; i < 20; i++) {
				if(i < 10) {
					distance = Mathf.Abs(localPos.x - (cameraScale * (2f * (imageWidth / 2f - imageMargin - stageWidth / 2f) / imageWidth) - i * cameraScale * (2f * stageWidth / imageWidth)));
				}
				else {
					distance = Mathf.Abs(localPos.x - (cameraScale * (2f * (imageWidth / 2f - imageMargin - extendMargin / 2f - stageWidth / 2f) / imageWidth) - i * cameraScale * (2f * stageWidth / imageWidth)));
				}
				if(distance < oldMin) {
					oldMin = distance;
					minPos = i;
				}
			}
			if(minPos + 1 > maxChapter) {
				minPos--;
			}
			if(minPos < 10) {
				distance = cameraScale * (2f * (imageWidth / 2f - imageMargin - stageWidth / 2f) / imageWidth) - minPos * cameraScale * (2f * stageWidth / imageWidth);
			}
			else {
				distance = cameraScale * (2f * (imageWidth / 2f - imageMargin - extendMargin / 2f - stageWidth / 2f) / imageWidth) - minPos * cameraScale * (2f * stageWidth / imageWidth);
			}
			uiTargetPos = distance;
			uiTargetPos = Mathf.Clamp(uiTargetPos, farRight, farLeft);
		}

		/// <summary>
		/// Maps the container x to a prefab index with 13.34-unit spacing. |x| up to 73.37 gives
		/// floor(|x| / 13.34), e.g. 30 gives 2; 73.37 to 78.85 gives 6; beyond that, 7 plus whole
		/// steps past 78.85. Only that index and its two neighbours keep instances.
		/// </summary>
		public void SetChapterObj() {
			Vector3 p = ui.transform.localPosition;
			int current = 0;
			if(Mathf.Abs(p.x) <= 73.369995f) {
				current = Mathf.Max(Mathf.FloorToInt(Mathf.Abs(p.x) / 13.34f), 0);
			}
			else if(Mathf.Abs(p.x) >= 78.85f) {
				current = 7 + Mathf.Max(Mathf.FloorToInt((Mathf.Abs(p.x) - 76.11f - 2.74f) / 13.34f), 0);
			}
			else {
				current = 6;
			}
			for(int i = 0; i < chapterObj.Length; i++) {
				if(i != current && i != current + 1 && i != current - 1) {
					if(chapterObj[i] != null) {
						GameObject.Destroy(chapterObj[i]);
						chapterObj[i] = null;
					}
				}
				else {
					if(chapterObj[i] == null) {
						chapterObj[i] = GameObjectControl.Instant(Assets.Load<GameObject>("UI/Stage/" + chapterObjName[i]));
						chapterObj[i].transform.SetParent(ui.transform);
						p = Vector3.zero;
						p.x = i * 13.34f;

						// Prefab placement: index i < 6 at i * 13.34, index 6 at 76.11, later ones
						// from 85.52 in 13.34 steps.
						if (i < 6) {
							p.x = i * 13.34f;
						}
						else if (i == 6) {
							p.x = 76.11f;
						}
						else {
							p.x = 85.52f + (i - 7) * 13.34f;
						}

						chapterObj[i].transform.localPosition = p;
					}
				}
			}
		}

		/// <summary>
		/// Shows exactly one of the two fireEffects, swapping them each time fireEntity is the
		/// clicked object.
		/// </summary>
		void OnClick(GameObject go) {
			if(go == fireEntity) {
				showFire = !showFire;
				fireEffects[0].SetActive(showFire);
				fireEffects[1].SetActive(!showFire);
			}
		}

		/// <summary>
		/// Jumps without animation. Chapter n (1 to 20) sits at 1.32 - 7.5(n - 1), e.g. chapter 3
		/// at -13.68, and from chapter 11 a further 10.52 to the left. Position and target are set
		/// together so Update does not pull the map back.
		/// </summary>
		public void SetChapter(int chapter) {
			if(chapter < 1 || chapter > 20) {
				return;
			}
			uiOrigPos = ui.transform.localPosition;
			if(chapter <= 10) {
				uiOrigPos.x = cameraScale * (2f * (imageWidth / 2f - imageMargin - stageWidth / 2f) / imageWidth) - (chapter - 1) * cameraScale * (2f * stageWidth / imageWidth);
			}
			else {
				uiOrigPos.x = cameraScale * (2f * (imageWidth / 2f - imageMargin - extendMargin / 2f - stageWidth / 2f) / imageWidth) - (chapter - 1) * cameraScale * (2f * stageWidth / imageWidth);
			}
			ui.transform.localPosition = uiOrigPos;
			uiTargetPos = uiOrigPos.x;
			uiTargetPos = Mathf.Clamp(uiOrigPos.x, farRight, farLeft);
			ScrollUI();
		}

		/// <summary>
		/// Bounded only by chapter 20, not by maxChapter.
		/// </summary>
		public void SlideToNextChapter() {
			int chapter = GetChapter();
			if(chapter < 20) {
				SlideTo(chapter + 1);
			}
		}

		/// <summary>
		/// Tweens the container x over 1.5 s with InOutExpo easing, calling ScrollUI on each step.
		/// uiTargetPos is set to the same end point, so Update's settling agrees with the tween.
		/// </summary>
		private void SlideTo(int chapter) {
			if(chapter <= 10) {
				uiTargetPos = cameraScale * (2f * (imageWidth / 2f - imageMargin - stageWidth / 2f) / imageWidth) - (chapter - 1) * cameraScale * (2f * stageWidth / imageWidth);
			}
			else {
				uiTargetPos = cameraScale * (2f * (imageWidth / 2f - imageMargin - extendMargin / 2f - stageWidth / 2f) / imageWidth) - (chapter - 1) * cameraScale * (2f * stageWidth / imageWidth);
			}
			uiTargetPos = Mathf.Clamp(uiTargetPos, farRight, farLeft);
			Tween t = DOVirtual.Float(ui.transform.localPosition.x, uiTargetPos, 1.5f, (value) => {
				ui.transform.localPosition = new Vector3(value, ui.transform.localPosition.y, ui.transform.localPosition.z);
				ScrollUI();
			}).SetEase(Ease.InOutExpo);
			if(t != null) {
				t.OnComplete(()=>{ });
			}
		}

		private static TweenCallback te;
		/// <summary>
		/// Only sets the target; Update then damps toward it. Out-of-range chapters, including any
		/// above maxChapter, fall back to GotoNearestChapter.
		/// </summary>
		public void GotoChapter(int chapter) {
			if(chapter < 1 || chapter > 20 || chapter > maxChapter) {
				GotoNearestChapter();
				return;
			}
			if(chapter <= 10) {
				uiTargetPos = cameraScale * (2f * (imageWidth / 2f - imageMargin - stageWidth / 2f) / imageWidth) - (chapter - 1) * cameraScale * (2f * stageWidth / imageWidth);
			}
			else {
				uiTargetPos = cameraScale * (2f * (imageWidth / 2f - imageMargin - extendMargin / 2f - stageWidth / 2f) / imageWidth) - (chapter - 1) * cameraScale * (2f * stageWidth / imageWidth);
			}
			uiTargetPos = Mathf.Clamp(uiTargetPos, farRight, farLeft);
		}

		/// <summary>
		/// Returns the 1-based index of the nearest of the 20 slots, ignoring maxChapter; e.g. x =
		/// -16.68 is 3 from slot 3 and 4.5 from slot 4, so it returns 3.
		/// </summary>
		public int GetChapter() {
			Vector3 localPos = ui.transform.localPosition;
			float oldMin = 10000000f;
			float distance = 0;
			int minPos = 0;
			for(int i = 0; i < 20; i++) {
				if(i < 10) {
					distance = Mathf.Abs(localPos.x - (cameraScale * (2f * (imageWidth / 2f - imageMargin - stageWidth / 2f) / imageWidth) - i * cameraScale * (2f * stageWidth / imageWidth)));
				}
				else {
					distance = Mathf.Abs(localPos.x - (cameraScale * (2f * (imageWidth / 2f - imageMargin - extendMargin / 2f - stageWidth / 2f) / imageWidth) - i * cameraScale * (2f * stageWidth / imageWidth)));
				}
				if(distance < oldMin) {
					oldMin = distance;
					minPos = i;
				}
			}
			return minPos + 1;
		}

		/// <summary>
		/// Distance to the nearest slot divided by 3.75, half the 7.5 slot spacing. It is 0 at a
		/// center and 1 at a midpoint, e.g. x = -2.43 between chapters 1 and 2. It can exceed 1 in
		/// the wider gap before chapter 11.
		/// </summary>
		public float GetDistanceRatioToCenter() {
			Vector3 localPos = ui.transform.localPosition;
			float oldMin = 10000000f;
			float distance = 0;
			int minPos = 0;
			for(int i = 0; i < 20; i++) {
				if(i < 10) {
					distance = Mathf.Abs(localPos.x - (cameraScale * (2f * (imageWidth / 2f - imageMargin - stageWidth / 2f) / imageWidth) - i * cameraScale * (2f * stageWidth / imageWidth)));
				}
				else {
					distance = Mathf.Abs(localPos.x - (cameraScale * (2f * (imageWidth / 2f - imageMargin - extendMargin / 2f - stageWidth / 2f) / imageWidth) - i * cameraScale * (2f * stageWidth / imageWidth)));
				}
				if(distance < oldMin) {
					oldMin = distance;
					minPos = i;
				}
			}
			return oldMin / (cameraScale * (stageWidth / imageWidth));
		}

		/// <summary>
		/// Resizes the map to end after the given chapter. Width is 160 + 750 per chapter + 150
		/// pixels, or 8671 + 750 per chapter past 10, with the 150 doubled at 20. E.g. chapter 3
		/// gives 2560 / 1334 = 1.919 and, at aspect 0.562, farRight = -15.18, just past chapter 3
		/// at -13.68. Only the bounds change; the current position stays.
		/// </summary>
		public void SetMaxChapter(int chapter) {
			maxChapter = chapter;
			float style = 150f;
			if(chapter <= 10) {
				imageRatio = (160f + chapter * 750f + style) / 1334f;
			}
			else {
				if(chapter == 20) {
					imageRatio = (8671f + 750f * (chapter - 10) + style * 2f) / 1334f;
				}
				else {
					imageRatio = (8671f + 750f * (chapter - 10) + style) / 1334f;
				}
			}
			float imageScaleRatio = (float)Screen.width / (float)Screen.height;
			farRight = -(cameraScale * (imageRatio - imageScaleRatio + imageRatio - 1f));
		}
	}
}
