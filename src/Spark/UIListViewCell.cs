/*
 * Represents one cell of a list view. Awake caches the cell's layout bounds, and Start registers
 * the cell as its own cell and gives every child Selectable, active or not, a UICellTrigger that
 * points back to it. Layout code reads the cached size through size, width and height. It places
 * the cell with SetPosition, which relies on those bounds being current.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Spark
{
    [RequireComponent(typeof(RectTransform))]
    [ExecuteInEditMode]
    [SLua.CustomLuaClass]
    public class UIListViewCell : UICellTrigger
    {
        bool m_Dirty;
        [HideInInspector, SerializeField] private Bounds m_Bounds;
        [SerializeField] private string m_Identifier = string.Empty;
        /// <summary>
        /// Starts at -1, meaning no data index has been assigned yet.
        /// </summary>
        int m_DataIndex = -1;

        void Awake()
        {
            UpdateBounds(true);
        }

        void Start()
        {
            listCell = this;
            var selectables = GetComponentsInChildren<Selectable>(true);
            foreach (var item in selectables)
            {
                SetCellTrigger(item.gameObject);
            }
        }

        public int dataIndex
        {
            get 
            {
                return m_DataIndex;
            }

            internal set
            {
                // The GameObject is renamed only when the index actually changes, so setting the
                // same index again leaves the name alone.
                if (m_DataIndex != value)
                {
                    m_DataIndex = value;
                    gameObject.name = m_DataIndex.ToString();
                }
            }
        }

        public bool dirty
        {
            get
            {
                return m_Dirty;
            }

            internal set
            {
                m_Dirty = value;
            }
        }

        public string identifier
        {
            get
            {
                return m_Identifier;
            }
        }

        public RectTransform rectTransform
        {
            get
            {
                return transform as RectTransform;
            }
        }

        public Vector2 size
        {
            get
            {
                return m_Bounds.size;
            }
        }

        public Vector2 center
        {
            get
            {
                return m_Bounds.center;
            }
        }

        public float width
        {
            get
            {
                return m_Bounds.size.x;
            }
        }

        public float height
        {
            get
            {
                return m_Bounds.size.y;
            }
        }

        public void SetCellTrigger(GameObject go)
        {
            UICellTrigger trigger = go.GetComponent<UICellTrigger>();
            if (trigger == null)
            {
                trigger = go.AddComponent<UICellTrigger>();
            }

            // Copies the listView this cell holds at call time, so a trigger set up in Start keeps
            // whatever value was present then.
            trigger.listView = listView;
            trigger.listCell = this;
        }

        public void UpdateBounds(bool force)
        {
            // With force false nothing happens, and the bounds cached earlier stay in use.
            if (force)
            {
                m_Bounds = RectTransformUtility.CalculateRelativeRectTransformBounds(transform);
            }
        }

        /// <summary>
        /// Places the cell so its bounds' top-left corner lands at (x, -y), with y growing
        /// downward; swap exchanges the axes. For example, size (100,40), center (0,0), x=10 and
        /// y=20 give localPosition (60,-40), so the bounds start at left 10 and top -20.
        /// </summary>
        public void SetPosition(float x, float y, bool swap = false)
        {
            Vector3 size = m_Bounds.size;
            Vector3 center = m_Bounds.center;

            if (swap)
            {
                transform.localPosition = new Vector3(y + size.x / 2 - center.x, -x - size.y / 2 - center.y);
            }
            else
            {
                transform.localPosition = new Vector3(x + size.x / 2 - center.x, -y - size.y / 2 - center.y);
            }
        }
    }
}
