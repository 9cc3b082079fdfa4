/*
 * Runs the player tutorial as a chain of Unity coroutines that poll Lua-side UI state and guide
 * progress once per frame. Start records the singleton and launches GuideRoutine. GuideRoutine
 * reads the forced guide step from Lua, runs the matching step routines in order, several of which
 * set the next step through Profile.SetForceGuideProcessByRpc, and then hands off to FreeGuide,
 * which loops and picks optional feature guides by their status and by which UI is open. Most
 * steps highlight one control with MaskOther, a full-screen black mask and a pointer hand, then
 * wait on the public click flag, which nothing in this class sets to true, before UnMask puts the
 * moved objects back from storedArray. Update feeds the click, press and double-click flags that
 * the wait helpers reset and poll, and static coroutines report first-battle progress for the
 * device to a web endpoint, one request at a time through guideArray and deviceGuideProcessing.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using SLua;
using Spark;
using System.Security.Cryptography;
using Random = UnityEngine.Random;
using Datum = System.Collections.Generic.Dictionary<string, object>;
using Datums = System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>>;

namespace LorroVia
{
	/// <summary>
	/// Marked for SLua binding so that Lua scripts can reach this class and its public members,
	/// such as instance, click, guiding and SetFreeGuideTip.
	/// </summary>
	[CustomLuaClass]
	public class GuideManager : MonoBehaviour
	{
		/// <summary>
		/// Assigned in Start and cleared in OnDestroy, so it points at the most recently started
		/// manager and is null once that manager has been destroyed.
		/// </summary>
		public static GuideManager instance = null;

		/// <summary>
		/// Found by the object name "Canvas" in Start. Its camera turns screen points into canvas
		/// world space, and the canvas is the first parent of the black mask and the render-texture
		/// image.
		/// </summary>
		private Canvas canvas;
		/// <summary>
		/// Camera that draws the battle world; the first-battle guide uses it to project entity
		/// positions onto the screen.
		/// </summary>
		private Camera mainCam;
		/// <summary>
		/// Camera found as "EffectCam". The GetUIEffectPos helpers map points into its world space
		/// so that the spine hand lines up with UI elements.
		/// </summary>
		private Camera uiEffectCam;
		/// <summary>
		/// AudioSource added to this object in Start and reused for every narration clip. PlayAudio
		/// stops whatever it is still playing before loading the next clip.
		/// </summary>
		private AudioSource explain;
		/// <summary>
		/// Last entity spawned by this class. The battle guide polls its isDie flag to know when a
		/// wave or the boss has been killed.
		/// </summary>
		private EntityController ec;

		/// <summary>
		/// Set by Update when a left-button press is followed by its release, and read by
		/// WaitForClick.
		/// </summary>
		private bool clickDetected = false;
		/// <summary>
		/// Set by Update when two left-button releases come less than 0.2 s apart while
		/// enableDoubleClick is on.
		/// </summary>
		private bool doubleClickDetected = false;
		/// <summary>
		/// Click state machine: 0 means idle and 1 means pressed and waiting for the release that
		/// completes the click.
		/// </summary>
		private int clickProcess = 0;
		/// <summary>
		/// Turned on only during the bomb step of the first battle, so double-click detection and
		/// the ShowBomb call in Update happen only then.
		/// </summary>
		private bool enableDoubleClick = false;
		/// <summary>
		/// Real time of the last left-button release, measured with realtimeSinceStartup, used to
		/// time double clicks.
		/// </summary>
		private float lastMouseTime = 0;

		/// <summary>
		/// Created on first use by MaskOther. It renders only the "guide" layer into a render
		/// texture so that a world object can appear above the black mask.
		/// </summary>
		private Camera guideCam;
		/// <summary>
		/// Full-screen darkening image created by CreateBlackMask. It sits last among its siblings
		/// so that everything except the re-parented target is drawn under it.
		/// </summary>
		private Image blackMask;
		/// <summary>
		/// Canvas image that shows guideCam's render texture. It is placed next to the highlighted
		/// UI object so the world object appears in the unmasked layer.
		/// </summary>
		private RawImage guideRawImg;

		/// <summary>
		/// Set on any left-button press. WaitForPress clears it and then waits for the next press.
		/// </summary>
		private bool pressDetected = false;
		/// <summary>
		/// While true, MaskOther also tells Lua to enable its own mask. StageRoutine sets it only
		/// for its first highlighted button.
		/// </summary>
		private bool enableMask = false;
		/// <summary>
		/// Public flag that ends WaitForUIClick, WaitForCellClick and WaitForAnimClick. Those
		/// methods reset it to false and only code outside this class sets it to true.
		/// </summary>
		public bool click = false;
		/// <summary>
		/// Maps each object moved by MaskOther to its original parent, sibling index and layer, and
		/// UnMask removes the entry when it restores the object. Because Dictionary.Add throws on a
		/// duplicate key, an object must be unmasked before it can be masked again.
		/// </summary>
		private Dictionary<GameObject, OrigPositionInfo> storedArray = new Dictionary<GameObject, OrigPositionInfo>();

		/// <summary>
		/// Device-level first-battle step. GetDeviceFirstBattleInfo sets it to 5 before sending its
		/// request and replaces it with the server's dotId only when the request succeeds and the
		/// reply carries one.
		/// </summary>
		public static int DeviceGuideStep = 0;
		/// <summary>
		/// Base address for production progress requests; debug builds use a different host
		/// instead.
		/// </summary>
		public static string DeviceGuideUrl = "http://stats.example";
		/// <summary>
		/// True while a SetDeviceFirstBattleInfoRoutine request is in flight, so later routines
		/// queue behind it.
		/// </summary>
		public static bool deviceGuideProcessing = false;
		/// <summary>
		/// Steps waiting to be reported by SetDeviceFirstBattleInfoRoutine, in the order the
		/// routines were started; each routine removes its own step when it ends.
		/// </summary>
		public static List<int> guideArray = new List<int>();

		/// <summary>
		/// True while a step routine is driving the UI. It is public so that code outside the class
		/// can check whether a guide is in progress.
		/// </summary>
		public bool guiding = false;
		/// <summary>
		/// Animated pointer hand, created on first use by GetSpineHand and reused for every step.
		/// </summary>
		private GameObject spineHand = null;
		/// <summary>
		/// Time scale saved by PauseGame and restored by ResumeGame.
		/// </summary>
		private float storedTimeScale = 0;
		/// <summary>
		/// True while DecomposeRoutine runs, so SetFreeGuideTip ignores tip requests and no tip
		/// coroutine competes with that guide.
		/// </summary>
		private bool decomposeGuiding = false;

		/// <summary>
		/// Uses a chain of separate ifs rather than else-ifs, and each if reads the step from Lua
		/// again after the previous routine has finished. If a routine moves the step forward, the
		/// next if runs in the same pass. For example, at step 5 NickNameRoutine sets 6, so
		/// SummonPetRoutine runs next. If a routine leaves the step unchanged, every later test
		/// fails and the coroutine ends without reaching FreeGuide.
		/// </summary>
		IEnumerator GuideRoutine()
		{
			CallLuaFunction("Profile.ResetTipsAlreadyShow", null);
		
			// Steps 0 to 4 all belong to the scripted first battle, which FirstBattleRoutine runs
			// from start to finish.
			if (GetGuideProcess() < 5)
			{
				yield return StartCoroutine(FirstBattleRoutine());
			}
			
			// Every later step drives MainUI, so the routine waits until Lua reports a MainUI
			// instance. This also covers the return from the battle scene.
			while (!MainUIAvailable())
			{
				yield return new WaitForEndOfFrame();
			}
			if (GetGuideProcess() == 5)
			{
				yield return StartCoroutine(NickNameRoutine());
			}
			if (GetGuideProcess() == 6)
			{
				yield return StartCoroutine(SummonPetRoutine());
			}
			if (GetGuideProcess() == 7)
			{
				yield return StartCoroutine(FormationRoutine());
			}
			if (GetGuideProcess() == 8)
			{
				yield return StartCoroutine(PetUpgradeRoutine());
			}
			if (GetGuideProcess() == 9)
			{
				yield return StartCoroutine(TaskRoutine());
			}
			if (GetGuideProcess() == 10)
			{
				yield return StartCoroutine(EquipRoutine());
			}
			if (GetGuideProcess() == 11)
			{
				yield return StartCoroutine(StrRoutine());
			}
			// Steps 12 to 14 all enter StageRoutine, which exits at once if the step has already
			// reached 15 by the time MainUI is up.
			if (GetGuideProcess() >= 12 && GetGuideProcess() < 15)
			{
				yield return StartCoroutine(StageRoutine());
			}
			if (GetGuideProcess() == 15)
			{
				yield return StartCoroutine(VitalityRoutine());
			}
			// Any step above 15 means the forced tutorial is finished, and FreeGuide takes over
			// with its endless polling loop.
			if (GetGuideProcess() > 15)
			{
				yield return StartCoroutine(FreeGuide());
			}
			yield return null;
		}

		/// <summary>
		/// Looks up scene objects by name. If "Canvas", "Main Camera" or "EffectCam" is missing,
		/// GetComponent is called on null and Start throws before the guide coroutine is started.
		/// </summary>
		void Start()
		{
			instance = this;
			canvas = GameObject.Find("Canvas").GetComponent<Canvas>();
			mainCam = GameObject.Find("Main Camera").GetComponent<Camera>();
			uiEffectCam = GameObject.Find("EffectCam").GetComponent<Camera>();
			explain = gameObject.AddComponent<AudioSource>();
			StartCoroutine(GuideRoutine());
		}

		/// <summary>
		/// Fetches localized text from Lua by key. A null result becomes an empty string, but a
		/// result that is not a string becomes null through the 'as' cast.
		/// </summary>
		public string GetDesc(string key)
		{
			object str = CallLuaFunction("Profile.GetDesc", key);
			if (str != null)
			{
				return str as string;
			}
			return string.Empty;
		}

		/// <summary>
		/// Creates the hand on the first call and keeps it hidden until SetSpineHand shows it.
		/// Every later call returns the same object.
		/// </summary>
		public GameObject GetSpineHand()
		{
			if (spineHand == null)
			{
				spineHand = GameObjectControl.Instant(Spark.Assets.Load<GameObject>(Util.GetVid("define_xinshouyindaoHand")));
				spineHand.SetActive(false);
			}
			return spineHand;
		}

		/// <summary>
		/// The position is usually a point in uiEffectCam space. z is forced to 0, then the hand is
		/// shifted right and down. For example, a target at (1, 2, 5) puts the hand at (1.28, 1.55,
		/// 0). When show is false the position is ignored.
		/// </summary>
		public void SetSpineHand(bool show, Vector3 pos)
		{
			GetSpineHand().SetActive(show);
			if (show)
			{
				pos.z = 0;
				spineHand.transform.position = pos + new Vector3(0.28f, -0.45f, 0);
			}
		}

		/// <summary>
		/// Builds the mask only once. The anchors span 0 to 1 with zero offsets, so the image
		/// stretches over the whole canvas at any resolution.
		/// </summary>
		private void CreateBlackMask()
		{
			if (blackMask == null)
			{
				GameObject obj = GameObjectControl.Instant(Spark.Assets.Load<GameObject>(Util.GetVid("define_blackmask")));
				blackMask = obj.GetComponent<Image>();
				obj.transform.SetParent(canvas.transform);
				blackMask.transform.localPosition = Vector3.zero;
				blackMask.rectTransform.offsetMax = blackMask.rectTransform.offsetMin = Vector2.zero;
				blackMask.rectTransform.anchorMin = Vector2.zero;
				blackMask.rectTransform.anchorMax = Vector2.one;
				blackMask.rectTransform.pivot = new Vector2(0.5f, 0.5f);
			}
			// Every call moves the mask to the end of the sibling list so it draws over everything
			// already on the canvas, then re-enables it.
			blackMask.transform.SetAsLastSibling();
			blackMask.enabled = true;
		}

		/// <summary>
		/// Brings the target above the black mask by re-parenting it next to the mask, and records
		/// where it came from in storedArray so UnMask can put it back. When a world animation
		/// object is given, it is moved to the "guide" layer, rendered by guideCam into a texture,
		/// and that texture is shown just below the target. All guide and tip highlighting passes
		/// through here, so a change to the sibling ordering affects every step.
		/// </summary>
		public void MaskOther(GameObject uiObj, GameObject animation)
		{
			CreateBlackMask();
			// Lua's own mask is turned off and main UI effects are hidden, because the black mask
			// now does the darkening.
			CallLuaFunction("GuideUIController.SetMask", false);
			CallLuaFunction("Profile.HideMainUIEffect", null);
			// Only StageRoutine's first button sets enableMask, which makes Lua enable its extra
			// mask for that one step.
			if (enableMask)
			{
				CallLuaFunction("GuideUIController.EnableMask", true);
			}
			// A null uiObj is allowed: only the mask and, if given, the animation are handled.
			if (uiObj != null)
			{
				OrigPositionInfo obj = new OrigPositionInfo();
				obj.index = uiObj.transform.GetSiblingIndex();
				obj.parent = uiObj.transform.parent;
				storedArray.Add(uiObj, obj);
				// The target takes the mask's parent, and index mask+1 puts it directly after the
				// mask so it draws above the darkening. For example, with the mask at index 4 the
				// target lands at 5.
				uiObj.transform.SetParent(blackMask.transform.parent);
				uiObj.transform.SetSiblingIndex(blackMask.transform.GetSiblingIndex()+1);
				// When an animation goes with the button, the button is made non-interactable.
				// WaitForAnimClick later passes the click to MainUIController.OnClick instead.
				if (animation != null)
				{
					Button btn = uiObj.GetComponent<Button>();
					if (btn != null)
					{
						btn.interactable = false;
					}
				}
			}
			
			if (animation != null)
			{
				// Main UI sliding is switched off while a world object is highlighted, which keeps
				// its projected position from drifting away from the hand. UnMask switches it back
				// on.
				MainUIController.enableSlide = false;
				// Created once with a transparent clear, orthographic size 6.65, a clip range of 0
				// to 100 and depth 25. The culling mask is a single bit for the "guide" layer, so
				// only objects moved there are drawn.
				if (guideCam == null)
				{
					GameObject obj = new GameObject("guideCam");
					guideCam = obj.AddComponent<Camera>();
					guideCam.backgroundColor = Color.clear;
					guideCam.cullingMask = 1 << LayerMask.NameToLayer("guide");
					guideCam.clearFlags = CameraClearFlags.SolidColor;
					guideCam.orthographic = true;
					guideCam.orthographicSize = 6.65f;
					guideCam.nearClipPlane = 0;
					guideCam.farClipPlane = 100;
					guideCam.depth = 25;
				}
				guideCam.enabled = true;
				// The animation's layer is saved along with its parent and index, because UnMask
				// restores only the layer for animations.
				OrigPositionInfo anim_info = new OrigPositionInfo();
				anim_info.index = animation.transform.GetSiblingIndex();
				anim_info.parent = animation.transform.parent;
				anim_info.layer = animation.layer;
				storedArray.Add(animation, anim_info);
				// Puts the animation on the "guide" layer so guideCam draws it into the render
				// texture.
				Util.SetLayerAll(animation.transform, LayerMask.NameToLayer("guide"));
				// Built once: an 800x800 render texture with a 24-bit depth buffer is shared by
				// guideCam and the image. The image is anchored at the canvas centre and sized
				// 1334x1334, so the texture is scaled up to fill that square.
				if (guideRawImg == null)
				{
					GameObject obj = GameObjectControl.Instant(Spark.Assets.Load<GameObject>(Util.GetVid("define_guideraw_img")));
					guideRawImg = obj.GetComponent<RawImage>();
					RenderTexture rt = new RenderTexture(800, 800, 24);
					guideRawImg.texture = rt;
					guideCam.targetTexture = rt;
					obj.transform.SetParent(canvas.transform);
					guideRawImg.rectTransform.offsetMax = guideRawImg.rectTransform.offsetMin = new Vector2(0.5f, 0.5f);
					guideRawImg.rectTransform.anchorMin = new Vector2(0.5f, 0.5f);
					guideRawImg.rectTransform.anchorMax = new Vector2(0.5f, 0.5f);
					guideRawImg.rectTransform.sizeDelta = new Vector2(1334, 1334);
					guideRawImg.transform.localPosition = Vector3.zero;
					guideRawImg.transform.localScale = Vector3.one;
				}
				guideRawImg.enabled = true;
				// Inserting the image at uiObj's index pushes uiObj up by one, so the button still
				// draws over the rendered animation and both stay above the mask.
				if (uiObj != null)
				{
					guideRawImg.transform.SetParent(uiObj.transform.parent);
					guideRawImg.transform.SetSiblingIndex(uiObj.transform.GetSiblingIndex());
				}
				else
				{
					// With no UI object, the image takes the mask's index, which pushes the mask
					// one place above it.
					guideRawImg.transform.SetParent(blackMask.transform.parent);
					guideRawImg.transform.SetSiblingIndex(blackMask.transform.GetSiblingIndex());
				}
			}
		}

		/// <summary>
		/// Undoes MaskOther for the same pair of objects. Objects without a storedArray entry are
		/// left where they are, so calling it twice is harmless. The mask is disabled but not
		/// destroyed, and the guide camera and image are disabled only when the animation had been
		/// stored.
		/// </summary>
		public void UnMask(GameObject uiObj, GameObject animation)
		{
			if (uiObj != null)
			{
				// Builds the mask here only so that it can be disabled, which keeps the later code
				// from dereferencing null.
				if (blackMask == null)
				{
					GameObject obj = GameObjectControl.Instant(Spark.Assets.Load<GameObject>(Util.GetVid("define_blackmask")));
					blackMask = obj.GetComponent<Image>();
					obj.transform.SetParent(canvas.transform);
					blackMask.transform.localPosition = Vector3.zero;
					blackMask.rectTransform.offsetMax = blackMask.rectTransform.offsetMin = Vector2.zero;
					blackMask.rectTransform.anchorMin = Vector2.zero;
					blackMask.rectTransform.anchorMax = Vector2.one;
					blackMask.rectTransform.pivot = new Vector2(0.5f, 0.5f);
				}
				blackMask.enabled = false;
				// Makes the button interactable again, matching the disable done by MaskOther when
				// an animation was passed.
				if (animation != null)
				{
					Button btn = uiObj.GetComponent<Button>();
					if (btn != null)
					{
						btn.interactable = true;
					}
				}
				// The parent is restored before the sibling index, because the saved index refers
				// to the original parent's child list.
				if (storedArray.ContainsKey(uiObj))
				{
					OrigPositionInfo info = storedArray[uiObj];
					uiObj.transform.SetParent(info.parent);
					uiObj.transform.SetSiblingIndex(info.index);
					storedArray.Remove(uiObj);
				}
			}

			if (animation != null)
			{
				MainUIController.enableSlide = true;
				if (storedArray.ContainsKey(animation))
				{
					OrigPositionInfo info = storedArray[animation];
					Util.SetLayerAll(animation.transform, info.layer);
					storedArray.Remove(animation);
					// guideCam and guideRawImg exist at this point because MaskOther created them
					// in the same call that stored the animation.
					guideCam.enabled = false;
					guideRawImg.enabled = false;
				}
			}
		}

		/// <summary>
		/// Both Chinese variants share the CN narration folder, and English or any other language
		/// falls back to the EN folder.
		/// </summary>
		private string GetLangDir()
		{
			if (Localization.language == "English")
			{
				return "Game_Guidance_EN";
			}
			if (Localization.language == "Chinese_Simplified")
			{
				return "Game_Guidance_CN";
			}
			if (Localization.language == "Chinese_Traditional")
			{
				return "Game_Guidance_CN";
			}
			return "Game_Guidance_EN";
		}

		/// <summary>
		/// Only English clips carry a file-name suffix. Every other language, including unknown
		/// ones, uses the bare name.
		/// </summary>
		private string GetLangExt()
		{
			if (Localization.language == "English")
			{
				return "_English";
			}
			if (Localization.language == "Chinese_Simplified")
			{
				return string.Empty;
			}
			if (Localization.language == "Chinese_Traditional")
			{
				return string.Empty;
			}
			return string.Empty;
		}

		/// <summary>
		/// Narration plays only when sound is on. The clip path is built as
		/// "Audio/&lt;dir&gt;/guidance_&lt;name&gt;&lt;ext&gt;.ogg"; for English and name "01" that
		/// is "Audio/Game_Guidance_EN/guidance_01_English.ogg". A clip that does not load is
		/// silently skipped.
		/// </summary>
		private void PlayAudio(string audioName)
		{
			if (Util.soundOn && explain != null)
			{
				if (explain.isPlaying)
				{
					explain.Stop();
				}
				AudioClip clip = Util.GetAutioClip("Audio/" + GetLangDir() + "/guidance_" + audioName + GetLangExt() + ".ogg");
				
				if (clip != null)
				{
					explain.clip = clip;
					// Background music and the game's sound volume drop to half while the voice
					// plays.
					Util.SetBGMVolume(0.5f, 0);
					Game.instance.soundVolume = 0.5f;
					explain.Play();
					// RecoverBGM is scheduled for the clip's length in whole milliseconds; a 3.257
					// s clip gives 3257 ms.
					Action action = new Action(RecoverBGM);
					Spark.Scheduler.Timeout(action, Mathf.FloorToInt(clip.length * 1000));
				}
			}
		}

		/// <summary>
		/// A timer may fire for a clip that a newer PlayAudio call has already replaced. Volumes
		/// return to full only when nothing is playing or the current clip is within 0.02 s of its
		/// end, so an old timer does not raise the music under a newer voice line.
		/// </summary>
		private void RecoverBGM()
		{
			if (explain != null)
			{
				if (!explain.isPlaying || (explain.time + 0.02f >= explain.clip.length))
				{
					Util.SetBGMVolume(1, 0);
					Game.instance.soundVolume = 1;
				}
			}
		}

		/// <summary>
		/// A paused source reports isPlaying as false, so the next RecoverBGM timer restores full
		/// volume even though the clip did not finish.
		/// </summary>
		private void PauseAudio()
		{
			if (explain != null)
			{
				explain.Pause();
			}
		}

		private void StopAudio()
		{
		}

		/// <summary>
		/// Runs every frame to turn raw mouse input into the flags that the wait helpers poll.
		/// Releasing the G key spawns an entity into ec.
		/// </summary>
		private void Update()
		{
			if (Input.GetKeyUp(KeyCode.G))
			{
				ec = Game.instance.SpawnEntity("normal", "mob_xiaotixing_huojiantuijinqizhu_from_right");
			}
			if (Input.GetMouseButtonDown(0))
			{
				pressDetected = true;
				// A new press clears any earlier click, so a click counts only when its own
				// release arrives.
				clickDetected = false;
				if (clickProcess == 0)
				{
					clickProcess = 1;
				}
			}
			// The release completes a click only after a press recorded by this component.
			// clickProcess then returns to 0 for the next click.
			if (Input.GetMouseButtonUp(0) && clickProcess == 1)
			{
				clickDetected = true;
				clickProcess = 0;
			}
			// Uses real time so double clicks still register while PauseGame has stopped game
			// time. For example, releases at 10.00 s and 10.15 s are 0.15 s apart, which is under
			// 0.2 s, so a double click is recorded and ShowBomb is called.
			if (Input.GetMouseButtonUp(0) && enableDoubleClick)
			{
				if (Time.realtimeSinceStartup - lastMouseTime < 0.2f)
				{
					doubleClickDetected = true;
					Game.instance.ShowBomb();
				}
				lastMouseTime = Time.realtimeSinceStartup;
			}
		}

		/// <summary>
		/// Calls the Lua VM directly rather than through CallLuaFunction, so it is not guarded by
		/// Main.instance. A null result converts to 0.
		/// </summary>
		private int GetGuideProcess()
		{
			return Convert.ToInt32(Spark.Lua.LuaVM.GetFunction("Profile.GetGuideProcess").call());
		}

		private bool BattleUIAvailable()
		{
			object ui = CallLuaFunction("Profile.GetUI", "BattleUI");
			LuaTable ui_t = (LuaTable)ui;
			return (ui_t["instance"] != null);
		}

		private bool MainUIAvailable()
		{
			object ui = CallLuaFunction("Profile.GetUI", "MainUI");
			LuaTable ui_t = (LuaTable)ui;
			return (ui_t["instance"] != null);
		}

		private bool NickNameUIAvailable()
		{
			object ui = CallLuaFunction("Profile.GetUI", "RandomNameUI");
			LuaTable ui_t = (LuaTable)ui;
			return (ui_t["instance"] != null);
		}

		private bool SummonUIAvailable()
		{
			object ui = CallLuaFunction("Profile.GetUI", "SummonUI");
			LuaTable ui_t = (LuaTable)ui;
			return (ui_t["instance"] != null);
		}

		/// <summary>
		/// Returns true when Lua's record for the named UI has a non-null instance. The cast throws
		/// if Lua returns anything other than a table. The fixed-name helpers above use the same
		/// test.
		/// </summary>
		private bool UIAvailable(string uiName)
		{
			object ui = CallLuaFunction("Profile.GetUI", uiName);
			LuaTable ui_t = (LuaTable)ui;
			return (ui_t["instance"] != null);
		}

		/// <summary>
		/// Reads the focus field of the UI's instance table to decide whether that UI is the
		/// topmost one; an absent instance gives false. The cast to bool throws if focus is
		/// missing.
		/// </summary>
		private bool IsUITop(string uiName)
		{
			object ui = CallLuaFunction("Profile.GetUI", uiName);
			LuaTable ui_t = (LuaTable)ui;
			if (ui_t["instance"] != null)
			{
				LuaTable ins_t = ui_t["instance"] as LuaTable;
				return (bool)ins_t["focus"];
			}
			return false;
		}

		/// <summary>
		/// Returns the typeId of the open ActivityUI, or 0 when no instance exists. FreeGuide
		/// starts the sign-in and gold guides only for type 1.
		/// </summary>
		private int GetAcitivityType()
		{
			object ui = CallLuaFunction("Profile.GetUI", "ActivityUI");
			LuaTable ui_t = (LuaTable)ui;
			if (ui_t["instance"] != null)
			{
				LuaTable ins_t = ui_t["instance"] as LuaTable;
				return Convert.ToInt32(ins_t["typeId"]);
			}
			return 0;
		}

		/// <summary>
		/// Completes once the button is held and the pointer moves more than distance screen pixels
		/// from where the press began. Releasing early restarts the wait from the next press. With
		/// distance 50, a 30-pixel drag followed by release restarts, while a 60-pixel drag
		/// completes.
		/// </summary>
		IEnumerator WaitForSlideRoutine(float distance)
		{
			bool complete = false;
			Vector3 origMousePos = Vector3.zero;
			while (!complete)
			{
				while ( !Input.GetMouseButton(0) )
				{
					yield return new WaitForEndOfFrame();
				}
				// Each new press resets the start point, so distance is measured from the start of
				// the current drag.
				origMousePos = Input.mousePosition;
				while (Input.GetMouseButton(0))
				{
					if (Vector3.Magnitude(Input.mousePosition - origMousePos) > distance)
					{
						complete = true;
						break;
					}
					yield return new WaitForEndOfFrame();
				}
			}
			yield return null;
		}

		/// <summary>
		/// Clears the click flags on entry so that a click made before the wait does not end it.
		/// With timeLimit on, the wait also ends after 5 s of real time, with or without a click.
		/// </summary>
		IEnumerator WaitForClick(bool timeLimit = true)
		{
			float startTime = Time.realtimeSinceStartup;
			clickDetected = false;
			clickProcess = 0;
			while (!clickDetected)
			{
				if (timeLimit && (Time.realtimeSinceStartup - startTime >= 5) )
				{
					break;
				}
				yield return new WaitForEndOfFrame();
			}
			yield return new WaitForEndOfFrame();
			yield return null;	//avoid click UIButton again
		}

		/// <summary>
		/// Ends on the next left-button press anywhere on screen, with no timeout.
		/// </summary>
		IEnumerator WaitForPress()
		{
			pressDetected = false;
			while (!pressDetected)
			{
				yield return new WaitForEndOfFrame();
			}
		}

		/// <summary>
		/// Points the hand at a named canvas object and waits, with no time limit, for a click
		/// anywhere. A missing target ends the routine at once without waiting, after Lua's mask
		/// has already been turned off.
		/// </summary>
		IEnumerator ShowGuideTipsWaitForClick(string targetName, Vector3 offset, bool hideHand = true)
		{
			CallLuaFunction("GuideUIController.SetMask", false);
			GameObject target = GameObject.Find(targetName);
			if (target == null)
			{
				yield break;
			}
			Vector3 pos = GetUIEffectPosFromCanvasUI(target.transform.position);
			SetSpineHand(true, pos + offset);
			yield return StartCoroutine(WaitForClick(false));
			if (hideHand)
			{
				SetSpineHand(false, Vector3.zero);
			}
		}

		/// <summary>
		/// Same as the click version, but it ends on the next press rather than on a full click,
		/// and the hand is always hidden afterwards.
		/// </summary>
		IEnumerator ShowGuideTipsWaitForPress(string targetName, Vector3 offset)
		{
			CallLuaFunction("GuideUIController.SetMask", false);
			GameObject target = GameObject.Find(targetName);
			if (target == null)
			{
				yield break;
			}
			Vector3 pos = GetUIEffectPosFromCanvasUI(target.transform.position);
			SetSpineHand(true, pos + offset);
			yield return StartCoroutine(WaitForPress());
			SetSpineHand(false, Vector3.zero);
		}

		/// <summary>
		/// lastMouseTime is reset to 0 so that the first release cannot pair with one made before
		/// this wait. Update sets the flag only while enableDoubleClick is on.
		/// </summary>
		IEnumerator WaitForDoubleClick()
		{
			doubleClickDetected = false;
			lastMouseTime = 0;
			while (!doubleClickDetected)
			{
				yield return new WaitForEndOfFrame();
			}
			yield return null;	//avoid click again
		}

		/// <summary>
		/// PauseGame and ResumeGame must alternate. A second pause before a resume would save a
		/// time scale of 0, and the resume would then leave the game stopped.
		/// </summary>
		void PauseGame()
		{
			storedTimeScale = Time.timeScale;
			TimeUtil.SetTimeScale(0.0f);
			Game.instance.input.enabled = false;
		}

		/// <summary>
		/// Restores whatever scale PauseGame saved and gives input back to the game.
		/// </summary>
		void ResumeGame()
		{
			TimeUtil.SetTimeScale(storedTimeScale);
			Game.instance.input.enabled = true;
		}

		/// <summary>
		/// Converts a battle-world point through the main camera to the screen, then into canvas
		/// world space, then asks Lua for the matching local position of the hand. Vector3.zero is
		/// returned when Lua gives back anything that is not a Vector3.
		/// </summary>
		private Vector3 GetUIPos(Vector3 posInGameWorld)
		{
			Vector3 ret = mainCam.WorldToScreenPoint(posInGameWorld);
			ret = canvas.camera.ScreenToWorldPoint(ret);
			object str = CallLuaFunction("GuideUIController.GetHandLocalPos", ret);
			if (str is Vector3)
			{
				return (Vector3)str;
			}
			return Vector3.zero;
		}

		/// <summary>
		/// Projects a point through the camera on the first MainUIController found in the scene,
		/// then into canvas world space. Vector3.zero is returned when no controller exists.
		/// </summary>
		private Vector3 GetUIPosFromMainUI(Vector3 posInWorld)
		{
			MainUIController[] mainUIs = FindObjectsOfType(typeof(MainUIController)) as MainUIController[];
			if(mainUIs.Length>0){
                Vector3 ret = mainUIs[0].GetComponent<Camera>().WorldToScreenPoint(posInWorld);
			    ret = canvas.camera.ScreenToWorldPoint(ret);
			    return ret;
            }
			return Vector3.zero;
		}

		/// <summary>
		/// Projects a MainUI world point into the effect camera's space. This throws if
		/// MainUIController.instance is null.
		/// </summary>
		private Vector3 GetUIEffectPosFromMainUI(Vector3 posInWorld)
		{
			Vector3 ret = MainUIController.instance.GetComponent<Camera>().WorldToScreenPoint(posInWorld);
			ret = uiEffectCam.ScreenToWorldPoint(ret);
			return ret;
		}

		/// <summary>
		/// Converts a canvas UI position into the effect camera's world space so the spine hand,
		/// which that camera draws, overlays the UI element.
		/// </summary>
		private Vector3 GetUIEffectPosFromCanvasUI(Vector3 posInWorld)
		{
			Vector3 ret = canvas.camera.WorldToScreenPoint(posInWorld);
			ret = uiEffectCam.ScreenToWorldPoint(ret);
			return ret;
		}

        /// <summary>
        /// Scripted first battle: drag to move, pick up a power-up, pick up a fire element, see the
        /// boss weak point, then use bombs. Each phase retries until the game state shows it was
        /// done, and SetDeviceFirstBattleInfo stores steps 1 to 5 as the phases pass. Flags raised
        /// at the start are lowered only at the very end.
        /// </summary>
        IEnumerator FirstBattleRoutine()
        {
            Vector3 from = Vector3.one;
            Game.instance.isGuide = true;
            guiding = true;
            // XML parsing is paused for the whole battle guide and resumed just before the UI
            // closes.
            XMLDataLoader.pauseParsingThread = true;
            // Waits for the battle's opening animation before showing anything.
            while (!Game.instance.startAnimationDone)
            {
                yield return new WaitForEndOfFrame();
            }
            CallLuaFunction("Profile.ResetTipsAlreadyShow", null);
            SetDeviceFirstBattleInfo(1);
            // Bombs stay disabled until the bomb phase at the end, so they cannot be used earlier.
            Game.instance.bombEnabled = false;
            CallLuaFunction("GuideUIController.OpenUI", null);
            PlayAudio("01");
            CallLuaFunction("GuideUIController.ShowInfo", GetDesc("guide_info1"));
            // The hand slides horizontally from -200 to 200 at the plane's height. The cast throws
            // if Lua does not return a Vector3.
            Vector3 curPos = (Vector3)CallLuaFunction("GuideUIController.GetHandLocalPos", Game.instance.plane.render.transform.position);
            Vector3 to = new Vector3(200, curPos.y, 0);
            from = new Vector3(-200, curPos.y, 0);
            CallLuaFunction("GuideUIController.ShowHand", from, to);
            // Any drag longer than 50 pixels counts as the player having moved the plane.
            yield return StartCoroutine(WaitForSlideRoutine(50));
            CallLuaFunction("GuideUIController.HideInfo", null);
            CallLuaFunction("GuideUIController.HideHand", null);
            SetDeviceFirstBattleInfo(2);
            StopAudio();
            yield return new WaitForSeconds(2);
            bool propsComplete = false;
            EntityController props = null;
            // Spawns a harmless wave each pass until a power-up drop has been picked up and has
            // given the plane a power buff. A pass with no drop, or with no buff afterwards,
            // simply spawns another wave.
            while (!propsComplete)
            {
                ec = Game.instance.SpawnEntity("harmless_left", "mob_xinshou_chuibangzhu_left_5_vxing");
                while (!ec.isDie)
                {
                    yield return new WaitForEndOfFrame();
                }
                yield return new WaitForSeconds(0.1f);
                // The drop is looked up 0.1 s after the wave dies, giving it time to appear.
                props = Game.instance.GetEntityById("drop_item_power_up");
                if (props != null)
                {
                    // Waits until the drop is within 500 units of the plane, or until it is gone,
                    // before pausing the game.
                    while (!props.isDie && Vector2.Distance(props.position, Game.instance.plane.position) > 500)
                    {
                        yield return new WaitForEndOfFrame();
                    }
                    PauseGame();

                    // Both the plane and the drop are converted from the main camera to the
                    // screen, then to canvas space, then to the hand's local coordinates, so the
                    // hand slides from the plane to the drop.
                    from = Game.instance.plane.render.transform.position;
                    from = mainCam.WorldToScreenPoint(from);
                    from = canvas.camera.ScreenToWorldPoint(from);

                    to = props.render.transform.position;
                    to = mainCam.WorldToScreenPoint(to);
                    to = canvas.camera.ScreenToWorldPoint(to);
                    object localPos = CallLuaFunction("GuideUIController.GetHandLocalPos", to);
                    if (localPos is Vector3)
                    {
                        to = (Vector3)localPos;
                        localPos = CallLuaFunction("GuideUIController.GetHandLocalPos", from);
                        from = (Vector3)localPos;
                        PlayAudio("02");
                        CallLuaFunction("GuideUIController.ShowInfo", GetDesc("guide_info2"));
                        Vector3 infoPos = GetUIPos(props.render.transform.position);
                        // The hint is centred horizontally, 200 units above the drop.
                        infoPos.x = 0;
                        infoPos.y += 200;
                        CallLuaFunction("GuideUIController.SetInfoPosition", infoPos);
                        CallLuaFunction("GuideUIController.ShowHand", from, to);
                        // Measured with realtimeSinceStartup, because the game's time scale was
                        // just set to zero and scaled waits would not advance.
                        float startSlideTime = Time.realtimeSinceStartup;
                        while ( (Time.realtimeSinceStartup - startSlideTime) < 0.5f)
                        {
                            yield return new WaitForEndOfFrame();
                        }
                        // Only a 2-pixel drag is needed here, because the hand already shows the
                        // direction to move.
                        yield return StartCoroutine(WaitForSlideRoutine(2));
                        CallLuaFunction("GuideUIController.HideInfo", null);
                        CallLuaFunction("GuideUIController.HideHand", null);
                        StopAudio();
                        ResumeGame();
                        // After resuming, follows the drop until it dies. If it falls below the
                        // bottom edge of the screen (y < 0), it is killed so the loop cannot wait
                        // forever.
                        while (true)
                        {
                            if ((props == null) || props.isDie)
                            {
                                break;
                            }
                            Vector3 pos = mainCam.WorldToScreenPoint(props.render.transform.position);
                            if (pos.y < 0)
                            {
                                props.Die(true);
                                break;
                            }
                            yield return new WaitForEndOfFrame();
                        }
                        yield return new WaitForSeconds(0.1f);
                        // A power buff on the plane is taken as proof that the drop was collected;
                        // only then is the phase marked complete.
                        if (Game.instance.plane.powerBuff != null)
                        {
                            yield return new WaitForSeconds(1);
                            PlayAudio("03");
                            CallLuaFunction("GuideUIController.ShowInfo", GetDesc("guide_info2"));
                            infoPos = new Vector3(0.0f, -200f, 0);
                            CallLuaFunction("GuideUIController.SetInfoPosition", infoPos);
                            CallLuaFunction("GuideUIController.SetClickTip", true);
                            CallLuaFunction("GuideUIController.SetItemList", true);
                            yield return StartCoroutine(WaitForClick());
                            CallLuaFunction("GuideUIController.HideInfo", null);
                            CallLuaFunction("GuideUIController.SetClickTip", false);
                            CallLuaFunction("GuideUIController.SetItemList", false);
                            propsComplete = true;
                            StopAudio();
                        }
                    }
                }
                // After a completed phase there is a 1.5 s pause before the loop ends.
                if (propsComplete)
                {
                    yield return new WaitForSeconds(1.5f);
                }
            }
            SetDeviceFirstBattleInfo(3);
            PlayAudio("04");
            CallLuaFunction("GuideUIController.ShowInfo", GetDesc("guide_info3"));
            CallLuaFunction("GuideUIController.SetClickTip", true);
            yield return StartCoroutine(WaitForClick());
            CallLuaFunction("GuideUIController.HideInfo", null);
            CallLuaFunction("GuideUIController.SetClickTip", false);
            // Tells the plane to finish its start-down sequence once the third hint has been
            // dismissed.
            Game.instance.plane.StartDownDone();
            StopAudio();

            bool petFireComplete = false;
            EntityController petFire = null;
            // Fire-element phase: keeps spawning waves until a fire drop appears and at least one
            // pet has gained a skill. If the spawn fails, the loop ends and the phase is skipped.
            while (!petFireComplete)
            {
                ec = Game.instance.SpawnEntity("normal", "mob_xinshouguan_huojiantuijinqizhu_from_right");
                if (ec == null)
                {
                    break;
                }
                while (!ec.isDie)
                {
                    yield return new WaitForEndOfFrame();
                }
                yield return new WaitForSeconds(0.1f);
                petFire = Game.instance.GetEntityById("drop_elemental_fire");
                if (petFire != null)
                {
                    yield return new WaitForSeconds(1);
                    PauseGame();
                    PlayAudio("05");
                    CallLuaFunction("GuideUIController.ShowInfo", GetDesc("guide_info4"));
                    CallLuaFunction("GuideUIController.SetClickTip", true);
                    yield return StartCoroutine(WaitForClick());
                    yield return new WaitForEndOfFrame();
                    CallLuaFunction("GuideUIController.HideInfo", null);
                    CallLuaFunction("GuideUIController.SetClickTip", false);
                    ResumeGame();
                    StopAudio();

                    while (!petFire.isDie)
                    {
                        yield return new WaitForEndOfFrame();
                    }
                    yield return new WaitForSeconds(0.1f);
                    // Adds up skillCount over all pets. Any non-zero total means the element was
                    // picked up and the phase is done.
                    int skillCount = 0;
                    for (int i = 0; i < Game.instance.plane.pets.Count; i++)
                    {
                        skillCount += Game.instance.plane.pets[i].skillCount;
                    }
                    if (skillCount != 0)
                    {
                        petFireComplete = true;
                    }
                }
                if (petFireComplete)
                {
                    //wait for fire up
                    yield return new WaitForSeconds(1.5f);
                    
                }
            }
            SetDeviceFirstBattleInfo(4);
            yield return new WaitForSeconds(3);
            // If the boss spawns, the game pauses 4.5 s later and a hit-point effect is shown
            // before the player is asked to click on.
            ec = Game.instance.SpawnEntity("champion", "mob_boss_novice_guide_boss");
            if (ec != null)
            {
                yield return new WaitForSeconds(4.5f);
                PauseGame();
                
                CallLuaFunction("GuideUIController.SetHitPos", true);
                // show hit effect
                GameObject hitPos = GameObjectControl.Instant(Spark.Assets.Load(Util.GetVid("define_zhandou_tishi01")));
                if (hitPos != null)
                {
                    Camera cam = GameObject.Find("EffectCam").GetComponent<Camera>();
                    // The effect is put on the UI_Effect layer, scaled by 1.1, and placed at
                    // canvas point (0, 1.12, 0) projected into EffectCam space, with z set to 0.
                    Util.SetLayerAll(hitPos.transform, LayerMask.NameToLayer("UI_Effect"));
                    hitPos.transform.localScale = Vector3.one * 1.1f;
                    Vector3 origpos = new Vector3(0, 1.12f, 0);
                    Vector3 pos = canvas.camera.WorldToScreenPoint(origpos);
                    pos = cam.ScreenToWorldPoint(pos);
                    pos.z = 0;
                    hitPos.transform.position = pos;
                }
                PlayAudio("06");

                yield return StartCoroutine(GuideToNextUIClick(GetDesc("guide_info5"), new Vector3(0, 0, 0), true));
                StopAudio();
                if (hitPos != null)
                {
                    GameObject.Destroy(hitPos);
                }
                CallLuaFunction("GuideUIController.SetHitPos", false);
                ResumeGame();
                
            }

            yield return new WaitForSeconds(2);
            // The bomb button is shown, then three frames pass before the search for "Bomb". If
            // that object is not found, reading its transform throws.
            BattleUI.instance.ShowBombButton();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            Game.instance.bombEnabled = true;
            PauseGame();
            GameObject bomb = GameObject.Find("Bomb");
            PlayAudio("07");
            CallLuaFunction("GuideUIController.ShowInfo", GetDesc("guide_info6"));
            curPos = (Vector3)CallLuaFunction("GuideUIController.GetHandLocalPos", bomb.transform.position);
            CallLuaFunction("GuideUIController.SetBombHand", true, curPos);
            // Double-click detection is on while bombs are counted down. The game is paused, but
            // Update measures real time, so each double click still calls ShowBomb. The loop ends
            // when the bomb count reaches zero.
            enableDoubleClick = true;
            MaskOther(bomb, null);
            CallLuaFunction("GuideUIController.SetTop", null);
            while (Game.instance.GetBombCount() != 0)
            {
                yield return new WaitForEndOfFrame();
            }
            CallLuaFunction("GuideUIController.HideInfo", null);
            CallLuaFunction("GuideUIController.SetBombHand", false);
            UnMask(bomb, null);
            SetDeviceFirstBattleInfo(5);
            enableDoubleClick = false;
            yield return new WaitForEndOfFrame();
            ResumeGame();
            // Waits for the boss to die. If the boss failed to spawn, ec is null and this wait is
            // skipped.
            while (ec != null && !ec.isDie)
            {
                yield return new WaitForEndOfFrame();
            }
            // Narration is paused, and the routine waits until Lua reports a StartUI instance
            // before clearing the guide flags and closing the guide UI.
            PauseAudio();
            while (!UIAvailable("StartUI"))
            {
                yield return new WaitForEndOfFrame();
            }

            CallLuaFunction("GuideUIController.SetMask", false);
            Game.instance.isGuide = false;
            guiding = false;
            XMLDataLoader.pauseParsingThread = false;
            CallLuaFunction("GuideUIController.CloseUI", null);
            yield return null;
        }

        /// <summary>
        /// Opens the nickname UI and sets the forced step to 6 right away, so GuideRoutine goes on
        /// to the summon guide once this routine returns. It then waits until the nickname UI
        /// closes and tells the SDK a character was created.
        /// </summary>
        IEnumerator NickNameRoutine()
        {
			guiding = true;
            CallLuaFunction("Profile.ResetTipsAlreadyShow", null);
            while (!MainUIAvailable())
            {
                yield return new WaitForEndOfFrame();
            }
            CallLuaFunction("GuideUIController.SetMask", true);
            yield return new WaitForSeconds(0.5f);
            CallLuaFunction("GuideUIController.OpenNickNameUI", null);
            CallLuaFunction("GuideUIController.SetMask", false);
            CallLuaFunction("GuideUIController.OpenUI", null);
            Vector3 pos = new Vector3(0, 410, 0);
            PlayAudio("08");
            CallLuaFunction("Profile.SetForceGuideProcessByRpc", 6);
			CallLuaFunction("GuideUIController.ShowInfo", GetDesc("guide_info8"));
			CallLuaFunction("GuideUIController.SetInfoPosition", pos);
			CallLuaFunction("GuideUIController.SetClickTip", false);
            while(NickNameUIAvailable())
            {
                yield return new WaitForEndOfFrame();
            }
			Spark.External.SparkSDK.OnCreateCharacter();
			StopAudio();
			CallLuaFunction("GuideUIController.SetMask", true);
			CallLuaFunction("GuideUIController.HideInfo", null);
			
			// The info panel is moved to y = -200 for the steps that follow.
			pos.y = -200;
			CallLuaFunction("GuideUIController.SetInfoPosition", pos);
            guiding = false;
            
        }

        /// <summary>
        /// Waits for the public click flag, then restores both objects and sends the click to
        /// MainUIController.OnClick for the animation object, because MaskOther made the button
        /// non-interactable. anim must not be null, since its name is read for the log.
        /// </summary>
        IEnumerator WaitForAnimClick(GameObject uiObj, GameObject anim)
        {
            click = false;
            while (!click)
            {
                yield return new WaitForEndOfFrame();
            }
            Debug.Log("anim unmask: " + anim.name);
            UnMask(uiObj, anim);
            SetSpineHand(false, Vector3.zero);
            if (MainUIController.instance != null)
            {
                MainUIController.instance.OnClick(anim);
            }
            CallLuaFunction("GuideUIController.HideInfo", null);
            CallLuaFunction("GuideUIController.SetClickTip", false);
			CallLuaFunction("GuideUIController.SetMask", true);
        }

        /// <summary>
        /// Waits for the public click flag, restores the button to its place, then calls its
        /// onClick listeners directly. A null uiObj returns right after unmasking and leaves the
        /// hint, click tip and hand on screen.
        /// </summary>
        IEnumerator WaitForUIClick(GameObject uiObj)
        {
            click = false;
            while (!click)
            {
                yield return new WaitForEndOfFrame();
            }
            UnMask(uiObj, null);
            if (uiObj == null)
            {
                
                yield break;
            }
            Button btn = uiObj.GetComponent<Button>();
            if (btn != null)
            {
                btn.onClick.Invoke();
            }
            CallLuaFunction("GuideUIController.HideInfo", null);
            CallLuaFunction("GuideUIController.SetClickTip", false);
            SetSpineHand(false, Vector3.zero);
			CallLuaFunction("GuideUIController.SetMask", true);
        }

        /// <summary>
        /// Sends the guided click to the first handler the object has, in this order:
        /// UITableViewCell, Toggle (whose value is flipped), UITableViewCellTrigger,
        /// UIGroupCellTrigger. An object with none of these gets no click. Null event data is
        /// passed to the pointer handlers.
        /// </summary>
        IEnumerator WaitForCellClick(GameObject uiObj)
        {
            click = false;
            while (!click)
            {
                yield return new WaitForEndOfFrame();
            }
            UnMask(uiObj, null);
            UITableViewCell btn = uiObj.GetComponent<UITableViewCell>();
            if (btn == null)
            {
                Toggle toggle = uiObj.GetComponent<Toggle>();
                if (toggle != null)
                {
                    toggle.isOn = !toggle.isOn;
                }
                else
                {
                    UITableViewCellTrigger trigger = uiObj.GetComponent<UITableViewCellTrigger>();
                    if (trigger != null)
                    {
                        trigger.OnPointerClick(null);
                    }
                    else
                    {
                        UIGroupCellTrigger groupTrigger = uiObj.GetComponent<UIGroupCellTrigger>();
                        if (groupTrigger != null)
                        {
                            groupTrigger.OnPointerClick(null);
                        }
                    }
                }
            }
            else
            {
                btn.OnPointerClick(null);
            }
            SetSpineHand(false, Vector3.zero);
            CallLuaFunction("GuideUIController.HideInfo", null);
            CallLuaFunction("GuideUIController.SetClickTip", false);
			CallLuaFunction("GuideUIController.SetMask", true);
        }

        /// <summary>
        /// Looks up the target by name. If it is not found, nothing is shown and the routine
        /// returns at once without waiting. Otherwise it masks the target, shows the optional text
        /// and click tip, places the hand, gives Lua the button position with a pixel offset and
        /// size, and waits for the click.
        /// </summary>
        IEnumerator GuideToNextUI(String targetName, Vector3 offSet, Vector2 size, String desc = "", Vector3 descOffset = default(Vector3), bool showContinueInfo = false, bool showSpineHand = true, Vector3 spineHandOffset = default(Vector3))
        {
            GameObject targetButton = GameObject.Find(targetName);
            if (targetButton != null)
            {
                CallLuaFunction("GuideUIController.OpenUI", null);
                MaskOther(targetButton, null);
                if (!String.IsNullOrEmpty(desc))
                {
                    CallLuaFunction("GuideUIController.ShowInfo", desc);
                    CallLuaFunction("GuideUIController.SetInfoPosition", descOffset);
                    if (showContinueInfo)
                    {
                        CallLuaFunction("GuideUIController.SetClickTip", true);
                    }
                }
                if (showSpineHand)
                {
                    SetSpineHand(true, GetUIEffectPosFromCanvasUI(targetButton.transform.position) + spineHandOffset);
                }
                // Lua receives the button's world position plus the offset and size used to frame
                // the highlighted area.
                CallLuaFunction("GuideUIController.SetButton", targetButton.transform.position, offSet, size);
                CallLuaFunction("GuideUIController.SetTop");
                yield return StartCoroutine(WaitForUIClick(targetButton));
            }
        }

        /// <summary>
        /// Same flow for an object the caller already holds, with no null check, so a null target
        /// throws at its transform. isCell picks WaitForCellClick instead of WaitForUIClick.
        /// </summary>
        IEnumerator GuideToNextUI(GameObject targetButton, Vector3 offSet, Vector2 size, bool isCell = false, String desc = "", Vector3 descOffset = default(Vector3), bool showContinueInfo = false, bool showSpineHand = true, Vector3 spineHandOffset = default(Vector3))
        {
            CallLuaFunction("GuideUIController.OpenUI", null);
            MaskOther(targetButton, null);
            if (!String.IsNullOrEmpty(desc))
            {
                CallLuaFunction("GuideUIController.ShowInfo", desc);
                CallLuaFunction("GuideUIController.SetInfoPosition", descOffset);
                if (showContinueInfo)
                {
                    CallLuaFunction("GuideUIController.SetClickTip", true);
                }
            }
            if (showSpineHand)
            {
                SetSpineHand(true, GetUIEffectPosFromCanvasUI(targetButton.transform.position) + spineHandOffset);
            }
            CallLuaFunction("GuideUIController.SetButton", targetButton.transform.position, offSet, size);
            CallLuaFunction("GuideUIController.SetTop");
            if (isCell)
            {
                yield return StartCoroutine(WaitForCellClick(targetButton));
            } 
            else
            {
                yield return StartCoroutine(WaitForUIClick(targetButton));
            }
        }

        /// <summary>
        /// For a MainUI label (target1) paired with a world object (target2). The hand and
        /// highlight follow target2 as projected by the MainUI camera, and the click is forwarded
        /// through WaitForAnimClick. A missing target2 throws.
        /// </summary>
        IEnumerator GuideToNextUI(String targetName1, String targetName2, Vector3 offSet, Vector2 size, String desc = "", Vector3 descOffset = default(Vector3), bool showContinueInfo = false, bool showSpineHand = true, Vector3 spineHandOffset = default(Vector3))
        {
            GameObject target1 = GameObject.Find(targetName1);
            GameObject target2 = GameObject.Find(targetName2);
            CallLuaFunction("GuideUIController.OpenUI", null);
            MaskOther(target1, target2);
            if (!String.IsNullOrEmpty(desc))
            {
                CallLuaFunction("GuideUIController.ShowInfo", desc);
                CallLuaFunction("GuideUIController.SetInfoPosition", descOffset);
                if (showContinueInfo)
                {
                    CallLuaFunction("GuideUIController.SetClickTip", true);
                }
            }
            if (showSpineHand)
            {
                SetSpineHand(true, GetUIEffectPosFromMainUI(target2.transform.position) + spineHandOffset);
            }
            CallLuaFunction("GuideUIController.SetButton", GetUIPosFromMainUI(target2.transform.position), offSet, size);
            CallLuaFunction("GuideUIController.SetTop");
            yield return StartCoroutine(WaitForAnimClick(target1, target2));
        }

        /// <summary>
        /// Shows a text panel over the full black mask with no highlighted control, and waits up to
        /// 5 s for a click before hiding the mask and the text.
        /// </summary>
        IEnumerator GuideToNextUIClick(String info, Vector3 offSet, bool clipTip)
        {
            if (blackMask == null)
            {
                CreateBlackMask();
            }
            blackMask.enabled = true;
            blackMask.transform.SetAsLastSibling();
            CallLuaFunction("GuideUIController.OpenUI", null);
            CallLuaFunction("GuideUIController.ShowInfo", info);
            CallLuaFunction("GuideUIController.SetClickTip", clipTip);
            CallLuaFunction("GuideUIController.SetInfoPosition", offSet);
            CallLuaFunction("GuideUIController.SetTop");
            yield return StartCoroutine(WaitForClick());
            blackMask.enabled = false;
            yield return new WaitForEndOfFrame();
			CallLuaFunction("GuideUIController.SetMask", true);
            CallLuaFunction("GuideUIController.HideInfo", null);
            CallLuaFunction("GuideUIController.SetClickTip", false);
        }

        
        /// <summary>
        /// Summon guide: waits for MainUI, steers to the summon building, opens the god-summon
        /// cell, presses the single-summon button, confirms the result and returns. The forced step
        /// is set to 7 before the summon button is pressed.
        /// </summary>
        IEnumerator SummonPetRoutine()
        {
            while (!MainUIAvailable())
            {
                yield return new WaitForEndOfFrame();
            }

			guiding = true;
			CallLuaFunction("GuideUIController.SetMask", true);
			yield return new WaitForSeconds(0.5f);
            CallLuaFunction("GuideUIController.OpenUI", null);
			CallLuaFunction("GuideUIController.HideInfo", null);
            PlayAudio("09");
			yield return StartCoroutine(GuideToNextUI("title_zhaohunjingling", "zhaohuanjingling", new Vector3(0, -0.5f, 0), new Vector2(300, 550), GetDesc("guide_info10"), new Vector3(0, -200, 0), false, true));

			while(!SummonUIAvailable()){
				yield return new WaitForEndOfFrame();
			}
			StopAudio();
			yield return new WaitForSeconds(0.3f);
			
			// Lua scrolls the summon list to the god-summon cell. Two frames pass before the cell
			// object is read, so that it exists and has been placed.
			CallLuaFunction("Profile.SummonJumpToGodSummonCell");
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			object obj = CallLuaFunction("Profile.GetSummonCell");
			GameObject targetButton = obj as GameObject;
			yield return StartCoroutine(GuideToNextUI(targetButton, Vector3.zero, new Vector2(350, 890), true));
			
			while (!UIAvailable("SummonAsGodUI"))
			{
				yield return new WaitForEndOfFrame();
			}
			yield return new WaitForSeconds(0.3f);
			yield return new WaitForEndOfFrame();
			// The free single-summon button is preferred; when it is not present, the paid one is
			// used.
			targetButton = GameObject.Find("BtnSummonOnceFree");
			if (targetButton == null)
			{
				targetButton = GameObject.Find("BtnSummonOnce");
			}
			CallLuaFunction("Profile.SetForceGuideProcessByRpc", 7);
			yield return StartCoroutine(GuideToNextUI(targetButton, Vector3.zero, new Vector2(220, 130)));
			
			while (!UIAvailable("SummonOnceUI"))
			{
				yield return new WaitForEndOfFrame();
			}
			yield return new WaitForSeconds(0.3f);
			CallLuaFunction("GuideUIController.SetMask", true);
			yield return StartCoroutine(GuideToNextUI("BtnOK", Vector3.zero, new Vector2(240, 120), string.Empty, Vector3.zero, false, true, new Vector3(0, 0.025f, 0)));
			// Waits until the result UI has closed before guiding to the return button.
			while(UIAvailable("SummonOnceUI"))
			{
				yield return new WaitForEndOfFrame();
			}
			

			yield return StartCoroutine(GuideToNextUI("BtnSummonAsGodReturn", Vector3.zero, new Vector2(100, 100),string.Empty, Vector3.zero, false, true, new Vector3(0.025f, 0.025f, 0)));

			yield return new WaitForEndOfFrame();


			guiding = false;
        }

        /// <summary>
        /// Formation guide: opens the formation from Button2, taps pet slot 3, picks a pet from the
        /// list, then returns with Button1. The forced step becomes 8 just before the pet choice.
        /// </summary>
        IEnumerator FormationRoutine()
        {
			guiding = true;
            while (!MainUIAvailable())
            {
                yield return new WaitForEndOfFrame();
            }
			CallLuaFunction("GuideUIController.SetMask", true);
			yield return new WaitForSeconds(0.3f);

            PlayAudio("10");
			yield return StartCoroutine(GuideToNextUI("Button2", Vector3.zero, new Vector2(150, 150), GetDesc("guide_info11"), new Vector3(0, -340, 0), false, true));
            while (!UIAvailable("FormationUI"))
            {
                yield return new WaitForEndOfFrame();
            }
            StopAudio();
			yield return new WaitForSeconds(0.6f);
            PlayAudio("11");
			object obj = CallLuaFunction("Profile.GetFormationPetCell", 3);
			GameObject targetButton = obj as GameObject;
			yield return StartCoroutine(GuideToNextUI(targetButton, Vector3.zero, new Vector2(200, 200), true, string.Empty, default(Vector3), false, true));
			
			while (!UIAvailable("ChooseBPUI") )
            {
                yield return new WaitForEndOfFrame();
            }
            StopAudio();
			yield return new WaitForSeconds(0.6f);
			obj = CallLuaFunction("Profile.GetChoosePetListCellBtn");
			targetButton = obj as GameObject;
			CallLuaFunction("Profile.SetForceGuideProcessByRpc", 8);
			yield return StartCoroutine(GuideToNextUI(targetButton, new Vector3(60, 40, 0), new Vector2(140, 120), true, string.Empty, Vector3.zero, false, true, new Vector3(0.65f, 0.48f, 0)));
			// Waits while Lua's loading overlay shows that the request is still running, so the
			// next highlight targets the refreshed screen.
			while(UIAvailable("RpcLoadUI"))
			{
				yield return new WaitForEndOfFrame();
			}
			yield return new WaitForEndOfFrame();
			yield return new WaitForSeconds(0.6f);
			yield return StartCoroutine(GuideToNextUI("Button1", Vector3.zero, new Vector2(150, 150)));
			
			guiding = false;
        }

        /// <summary>
        /// Pet upgrade guide: scrolls the main UI to position 0, opens the pet screen, picks the
        /// first pet, levels it once and returns. The forced step becomes 9 before the level-up
        /// button.
        /// </summary>
        IEnumerator PetUpgradeRoutine()
        {
			guiding = true;
            while (!MainUIAvailable())
            {
                yield return new WaitForEndOfFrame();
            }
			CallLuaFunction("GuideUIController.SetMask", true);
			yield return new WaitForSeconds(0.3f);
			if (MainUIController.instance != null)
			{
				MainUIController.instance.SetTargetPos(0);
			}
			yield return new WaitForSeconds(0.3f);
            PlayAudio("12");
            yield return StartCoroutine(GuideToNextUI("title_jingling", "jingling", new Vector3(0, 0, 0), new Vector2(200, 200), GetDesc("guide_info12"), new Vector3(0, -290, 0), false, true));
            while (!UIAvailable("PetSelectUI"))
            {
                yield return new WaitForEndOfFrame();
            }
            StopAudio();
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			yield return new WaitForSeconds(0.3f);
			object obj = CallLuaFunction("Profile.GetPetSelectListCellBtn", 1);
			// The list cell may not exist yet, so it is re-read every frame until Lua returns one.
			while(obj == null)
			{
				yield return new WaitForEndOfFrame();
				obj = CallLuaFunction("Profile.GetPetSelectListCellBtn", 1);
			}
            GameObject targetButton = obj as GameObject;
			yield return StartCoroutine(GuideToNextUI(targetButton, Vector3.zero, new Vector2(140, 140), true, string.Empty, default(Vector3), false, true, new Vector3(0.04f, 0.05f, 0)));
			yield return new WaitForSeconds(0.5f);
            while (!UIAvailable("BPGradeUpUI"))
            {
                yield return new WaitForEndOfFrame();
            }
			yield return new WaitForSeconds(0.3f);
			
			CallLuaFunction("Profile.SetForceGuideProcessByRpc", 9);
			yield return StartCoroutine(GuideToNextUI("ButtonLevel1", Vector3.zero, new Vector2(200, 120), string.Empty, default(Vector3), false, true));
            while (UIAvailable("RpcLoadUI"))
            {
                yield return new WaitForEndOfFrame();
            }
            yield return new WaitForSeconds(1);
            yield return StartCoroutine(GuideToNextUI("BtnReturn", Vector3.zero, new Vector2(120, 120),string.Empty, Vector3.zero, false, true, new Vector3(0.025f, 0.025f, 0)));
            yield return new WaitForSeconds(0.3f);
            yield return StartCoroutine(GuideToNextUI("Button1", Vector3.zero, new Vector2(150, 150)));
			
			guiding = false;
        }

        /// <summary>
        /// Task guide: opens the routine screen, switches to Toggle2 for tasks, then claims the
        /// first task. If Lua returns no task cell, step 10 is never set and the routine ends with
        /// the step unchanged.
        /// </summary>
        IEnumerator TaskRoutine()
        {
			guiding = true;
            while (!MainUIAvailable())
            {
                yield return new WaitForEndOfFrame();
            }
			CallLuaFunction("GuideUIController.SetMask", true);
            yield return new WaitForSeconds(0.3f);
            PlayAudio("13");
            yield return StartCoroutine(GuideToNextUI("Button5", Vector3.zero, new Vector2(150, 150), GetDesc("guide_info13"), new Vector3(0, 0, 0), false, true));
            while (!UIAvailable("RoutineUI"))
            {
                yield return new WaitForEndOfFrame();
            }
            StopAudio();
            yield return new WaitForSeconds(0.1f);
            yield return StartCoroutine(GuideToNextUI( GameObject.Find("Toggle2"), Vector3.zero, new Vector2(150, 150), true, string.Empty, Vector3.zero, false, true));
            while (!UIAvailable("TaskUI"))
            {
                yield return new WaitForEndOfFrame();
            }
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            object obj = CallLuaFunction("Profile.GetTaskListCellBtn");
			if(obj!=null)
			{
				GameObject targetButton = obj as GameObject;
				CallLuaFunction("Profile.SetForceGuideProcessByRpc", 10);
				yield return StartCoroutine(GuideToNextUI(targetButton, Vector3.zero, new Vector2(200, 100), true, string.Empty, Vector3.zero, false, true));
				while (!UIAvailable("ShowAwardsUI"))
				{
					yield return new WaitForEndOfFrame();
				}
                yield return new WaitForSeconds(0.3f);
				yield return StartCoroutine(GuideToNextUI("BtnConfirm", Vector3.zero, new Vector2(200, 100)));
				yield return new WaitForSeconds(0.3f);
			}
			guiding = false;
        }

        /// <summary>
        /// Equip guide: opens the formation, taps pet slot 1 and presses BtnPutOn, with the forced
        /// step set to 11 before that press.
        /// </summary>
        IEnumerator EquipRoutine()
        {
			guiding = true;
            while (!MainUIAvailable())
            {
                yield return new WaitForEndOfFrame();
            }
			CallLuaFunction("GuideUIController.SetMask", true);
			yield return new WaitForSeconds(0.3f);
            PlayAudio("14");
			yield return StartCoroutine(GuideToNextUI("Button2", Vector3.zero, new Vector2(180, 180), GetDesc("guide_info14"), new Vector3(0, -54, 0), false, true));
            StopAudio();
            yield return new WaitForSeconds(0.5f);
            while (!UIAvailable("FormationUI"))
            {
                yield return new WaitForEndOfFrame();
            }
            yield return new WaitForSeconds(0.3f);
			object obj = CallLuaFunction("Profile.GetFormationPetCell", 1);
			GameObject targetButton = obj as GameObject;
			yield return StartCoroutine(GuideToNextUI(targetButton, Vector3.zero, new Vector2(200, 200), true, string.Empty, default(Vector3), false, true));
            yield return new WaitForSeconds(0.5f);
            PlayAudio("15");
			CallLuaFunction("Profile.SetForceGuideProcessByRpc", 11);
			yield return StartCoroutine(GuideToNextUI("BtnPutOn", Vector3.zero, new Vector2(190, 100), GetDesc("guide_info15"), new Vector3(0, -280, 0), false, true));
			while (UIAvailable("RpcLoadUI"))
			{
				yield return new WaitForEndOfFrame();
			}
			
			guiding = false;
        }

        /// <summary>
        /// Strengthen guide. If the formation screen is still open it goes straight to
        /// BtnStrengthen; otherwise it first reopens the formation and slot 1. Either way step 12
        /// is set before the strengthen press, and the guide ends on Button1.
        /// </summary>
        IEnumerator StrRoutine()
        {
			guiding = true;
			if (UIAvailable("FormationUI"))
			{
                PlayAudio("16");
				CallLuaFunction("Profile.SetForceGuideProcessByRpc", 12);
				yield return StartCoroutine(GuideToNextUI("BtnStrengthen", Vector3.zero, new Vector2(190, 100), GetDesc("guide_info16"), new Vector3(0, -280, 0), false, true));
				StopAudio();
				yield return new WaitForSeconds(0.3f);
			}
			else
			{
				while (!MainUIAvailable())
				{
					yield return new WaitForEndOfFrame();
				}
				
				CallLuaFunction("GuideUIController.SetMask", true);
				yield return new WaitForSeconds(0.3f);
				yield return StartCoroutine(GuideToNextUI("Button2", Vector3.zero, new Vector2(200, 200)));
				
				yield return new WaitForSeconds(0.5f);
				while (!UIAvailable("FormationUI"))
				{
					yield return new WaitForEndOfFrame();
				}
				yield return new WaitForSeconds(0.3f);
				object obj = CallLuaFunction("Profile.GetFormationPetCell", 1);
				GameObject targetButton = obj as GameObject;
                yield return StartCoroutine(GuideToNextUI(targetButton, Vector3.zero, new Vector2(150, 150), true));
                yield return new WaitForSeconds(0.5f);
                PlayAudio("16");
				CallLuaFunction("Profile.SetForceGuideProcessByRpc", 12);
				yield return StartCoroutine(GuideToNextUI("BtnStrengthen", Vector3.zero, new Vector2(190, 100), GetDesc("guide_info16"), new Vector3(0, -280, 0), false, true));
				StopAudio();
			}
			
			while (UIAvailable("RpcLoadUI"))
			{
				yield return new WaitForEndOfFrame();
			}

            yield return StartCoroutine(GuideToNextUI("Button1", Vector3.zero, new Vector2(150, 150)));
			
			guiding = false;
        }

        /// <summary>
        /// Stage guide: leads to the first chapter's stage and into battle, then repeats the whole
        /// sequence until a battle is won. After a win, step 14 is set, the draw reward screen is
        /// guided and step 15 is set. The stage UI stays locked for the entire loop.
        /// </summary>
        IEnumerator StageRoutine()
        {
			guiding = true;
            while (!MainUIAvailable())
            {
                yield return new WaitForEndOfFrame();
            }
			// A step of 15 or above means the stage guide has already been done, so the routine
			// returns without touching the UI.
			if (GetGuideProcess() >= 15)
			{
				yield break;
			}
			CallLuaFunction("GuideUIController.SetMask", true);
			yield return new WaitForSeconds(0.3f);

            PlayAudio("17");
			// enableMask makes MaskOther turn on Lua's extra mask for the first button only, and
			// it is switched off right after.
			enableMask = true;
			yield return StartCoroutine(GuideToNextUI("Button3", Vector3.zero, new Vector2(150, 150), GetDesc("guide_info17"), new Vector3(0, 0, 0), false, true));
			CallLuaFunction("GuideUIController.EnableMask", false);
			enableMask = false;
            StopAudio();
            yield return new WaitForSeconds(0.5f);
			// Each pass is one attempt at the stage; a loss leads to another pass, starting again
			// from the stage list.
			while (true)
			{
				while (!UIAvailable("StageUI"))
				{
					yield return new WaitForEndOfFrame();
				}
				StageUIcontroller.isLock = true;
				yield return new WaitForSeconds(0.1f);
				CallLuaFunction("Profile.SetStageChapter", 1);
				yield return new WaitForEndOfFrame();
				yield return new WaitForSeconds(0.3f);
				object obj = CallLuaFunction("Profile.GetStageGroupCellBtn");
				GameObject targetButton = obj as GameObject;
				yield return StartCoroutine(GuideToNextUI(targetButton, new Vector3(0, 45, 0), new Vector2(100, 100), true, string.Empty, Vector3.zero, false, true, new Vector3(0.03f, 0.48f, 0f)));
				yield return new WaitForSeconds(0.5f);
                while (!UIAvailable("StageInfoUI"))
                {
                    yield return new WaitForEndOfFrame();
                }
                yield return new WaitForSeconds(0.3f);
				yield return StartCoroutine(GuideToNextUI("BtnFight", Vector3.zero, new Vector2(200, 120)));
				
				while (!UIAvailable("StageFriendsUI"))
				{
					yield return new WaitForEndOfFrame();
				}
				yield return new WaitForEndOfFrame();
				yield return new WaitForSeconds(0.3f);

				// Step 13 is set just before the battle start button. Once MainUI has gone,
				// meaning the battle has started, the forced step is set to 0.
				CallLuaFunction("Profile.SetForceGuideProcessByRpc", 13);
				PlayAudio("50");
				yield return StartCoroutine(GuideToNextUI("BtnGO", Vector3.zero, new Vector2(180, 80), GetDesc("guide_info56")));
				
				CallLuaFunction("GuideUIController.SetMask", false);
				while (MainUIAvailable())
				{
					yield return new WaitForEndOfFrame();
				}
                PauseAudio();

				CallLuaFunction("Profile.SetForceGuideProcessByRpc", 0);
				yield return new WaitForSeconds(1f);

				while (!MainUIAvailable())
				{
					yield return new WaitForEndOfFrame();
				}
				CallLuaFunction("GuideUIController.SetMask", true);
				yield return new WaitForSeconds(0.3f);
				
				obj = CallLuaFunction("Profile.LastBattleWin");
				// The cast throws if Lua does not return a boolean for the last battle result.
				bool win = (bool)obj;
				Debug.Log("win or lose: " + win.ToString());
				if (win)
				{
					CallLuaFunction("Profile.SetGuideProcess", 14);
					
					while (!UIAvailable("DrawUI"))
					{
						yield return new WaitForEndOfFrame();
					}
					yield return new WaitForSeconds(0.3f);
					CallLuaFunction("GuideUIController.SetMask", true);
					CallLuaFunction("Profile.DisableDrawDiamond");
					CallLuaFunction("GuideUIController.OpenUI", null);
					while (UIAvailable("BattleSuccessUI"))
					{
						yield return new WaitForEndOfFrame();
					}
                    yield return new WaitForSeconds(0.3f);
                    PlayAudio("19");
					CallLuaFunction("GuideUIController.ShowInfo", Localization.Get("guide_info19"));
					CallLuaFunction("GuideUIController.SetClickTip", true);
					CallLuaFunction("GuideUIController.SetInfoPosition", new Vector3(0, -380, 0));
					yield return StartCoroutine(WaitForClick());
					yield return new WaitForEndOfFrame();
                    StopAudio();
					CallLuaFunction("GuideUIController.HideInfo", null);
					CallLuaFunction("GuideUIController.SetClickTip", false);
					CallLuaFunction("GuideUIController.SetMask", false);
					// Three polls in a row: draw animation started, draw animation over, and free
					// draw taken. Lua's mask is off while waiting for the player to act and on
					// while the animation plays.
					while (true)
					{
						obj = CallLuaFunction("Profile.DrawUIAnimationStarted");
						if ( (bool)obj )
						{
							break;
						}
						yield return new WaitForEndOfFrame();
					}
					CallLuaFunction("GuideUIController.SetMask", true);
					while (true)
					{
						obj = CallLuaFunction("Profile.DrawUIAnimationOver");
						if ( (bool)obj )
						{
							break;
						}
						yield return new WaitForEndOfFrame();
					}
					CallLuaFunction("GuideUIController.SetMask", false);
					while (true)
					{
						obj = CallLuaFunction("Profile.DrawUIFreeDrawed");
						if ((bool)obj)
						{
							break;
						}
						yield return new WaitForEndOfFrame();
					}
					CallLuaFunction("GuideUIController.SetMask", true);
					yield return new WaitForSeconds(1);
					CallLuaFunction("Profile.SetGuideProcess", 15);
					yield return StartCoroutine(GuideToNextUI("BtnNext", new Vector3(0, -50, 0), new Vector2(200, 120), string.Empty, Vector3.zero, false, true, new Vector3(0, -0.46f, 0)));
					yield return new WaitForSeconds(0.3f);
					yield return StartCoroutine(GuideToNextUI("BtnStageReturn", Vector3.zero, new Vector2(110, 110), string.Empty, Vector3.zero, false, true, new Vector3(0.03f, 0.03f, 0)));
					break;
				}
				else
				{
					// After a loss, waits for the fail screen to close, then the outer loop guides
					// the player back into the stage.
					while (UIAvailable("BattleFailUI"))
					{
						yield return new WaitForEndOfFrame();
					}
					yield return new WaitForSeconds(0.3f);
				}
			}
			// Reached only through the break after a win, which unlocks the stage UI and clears
			// the guiding flag.
			StageUIcontroller.isLock = false;
			guiding = false;
        }

        /// <summary>
        /// Vitality guide: opens VitalityUI and, if Lua reports rewards are available, claims list
        /// cell 0 three times and TagImg1 once, confirming each award screen. Without rewards it
        /// only sets step 16. Both paths end with a return, a closing tip, a hint on Button3 and
        /// the guide step set to 0.
        /// </summary>
        IEnumerator VitalityRoutine()
        {
			guiding = true;
            while (!MainUIAvailable())
            {
                yield return new WaitForEndOfFrame();
            }
			CallLuaFunction("GuideUIController.SetMask", true);
			yield return new WaitForSeconds(0.3f);
            PlayAudio("20");
			yield return StartCoroutine(GuideToNextUI("Button5", Vector3.zero, new Vector2(200, 200), GetDesc("guide_info20"), new Vector3(0, 0, 0), false, true));
            StopAudio();
            yield return new WaitForSeconds(0.5f);
            while (!UIAvailable("VitalityUI"))
            {
                yield return new WaitForEndOfFrame();
            }
			yield return new WaitForSeconds(0.5f);
			object obj = CallLuaFunction("Profile.VitalityAvilable");
			if ((bool)obj)
			{
				obj = CallLuaFunction("Profile.GetVitalityListCellBtn", 0);
				GameObject targetButton = obj as GameObject;
				CallLuaFunction("Profile.SetForceGuideProcessByRpc", 16);
				yield return StartCoroutine(GuideToNextUI(targetButton, new Vector3(0, 0, 0), new Vector2(126, 100), true));
				// The forced step is set to 16 just before the first claim and back to 0 right
				// after the click.
				CallLuaFunction("Profile.SetForceGuideProcessByRpc", 0);
				while (!UIAvailable("ShowAwardsUI")) 
				{
					yield return new WaitForEndOfFrame();
				}
                yield return new WaitForSeconds(0.5f);
				yield return StartCoroutine(GuideToNextUI("BtnConfirm", Vector3.zero, new Vector2(200, 80)));

                while (UIAvailable("ShowAwardsUI"))
                {
                    yield return new WaitForEndOfFrame();
                }
                yield return new WaitForSeconds(0.5f);
				
				// Cell 0 is fetched again after each claim, because the list refreshes and the old
				// object may no longer be the first cell.
				obj = CallLuaFunction("Profile.GetVitalityListCellBtn", 0);
				targetButton = obj as GameObject;
                yield return StartCoroutine(GuideToNextUI(targetButton, new Vector3(0, 0, 0), new Vector2(126, 100), true));
				
                while (!UIAvailable("ShowAwardsUI"))
                {
                    yield return new WaitForEndOfFrame();
                }
                yield return new WaitForSeconds(0.5f);
				yield return StartCoroutine( GuideToNextUI("BtnConfirm", Vector3.zero, new Vector2(200, 100)));

                yield return new WaitForEndOfFrame();
                yield return new WaitForSeconds(0.5f);
				
				obj = CallLuaFunction("Profile.GetVitalityListCellBtn", 0);
				targetButton = obj as GameObject;
				yield return StartCoroutine(GuideToNextUI(targetButton, new Vector3(0, 0, 0), new Vector2(126, 100), true));
				
				while (!UIAvailable("ShowAwardsUI"))
				{
					yield return new WaitForEndOfFrame();
				}
                yield return new WaitForSeconds(0.5f);
				yield return StartCoroutine(GuideToNextUI("BtnConfirm", Vector3.zero, new Vector2(200, 100)));
				
				yield return new WaitForEndOfFrame();
				yield return new WaitForSeconds(0.5f);
				
				yield return StartCoroutine(GuideToNextUI("TagImg1",Vector3.zero, new Vector2(150, 150)));

                while (!UIAvailable("ShowAwardsUI"))
                {
                    yield return new WaitForEndOfFrame();
                }
                yield return new WaitForSeconds(0.5f);
				yield return StartCoroutine(GuideToNextUI("BtnConfirm", Vector3.zero, new Vector2(200, 100)));
				
                yield return new WaitForEndOfFrame();
                yield return new WaitForSeconds(0.5f);
			}
			else
			{
				CallLuaFunction("Profile.SetGuideProcess", 16);
			}
            yield return new WaitForSeconds(0.5f);
			yield return StartCoroutine(GuideToNextUI("Button1", Vector3.zero, new Vector2(150, 150)));
			
            PlayAudio("21");
            yield return StartCoroutine(GuideToNextUIClick(GetDesc("guide_info21"), Vector3.zero, true));
            StopAudio();
            yield return new WaitForSeconds(0.5f);
            yield return StartCoroutine(ShowGuideTipsWaitForClick("Button3", Vector3.zero, true));
			
			CallLuaFunction("Profile.SetGuideProcess", 0);
			CallLuaFunction("GuideUIController.SetMask", false);
            yield return new WaitForSeconds(0.5f);
			guiding = false;
        }

        /// <summary>
        /// Home guide (free guide 1). It polls until Lua reports garden mode, reading the value
        /// once before the first yield, then guides planting and marks free step 1 until the plant
        /// UI closes.
        /// </summary>
        IEnumerator HomeRoutine()
        {
			object obj = CallLuaFunction("Profile.IsInGardenMode");
			while (true)
			{
				if ((bool)obj)
				{
					break;
				}
				obj = CallLuaFunction("Profile.IsInGardenMode");
				yield return new WaitForEndOfFrame();
			}
			
			guiding = true;
			while (UIAvailable("RpcLoadUI"))
			{
				yield return new WaitForEndOfFrame();
			}
			CallLuaFunction("GuideUIController.SetMask", true);
			yield return new WaitForSeconds(0.3f);
			yield return new WaitForEndOfFrame();
			while(UIAvailable("RpcLoadUI"))
			{
				yield return new WaitForEndOfFrame();
			}
			yield return new WaitForEndOfFrame();
            PlayAudio("22");
			yield return StartCoroutine(GuideToNextUI("ImgPlant1", "shu1", new Vector3(0, 20, 0), new Vector2(120, 120), GetDesc("guide_info22"), new Vector3(0, -300, 0), false, true, new Vector3(0f, 0.22f, 0f)));
            StopAudio();
            yield return new WaitForSeconds(0.3f);
            while (!UIAvailable("PlantUI"))
            {
                yield return new WaitForEndOfFrame();
            }
            yield return new WaitForSeconds(0.5f);
			obj = CallLuaFunction("Profile.GetPlantUIBtn");
			GameObject targetButton = obj as GameObject;
			// Free step 1 is set before the plant button press and cleared once PlantUI has
			// closed.
			CallLuaFunction("Profile.SetFreeGuideProcessByRpc", 1);
			yield return StartCoroutine(GuideToNextUI(targetButton, Vector3.zero, new Vector2(155, 100), false));
			while(UIAvailable("PlantUI"))
			{
				yield return new WaitForEndOfFrame();
			}
			CallLuaFunction("Profile.SetFreeGuideProcessByRpc", 0);
			yield return new WaitForSeconds(0.5f);
			CallLuaFunction("GuideUIController.SetMask", false);
			guiding = false;
        }

        /// <summary>
        /// Achievement guide (free guide 2): opens the medal wall, claims the first achievement,
        /// then closes the screens. It ends with a hint on Button1 if the friend guide is already
        /// over; otherwise it leads straight to BtnFriend, which opens the friend guide.
        /// </summary>
        IEnumerator AchieveRoutine()
        {
			object obj = CallLuaFunction("Profile.IsInGardenMode");
			CallLuaFunction("GuideUIController.SetMask", true);
			while (true)
			{
				if ((bool)obj)
				{
					break;
				}
				obj = CallLuaFunction("Profile.IsInGardenMode");
				yield return new WaitForEndOfFrame();
			}
			
			guiding = true;
			CallLuaFunction("GuideUIController.SetMask", true);
			yield return new WaitForSeconds(0.3f);
            PlayAudio("23");
			yield return StartCoroutine(GuideToNextUI("title_chengjiu", "xunzhangqiang", new Vector3(0, 0, 0), new Vector2(200, 240), GetDesc("guide_info23"), new Vector3(0, 20, 0), false, true, new Vector3(0, 0, 0)));
            StopAudio();
            yield return new WaitForSeconds(0.3f);
            while (!UIAvailable("AchieveUI"))
            {
                yield return new WaitForEndOfFrame();
            }
			yield return new WaitForSeconds(0.5f);
			obj = CallLuaFunction("Profile.GetAchieveCell", 0);
			GameObject targetButton = obj as GameObject;
			yield return StartCoroutine(GuideToNextUI(targetButton, Vector3.zero,new Vector2(200, 240), true, string.Empty, Vector3.zero, false, true, new Vector3(0, 0.19f, 0)));
            while (!UIAvailable("AchieveInfoUI"))
            {
                yield return new WaitForEndOfFrame();
            }
            yield return new WaitForSeconds(0.5f);
			CallLuaFunction("Profile.SetFreeGuideProcessByRpc", 2);
			yield return StartCoroutine(GuideToNextUI("BtnGet", Vector3.zero, new Vector2(150, 100)));
			while (!UIAvailable("ShowAwardsUI"))
			{
				yield return new WaitForEndOfFrame();
			}
			CallLuaFunction("Profile.SetFreeGuideProcessByRpc", 0);
			yield return new WaitForSeconds(0.3f);
			yield return StartCoroutine(GuideToNextUI("BtnConfirm", Vector3.zero, new Vector2(200, 80)));
			
            yield return new WaitForSeconds(0.3f);
            yield return StartCoroutine(GuideToNextUI("BtnClose", Vector3.zero, new Vector2(120, 120),string.Empty, Vector3.zero, false, true, new Vector3(0.03f, 0.03f, 0)));
            yield return new WaitForSeconds(0.3f);
            yield return StartCoroutine(GuideToNextUI("BtnReturn", Vector3.zero, new Vector2(120, 120),string.Empty, Vector3.zero, false, true, new Vector3(0.03f, 0.03f, 0)));
			if (IsFreeGuideOver(3))
			{
				yield return StartCoroutine(ShowGuideTipsWaitForClick("Button1", Vector3.zero, true));
				CallLuaFunction("GuideUIController.SetMask", false);
			}
			else
			{
				yield return new WaitForSeconds(0.3f);
				yield return StartCoroutine(GuideToNextUI("BtnFriend", Vector3.zero, new Vector2(160, 160)));
			}
			CallLuaFunction("GuideUIController.SetMask", false);
			guiding = false;
        }

        /// <summary>
        /// Friend guide (free guide 3): visits the first friend, sends a gift, collects from a
        /// plant and from a pet, then points back to Button1. With no friend cell, free guide 3 is
        /// closed through Profile.SetFreeGuide and the routine ends.
        /// </summary>
        IEnumerator FriendRoutine()
        {
			guiding = true;
			while (!UIAvailable("FriendsUI"))
            {
                yield return new WaitForEndOfFrame();
            }
			while (UIAvailable("RpcLoadUI"))
			{
				yield return new WaitForEndOfFrame();
			}
			
			CallLuaFunction("GuideUIController.SetMask", true);
			yield return new WaitForSeconds(0.5f);
			object obj = CallLuaFunction("Profile.GetFriendsCell");
			if (obj == null)
			{
				CallLuaFunction("Profile.SetFreeGuide", 3, false);
				guiding = false;
				yield break;
			}
			GameObject targetButton = obj as GameObject;
            PlayAudio("25");
            yield return StartCoroutine(GuideToNextUI(targetButton, new Vector3(0, -80, 0), new Vector2(650, 265), true, GetDesc("guide_info25"), new Vector3(0, 0, 0), false, true, new Vector3(0, -0.8f, 0)));
            StopAudio();
			yield return new WaitForEndOfFrame();
			yield return new WaitForSeconds(0.5f);
			while (UIAvailable("RpcLoadUI"))
			{
				yield return new WaitForEndOfFrame();
			}
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
            PlayAudio("26");
			// Free step 3 is set before the gift press and cleared once the award screen appears.
			CallLuaFunction("Profile.SetFreeGuideProcessByRpc", 3);
			yield return StartCoroutine(GuideToNextUI("title_songli", "songli", new Vector3(0, 0, 0), new Vector2(200, 220), GetDesc("guide_info26"), new Vector3(0, -430, 0), false, true, new Vector3(0f, 0, 0)));
            
			StopAudio();
            yield return new WaitForSeconds(0.3f);
			while (!UIAvailable("ShowAwardsUI"))
			{
				yield return new WaitForEndOfFrame();
			}
			CallLuaFunction("Profile.SetFreeGuideProcessByRpc", 0);
			yield return new WaitForSeconds(0.5f);
            PlayAudio("27");
			yield return StartCoroutine(GuideToNextUI("BtnConfirm", Vector3.zero, new Vector2(200, 80), GetDesc("guide_info27"), new Vector3(0, -430, 0), false, true, default(Vector3)));
            StopAudio();
            while (UIAvailable("ShowAwardsUI"))
            {
                yield return new WaitForEndOfFrame();
            }
            yield return new WaitForSeconds(0.5f);
			yield return StartCoroutine(GuideToNextUI("ImgPlant1", "shu1", new Vector3(0, 25, 0), new Vector2(200, 200), GetDesc("guide_info28"), new Vector3(0, -300, 0), false, true));
			yield return new WaitForSeconds(0.3f);
			while (!UIAvailable("ShowAwardsUI"))
			{
				yield return new WaitForEndOfFrame();
			}
			yield return new WaitForSeconds(0.5f);
			yield return StartCoroutine(GuideToNextUI("BtnConfirm", Vector3.zero, new Vector2(200, 80)));
			
			while (UIAvailable("ShowAwardsUI"))
			{
				yield return new WaitForEndOfFrame();
			}
			yield return new WaitForSeconds(0.5f);
            PlayAudio("28");
            yield return StartCoroutine(GuideToNextUI("ImgPet1", "chongwu1", new Vector3(0, 50, 0), new Vector2(200, 200), GetDesc("guide_info29"), new Vector3(0, -485, 0), false, true, new Vector3(0f, 0.4f, 0)));
            StopAudio();
            yield return new WaitForSeconds(0.3f);
            PlayAudio("29");
			CallLuaFunction("GuideUIController.ShowInfo", Localization.Get("guide_info30"));
			CallLuaFunction("GuideUIController.SetClickTip", true);
			CallLuaFunction("GuideUIController.SetInfoPosition", new Vector3(0, -367, 0));
			CallLuaFunction("GuideUIController.SetTop");
			yield return StartCoroutine(WaitForClick());
			CallLuaFunction("GuideUIController.SetMask", false);
			yield return new WaitForEndOfFrame();
			CallLuaFunction("GuideUIController.HideInfo", null);
			CallLuaFunction("GuideUIController.SetClickTip", false);
            StopAudio();
			while (UIAvailable("FriendVisitAwardsUI"))
			{
				yield return new WaitForEndOfFrame();
			}
            yield return StartCoroutine(ShowGuideTipsWaitForClick("Button1", Vector3.zero, true));
			CallLuaFunction("GuideUIController.SetMask", false);
			guiding = false;
        }

        /// <summary>
        /// Decompose guide (free guide 6): in the recycle screen, adds a sprite, confirms and
        /// collects, returns to the main UI, scrolls it to -3 and shows the shop with two
        /// explanations.
        /// </summary>
        IEnumerator DecomposeRoutine()
        {
			// Stops SetFreeGuideTip from starting tips until this guide sets the flag back.
			decomposeGuiding = true;
			guiding = true;
			while (!UIAvailable("RecycleUI"))
			{
				yield return new WaitForEndOfFrame();
			}
			CallLuaFunction("Profile.SetRecycleUIToPet");
			CallLuaFunction("GuideUIController.SetMask", true);
			yield return new WaitForSeconds(0.5f);
			// Free guide 6 is closed in Lua as soon as the guide starts, before the player acts.
			CallLuaFunction("Profile.SetFreeGuide", 6, true);
			while (UIAvailable("RpcLoadUI"))
			{
				yield return new WaitForEndOfFrame();
			}
            PlayAudio("32");
			yield return StartCoroutine(GuideToNextUI("AddBtn1", Vector3.zero, new Vector2(130, 130), GetDesc("guide_info32"), new Vector3(0, 0, 0), false, true));
            StopAudio();
			
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			yield return new WaitForSeconds(0.5f);
			object obj = CallLuaFunction("Profile.GetSelectSpriteListCellBtn", 0);
			GameObject targetButton = obj as GameObject;
			yield return StartCoroutine(GuideToNextUI(targetButton, new Vector3(0, 0, 0), new Vector2(200, 200), true, string.Empty, Vector3.zero, false, true, new Vector3(-0.11f, 0, 0)));
			yield return new WaitForSeconds(0.5f);
			yield return StartCoroutine(GuideToNextUI("BtnConfirm", Vector3.zero, new Vector2(200, 120)));
			
            yield return new WaitForSeconds(0.5f);
			yield return StartCoroutine(GuideToNextUI("BtnRight", Vector3.zero, new Vector2(200, 120)));
			
			while(!UIAvailable("ShowAwardsUI"))
			{
				yield return new WaitForEndOfFrame();
			}
			
            yield return new WaitForSeconds(0.5f);
			while(UIAvailable("ShowAwardsUI"))
			{
				yield return new WaitForEndOfFrame();
			}
			
            yield return new WaitForSeconds(0.5f);
			yield return StartCoroutine(GuideToNextUI("Button1", Vector3.zero, new Vector2(150, 150)));
			
			yield return new WaitForSeconds(0.5f);
			if (MainUIController.instance != null)
			{
				MainUIController.instance.SetTargetPos(-3);
			}
            yield return new WaitForSeconds(1f);
            PlayAudio("34");
            yield return StartCoroutine(GuideToNextUI("title_xiaoniaoshangdian", "xiaoniaoshangdian", new Vector3(0, 0, 0), new Vector2(230, 383), string.Empty, Vector3.zero, false, true));
            StopAudio();
			yield return new WaitForSeconds(0.3f);
			while (UIAvailable("RpcLoadUI"))
			{
				yield return new WaitForEndOfFrame();
			}
			yield return StartCoroutine(GuideToNextUIClick(GetDesc("guide_info35"), new Vector3(0, 0, 0), true));
			yield return new WaitForSeconds(0.5f);
            PlayAudio("35");
			yield return StartCoroutine(GuideToNextUIClick(GetDesc("guide_info36"), new Vector3(0, 0, 0), true));
            StopAudio();

			decomposeGuiding = false;
			guiding = false;
            yield return StartCoroutine(ShowGuideTipsWaitForClick("Button1", Vector3.zero, true));
			CallLuaFunction("GuideUIController.SetMask", false);
        }

        /// <summary>
        /// Academy guide (free guide 7): presses AdvanceBtn with free step 7 set, waits for the
        /// request to finish, clears the step and hints at Button3.
        /// </summary>
        IEnumerator SchoolRoutine()
        {
			guiding = true;
			while (!UIAvailable("BirdAcademyUI"))
			{
				yield return new WaitForEndOfFrame();
			}
			CallLuaFunction("GuideUIController.SetMask", true);
			yield return new WaitForSeconds(1f);
            PlayAudio("36");
			CallLuaFunction("Profile.SetFreeGuideProcessByRpc", 7);
			yield return StartCoroutine(GuideToNextUI("AdvanceBtn", Vector3.zero, new Vector2(180, 110), GetDesc("guide_info37"), new Vector3(0, 0, 0), false, true));
            StopAudio();
			yield return new WaitForSeconds(0.5f);
			while (UIAvailable("RpcLoadUI"))
			{
				yield return new WaitForEndOfFrame();
			}
			CallLuaFunction("Profile.SetFreeGuideProcessByRpc", 0);
			yield return StartCoroutine(ShowGuideTipsWaitForClick("Button3", Vector3.zero, true));
			CallLuaFunction("GuideUIController.SetMask", false);
			guiding = false;
        }

        /// <summary>
        /// Challenge guide (free guide 15): enters through shortcut cell 4, explains, picks
        /// challenge cell 8 with free step 15 set, waits for the match screen to close and reopen,
        /// then hints at Button1.
        /// </summary>
        IEnumerator ChallengeRoutine()
        {
			guiding = true;
			CallLuaFunction("GuideUIController.SetMask", true);
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			// The shortcut list is scrolled to cell 4, and one second passes before the cell
			// object is read.
			CallLuaFunction("Profile.ShortCutJumpToCell", 4);
			yield return new WaitForSeconds(1);
			object obj = CallLuaFunction("Profile.GetShortCutCell", 4);
			GameObject targetButton = obj as GameObject;
			yield return StartCoroutine(GuideToNextUI(targetButton, new Vector3(0, -135, 0), new Vector2(720, 330), true, string.Empty, Vector3.zero, false, true, new Vector3(0, -1, 0)));
			yield return new WaitForSeconds(0.5f);
			while (!UIAvailable("ChallengeMatchUI"))
			{
				yield return new WaitForEndOfFrame();
			}
			yield return new WaitForSeconds(0.5f);
            PlayAudio("39");
            yield return StartCoroutine(GuideToNextUIClick(GetDesc("guide_info75"), Vector3.zero, true));
            StopAudio();
			obj = CallLuaFunction("Profile.GetChallengeCell", 8);
			targetButton = obj as GameObject;
            PlayAudio("59");
			CallLuaFunction("Profile.SetFreeGuideProcessByRpc", 15);
			yield return StartCoroutine(GuideToNextUI(targetButton, new Vector3(0, 0, 0), new Vector2(280, 230), true, GetDesc("guide_info76")));
			StopAudio();
			CallLuaFunction("GuideUIController.SetMask", false);
			// Lua's mask is off during the match. The routine waits for ChallengeMatchUI to close
			// for the fight and to come back afterwards.
			while (UIAvailable("ChallengeMatchUI"))
			{
				yield return new WaitForEndOfFrame();
			}
			yield return new WaitForSeconds(1);
			CallLuaFunction("Profile.SetFreeGuideProcessByRpc", 0);
			while (!UIAvailable("ChallengeMatchUI"))
			{
				yield return new WaitForEndOfFrame();
			}
			CallLuaFunction("GuideUIController.SetMask", true);
			yield return new WaitForSeconds(0.3f);
			yield return StartCoroutine(ShowGuideTipsWaitForClick("Button1", Vector3.zero, true));
			CallLuaFunction("GuideUIController.SetMask", false);
			guiding = false;
        }

        /// <summary>
        /// Arena guide (free guide 8): enters through shortcut cell 1, fights an opponent, then
        /// after the battle sets up the defence formation and returns. Free guide 8 is closed as
        /// soon as ArenaUI is back.
        /// </summary>
        IEnumerator ArenaRoutine()
        {
			guiding = true;
			CallLuaFunction("GuideUIController.SetMask", true);
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			
			object obj = CallLuaFunction("Profile.GetShortCutCell", 1);
			GameObject targetButton = obj as GameObject;
			yield return StartCoroutine(GuideToNextUI(targetButton, new Vector3(0, -135, 0), new Vector2(720, 330), true, string.Empty, Vector3.zero, false, true, new Vector3(0, -1, 0)));
			while (!UIAvailable("ArenaUI"))
			{
				yield return new WaitForEndOfFrame();
			}
            PlayAudio("58");
            yield return StartCoroutine(GuideToNextUIClick(GetDesc("guide_info46"), Vector3.zero, true));
            StopAudio();
            
			obj = CallLuaFunction("Profile.GetArenaPlayer");
			targetButton = obj as GameObject;
            PlayAudio("59");
			yield return StartCoroutine(GuideToNextUI(targetButton, new Vector3(200, 0, 0), new Vector2(615, 183), true, GetDesc("guide_info40"), new Vector3(0, -240, 0), false, true));
            StopAudio();
			while (!UIAvailable("ArenaOpponentUI"))
			{
				yield return new WaitForEndOfFrame();
			}
			yield return new WaitForSeconds(0.5f);
			yield return StartCoroutine(GuideToNextUI("BtnFightOpponent", new Vector3(0, 0, 0), new Vector2(200, 100)));
			
			CallLuaFunction("GuideUIController.SetMask", false);
			
			// Lua's mask is off and the routine waits for MainUI to go away, which marks the start
			// of the arena battle, and then for the result screens to close.
			while (MainUIAvailable())
			{
				yield return new WaitForEndOfFrame();
			}

			yield return new WaitForSeconds(1);
			while (!MainUIAvailable())
			{
				yield return new WaitForEndOfFrame();
			}
			yield return new WaitForSeconds(0.3f);
			while (UIAvailable("ArenaBattleSuccessUI"))
			{
				yield return new WaitForEndOfFrame();
			}
			while (UIAvailable("ArenaBattleFailUI"))
			{
				yield return new WaitForEndOfFrame();
			}
			while (!UIAvailable("ArenaUI"))
			{
				yield return new WaitForEndOfFrame();
			}
			CallLuaFunction("Profile.SetFreeGuide", 8, false);
			CallLuaFunction("GuideUIController.SetMask", true);
			yield return new WaitForSeconds(0.5f);
            PlayAudio("60");
			yield return StartCoroutine(GuideToNextUI("ArenaButton4", Vector3.zero, new Vector2(200, 100), GetDesc("guide_info41")));
            StopAudio();
			while (!UIAvailable("ArenaDefendFormationUI"))
			{
				yield return new WaitForEndOfFrame();
			}
			yield return new WaitForSeconds(0.5f);
            PlayAudio("61");
			yield return StartCoroutine(GuideToNextUI("ArenaFormationButton2", Vector3.zero, new Vector2(200, 100), GetDesc("guide_info42")));
            StopAudio();
			yield return new WaitForSeconds(0.5f);
			while (UIAvailable("RpcLoadUI"))
			{
				yield return new WaitForEndOfFrame();
			}
			yield return StartCoroutine(GuideToNextUI("ArenaFormationBtnReturn", Vector3.zero, new Vector2(120, 120), string.Empty, Vector3.zero, false, true, new Vector3(0.03f, 0.03f, 0)));
            yield return new WaitForSeconds(0.5f);
            PlayAudio("65");
            yield return StartCoroutine(GuideToNextUI("BtnArenaReturn", Vector3.zero, new Vector2(120, 120), GetDesc("guide_info45"), Vector3.zero, false, true, new Vector3(0, 0.03f, 0)));
            StopAudio();
            yield return new WaitForSeconds(0.5f);
			guiding = false;
            yield return StartCoroutine(ShowGuideTipsWaitForClick("Button1", Vector3.zero, true));
			CallLuaFunction("GuideUIController.SetMask", false);
			
        }

        /// <summary>
        /// Sign-in guide (free guide 9). It waits until ActivityUI is on top with no level-up
        /// popup, checks again for the popup after 0.1 s and bails out if one appeared, then claims
        /// the first sign-in reward.
        /// </summary>
        IEnumerator SignRoutine()
        {
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            while (!IsUITop("ActivityUI") || UIAvailable("TeamLevelUpUI"))
			{
				yield return new WaitForEndOfFrame();
			}
			CallLuaFunction("GuideUIController.SetMask", true);
			yield return new WaitForSeconds(0.1f);
			guiding = true;
            if (UIAvailable("TeamLevelUpUI"))
            {
                CallLuaFunction("GuideUIController.SetMask", false);
                guiding = false;
                yield break;
            }
			// The activity list is refreshed through Lua when it has no signIn cell, before the
			// jump to that cell.
			if (!IsActivityCellExist("signIn"))
			{
				CallLuaFunction("Profile.RefreshActivityUI");
			}
			CallLuaFunction("Profile.ActivityJumpToCellByName", "signIn");
			yield return new WaitForSeconds(0.5f);
			object obj = CallLuaFunction("Profile.GetActivityCellByName", "signIn");
			GameObject targetButton = obj as GameObject;
            PlayAudio("41");
            yield return StartCoroutine(GuideToNextUI(targetButton, new Vector3(0, 0, 0), new Vector2(195, 195), true, GetDesc("guide_info48")));
            StopAudio();
            yield return new WaitForEndOfFrame();
			while (!UIAvailable("SignInUI"))
			{
				yield return new WaitForEndOfFrame();
			}
			yield return new WaitForSeconds(0.1f);
			
			obj = CallLuaFunction("Profile.GetSignInUICell", 0);
			targetButton = obj as GameObject;
			CallLuaFunction("Profile.SetFreeGuideProcessByRpc", 9);
			yield return StartCoroutine(GuideToNextUI(targetButton, new Vector3(0, 0, 0), new Vector2(195, 195), true));
			while (!UIAvailable("ShowAwardsUI"))
			{
				yield return new WaitForEndOfFrame();
			}
			CallLuaFunction("Profile.SetFreeGuideProcessByRpc", 0);
			yield return new WaitForSeconds(0.3f);
            PlayAudio("42");
			yield return StartCoroutine(GuideToNextUI("BtnConfirm", new Vector3(0, 0, 0), new Vector2(190, 80), GetDesc("guide_info49"), new Vector3(0, -430, 0)));
            StopAudio();
            yield return new WaitForSeconds(0.5f);
            // If guide 10 can start, the player is led straight to Button1; otherwise only a hint
            // is shown there.
            if (IsReadyToGuide(10))
			{
                yield return StartCoroutine(GuideToNextUI("Button1", Vector3.zero, new Vector2(150, 150)));
			}
			else
			{
				yield return StartCoroutine(ShowGuideTipsWaitForClick("Button1", Vector3.zero, true));
			}
			CallLuaFunction("GuideUIController.SetMask", false);
			guiding = false;
        }

        /// <summary>
        /// Gold guide (free guide 10): opens the goldPointing activity, explains it, presses
        /// BtnDianjin with free step 10 set, waits 4 s for the result and explains again.
        /// </summary>
        IEnumerator GoldRoutine()
        {
			guiding = true;
			while (!UIAvailable("ActivityUI"))
			{
				yield return new WaitForEndOfFrame();
			}
			CallLuaFunction("GuideUIController.SetMask", true);
			yield return new WaitForSeconds(0.1f);
			CallLuaFunction("Profile.ActivityJumpToCellByName", "goldPointing");
			yield return new WaitForSeconds(0.5f);
			object obj = CallLuaFunction("Profile.GetActivityCellByName", "goldPointing");
			GameObject targetButton = obj as GameObject;
            PlayAudio("43");
            yield return StartCoroutine(GuideToNextUI(targetButton, new Vector3(0, 0, 0), new Vector2(195, 195), true, GetDesc("guide_info50")));
            StopAudio();
            yield return new WaitForEndOfFrame();
			while (!UIAvailable("GoldPointingUI"))
			{
				yield return new WaitForEndOfFrame();
			}
			yield return new WaitForSeconds(0.1f);
            PlayAudio("44");
            yield return StartCoroutine(GuideToNextUIClick(GetDesc("guide_info51"), new Vector3(0, 0, 0), true));
            StopAudio();
            yield return new WaitForSeconds(0.3f);
			CallLuaFunction("Profile.SetFreeGuideProcessByRpc", 10);
			yield return StartCoroutine(GuideToNextUI("BtnDianjin", new Vector3(0, 0, 0), new Vector2(195, 195)));
			while (UIAvailable("RpcLoadUI"))
			{
				yield return new WaitForEndOfFrame();
			}
			CallLuaFunction("Profile.SetFreeGuideProcessByRpc", 0);
            yield return new WaitForSeconds(4f);
            PlayAudio("45");
            yield return StartCoroutine(GuideToNextUIClick(GetDesc("guide_info52"), new Vector3(0, 0, 0), true));
            yield return new WaitForSeconds(0.5f);
            StopAudio();
            yield return StartCoroutine(ShowGuideTipsWaitForClick("Button1", Vector3.zero, true));
			CallLuaFunction("GuideUIController.SetMask", false);
			guiding = false;
        }

        /// <summary>
        /// Endless guide (free guide 11): enters through shortcut cell 0, picks the first chapter
        /// and section item 3, starts the battle with free step 11 set, then after the report
        /// closes guides back through three return buttons.
        /// </summary>
        IEnumerator EndlessRoutine()
        {
			guiding = true;
			CallLuaFunction("GuideUIController.SetMask", true);
			yield return new WaitForSeconds(0.5f);
			yield return new WaitForEndOfFrame();
			
			object obj = CallLuaFunction("Profile.GetShortCutCell", 0);
			GameObject targetButton = obj as GameObject;
			yield return StartCoroutine(GuideToNextUI(targetButton, new Vector3(0, -135, 0), new Vector2(720, 320), true, string.Empty, Vector3.zero, false, true, new Vector3(0, -1, 0)));
			yield return new WaitForSeconds(0.5f);
			while (!UIAvailable("EndlessChapterUI"))
			{
				yield return new WaitForEndOfFrame();
			}
            yield return new WaitForSeconds(0.5f);
			obj = CallLuaFunction("Profile.GetEndlessCellBtn", 0);
			targetButton = obj as GameObject;
            PlayAudio("48");
			yield return StartCoroutine(GuideToNextUI(targetButton, new Vector3(0, 0, 0), new Vector2(210, 105), true, GetDesc("guide_info54")));
            StopAudio();
			while (!UIAvailable("EndlessSectionUI"))
			{
				yield return new WaitForEndOfFrame();
			}
            yield return new WaitForSeconds(0.5f);
            PlayAudio("49");
			yield return StartCoroutine(GuideToNextUIClick(GetDesc("guide_info55"), Vector3.zero, true));
            StopAudio();
            yield return new WaitForSeconds(0.5f);
			// The section item is found by name, with a highlight offset of 310 above it and a
			// hand offset of 3 units up.
			targetButton = GameObject.Find("StageItemgcell3");
			yield return StartCoroutine(GuideToNextUI(targetButton, new Vector3(0, 310, 0), new Vector2(690, 270), true, string.Empty, Vector3.zero, false, true, new Vector3(0, 3, 0)));
			while (!UIAvailable("StageFriendsUI"))
			{
				yield return new WaitForEndOfFrame();
			}
            yield return new WaitForSeconds(0.5f);
			targetButton = GameObject.Find("BtnGO");
            PlayAudio("50");
			CallLuaFunction("Profile.SetFreeGuideProcessByRpc", 11);
			yield return StartCoroutine(GuideToNextUI(targetButton, new Vector3(0, 0, 0), new Vector2(195, 105), false, GetDesc("guide_info56")));
            StopAudio();
            CallLuaFunction("GuideUIController.SetMask", false);
			// Waits for MainUI to disappear (battle start) before clearing free step 11, then for
			// it to return and for the report to close.
			while (MainUIAvailable())
			{
				yield return new WaitForEndOfFrame();
			}
			CallLuaFunction("Profile.SetFreeGuideProcessByRpc", 0);
            yield return new WaitForSeconds(1f);
			while (!MainUIAvailable())
			{
				yield return new WaitForEndOfFrame();
			}
			while (UIAvailable("EndlessReportUI"))
			{
				yield return new WaitForEndOfFrame();
			}
			CallLuaFunction("GuideUIController.SetMask", true);
            yield return new WaitForSeconds(0.5f);
            PlayAudio("51");
			yield return StartCoroutine(GuideToNextUIClick(GetDesc("guide_info57"), Vector3.zero, true));
            StopAudio();
			yield return StartCoroutine(GuideToNextUI("BtnEndlessSectionReturn", Vector3.zero, new Vector2(190, 110), string.Empty, Vector3.zero, false, true, new Vector3(0.03f, 0.03f, 0)));
			yield return new WaitForSeconds(0.5f);
			yield return StartCoroutine(GuideToNextUI("BtnEndlessChapterReturn", Vector3.zero, new Vector2(190, 110), string.Empty, Vector3.zero, false, true, new Vector3(0.03f, 0.03f, 0)));
			yield return new WaitForSeconds(0.5f);
			yield return StartCoroutine(GuideToNextUI("BtnEndlessPortalReturn", Vector3.zero, new Vector2(150, 150), string.Empty, Vector3.zero, false, true, new Vector3(0.03f, 0.03f, 0)));
			CallLuaFunction("GuideUIController.SetMask", false);
			guiding = false;
        }

        /// <summary>
        /// Guild guide (free guide 12): once the guild list opens, closes free guide 12 in Lua and
        /// shows one explanation.
        /// </summary>
        IEnumerator GuildRoutine()
        {
			guiding = true;
			while (!UIAvailable("GuildListUI"))
			{
				yield return new WaitForEndOfFrame();
			}
			CallLuaFunction("GuideUIController.SetMask", true);
			yield return new WaitForSeconds(1f);
			CallLuaFunction("Profile.SetFreeGuide", 12, false);
            PlayAudio("52");
			yield return StartCoroutine(GuideToNextUIClick(GetDesc("guide_info58"), Vector3.zero, true));
			StopAudio();
			CallLuaFunction("GuideUIController.SetMask", false);
			guiding = false;
        }

        /// <summary>
        /// Doubles guide (free guide 13): enters through shortcut cell 2, picks the first doubles
        /// stage, closes free guide 13 and shows two explanations.
        /// </summary>
        IEnumerator DoubleRoutine()
        {
			guiding = true;
			CallLuaFunction("GuideUIController.SetMask", true);
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			yield return new WaitForSeconds(0.3f);
			object obj = CallLuaFunction("Profile.GetShortCutCell", 2);
			GameObject targetButton = obj as GameObject;
			yield return StartCoroutine(GuideToNextUI(targetButton, new Vector3(0, -135, 0), new Vector2(720, 320), true, string.Empty, Vector3.zero, false, true, new Vector3(0, -1.43f, 0)));
			yield return new WaitForSeconds(0.5f);
			while (!UIAvailable("DoublesStageListUI"))
			{
				yield return new WaitForEndOfFrame();
			}
			yield return new WaitForSeconds(0.5f);
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			obj = CallLuaFunction("Profile.GetDoubleStageCell", 0);
			targetButton = obj as GameObject;
            PlayAudio("54");
			yield return StartCoroutine(GuideToNextUI(targetButton, new Vector3(0, 0, 0), new Vector2(690, 230), true, GetDesc("guide_info59"), Vector3.zero));
            StopAudio();
			CallLuaFunction("Profile.SetFreeGuide", 13, false);
            PlayAudio("56_1");
			yield return StartCoroutine(GuideToNextUIClick(GetDesc("guide_info78"), Vector3.zero, true));
            StopAudio();
            PlayAudio("56");
			yield return StartCoroutine(GuideToNextUIClick(GetDesc("guide_info60"), Vector3.zero, true));
            StopAudio();
			guiding = false;
			CallLuaFunction("GuideUIController.SetMask", false);
        }

        /// <summary>
        /// Tower guide (free guide 14): enters through shortcut cell 3, presses the tower fight
        /// buttons with free step 14 set, and clears the step once MainUI disappears for the
        /// battle.
        /// </summary>
        IEnumerator TowerRoutine()
        {
			guiding = true;
			CallLuaFunction("GuideUIController.SetMask", true);
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			yield return new WaitForSeconds(0.3f);
			CallLuaFunction("Profile.ShortCutJumpToCell", 3);
			yield return new WaitForSeconds(1);
			object obj = CallLuaFunction("Profile.GetShortCutCell", 3);
			GameObject targetButton = obj as GameObject;
			yield return StartCoroutine(GuideToNextUI(targetButton, new Vector3(0, -135, 0), new Vector2(720, 315), true, string.Empty, Vector3.zero, false, true, new Vector3(0, -1.43f, 0)));
			yield return new WaitForSeconds(0.5f);
			while (!UIAvailable("TowerUI"))
			{
				yield return new WaitForEndOfFrame();
			}
            yield return new WaitForSeconds(0.5f);
            PlayAudio("57");
			CallLuaFunction("Profile.SetFreeGuideProcessByRpc", 14);
			yield return StartCoroutine(GuideToNextUI("BtnFight", new Vector3(0, 0, 0), new Vector2(400, 400), GetDesc("guide_info61"), new Vector3(0, -330, 0), false, true));
            StopAudio();
			while (!UIAvailable("TowerFightUI"))
			{
				yield return new WaitForEndOfFrame();
			}
			yield return new WaitForSeconds(0.3f);
			yield return StartCoroutine(GuideToNextUI("TowerFightUIfightBN", Vector3.zero, new Vector2(250, 250), string.Empty, new Vector3(0, -340, 0), false, true));
			CallLuaFunction("GuideUIController.SetMask", false);
			while (MainUIAvailable())
			{
				yield return new WaitForEndOfFrame();
			}
		
			CallLuaFunction("Profile.SetFreeGuideProcessByRpc", 0);
            
			guiding = false;
        }

		/// <summary>
		/// The cast throws if Lua does not return a boolean.
		/// </summary>
		bool IsActivityCellExist(String name)
		{
			object obj = CallLuaFunction("Profile.IsActivityCellExist", name);
			return (bool)obj;
		}

        /// <summary>
        /// Polls every frame and skips frames during battle. Free guides are checked in the fixed
        /// order 1, 2, 3, 6, 7, 11, 9, 10, 8, 12, 13, 14, 15. Each runs only if it is not over, the
        /// level requirement is met and its screen context is present. The loop ends once a frame
        /// finds every listed guide over.
        /// </summary>
        IEnumerator FreeGuide()
        {
			bool mainuiTopLastTime = false;
            while (true)
			{
				if (UIAvailable("BattleUI"))
				{
					yield return new WaitForEndOfFrame();
					continue;
				}
				int level = Convert.ToInt32(CallLuaFunction("Profile.GetCurUserLevel"));
				LuaTable status = GetGuideStatus();
				// Starts true and is lowered by any guide that is not over. If Lua returns no
				// status table, it stays true and the loop ends after this frame.
				bool allGuideOver = true;
				if (status != null)
				{
					if (!IsFreeGuideOver(status, 1))
					{
						allGuideOver = false;
                        if (IsReadyToGuide(1))
                        {
							object obj = CallLuaFunction("Profile.IsInGardenMode");
							if ((bool)obj)
							{
								yield return StartCoroutine(HomeRoutine());
							}
                        }
					}
					
					if (!IsFreeGuideOver(status, 2))
					{
						allGuideOver = false;
                        if (IsReadyToGuide(2))
                        {
							object obj = CallLuaFunction("Profile.IsInGardenMode");
							if ((bool)obj)
							{
								yield return StartCoroutine(AchieveRoutine());
							}
                        }
					}
					if (!IsFreeGuideOver(status, 3))
					{
						allGuideOver = false;
                        if (IsReadyToGuide(3))
                        {
							object obj = CallLuaFunction("Profile.IsInGardenMode");
							// The friend guide also starts when FriendsUI is open outside garden
							// mode, so a visit begun from elsewhere is guided.
							if ((bool)obj)
							{
								yield return StartCoroutine(FriendRoutine());
							}
							else if (UIAvailable("FriendsUI"))
							{
								yield return StartCoroutine(FriendRoutine());
							}
                        }
					}
					if (!IsFreeGuideOver(status, 6))
					{
						allGuideOver = false;
                        if (IsReadyToGuide(6))
                        {
							if (UIAvailable("RecycleUI"))
							{
								yield return StartCoroutine(DecomposeRoutine());
							}
                        }
					}
					if (!IsFreeGuideOver(status, 7))
					{
						allGuideOver = false;
                        if (IsReadyToGuide(7))
                        {
							if (UIAvailable("BirdAcademyUI"))
							{
								yield return StartCoroutine(SchoolRoutine());
							}
                        }
					}
					if (!IsFreeGuideOver(status, 11))
					{
						allGuideOver = false;
						if (IsReadyToGuide(11))
                        {
							if (UIAvailable("ShortcutUI") && IsUITop("ShortcutUI"))
							{
								yield return StartCoroutine(EndlessRoutine());
							}
                        }
					}
					if (!IsFreeGuideOver(status, 9))
					{
						allGuideOver = false;
						if (IsReadyToGuide(9))
						{
							// Both activity guides need ActivityUI on top and showing activity
							// type 1.
							if (UIAvailable("ActivityUI") && IsUITop("ActivityUI") && GetAcitivityType() == 1)
							{
								yield return StartCoroutine(SignRoutine());
							}
						}
					}
					if (!IsFreeGuideOver(status, 10))
					{
						allGuideOver = false;
						if (IsReadyToGuide(10))
                        {
							if (UIAvailable("ActivityUI") && IsUITop("ActivityUI")  && GetAcitivityType() == 1)
							{
								yield return StartCoroutine(GoldRoutine());
							}
                        }
					}
					if (!IsFreeGuideOver(status, 8))
					{
						allGuideOver = false;
						if (IsReadyToGuide(8))
                        {
							if (UIAvailable("ShortcutUI") && IsUITop("ShortcutUI"))
							{
								yield return StartCoroutine(ArenaRoutine());
							}
                        }
					}
					if (!IsFreeGuideOver(status, 12))
					{
						allGuideOver = false;
                        if (IsReadyToGuide(12))
                        {
							if (UIAvailable("GuildListUI"))
							{
								yield return StartCoroutine(GuildRoutine());
							}
                        }
					}
					if (!IsFreeGuideOver(status, 13))
					{
						allGuideOver = false;
                        if (IsReadyToGuide(13))
                        {
							if (UIAvailable("ShortcutUI") && IsUITop("ShortcutUI"))
							{
								yield return StartCoroutine(DoubleRoutine());
							}
                        }
					}
					if (!IsFreeGuideOver(status, 14))
					{
						allGuideOver = false;
                        if (IsReadyToGuide(14))
                        {
							if (UIAvailable("ShortcutUI") && IsUITop("ShortcutUI"))
							{
								yield return StartCoroutine(TowerRoutine());
							}
                        }
					}
					if (!IsFreeGuideOver(status, 15))
                    {
						allGuideOver = false;
                        if (IsReadyToGuide(15))
                        {
							if (UIAvailable("ShortcutUI") && IsUITop("ShortcutUI"))
							{
							    yield return StartCoroutine(ChallengeRoutine());
							}
                        }
					}
                }
                // One frame passes per loop, so the guide conditions are checked again on the next
                // frame.
                yield return new WaitForEndOfFrame();
				if (allGuideOver)
				{
					yield break;
				}
            }
        }

		/// <summary>
		/// Returns Lua's guide status table, or null when the result is not a table.
		/// </summary>
		public LuaTable GetGuideStatus()
		{
			object t = CallLuaFunction("Profile.GetGuideStatus");
			if (t is LuaTable)
			{
				return t as LuaTable;
			}
			return null;
		}
		
		/// <summary>
		/// An entry counts as over when its ct field is non-zero: ct 0 gives false and ct 2 gives
		/// true. A missing entry, or a status that is not a table, counts as not over.
		/// </summary>
		public bool IsFreeGuideOver(object t, int id)
		{
			if (t is LuaTable)
			{
				LuaTable status = t as LuaTable;
				object item = status[id];
				if (item != null)
				{
					LuaTable item_t = status[id] as LuaTable;
					return !(Convert.ToInt32(item_t["ct"]) == 0);
				}
				return false;
			}
			return false;
		}
		
		/// <summary>
		/// Fetches the status table on every call. With no status, every guide counts as not over.
		/// </summary>
		public bool IsFreeGuideOver(int id)
		{
			LuaTable status = GetGuideStatus();
			if (status != null)
			{
				return IsFreeGuideOver(status, id);
			}
			return false;
		}

		/// <summary>
		/// Lua returns its results as an array, and the first value decides readiness. A null
		/// result gives false. A result that is not an array becomes null through 'as', and
		/// indexing it throws.
		/// </summary>
		public bool IsReadyToGuide(int id)
		{
			object b = CallLuaFunction("Profile.showTipsLevelReached", id);
			if (b != null)
			{
				object[] array = b as object[];
				return Convert.ToBoolean(array[0]);
			}
			return false;
		}

		/// <summary>
		/// Ignored while the decompose guide runs; otherwise starts the tip coroutine for the given
		/// free guide id.
		/// </summary>
		public void SetFreeGuideTip(int id)
		{
			if (decomposeGuiding)
			{
				return;
			}
			StartCoroutine(FreeGuideTips(id));
		}

		/// <summary>
		/// Shows a one-time pointer toward the entry for a free guide. It waits a frame, then
		/// aborts when MainUI is missing or hidden or ActivityUI is on top. The tip is marked shown
		/// in Lua only after the player presses or clicks, so an aborted tip can show again later.
		/// </summary>
		IEnumerator FreeGuideTips(int id)
		{
			yield return new WaitForEndOfFrame();
			if (MainUIController.instance == null || !MainUIController.instance.gameObject.activeSelf
				|| (UIAvailable("ActivityUI") && IsUITop("ActivityUI")))
			{
				yield break;
			}
			// Ids 1 and 2 share the home hint. It is skipped in the garden, and otherwise the main
			// UI scrolls to -3.5 before the hand points at title_jiayuan.
			if (id > 0 && id < 3)
			{
				object obj = CallLuaFunction("Profile.IsInGarden");
				if ((bool)obj)
				{
					yield break;
				}
				CallLuaFunction("GuideUIController.SetMask", true);
				while (MainUIController.instance == null)
				{
					yield return new WaitForEndOfFrame();
				}
				while (!MainUIController.instance.gameObject.activeSelf)
				{
					yield return new WaitForEndOfFrame();
				}
				yield return new WaitForSeconds(0.3f);
				// Each branch scrolls the main UI to its own position (-3.5, 3, 3.2 or -1.3)
				// before pointing at the entry.
				MainUIController.instance.SetTargetPos(-3.5f);
				yield return new WaitForSeconds(1f);
				CallLuaFunction("GuideUIController.SetMask", false);
				yield return StartCoroutine(ShowGuideTipsWaitForPress("title_jiayuan", new Vector3(1.3f, -0.2f, 0)));
				CallLuaFunction("Profile.SetTipsAlreadyShow", id);
			}
			else if (id == 3)
			{
				object obj = CallLuaFunction("Profile.IsInGarden");
				if ((bool)obj)
				{
					yield break;
				}
				yield return StartCoroutine(ShowGuideTipsWaitForClick("BtnFriend", new Vector3(0.1f, 0, 0), true));
				CallLuaFunction("Profile.SetTipsAlreadyShow", id);
			}
			else if (id == 6)
			{
				MainUIController.instance.SetTargetPos(3f);
				CallLuaFunction("GuideUIController.SetMask", true);
				yield return new WaitForSeconds(1f);
				CallLuaFunction("GuideUIController.SetMask", false);
				yield return StartCoroutine(ShowGuideTipsWaitForPress("title_huishou", new Vector3(0.1f, 1f, 0)));
				CallLuaFunction("Profile.SetTipsAlreadyShow", id);
			}
			else if (id == 7)
			{
				while (MainUIController.instance == null)
				{
					yield return new WaitForEndOfFrame();
				}
				while (!MainUIController.instance.gameObject.activeSelf)
				{
					yield return new WaitForEndOfFrame();
				}
				yield return new WaitForSeconds(0.3f);
				CallLuaFunction("GuideUIController.SetMask", true);
				MainUIController.instance.SetTargetPos(3.2f);
				yield return new WaitForSeconds(1f);
				CallLuaFunction("GuideUIController.SetMask", false);
				yield return StartCoroutine(ShowGuideTipsWaitForPress("title_xiaoniaoxueyuan", new Vector3(0.3f, 1f, 0)));
				CallLuaFunction("Profile.SetTipsAlreadyShow", id);
			}
			else if (id == 8 || id == 11 || id == 13 || id == 14 || id == 15)
			{
				yield return StartCoroutine(ShowGuideTipsWaitForClick("Button4", new Vector3(0, 0, 0), true));
				CallLuaFunction("Profile.SetTipsAlreadyShow", id);
			}
			else if (id == 9 || id == 10)
			{
				yield return StartCoroutine(ShowGuideTipsWaitForClick("BtnActAward", new Vector3(0, 0, 0), true));
				CallLuaFunction("Profile.SetTipsAlreadyShow", id);
			}
			else if (id == 12)
			{
				MainUIController.instance.SetTargetPos(-1.3f);
				CallLuaFunction("GuideUIController.SetMask", true);
				yield return new WaitForSeconds(1f);
				CallLuaFunction("GuideUIController.SetMask", false);
				yield return StartCoroutine(ShowGuideTipsWaitForPress("title_gonghui", new Vector3(0, 1.5f, 0)));
				CallLuaFunction("Profile.SetTipsAlreadyShow", id);
			}
		}

		/// <summary>
		/// Every Lua call in this class goes through here, except GetGuideProcess. When
		/// Main.instance is null the result is null, and callers that unbox the result to bool or
		/// Vector3 would then throw.
		/// </summary>
		public object CallLuaFunction(string funcName, params object[] args)
        {
            if(Main.instance != null)
            {
                return Spark.Lua.LuaVM.GetFunction(funcName).call(args);
            }
            return null;
        }

		/// <summary>
		/// Asks the server which first-battle step this device has reached. DeviceGuideStep is set
		/// to 5 first, so it stays 5 whenever the network is unreachable, the request fails or the
		/// reply has no dotId. Debug builds send the request to a different host with an explicit
		/// Host header.
		/// </summary>
		public static IEnumerator GetDeviceFirstBattleInfo()
		{
			DeviceGuideStep = 5;
			string url = GuideManager.DeviceGuideUrl;
			bool succ = false;
			Hashtable requestHeaders = new Hashtable()
			{
				{ "Host", "guide.example" }
			};
			WWW w = null;
			while (!succ)
			{
				if (Application.internetReachability != NetworkReachability.NotReachable)
				{
					if (Util.isDebug())
					{
						w = new WWW("http://10.4.0.31/?act=Index.devicePlayed&device=" + Spark.External.SparkSDK.GetOpenUUID() + "&played=0&dotId=0", null, requestHeaders);
					}
					else
					{
						w = new WWW(url + "/?act=Index.devicePlayed&device=" + Spark.External.SparkSDK.GetOpenUUID() + "&played=0&dotId=0");
					}
					
					// Besides yielding the request itself, the routine polls isDone once per fixed
					// update until a deadline 10 s after the request was made.
					float checkTime = Time.realtimeSinceStartup + 10.0f;
					yield return w;
					while (!w.isDone && Time.realtimeSinceStartup < checkTime)
					{
						if (Application.isPlaying)
						{
							yield return new WaitForFixedUpdate();
						}
					}
					// A request that is unfinished or has an error is disposed and the routine
					// ends. The success flag means the outer loop runs at most once.
					if (!w.isDone || !String.IsNullOrEmpty(w.error))
					{
						if( !String.IsNullOrEmpty(w.error)){
							Debug.Log(w.error);
						}
						w.Dispose();
						yield break;
					}
					succ = true;
				}
				else
				{
					yield break;
				}
			}
			SimpleJSON.JSONNode node = SimpleJSON.JSONNode.Parse(w.text);
			if (node != null)
			{
				if (node["dotId"] != null)
				{
					string info = node.AsObject["dotId"].Value;
					// int.Parse throws if the server sends a dotId that is not numeric.
					DeviceGuideStep = int.Parse(info);
					Debug.Log("dotId: " + info);
				}
				else
				{
					string error = "no play info";
				}
			}
			else
			{
				string error = "version.txt";
			}
		}

		/// <summary>
		/// Only stores the step locally under the "FirstBattleStep" key; nothing is sent over the
		/// network here.
		/// </summary>
		public static void SetDeviceFirstBattleInfo(int step)
		{
			PlayerPrefs.SetInt("FirstBattleStep", step);
		}

		/// <summary>
		/// Reports one first-battle step to the server, one request at a time. Every exit path
		/// removes the step from guideArray and clears deviceGuideProcessing, so the next queued
		/// step can go ahead.
		/// </summary>
		public static IEnumerator SetDeviceFirstBattleInfoRoutine(int step)
		{
			guideArray.Add(step);
			string url = GuideManager.DeviceGuideUrl;
			bool succ = false;
			Hashtable requestHeaders = new Hashtable()
			{
				{ "Host", "guide.example" }
			};
			// Steps 5 and above are sent as played=1; for example step 3 sends played=0 and
			// dotId=3.
			int played = step >= 5 ? 1 : 0;
			
			// Waits while another request is in flight, unless this step is at the head of the
			// queue. For example, if step 1 is in flight and step 2 is queued behind it, step 2
			// waits until step 1 removes itself.
			while (deviceGuideProcessing && guideArray.Count > 0 && guideArray[0] != step)
			{
				yield return new WaitForEndOfFrame();
			}
			deviceGuideProcessing = true;
			WWW w = null;
			while (!succ)
			{
				if (Application.internetReachability != NetworkReachability.NotReachable)
				{
					if (Util.isDebug())
					{
						w = new WWW("http://10.4.0.31/?act=Index.devicePlayed&device=" + Spark.External.SparkSDK.GetOpenUUID() + "&played=" + played.ToString() + "&dotId=" + step.ToString(), null, requestHeaders);
					}
					else
					{
						w = new WWW(url + "/?act=Index.devicePlayed&device=" + Spark.External.SparkSDK.GetOpenUUID() + "&played=" + played.ToString() + "&dotId=" + step.ToString());
					}
					float checkTime = Time.realtimeSinceStartup + 10.0f;
					yield return w;
					while (!w.isDone && Time.realtimeSinceStartup < checkTime)
					{
						if (Application.isPlaying)
						{
							yield return new WaitForFixedUpdate();
						}
					}
					if (!w.isDone || !String.IsNullOrEmpty(w.error))
					{
						if (!String.IsNullOrEmpty(w.error))
						{
							Debug.Log(w.error);
						}
						w.Dispose();
						guideArray.Remove(step);
						deviceGuideProcessing = false;
						yield break;
					}
					succ = true;
				}
				else
				{
					guideArray.Remove(step);
					deviceGuideProcessing = false;
					yield break;
				}
			}
			// List.Remove takes out only the first matching entry, so a step queued twice leaves
			// one copy behind.
			guideArray.Remove(step);
			deviceGuideProcessing = false;
		}

		/// <summary>
		/// Destroys the mask, the hand and the narration AudioSource, and clears the singleton.
		/// </summary>
		void OnDestroy()
		{
			if (blackMask != null)
			{
				GameObject.Destroy(blackMask.gameObject);
			}
			if (spineHand != null)
			{
				GameObject.Destroy(spineHand);
			}
			// Objects still held in storedArray are destroyed rather than moved back, so any UI or
			// world object masked at teardown is removed with the manager.
			if (storedArray.Count > 0)
			{
				List<GameObject> keys = new List<GameObject>(storedArray.Keys);
				foreach (GameObject key in keys)
				{
					storedArray.Remove(key);
					GameObject.Destroy(key);
				}
			}
			if (explain != null)
			{
				GameObject.Destroy(explain);
			}
			instance = null;
		}
	}
}
