/*
 * Shows a list of data items one page at a time along one axis, creating cells lazily from
 * template prefabs under a hidden _Content child. Data edits and LookAt mark the view dirty, and
 * most of them also lock touch; the next LateUpdate clamps the current index, lays out positions,
 * creates the current cell and fires onPageChange. Dragging moves _Content and creates neighbour
 * cells as they approach; OnEndDrag moves pageIndex by at most one, and LateUpdate then springs
 * the content onto that page using the drag velocity. With isOptimization, setOptimization
 * switches created cells off unless they lie within one index of the current page.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Spark
{
    [RequireComponent(typeof(RectTransform))]
    [SLua.CustomLuaClass]
    public class UIScrollView : UIBehaviour,
        IEventSystemHandler,
        IBeginDragHandler, IDragHandler, IEndDragHandler, IInitializePotentialDragHandler
    {
        /// <summary>
        /// m_Axis is derived from this once in Awake, while several methods also read m_Movement
        /// directly, so the two must agree.
        /// </summary>
        public enum Movement
        {
            Vertical = 0,
            Horizontal = 1,
        }

        /// <summary>
        /// Called by creatCell once per created cell with the item's data, after the cell is
        /// indexed, positioned and activated.
        /// </summary>
        public delegate void OnInit(UIScrollView scrollView, UIScrollViewCell cell, object data);

        /// <summary>
        /// Shared by onClick, onPress and onLongPress; target is the GameObject passed to
        /// HandleClick or HandlePress.
        /// </summary>
        public delegate void OnTouchEvent(UIScrollView scrollView, UIScrollViewCell cell, GameObject target);

        public delegate void OnSelectEvent(UIScrollView scrollView, int dataIndex);

        public delegate void OnSelectionChanged(UIScrollView scrollView);

        /// <summary>
        /// Receives the cell at pageIndex, which is null if that cell has not been created yet.
        /// </summary>
        public delegate void OnPageChange(UIScrollView scrollView, UIScrollViewCell cell);

        /// <summary>
        /// Fired at the start of each accepted drag, after the drag start positions are recorded.
        /// </summary>
        public delegate void OnPageDragPress(UIScrollView scrollView);

        /// <summary>
        /// One entry per data item: its list index is the data index, identifier picks the
        /// template, and cell stays null until creatCell instantiates it.
        /// </summary>
        class Value
        {
            public object data;
            public string identifier;
            public UIScrollViewCell cell;
            /// <summary>
            /// Written by buildPostion as (0, index × page size); for horizontal views the value is
            /// moved onto x later by SetPosition and buildPostion.
            /// </summary>
            public Vector2 positon = Vector2.zero;
        }
        #region PROPERTIES

        /// <summary>
        /// Index of the scroll component in a Vector2 (0 = x for Horizontal, 1 = y for Vertical);
        /// axis holds the other component.
        /// </summary>
        private int m_Axis;
        private int axis;

        /// <summary>
        /// Rebuilt by buildPostion from the view's own rect size, with min at zero.
        /// </summary>
        private Rect m_ViewRect;
        /// <summary>
        /// Span of the current page along the scroll axis, e.g. page 2 of 300-wide pages gives min
        /// 600 and max 900; CalculateOffset springs the content back onto it.
        /// </summary>
        private Rect m_ContentRect;
        /// <summary>
        /// Its max along the scroll axis is the page size times (count − 1), the far limit used
        /// when m_IsClamped is set.
        /// </summary>
        private Rect m_ContentMaxRect;
        /// <summary>
        /// Grown by one page each time MoveContentToPosition steps to a neighbour.
        /// </summary>
        private Rect m_ScrollRect;

        /// <summary>
        /// Content position before its last change, set by SetContentPosition and buildPostion;
        /// drives drag direction and the drag velocity estimate.
        /// </summary>
        private Vector2 m_PrevPosition = Vector2.zero;
        /// <summary>
        /// Content velocity in units per second, estimated while dragging and decayed or sprung in
        /// LateUpdate; zero means the content is at rest.
        /// </summary>
        private Vector2 m_Velocity = Vector2.zero;
        private Vector2 m_PointerStartLocalCursor = Vector2.zero;
        private Vector2 m_ContentStartPosition = Vector2.zero;
        /// <summary>
        /// Size of one page, taken from the first registered template (or the screen-fitted
        /// reference resolution in full-screen mode); it is both the page step and the view's
        /// sizeDelta.
        /// </summary>
        private Vector2 mCellOffest = Vector2.zero;

        private RectTransform m_Content;

        /// <summary>
        /// Template prefabs keyed by UIScrollViewCell.identifier; a later prefab with the same
        /// identifier replaces the earlier one.
        /// </summary>
        private Dictionary<string, GameObject> m_CellPrefabs = new Dictionary<string, GameObject>();

        private List<Value> m_Values = new List<Value>();

        private bool m_Dragging;

        /// <summary>
        /// Index of the page the content is near: moved by MoveContentToPosition while dragging,
        /// set to pageIndex at drag end and clamped in LateUpdate.
        /// </summary>
        private int mCurrentIndex;

        /// <summary>
        /// Holds the handle from Scheduler.Timeout, later replaced by the one from
        /// Scheduler.Interval; handed to Scheduler.Remove at the start of each press and each drag.
        /// </summary>
        private int m_LongPressHandle;

        private CanvasScaler m_canvasScale;

        /// <summary>
        /// Set by setLockTouch and cleared once LateUpdate has rebuilt the layout; while set, all
        /// three drag handlers return early.
        /// </summary>
        private bool m_TouchLocking;

        private RectTransform rectTransform;

        private bool _disableScroll = false;

        [SerializeField]
        private Movement m_Movement = Movement.Horizontal;

        /// <summary>
        /// Requests a rebuild in the next LateUpdate, so several edits in one frame cost one
        /// rebuild.
        /// </summary>
        private bool m_Dirty;

        /// <summary>
        /// When set, the page size comes from the CanvasScaler reference resolution stretched to
        /// the screen aspect, and each new cell resizes its full image before it is positioned.
        /// </summary>
        [SerializeField]
        private bool m_IsFulScreen = false;
        /// <summary>
        /// Keeps drag and inertia positions between the first and the last page; see OnDrag for the
        /// ranges.
        /// </summary>
        [SerializeField]
        private bool m_IsClamped = false;

        /// <summary>
        /// Page the view settles on; stays -1 until a rebuild runs with data, and returns to -1
        /// when the list is empty.
        /// </summary>
        public int pageIndex = -1;
        /// <summary>
        /// When true, setOptimization deactivates created cells more than one index away from the
        /// current one.
        /// </summary>
        public bool isOptimization = true;
        /// <summary>
        /// Inclusive index range that setOptimization visits; cells outside it keep their active
        /// state.
        /// </summary>
        private int m_OptimizationMin = 0;
        private int m_OptimizationMax = 0;

        public OnInit onInit;
        public OnTouchEvent onClick;
        public OnTouchEvent onPress;
        public OnTouchEvent onLongPress;
        public OnSelectEvent onSelected;
        public OnSelectEvent onDeselected;
        public OnSelectionChanged onSelectionChanged;
        public OnPageChange onPageChange;
        public OnPageDragPress onPageDragPress;

        /// <summary>
        /// 是否使用惯性
        /// </summary>
        private bool m_Inertia = true;

        /// <summary>
        /// 阻力
        /// </summary>
        private float m_Elasticity = 0.1f;

        /// <summary>
        /// Fraction of velocity kept after one second of inertia: velocity is multiplied by
        /// 0.135^deltaTime each frame, so 1000 units/s falls to 135 after one second.
        /// </summary>
        private float m_DecelerationRate = 0.135f;

        /// <summary>
        /// Delay handed to Scheduler.Timeout before onLongPress starts repeating every
        /// m_LongPressInterval.
        /// </summary>
        [SerializeField]
        private int m_LongPressTimeout = 500;

        /// <summary>
        /// 长按调用时间间隔
        /// </summary>
        [SerializeField]
        private int m_LongPressInterval = 200;

        /// <summary>
        /// 模板列表。
        /// </summary>
        [SerializeField]
        private List<UIScrollViewCell> m_CellTemplates = new List<UIScrollViewCell>();
        #endregion
        /// <summary>
        /// Looked up lazily with GetComponentInParent, which also checks this object, then cached;
        /// the lookup repeats while nothing is found.
        /// </summary>
        public CanvasScaler canvasScaler
        {
            get
            {
                if (m_canvasScale == null)
                {
                    m_canvasScale = GetComponentInParent<CanvasScaler>();
                }
                return m_canvasScale;
            }
        }

        /// <summary>
        /// Only the drag handlers check it; inertia already running in LateUpdate continues.
        /// </summary>
        public bool disableScroll
        {
            get
            {
                return _disableScroll;
            }
            set
            {
                _disableScroll = value;
            }
        }

        public int dataCount
        {
            get
            {
                return m_Values.Count;
            }
        }
        /// <summary>
        /// Builds the hidden _Content child anchored at the view's top-left corner, which is the
        /// origin for every cell and every content position, then registers the serialized
        /// templates so the first one sets the page size. A Mask is added when missing so pages
        /// outside the view are clipped.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            m_Axis = (m_Movement == Movement.Horizontal) ? 0 : 1;
            axis = (m_Axis + 1) % 2;
            rectTransform = transform as RectTransform;
            m_ScrollRect = m_ContentRect = new Rect(0f, 0f, 0f, 0f);
            m_Content = SparkTools.AddChild<RectTransform>(gameObject);
            m_Content.name = "_Content";
            m_Content.sizeDelta = Vector2.zero;
            m_Content.anchorMax = m_Content.anchorMin = new Vector2(0f, 1f);
            m_Content.gameObject.hideFlags = HideFlags.HideInHierarchy;

            for (int i = 0; i < m_CellTemplates.Count; i++)
            {
                AddCellPrefab(m_CellTemplates[i].gameObject);
            }

            if (rectTransform.GetComponent<Mask>() == null)
            {
                Mask mask = rectTransform.gameObject.AddComponent<Mask>();
                mask.showMaskGraphic = true;
            }
        }

        #region EVENT

        public void OnInitializePotentialDrag(PointerEventData eventData)
        {
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            // The pending long press is handed to Scheduler.Remove before the guard, so even a
            // drag that is ignored ends it.
            Scheduler.Remove(ref m_LongPressHandle);
            if (m_TouchLocking || m_Values.Count <= 0 || disableScroll) return;

            // Wakes the neighbours of the current page before they can scroll into view; e.g.
            // index 0 of 5 gives the range 0..1.
            if (isOptimization)
            {
                m_OptimizationMin = Mathf.Max(0, mCurrentIndex - 1);
                m_OptimizationMax = Mathf.Min(m_Values.Count - 1, mCurrentIndex + 1);
                setOptimization();
            }
            m_Dragging = true;
            // Start positions of content and pointer; OnDrag moves the content by the pointer's
            // travel since this point.
            m_ContentStartPosition = m_Content.anchoredPosition;
            m_PointerStartLocalCursor = Vector2.zero;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(transform as RectTransform, eventData.position, eventData.pressEventCamera, out m_PointerStartLocalCursor);
            if (onPageDragPress != null)
            {
                onPageDragPress(this);
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (m_TouchLocking || m_Values.Count <= 0 || disableScroll) return;

            // Pointer positions outside the view are ignored, so dragging out of it freezes the
            // content instead of moving it.
            if (!RectTransformUtility.RectangleContainsScreenPoint(transform as RectTransform, eventData.position, eventData.pressEventCamera)) return;

            Vector2 localCursor;
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(transform as RectTransform, eventData.position, eventData.pressEventCamera, out localCursor)) return;

            var pointerDelta = localCursor - m_PointerStartLocalCursor;

            var position = m_ContentStartPosition + pointerDelta;

            // Horizontal content moves toward negative x, so the allowed range is [-last, 0];
            // vertical content moves toward positive y, giving [0, last]. For four 300-wide pages,
            // last is 900.
            if (m_IsClamped)
            {
                if (m_Movement == Movement.Horizontal)
                {
                    if(position[m_Axis] > 0f)
                    {
                        position[m_Axis] = 0f;
                    }
                    if(position[m_Axis] < -m_ContentMaxRect.max[m_Axis])
                    {
                        position[m_Axis] = -m_ContentMaxRect.max[m_Axis];
                    }

                }
                else if (m_Movement == Movement.Vertical)
                {
                    if (position[m_Axis] < 0f)
                    {
                        position[m_Axis] = 0f;
                    }
                    if (position[m_Axis] > m_ContentMaxRect.max[m_Axis])
                    {
                        position[m_Axis] = m_ContentMaxRect.max[m_Axis];
                    }
                }
            }

            // MoveContentToPosition runs first so it compares the new position with m_PrevPosition
            // before SetContentPosition overwrites that field.
            MoveContentToPosition(position);
            SetContentPosition(position);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (m_TouchLocking || m_Values.Count <= 0 || disableScroll) return;

            m_Dragging = false;

            var max = m_ContentRect.max;
            var min = m_ContentRect.min;

            // The threshold is one fifteenth of a page, floored: a 300-unit page needs more than
            // 20 units of travel to change page.
            int offset = Mathf.FloorToInt(mCellOffest[m_Axis] / 15);
            var up = m_Content.anchoredPosition[m_Axis] > m_ContentStartPosition[m_Axis] + offset;
            var down = m_Content.anchoredPosition[m_Axis] < m_ContentStartPosition[m_Axis] - offset;

            // In horizontal views content moving toward negative x means the next page; in
            // vertical views content moving toward positive y does.
            var leftUp = (m_Movement == Movement.Horizontal) ? down : up;
            var rightDown = (m_Movement == Movement.Horizontal) ? up : down;


            // At most one page per drag: pageIndex steps by one within [0, count − 1], and the
            // page span written back to m_ContentRect shifts by one page, which LateUpdate then
            // springs toward.
            if (rightDown && pageIndex > 0)
            {
                min[m_Axis] -= mCellOffest[m_Axis];
                max[m_Axis] -= mCellOffest[m_Axis];
                pageIndex = Mathf.Max(pageIndex - 1, 0);
            }
            else if (leftUp && pageIndex <= m_Values.Count - 2)
            {
                min[m_Axis] += mCellOffest[m_Axis];
                max[m_Axis] += mCellOffest[m_Axis];
                pageIndex = Mathf.Min(pageIndex + 1, m_Values.Count - 1);
            }
            // Fires on every accepted drag end, even when pageIndex did not change.
            if (onPageChange != null)
            {
                onPageChange(this,GetCell(pageIndex));
            }
            


            // Runs while mCurrentIndex still holds the index reached during the drag; the next
            // step overwrites it with pageIndex.
            if (isOptimization)
            {
                setOptimization();
            }

            mCurrentIndex = pageIndex;

            m_ContentRect.min = min;
            m_ContentRect.max = max;
        }

        /// <summary>
        /// Passes a null cell, so HandleClick's null check keeps onClick from firing here.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            Debug.Log("OnPointerClick");
            HandleClick(null, gameObject);
        }

        /// <summary>
        /// With a null cell, HandlePress only hands the pending long press to Scheduler.Remove.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            Debug.Log("OnPointerDown");
            HandlePress(true, null, gameObject);
        }

        /// <summary>
        /// A release likewise only hands the pending long press to Scheduler.Remove.
        /// </summary>
        public void OnPointerUp(PointerEventData eventData)
        {
            Debug.Log("OnPointerUp");
            HandlePress(false, null, gameObject);
        }

        public void HandleClick(UIScrollViewCell cell, GameObject target)
        {
            // onClick fires only when both the callback and the cell are present.
            if (onClick != null && cell != null)
            {
                onClick(this, cell, target);
            }
        }

        /// <summary>
        /// The stored handle goes to Scheduler.Remove before anything else, so a release, a new
        /// press or a drag ends the earlier long-press sequence. A press on a cell fires onPress at
        /// once, then after m_LongPressTimeout starts calling onLongPress every m_LongPressInterval
        /// with the same cell and target.
        /// </summary>
        public void HandlePress(bool pressed, UIScrollViewCell cell, GameObject target)
        {
            Scheduler.Remove(ref m_LongPressHandle);

            if (pressed && cell != null)
            {
                if (onPress != null)
                {
                    onPress(this, cell, target);
                }


                if (onLongPress != null)
                {
                    m_LongPressHandle = Scheduler.Timeout(() =>
                    {
                        m_LongPressHandle = Scheduler.Interval(() =>
                        {
                            onLongPress(this, cell, target);
                        }, m_LongPressInterval);
                    }, m_LongPressTimeout);
                }
            }

        }

        #endregion

        #region DATA

        /// <summary>
        /// 根据索引获取数据。
        /// </summary>
        /// <returns>The data.</returns>
        /// <param name="index">Index.</param>
        public object GetData(int index)
        {
            // Out-of-range indices, negative ones included, return null instead of throwing.
            if (index >= 0 && index < m_Values.Count)
            {
                return m_Values[index].data;
            }
            return null;
        }

        public object GetData(UIScrollViewCell cell)
        {
            return GetData(cell.dataIndex);
        }

        public UIScrollViewCell GetCell(int index)
        {
            UIScrollViewCell cell = null;
            // Returns null while the cell has not been created; only the upper bound is checked,
            // so index must be non-negative.
            if (m_Values.Count > index)
            {
                cell = m_Values[index].cell;
            }
            return cell;
        }

        public UIScrollViewCell GetCell(object data)
        {
            // Matches data by reference through GetIndex; unknown data gives null.
            int index = GetIndex(data);
            if (index < 0) return null;
            return GetCell(index);
        }

        /// <summary>
        /// 根据数据获取索引。
        /// </summary>
        public int GetIndex(object data)
        {
            // Compares with ==, which for object is reference equality: two boxed values that are
            // equal in value do not match.
            for (int i = 0, iMax = m_Values.Count; i < iMax; i++)
            {
                var value = m_Values[i];
                if (value.data == data)
                {
                    return i;
                }
            }
            return -1;
        }

        public int GetIndex(UIScrollViewCell cell)
        {
            // Reads the index stored on the cell, which RemoveData and InsertData renumber to stay
            // in step with the list.
            return cell.dataIndex;
        }

        #endregion

        #region MOVE

        /// <summary>
        /// 移动内容到指定位置
        /// </summary>
        /// <param name="position"></param>
        private void MoveContentToPosition(Vector2 position)
        {
            // Steps mCurrentIndex by at most one per call in the drag direction, creating that
            // cell if needed. difference is the current page's start minus the scrolled distance:
            // with 300-wide pages, index 1 and content at x = −350, difference is 300 − 350 = −50
            // and rX is 250, below the view's 300, so moving forward advances to index 2. Moving
            // back steps down once difference is above zero. Callers return early on an empty
            // list.
            var axis = (m_Axis + 1) % 2;
            var min = m_ScrollRect.min;
            var max = m_ScrollRect.max;
            var offset = Vector2.zero;
            offset[m_Axis] = mCellOffest[m_Axis];

            var value = m_Values[mCurrentIndex];
            UIScrollViewCell cell = null;

            float difference;
            bool next;
            bool prev;
            // next means the content moved toward later pages since m_PrevPosition: toward
            // negative x for horizontal views, toward positive y for vertical ones.
            if (m_Movement == Movement.Vertical)
            {
                difference = Mathf.Abs(value.positon[m_Axis]) - Mathf.Abs(position[m_Axis]);
                next = position[m_Axis] > m_PrevPosition[m_Axis];
                prev = position[m_Axis] < m_PrevPosition[m_Axis];
            } else
            {
                difference = Mathf.Abs(value.positon[axis]) - Mathf.Abs(position[m_Axis]);
                next = position[m_Axis] < m_PrevPosition[m_Axis];
                prev = position[m_Axis] > m_PrevPosition[m_Axis];
            }
            var rX = difference + mCellOffest[m_Axis];

            if (next)
            {
                if (rX < m_ViewRect.max[m_Axis])
                {
                    mCurrentIndex = Mathf.Min(mCurrentIndex + 1, m_Values.Count - 1);
                    value = m_Values[mCurrentIndex];
                    cell = value.cell;
                    if (cell == null)
                    {
                        cell = creatCell(mCurrentIndex);
                    }
                    max[m_Axis] += mCellOffest[m_Axis];
                    m_ScrollRect.max = max;
                }
            }
            else if (prev)
            {
                if (difference > m_ViewRect.min[m_Axis])
                {
                    mCurrentIndex = Mathf.Max(mCurrentIndex - 1, 0);
                    value = m_Values[mCurrentIndex];
                    cell = value.cell;
                    if (cell == null)
                    {
                        cell = creatCell(mCurrentIndex);
                    }
                    min[m_Axis] -= mCellOffest[m_Axis];
                    m_ScrollRect.min = min;
                }
            }
        }

        /// <summary>
        /// 设置内容位置
        /// </summary>
        /// <param name="position"></param>
        private void SetContentPosition(Vector2 position)
        {
            // Only the scroll axis is taken from position; the other keeps its current value.
            if (m_Movement == Movement.Horizontal)
            {
                position.y = m_Content.anchoredPosition.y;
            }
            else
            {
                position.x = m_Content.anchoredPosition.x;
            }

            // m_PrevPosition changes only when the position really changes, so repeated calls with
            // the same position keep the last step.
            if (position != m_Content.anchoredPosition)
            {
                m_PrevPosition = m_Content.anchoredPosition;
                m_Content.anchoredPosition = position;
            }
        }

        private float CalculateOffset(Vector2 position)
        {
            // Returns how far the content must move along the scroll axis to put the current page
            // span back over the view, or 0 when it already covers it. Example, horizontal,
            // 300-wide view, pageIndex 1 (span 300..600): content at x = −250 shifts the span to
            // 50..350, its left edge is past 0, so the result is −50, pulling the content to −300.
            var offset = 0f;
            var min = m_ContentRect.min;
            var max = m_ContentRect.max;
            if (m_Movement == Movement.Horizontal)
            {
                min.x += position.x;
                max.x += position.x;
                if (min.x > m_ViewRect.min.x)
                {
                    offset = m_ViewRect.min.x - min.x;
                }
                else if (max.x < m_ViewRect.max.x)
                {
                    // Content shorter than the view is aligned to the start edge instead of the
                    // end.
                    if (m_ContentRect.size.x < m_ViewRect.size.x)
                    {
                        offset = m_ViewRect.min.x - min.x;
                    }
                    else
                    {
                        offset = m_ViewRect.max.x - max.x;
                    }
                }
            }
            else
            {
                // Vertical content moves up with positive y, so the span is shifted by subtracting
                // it and the sign of the result is flipped: span 300..600 at y = 250 gives +50, a
                // target of 300.
                min.y -= position.y;
                max.y -= position.y;
                if (min.y > m_ViewRect.min.y)
                {
                    offset = min.y - m_ViewRect.min.y;
                }
                else if (max.y < m_ViewRect.max.y)
                {
                    if (m_ContentRect.size.y < m_ViewRect.size.y)
                    {
                        offset = min.y - m_ViewRect.min.y;
                    }
                    else
                    {
                        offset = max.y - m_ViewRect.max.y;
                    }
                }
            }

            return offset;
        }

        /// <summary>
        /// Activates created cells within one index of mCurrentIndex and deactivates the others,
        /// but only for indices in m_OptimizationMin..m_OptimizationMax; next holds the lower bound
        /// and prev the upper. Example: current 3 with range 0..5 leaves cells 2, 3 and 4 active
        /// and 0, 1 and 5 inactive.
        /// </summary>
        private void setOptimization()
        {
            int count = m_Values.Count - 1;
            int next = Mathf.Max(0, mCurrentIndex - 1);
            int prev = Mathf.Min(count, mCurrentIndex + 1);
            for (int i = m_OptimizationMin; i <= m_OptimizationMax; i++)
            {
                if (m_Values.Count > i)
                {
                    var cell = m_Values[i].cell;
                    if (cell != null)
                    {
                        cell.UpdateOptimization(i >= next && i <= prev);
                    }
                }
            }
        }
        #endregion

        #region UPDATE

        /// <summary>
        /// Runs the deferred rebuild first, then moves the content: a spring toward the page span
        /// when CalculateOffset is nonzero, an inertial glide otherwise, and while dragging only
        /// the velocity estimate is updated. Uses unscaled time, so motion continues when
        /// Time.timeScale is zero.
        /// </summary>
        private void LateUpdate()
        {
            var deltaTime = Time.unscaledDeltaTime;
            if (m_Dirty)
            {
                m_Dirty = false;
                // Clamps to [0, count − 1]; an empty list yields −1, which makes initScrollCell
                // and onPageChange skip and leaves pageIndex at −1. LookAt(10) on four items ends
                // on index 3.
                mCurrentIndex = Mathf.Max(0,mCurrentIndex);
                mCurrentIndex = Mathf.Min(m_Values.Count - 1, mCurrentIndex);

                pageIndex = mCurrentIndex;

                // Positions are built before initScrollCell so the new cell is placed at its slot.
                buildPostion();
                initScrollCell();

                // Touch is unlocked only after the layout is rebuilt, so drags after a data edit
                // work on the new positions.
                m_TouchLocking = false;

                if (onPageChange != null && pageIndex >= 0)
                {
                    onPageChange(this,GetCell(pageIndex));
                }

                // Visits every index so cells left active from before the edit are switched off
                // too.
                if (isOptimization)
                {
                    m_OptimizationMin = 0;
                    m_OptimizationMax = m_Values.Count - 1;
                    setOptimization();
                }
            }

            if (m_Values.Count <= 0) return;

            if (!m_Dragging && m_Velocity != Vector2.zero)
            {
                var position = m_Content.anchoredPosition;
                var offset = CalculateOffset(position);

                // Outside the page span, SmoothDamp eases toward it over about m_Elasticity
                // seconds, carrying its velocity in m_Velocity between frames.
                if (offset != 0)
                {
                    var velocity = m_Velocity[m_Axis];
                    position[m_Axis] = Mathf.SmoothDamp(m_Content.anchoredPosition[m_Axis], m_Content.anchoredPosition[m_Axis] + offset, ref velocity, m_Elasticity, Mathf.Infinity, deltaTime);
                    m_Velocity[m_Axis] = velocity;
                }
                else
                {
                    if (m_Inertia)
                    {
                        // Inertia decays the velocity, snaps it to zero below 1 unit per second,
                        // then advances the position by it.
                        m_Velocity[m_Axis] *= Mathf.Pow(m_DecelerationRate, deltaTime);

                        if (Mathf.Abs(m_Velocity[m_Axis]) < 1f)
                        {
                            m_Velocity[m_Axis] = 0;
                        }

                        position[m_Axis] += m_Velocity[m_Axis] * deltaTime;
                    }
                    else
                    {
                        m_Velocity[m_Axis] = 0;
                    }
                }

                // Once velocity is zero the content stays where it is and this branch stops
                // running.
                if (m_Velocity != Vector2.zero)
                {
                    if (m_IsClamped)
                    {
                        if (m_Movement == Movement.Horizontal)
                        {
                            if (position[m_Axis] > 0f)
                            {
                                position[m_Axis] = 0f;
                            }
                            if (position[m_Axis] < -m_ContentMaxRect.max[m_Axis])
                            {
                                position[m_Axis] = -m_ContentMaxRect.max[m_Axis];
                            }

                        }
                        else if (m_Movement == Movement.Vertical)
                        {
                            if (position[m_Axis] < 0f)
                            {
                                position[m_Axis] = 0f;
                            }
                            if (position[m_Axis] > m_ContentMaxRect.max[m_Axis])
                            {
                                position[m_Axis] = m_ContentMaxRect.max[m_Axis];
                            }
                        }
                    }
                    MoveContentToPosition(position);
                    SetContentPosition(position);
                }
            }

            // While dragging, velocity is blended toward the step between m_PrevPosition and the
            // current position per second, weighted by deltaTime × 10 (1/6 at 60 fps); the result
            // seeds the spring or glide after release.
            if (m_Dragging && m_Inertia)
            {
                Vector3 newVelocity = (m_Content.anchoredPosition - m_PrevPosition) / deltaTime;
                m_Velocity = (Vector2)Vector3.Lerp(m_Velocity, newVelocity, deltaTime * 10);
            }

        }
        #endregion

        #region NVGATE
        /// <summary>
        /// 添加数据
        /// </summary>
        public void AddData(object data, string identifier = "")
        {
            // The cell is created only when its index is reached. identifier must name a
            // registered template, because creatCell looks it up with the Dictionary indexer,
            // which throws for a missing key.
            setLockTouch();
            m_Values.Add(new Value { data = data, identifier = identifier });
            m_Dirty = true;
        }

        /// <summary>
        /// 移除数据
        /// </summary>
        public void RemoveData(int index)
        {
            // Only the upper bound is checked, so index must be non-negative. Later cells get
            // their dataIndex renumbered, which also renames them; mCurrentIndex is left as is and
            // clamped in the next LateUpdate.
            if (m_Values.Count > index)
            {
                setLockTouch();
                if (m_Values[index].cell != null)
                {
                    GameObject.Destroy(m_Values[index].cell.gameObject);
                }
                m_Values.RemoveAt(index);
                for (int i = index; i < m_Values.Count; i++)
                {
                    if (m_Values[i].cell != null)
                    {
                        m_Values[i].cell.dataIndex = i;
                    }
                }
                m_Dirty = true;
            }
        }

        /// <summary>
        /// 插入数据
        /// </summary>
        public void InsertData(int index, object data, string identifier = "")
        {
            // Requires index < count, so it cannot append (AddData does) and does nothing on an
            // empty list. The inserted item becomes the current page, and cells after it are
            // renumbered.
            if (m_Values.Count > index)
            {
                setLockTouch();
                mCurrentIndex = index;
                m_Values.Insert(index, new Value { data = data, identifier = identifier });
                for (int i = index + 1; i < m_Values.Count; i++)
                {
                    if (m_Values[i].cell != null)
                    {
                        m_Values[i].cell.dataIndex = i;
                    }
                }
                m_Dirty = true;
            }
        }


        /// <summary>
        /// 看着指定索引的页面
        /// </summary>
        /// <param name="index"></param>
        public void LookAt(int index)
        {
            // No range check here; LateUpdate clamps the index, and buildPostion then sets the
            // content straight onto that page without animation.
            if (index == mCurrentIndex) return;
            setLockTouch();
            mCurrentIndex = pageIndex = index;
            m_Dirty = true;
        }

        /// <summary>
        /// 移除数据
        /// </summary>
        public void RemoveData(UIListViewCell cell)
        {
            RemoveData(cell.dataIndex);
        }

        /// <summary>
        /// 清空数据。
        /// </summary>
        public void RemoveAll()
        {
            // Unlike the other edits this does not lock touch; after the rebuild the list is empty
            // and pageIndex becomes −1.
            for (int i = 0; i < m_Values.Count; i++)
            {
                if (m_Values[i].cell != null)
                {
                    GameObject.Destroy(m_Values[i].cell.gameObject);
                }
            }
            m_Values.Clear();
            m_Dirty = true;
        }

        private void setLockTouch()
        {
            // Also zeroes velocity and ends any drag, so motion from before the edit does not
            // carry into the rebuilt layout.
            m_TouchLocking = true;
            m_Velocity = Vector2.zero;
            m_Dragging = false;
        }


        private void initScrollCell()
        {
            // Only the current page is created here; MoveContentToPosition creates neighbours as
            // dragging reaches them.
            if (mCurrentIndex >= 0)
            {
                var cell = m_Values[mCurrentIndex].cell;
                if (cell == null)
                {
                    creatCell(mCurrentIndex);
                }
            }
        }
        #endregion

        #region PRIVATE METHOD

        /// <summary>
        /// 添加cell模板。
        /// </summary>
        /// <param name="prefab">Prefab.</param>
        public void AddCellPrefab(GameObject prefab)
        {
            UIScrollViewCell cell = prefab.GetComponent<UIScrollViewCell>();
            // Prefabs without a UIScrollViewCell are logged and skipped.
            if (cell == null)
            {
                Debug.LogError("prefab上没有UIScrollCell。");
                return;
            }
            // Only the first registered template sets the page size; later ones just add an
            // identifier.
            if (m_CellPrefabs.Count == 0)
            {
                if (m_IsFulScreen)
                {
                    // Stretches the reference resolution on one side to the screen aspect:
                    // 1280×720 on a 2400×1080 screen gives 1600×720; equal aspects keep the
                    // reference size.
                    int screenWidth = Screen.width;
                    int screenHeight = Screen.height;
                    int setWidth = (int)canvasScaler.referenceResolution.x;
                    int setHeight = (int)canvasScaler.referenceResolution.y;
                    float ratio = (float)setWidth / (float)setHeight;
                    float screenRatio = (float)screenWidth / (float)screenHeight;
                    if (ratio < screenRatio)
                    {
                        setWidth = Mathf.FloorToInt(setHeight * screenRatio);
                    }
                    else if (ratio > screenRatio)
                    {
                        setHeight = Mathf.FloorToInt(setWidth / screenRatio);
                    }
                    mCellOffest = new Vector2(setWidth, setHeight);
                }
                else
                {
                    mCellOffest = cell.size;
                }
            }
            m_CellPrefabs[cell.identifier] = prefab;
        }

        /// <summary>
        /// 构建位置
        /// </summary>
        private void buildPostion()
        {
            // Lays item i at i page lengths along the scroll axis and repositions existing cells.
            // For the current index it sets the content straight onto that page (horizontal page 2
            // of 300: content x = −600; vertical offsets are positive y) and records the page
            // span. Afterwards the view is resized to one page and the clamp limit and view rect
            // are rebuilt.
            Value value = null;
            UIScrollViewCell cell = null;
            var max = Vector2.zero;
            var min = Vector2.zero;
            for (int i = 0; i < m_Values.Count; i++)
            {
                value = m_Values[i];
                value.positon = new Vector2(0f, i * mCellOffest[m_Axis]);
                cell = value.cell;
                if (cell != null)
                {
                    cell.SetPosition( value.positon.x, value.positon.y, m_Axis == 0);
                }

                max[m_Axis] += mCellOffest[m_Axis];
                if (mCurrentIndex == i)
                {
                    var offset = Vector2.zero;
                    offset[m_Axis] = (m_Movement == Movement.Vertical) ? value.positon[m_Axis] : -value.positon[axis];
                    m_Content.anchoredPosition = offset;
                    m_PrevPosition = offset;
                    min[m_Axis] = max[m_Axis] - mCellOffest[m_Axis];
                    m_ContentRect.max = max;
                    m_ContentRect.min = min;
                    m_ScrollRect.max = max;
                }
            }
            // The view itself is resized to one page before m_ViewRect is read from its rect.
            rectTransform.sizeDelta = mCellOffest;
            // Clamp limit: the last page's start, which is 0 for a single item or an empty list.
            max[m_Axis] = mCellOffest[m_Axis] * Mathf.Max(0,m_Values.Count - 1);
            m_ContentMaxRect = new Rect();
            m_ContentMaxRect.min = min;
            m_ContentMaxRect.max = max;
            m_ViewRect = new Rect()
            {
                min = Vector2.zero,
                max = rectTransform.rect.size
            };
        }

        /// <summary>
        /// 创建cell
        /// </summary>
        /// <returns></returns>
        private UIScrollViewCell creatCell(int dataIndex)
        {
            var value = m_Values[dataIndex];

            // Instantiates the template for the item's identifier under _Content at most once per
            // item; later calls return the existing cell.
            if (value.cell == null)
            {
                GameObject gameObject = SparkTools.AddChild(m_Content.gameObject, m_CellPrefabs[value.identifier]);
                value.cell = gameObject.GetComponent<UIScrollViewCell>();
                value.cell.scrollView = this;
                // A centred pivot and anchors are what UIScrollViewCell.SetPosition assumes when
                // it adds half the size to place the top-left corner.
                value.cell.rectTransform.pivot = value.cell.rectTransform.anchorMin = value.cell.rectTransform.anchorMax = new Vector2(0.5f, 0.5f);
                value.cell.dataIndex = dataIndex;
                // Full-screen cells resize their image and remeasure bounds before positioning,
                // since SetPosition uses the bounds size.
                if (m_IsFulScreen)
                {
                    value.cell.UpdateBounds(true);
                }

                value.cell.SetPosition(value.positon.x, value.positon.y,m_Axis == 0);
                // Activated unconditionally, so an inactive template still yields a visible cell.
                value.cell.gameObject.SetActive(true);

                // onInit sees a cell that is already indexed, positioned and active.
                if (onInit != null)
                {
                    onInit(this, value.cell, value.data);
                    value.cell.UpdateBounds(false);
                }
            }
            return value.cell;
        }
        #endregion
    }
}
