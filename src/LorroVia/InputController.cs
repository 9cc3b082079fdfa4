/*
 * Turns mouse drags, and touch drags when touch is in use, into relative moves of the player's
 * plane. Moves are clamped to the plane's allowed area and an optional rect. A quick double click
 * triggers a bomb, and each move is recorded with the game time for replay. Update runs every
 * frame: in playback mode it only applies stored records whose time has come. Otherwise it detects
 * a drag, adds the pointer delta to the last target position and sends the position to other
 * players at most every 0.2 s. RecordToString and PlayBackFromString share one binary layout: the
 * random seed, then triples of x, y and time floats.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

namespace LorroVia
{
    public class InputController
    {
		/// <summary>
		/// Both the first click's press-to-release time and the gap between the two releases must
		/// be under this many real-time seconds.
		/// </summary>
		private const float DOUBLE_CLICK_TIME = 0.33f;
		public const bool OPEN_TOUCH_LOG = false;
        private bool m_isMove;
		private float lastMouseTime;
		private float lastSynTime;
		private float lastDownMouseTime;
		private Vector2 lastSynPosition;
		private Vector2 lastMousePosition = Vector2.zero;
        private Vector2 lastTargetPosition = Vector2.zero;
        private bool _enabled = true;
        /// <summary>
        /// A rect with zero width and zero height means no extra clamp is applied.
        /// </summary>
        public Rect rect;
		private int m_doubleMouseCount = 0;
        private bool m_isPress;
        public int playBackIndex;
        public bool playBackMode;
        public PlayerController plane;
        /// <summary>
        /// Each entry holds x, y and the game time of a move.
        /// </summary>
        public List<Vector3> records = new List<Vector3>();
        public List<Vector3> playBacks = new List<Vector3>();
        public Touch[] m_lastTouchs;
        public Touch m_lastTouch;

        public bool enabled
        {
            get { return _enabled; }
            // Disabling ends any drag, and enabling while the left button is held resumes dragging
            // at once.
            set
            {
                _enabled = value;
                if (!value)
                {
                    m_isMove = false;
                }
                else if (Input.GetMouseButton(0))
                {
                    m_isMove = true;
                }
            }
        }

        /// <summary>
        /// Clears recording and playback and re-enables input; Update does nothing until a plane is
        /// assigned again.
        /// </summary>
        public void Reset()
        {
            plane = null;
            records.Clear();
			playBacks.Clear();
            playBackIndex = 0;
            playBackMode = false;
            m_isMove = false;
			m_doubleMouseCount = 0;
            enabled = true;
        }
		
		public byte[] RecordToString()
		{
			MemoryStream ms = new MemoryStream();
			BinaryWriter bw = new BinaryWriter(ms);
			// The seed is written first so that playback can restore it before the moves are
			// replayed.
			bw.Write(Game.instance.randomSeed);
			for (int i = 0; i < records.Count; i++)
			{
				Vector3 r = records[i];
				bw.Write(r.x);
				bw.Write(r.y);
				bw.Write(r.z);
			}
			return ms.ToArray();
		}
		
        public void PlayBackFromString(byte[] data)
        {
            playBackMode = true;
            playBacks = new List<Vector3>();
            
            MemoryStream ms = new MemoryStream(data);
            BinaryReader br = new BinaryReader(ms);
            
            // Reads the layout RecordToString writes: the seed, then three floats per record.
            Game.instance.randomSeed = br.ReadInt32();
            // Reads records until the end of the stream.
            while (ms.Position < ms.Length)
            {
                Vector3 r;
                r = new Vector3();
                r.x = br.ReadSingle();
                r.y = br.ReadSingle();
                r.z = br.ReadSingle();
                playBacks.Add(r);
            }
        }

        public void Update()
        {
            if (plane == null) return;

            if (playBackMode)
            {
                // Applies every record whose time has been reached, so several may run in one
                // frame. A record with x of -1 is a command rather than a position, and a y of 1
                // shows the bomb.
                while (playBackIndex < playBacks.Count && Game.instance.time >= playBacks[playBackIndex].z)
                {
                    Vector3 r = playBacks[playBackIndex];
                    if (r.x == -1)
                    {
                        if (r.y == 1)
                            Game.instance.ShowBomb();
                    }
                    else
                    {
                        plane.SetPosition(new Vector2(r.x, r.y));
                    }
                    playBackIndex++;
                }
                return;
            }

			// While input is disabled, the drag baseline still follows the current pointer and
			// plane positions.
			if (!enabled)
			{
				m_isMove = false;
				this.lastMousePosition = Game.instance.GetMousePos() * Util.GetMoveSpeedScale();
				this.lastTargetPosition = plane.position;
				return;
			}
			
            if (plane.isDie || plane.win) return;
            
			ProDoubleClick();
            
			if (IsMove())
			{
				m_isMove = true;
				// A zero target counts as unset and is replaced by the plane's current position
				// when a drag starts.
				if (this.lastTargetPosition == Vector2.zero)
				{
					this.lastTargetPosition = plane.position;
				}
			}
			else
			{
				this.lastTargetPosition = Vector2.zero;
				m_isMove = false;
			}
			
			if (Input.touchCount > 0)
			{
				plane.render.ChangeGasLevel(1);
			}
			else
			{
				plane.render.ChangeGasLevel(0);
			}
            if (m_isMove)
            {
                Vector2 v = lastTargetPosition;
				// Moves are relative: the pointer's motion since the last frame is added to the
				// last target. A last target of (100,200) and a scaled delta of (5,-3) give
				// (105,197) before clamping.
				Vector2 mouseDelta = GetMoveDeltaV2();
                if (mouseDelta != Vector2.zero)
				{
					v += mouseDelta;
				}
				
				PlaneControlData pcd = plane.planeInfo.controlInfo as PlaneControlData;
				
                // Margins from the plane's control data keep it inside the standard screen size.
                v.x = Mathf.Clamp(v.x, pcd.pos_left, Game.standardWidth - pcd.pos_right);
                v.y = Mathf.Clamp(v.y, pcd.pos_bottom, Game.standardHeight - pcd.pos_top);

                if (this.rect.width != 0 || this.rect.height != 0)
                {
                    v.x = Mathf.Clamp(v.x, this.rect.xMin, this.rect.xMax);
                    v.y = Mathf.Clamp(v.y, this.rect.yMin, this.rect.yMax);
                }

                // Only real changes are applied and recorded, each stamped with game time for
                // playback.
                if (v != plane.position)
                {
					plane.SetPosition(v);
					records.Add(new Vector3(v.x, v.y, Game.instance.time));
                }
				
				// Network sync is throttled to once every 0.2 s of Time.time and is sent only when
				// the position has changed.
				if (lastSynPosition != v && (Time.time - lastSynTime) > 0.2f)
				{
					if (!Game.instance.plane.isGhost && !Game.instance.plane.isDie)
					{
						Game.instance.network.SendToOther(NetWorkRender.Command.Position, false, v.x, v.y);
					}
					lastSynTime = Time.time;
					lastSynPosition = v;
				}

				// The plane's position after SetPosition becomes the base for the next frame's
				// delta.
				this.lastTargetPosition = plane.position;
				if (!IsUseTcouch())
				{
					this.lastMousePosition = Game.instance.GetMousePos() * Util.GetMoveSpeedScale();
				}
				else
				{
					SaveTouch();
				}
				
            }
			
        }

		private Vector2 GetMoveDeltaV2()
		{
			Vector2 v = Vector2.zero;
			// The touch delta compares against the previous frame's touch in game coordinates; the
			// mouse delta compares against the scaled position saved last frame.
			if (IsUseTcouch())
			{
				v = (Game.instance.GetMousePos() - GetLastTouchPos()) * Util.GetMoveSpeedScale();
			}
			else
			{
				v = Game.instance.GetMousePos() * Util.GetMoveSpeedScale() - lastMousePosition;
			}
			return v;
		}
		
		private void ProDoubleClick()
		{
			// A first release counts only if the press lasted under DOUBLE_CLICK_TIME. A second
			// release within that time shows the bomb and resets the count; a later release
			// becomes the new first release.
			if (Input.GetMouseButtonDown(0))
			{
				lastDownMouseTime = Time.realtimeSinceStartup;
			}
			if (Input.GetMouseButtonUp(0))
			{
				if (m_doubleMouseCount == 0)
				{
					float aaa = Time.realtimeSinceStartup - lastDownMouseTime;
					if (aaa < DOUBLE_CLICK_TIME)
					{
						lastMouseTime = Time.realtimeSinceStartup;
						m_doubleMouseCount++;
					}
				}
				else
				{
					float t = Time.realtimeSinceStartup - lastMouseTime;
					if (t < DOUBLE_CLICK_TIME)
					{
						m_doubleMouseCount = 0;
						Game.instance.ShowBomb();
					}
					else
					{
						lastMouseTime = Time.realtimeSinceStartup;
					}
				}
			}
		}
		
		private bool IsMove()
		{
			bool flag = false;
			// With touch, a drag means any touch is in the Moved phase; if none is, the saved
			// touches are cleared so the next drag starts fresh.
			if (IsUseTcouch())
			{
				Touch[] ts = Input.touches;
				int ts_leng = Input.touchCount;
				for (int i = ts_leng - 1; i >= 0; --i)
				{
					if (ts[i].phase == TouchPhase.Moved)
					{
						flag = true;
						break;
					}
				}
				if (!flag)
				{
					m_lastTouchs = null;
				}
			}
			else
			{
				flag = Input.GetMouseButton(0);
				// More than one touch cancels the mouse drag and moves the pointer baseline to the
				// current position.
				if (Input.touchCount > 1)
				{
					lastMousePosition = Game.instance.GetMousePos() * Util.GetMoveSpeedScale();
					flag = false;
				}
				
				if (flag)
				{
					if (this.lastMousePosition == Vector2.zero)
					{
						this.lastMousePosition = Game.instance.GetMousePos() * Util.GetMoveSpeedScale();
					}
				}
				else
				{
					// Releasing clears the baseline, so the next press sets a new one.
					lastMousePosition = Vector2.zero;
				}
			}
			return flag;
		}
		
		public static bool IsUseTcouch()
		{
			bool ust = UnityEngine.Input.touchSupported;
			// touchSupported is overridden with false, so every touch branch is skipped and the
			// mouse path is always used.
			ust = false;
			return ust;
		}
		
		public Vector2 GetLastTouchPos()
		{
			Vector2 touchV = Vector2.zero;
			if (IsUseTcouch())
			{
				Touch[] ts = Input.touches;
				int x = 0;
				int ts_leng = Input.touchCount;

				// Scans from the last touch for the first one in the Moved phase, then looks up
				// that finger's position among the previous frame's saved touches.
				for (int i = ts_leng - 1; i >= 0; --i)
				{
					if (ts[i].phase == TouchPhase.Moved)
					{
						x = i;
						touchV = ts[i].position;
						break;
					}
				}
				
				if (m_lastTouchs != null)
				{
					if (m_lastTouch.fingerId == ts[x].fingerId)
					{
						touchV = m_lastTouch.position;
					}
					else
					{
						for (int i = m_lastTouchs.Length - 1; i >= 0; --i)
						{
							if (m_lastTouchs[i].fingerId == ts[x].fingerId)
							{
								touchV = m_lastTouchs[i].position;
								break;
							}
						}
					}
				}
			}
			Vector2 result = Game.instance.TouchPosToGamePos(touchV);
			
			return result;
		}

		public void SaveTouch()
		{
			m_lastTouchs = null;
			// Copies the current touches so the next frame can find each finger's previous
			// position; m_lastTouch holds the last Moved touch found from the end.
			m_lastTouchs = new Touch[Input.touchCount];
			System.Array.Copy(Input.touches, this.m_lastTouchs, Input.touchCount);
			for (int i = this.m_lastTouchs.Length - 1; i >= 0; --i)
			{
				if (this.m_lastTouchs[i].phase == TouchPhase.Moved)
				{
					m_lastTouch = this.m_lastTouchs[i];
					break;
				}
			}
		}
    }
}
