namespace Spark
{
    /// <summary>
    /// 客户端Socket事件
    /// </summary>
    public class SocketEvent : SparkEvent
    {
        private ByteArray m_Data;

        /// <summary>
        /// 关闭 Socket 接口的事件
        /// 在调用 Socket.close() 方法时调度此事件。Socket 关闭后，将不会调度其他事件。
        /// </summary>
        public static readonly string CLOSE = "Close";

        /// <summary>
        /// 连接失败时调度
        /// </summary>
        public static readonly string CONNECT_FAILED = "ConnectFailed";

        /// <summary>
        /// 连接 IP 和端口成功时调度。处理此事件，以便在建立连接后开始与服务器交换数据。只要在调用 connect() 方法后建立了连接，就保证调度 connect 事件；或者，如果套接字已连接，就立即 connect() 方法返回后调用 connect 事件。
        /// </summary>
        public static readonly string CONNECT_SUCCESS = "ConnectSuccess";

        /// <summary>
        /// Socket 接收到数据时调度
        /// 包括两种情况，第一种是服务器数据过来，第二种是发送心跳
        /// </summary>
        public static readonly string DATA = "data";

        /// <summary>
        /// The same buffer is shared by every listener of one dispatch. Each get rewinds it to
        /// position 0, so every handler reads from the start no matter how far earlier handlers
        /// read.
        /// </summary>
        public ByteArray data
        {
            get
            {
                if (m_Data != null) m_Data.position = 0;
                return m_Data;
            }
        }

        public SocketEvent(string type) : this(type, null)
        {
        }

        public SocketEvent(string type, ByteArray data) : base(type)
        {
            m_Data = data;
        }
    }
}
