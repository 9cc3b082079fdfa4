/*
 * An event type that carries a load fraction and a total size, from which the loaded amount is
 * derived.
 */
using UnityEngine;

namespace Spark
{
    public class ProgressEvent : SparkEvent
    {
        /// <summary>
        /// 进度
        /// </summary>
        public static readonly string PROGRESS = "progress";

        /// <summary>
        /// 表示进度（0~1）
        /// </summary>
        public float progress { get; private set; }
        /// <summary>
        /// 表示已加载进度
        /// </summary>
        public float bytesLoaded { get { return progress * bytesTotal; } }
        /// <summary>
        /// 表示文件总大小
        /// </summary>
        public float bytesTotal { get; private set; }

        /// <summary>
        /// bytesLoaded is computed rather than stored: progress 0.25 with bytesTotal 4000 reads
        /// 1000.
        /// </summary>
        public ProgressEvent(string type, float progress = 0, float bytesTotal = 0) : base(type)
        {
            this.progress = progress;
            this.bytesTotal = bytesTotal;
        }
    }
}
