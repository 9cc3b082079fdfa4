/*
 * Drives a scrolling backdrop entity. It builds its render from BackgroundControlData and
 * registers itself as the game's current background. Each frame it pins itself to the screen
 * centre and advances three independent timed effects. The transition animation sweeps a mask
 * across the screen over two seconds, with a cloud on entry. When a new background initializes,
 * the old one starts its exit sweep and the new one its entry sweep, and the exit ends by
 * destroying the old one. Speed and shadow changes interpolate linearly, over a given time, from
 * the value at the call to a target.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LorroVia
{
	public class BackgroundController : EntityController
	{
		/// <summary>
		/// Time.time when the transition animation started; -1, or any value not above zero, means
		/// no animation is running.
		/// </summary>
		public float animStartTime = -1;
		public float animDurTime;
		/// <summary>
		/// 0 plays the entry sweep with the cloud; 1 plays the exit sweep, which destroys this
		/// entity when it finishes.
		/// </summary>
		public int animType;

		public int m_type;
		public bool m_isSpritePreviewState;
		private bool m_isChangeSpeedState;
		private float m_changeFrontSpeed;
		private float m_changeObjSpeed;
		private float m_changeCostMaxTime;
		private float m_changeCostCurTime;

		private bool m_isChangeShadowState;
		private float m_shadowFrontGray;
		private float m_shadowObjGray;
		private float m_changeShadowMaxTime;
		private float m_changeShadowCurTime;

		public BackgroundController(EntityData entityData) : base(entityData)
		{
		}
		/// <summary>
		/// Lerps Game.instance.backgroundOffsetMuit from its current value to speed over time
		/// seconds; once the elapsed time passes time, the next update snaps it to speed.
		/// </summary>
		public void StartChangeSpeed(float speed, float time)
		{
			m_changeObjSpeed = speed;
			m_changeCostCurTime = 0f;
			m_changeCostMaxTime = time;
			m_isChangeSpeedState = true;
			m_changeFrontSpeed = Game.instance.backgroundOffsetMuit;
		}

		/// <summary>
		/// 设置背景的亮度
		/// </summary>
		/// <param name="value">Value.</param>
		/// <param name="time">快速渐变的时间.</param>
		public void SetShadow(float value, float time)
		{
			// A zero or negative time applies the grey level at once instead of starting the lerp.
			if (time > 0)
			{
				m_shadowObjGray = value;
				m_changeShadowCurTime = 0f;
				m_changeShadowMaxTime = time;
				m_isChangeShadowState = true;
				m_shadowFrontGray = render.background.GetShadowGray();
			}
			else
			{
				render.background.SetShadowGray(value);
			}
		}

		protected override void ResetDefaultValue()
		{
			base.ResetDefaultValue();
			animStartTime = -1;
			animDurTime = 0;
			boundary_check_disable = true;
		}

		protected override void CreateModel()
		{
			BackgroundControlData data = (this.info.controlInfo as BackgroundControlData);
			// init render
			Transform tran = new GameObject().transform;
			tran.gameObject.name = this.info.id + "(" + data.image1 +","+ ( data.image2) + ")"; // 方便查看
			tran.SetParent(Game.instance.layerMain, false);
			render = tran.gameObject.AddComponent<EntityRender>();
			Game.instance.DebugLogTime();
			render.CreateBackground(m_isSpritePreviewState);
			Game.instance.DebugLogTime();
			render.background.SetBackground(data.image1,data.image2,data.image3,data.image4);
			Game.instance.DebugLogTime();
			render.background.offestMuit = data.offestMuit;
			// The configured multiplier is also published to the game, so a later StartChangeSpeed
			// lerps from it.
			Game.instance.backgroundOffsetMuit = data.offestMuit;
		}

		protected override void Initialize ()
		{
			// The previous background starts its exit sweep and this one its entry sweep; the
			// first background appears without any animation.
			if (Game.instance.background != null)
			{
				Game.instance.background.HideAnim();
				this.ShowAnim();
			}
			Game.instance.background = this;
			if (this.info != null)
			{
				m_type = (this.info.controlInfo as BackgroundControlData).map_type;
			}
		}

		public void ShowAnim()
		{
			render.background.CreateMask();
			render.background.CreateCloud(Util.GetVid("define_chengjingguodu_yun"));
			animStartTime = Time.time;
			animDurTime = 2f;
			animType = 0;
		}

		public void HideAnim()
		{
			render.background.CreateMask();
			animStartTime = Time.time;
			animDurTime = 2f;
			animType = 1;
		}

		public int GetMapType() {
			return m_type;
		}

		protected override void UpdateMove (float deltaTime)
		{
			position = new Vector2(Game.standardWidth / 2, Game.standardHeight / 2);
			// CG
			if (animStartTime > 0f)
			{
				float dur = animDurTime;
				float time = (Time.time - animStartTime) / dur;
				// Maps progress 0..1 to -0.2..1.2 so the mask edge starts and ends beyond the
				// visible range, e.g. time 0.5 gives 0.5 and time 1 gives 1.2.
				float v = (time) * 1.4f - 0.2f;
				if (animType == 0)
				{
					render.background.SetCloudPosition (v);
					render.background.SetMaskRange(0, v);
				}
				else
				{
					render.background.SetMaskRange(v, 1);
				}
				// When the sweep ends, the mask and cloud are removed and the timer is reset; an
				// exiting background then destroys itself.
				if (time >= 1f)
				{
					render.background.ClearMask();
					render.background.ClearCloud();
					animStartTime = -1;
					if (animType == 1)
						this.Destroy();
				}
			}
			// speed
			if (m_isChangeSpeedState)
			{
				m_changeCostCurTime += deltaTime;
				// E.g. from 1 to 3 over 2 s, after 0.5 s the multiplier is Lerp(1,3,0.25) = 1.5;
				// past the end it takes the target and the change stops.
				if (m_changeCostCurTime > m_changeCostMaxTime)
				{
					Game.instance.backgroundOffsetMuit = m_changeObjSpeed;
					m_isChangeSpeedState = false;
				}
				else
				{
					Game.instance.backgroundOffsetMuit = Mathf.Lerp(m_changeFrontSpeed, m_changeObjSpeed, m_changeCostCurTime / m_changeCostMaxTime);
				}
				render.background.offestMuit = Game.instance.backgroundOffsetMuit;
			}
			// shadow
			if (m_isChangeShadowState)
			{
				m_changeShadowCurTime += deltaTime;
				float curValue;
				if (m_changeShadowCurTime > m_changeShadowMaxTime)
				{
					curValue = m_shadowObjGray;
					m_isChangeShadowState = false;
				}
				else
				{
					curValue = Mathf.Lerp(m_shadowFrontGray, m_shadowObjGray, m_changeShadowCurTime / m_changeShadowMaxTime);
				}
				render.background.SetShadowGray(curValue);
			}
		}

		protected override void Terminate ()
		{
			// Clears the shared reference only while this is still the current background, so
			// destroying a replaced background does not unset its successor.
			if (Game.instance.background == this)
			{
				Game.instance.background = null;
			}
		}

	}
}
