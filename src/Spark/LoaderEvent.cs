/*
 * Carries the URL of a load together with either download progress or the loaded bytes, with one
 * constructor for each case.
 */
using UnityEngine;

namespace Spark
{
    public class LoaderEvent : ProgressEvent
    {
        public static readonly string ERROR = "Error";
        public static readonly string REQUEST_COMPLETE = "RequestComplete";

        public string url { get; private set; }
        public byte[] data { get; private set; }

        public LoaderEvent(string type, string url, float progress, int bytesTotal) : base(type, progress, bytesTotal)
        {
            this.url = url;
            this.data = null;
        }

        /// <summary>
        /// Progress and total size are zero here, so bytesLoaded on such an event reads zero.
        /// </summary>
        public LoaderEvent(string type, string url, byte[] data = null) : base(type, 0, 0)
        {
            this.url = url;
            this.data = data;
        }
    }
}
