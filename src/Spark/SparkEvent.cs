/*
 * A base event holding a type string, the targets a dispatcher fills in, and a flag that ends
 * dispatch early.
 */
namespace Spark
{
    public class SparkEvent
    {
        public static readonly string COMPLETE = "complete";

        public string type { get; private set; }
        public object target { get; internal set; }
        public object currentTarget { get; internal set; }
        /// <summary>
        /// StopPropagation only sets this flag and no member clears it, so an event stopped once
        /// calls no listeners if it is dispatched again.
        /// </summary>
        private bool m_IsPropagationStopped = false;

        public SparkEvent(string type)
        {
            this.type = type;
        }

        public void StopPropagation()
        {
            m_IsPropagationStopped = true;
        }

        public bool IsPropagationStopped()
        {
            return m_IsPropagationStopped;
        }

        public override string ToString()
        {
            return "[Event]";
        }
    }
}
