/*
 * A cell component for UIScrollView templates: it measures its bounds relative to itself, which
 * the scroll view reads as the page size and which SetPosition uses to put the cell's top-left
 * corner at a layout offset. On Start it links every Selectable beneath it, inactive ones
 * included, to this cell and its scroll view through a UICellTrigger, adding one where missing.
 * The scroll view assigns dataIndex and calls UpdateOptimization to switch the cell on or off.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Spark
{
    [ExecuteInEditMode]
    [RequireComponent(typeof(RectTransform))]
    [SLua.CustomLuaClass]
    public class UIScrollViewCell : UICellTrigger
    {
        /// <summary>
        /// 状态
        /// </summary>
        public enum State
        {
            /// <summary>
            /// 正常
            /// </summary>
            Normal = 0,

            /// <summary>
            /// 暗淡
            /// </summary>
            Dimmed = 1,

            /// <summary>
            /// 选中
            /// </summary>
            Selected = 2,

            /// <summary>
            /// 禁用(不可操作)
            /// </summary>
            Disabled = 3

        }

        /// <summary>
        /// 尺寸模式。优先级从低到高。
        /// </summary>
        public enum SizeMode
        {
            /// <summary>
            /// 自定义
            /// </summary>
            Custom = 0,

            /// <summary>
            /// 模板2D尺寸,只算一次。
            /// </summary>
            Once = 1,

            /// <summary>
            /// Inspecotr下实时更新。
            /// </summary>
            Update = 2
        }

        [SerializeField]
        private UnityEngine.UI.Image m_FullImage;

        /// <summary>
        /// Serialized, so bounds measured in the editor, where Awake also runs under
        /// ExecuteInEditMode, are saved with the object.
        /// </summary>
        [SerializeField, HideInInspector]
        private Bounds m_Bounds = new Bounds();

        public string identifier
        {
            get {
                return m_Identifier;
            }
        }

        [SerializeField]
        /// <summary>
        /// cell的标识符
        /// </summary>
        string m_Identifier = string.Empty; // 唯一标识符

        /// <summary>
        /// -1 until UIScrollView.creatCell assigns the item's index.
        /// </summary>
        private int m_DataIndex = -1; // 索引


        void Awake()
        {
            // A forced remeasure each time the cell wakes; the full image is resized first only if
            // a scroll view is already assigned.
            UpdateBounds(true);
        }

        void Start()
        {
            // The cell acts as its own trigger target.
            scrollCell = this;
            foreach (Selectable s in this.GetComponentsInChildren<Selectable>(true) )
            {
                // GetComponentsInChildren includes this object, and the cell is itself a
                // UICellTrigger, so a Selectable on the root reuses the cell instead of adding a
                // trigger.
                UICellTrigger item = s.gameObject.GetComponent<UICellTrigger>() ?? s.gameObject.AddComponent<UICellTrigger>();
                // scrollView is copied at Start, which comes after creatCell has assigned it on
                // cells it creates.
                item.scrollView = this.scrollView;
                item.scrollCell = this;
            }
        }

        /// <summary>
        /// 创建数据索引。
        /// </summary>
        public int dataIndex
        {
            get { return m_DataIndex; }
            // Internal, so only code in the same assembly, such as UIScrollView, can renumber; the
            // GameObject is renamed to the index only when the value changes, e.g. index 3 names
            // it "3".
            internal set
            {
                if (m_DataIndex != value)
                {
                    m_DataIndex = value;
                    name = value.ToString();
                }
            }
        }

        /// <summary>
        /// 获取cell的RectTransform。
        /// </summary>
        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        public Vector2 size
        {
            get {return m_Bounds.size;}
        }

        public float width
        {
            get
            {
                return m_Bounds.size.x;
            }
            // Moves max so min stays fixed: bounds 200 wide set to 300 grow by 100 on the max
            // side.
            set
            {
                var max = m_Bounds.max;
                m_Bounds.max = max + new Vector3(value - m_Bounds.size.x,0f);
            }
        }

        public float height
        {
            get
            {
                return m_Bounds.size.y;
            }
            // Same as width, on y.
            set
            {
                var max = m_Bounds.max;
                m_Bounds.max = max + new Vector3(0f,value - m_Bounds.size.y);
            }
        }

        public void UpdateBounds(bool force)
        {
            // Nothing happens unless force is true; the full image is resized before measuring, so
            // the bounds see its new size.
            if (force)
            {
                UpdateFullImage();
                // Measured relative to the cell's own transform, over it and all its child
                // RectTransforms.
                m_Bounds = RectTransformUtility.CalculateRelativeRectTransformBounds(transform);

            }
        }

        public void UpdateOptimization(bool isOptimization)
        {
            // Ignored unless the owning scroll view has optimization on; the argument says whether
            // the cell should be active.
            if (scrollView.isOptimization)
            {
                this.gameObject.SetActive(isOptimization);
            }
        }

        private void UpdateFullImage()
        {
            // Needs a scroll view for its CanvasScaler; sizes the image to the reference
            // resolution widened or heightened to the screen aspect, the same rule
            // UIScrollView.AddCellPrefab uses for full-screen pages, e.g. 1280×720 on 2400×1080
            // gives 1600×720.
            if (m_FullImage != null && scrollView != null)
            {

                int screenWidth = Screen.width;
                int screenHeight = Screen.height;
                int setWidth = (int)scrollView.canvasScaler.referenceResolution.x;
                int setHeight = (int)scrollView.canvasScaler.referenceResolution.y;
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
                if(m_FullImage.rectTransform != null)
                {
                    m_FullImage.rectTransform.sizeDelta = new Vector2(setWidth,setHeight);
                }
            }
            
        }

        /// <summary>
        /// 设置位置
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="swap">是否需要交换x，y</param>
        public void SetPosition(float x, float y, bool swap = false)
        {
            // Treats (x, y) as the top-left corner in a y-down layout and, with the centred pivot
            // creatCell sets, shifts by half the bounds size; swap puts y on the x axis for
            // horizontal views. Example: swap, x 0, y 600, size 300×500 gives local position (750,
            // −250).
            Vector3 size = m_Bounds.size;
            if (swap)
            {
                    transform.localPosition = new Vector3(y + size.x / 2, -x - size.y / 2);
            }
            else
            {
                    transform.localPosition = new Vector3(x + size.x / 2, -y - size.y / 2);
            }
        }

    }

}
