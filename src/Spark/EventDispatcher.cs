/*
 * Keeps, for each event type string, a list of listener records ordered by priority, and calls
 * them when an event of that type is dispatched. Adding a listener wraps it in a closure that
 * forwards only events of the matching class. Removal finds the record by comparing the stored
 * original delegate. Dispatch stamps the event with the dispatcher's target, then walks a snapshot
 * of the list from highest priority down. It skips records removed meanwhile and stops once a
 * listener halts propagation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spark
{
    /// <summary>
    /// 简易的事件分发类
    /// </summary>
    public class EventDispatcher : IEventDispatcher
    {
        /// <summary>
        /// Becomes target and currentTarget of every dispatched event: the owner passed to the
        /// constructor, or the dispatcher itself when none is given.
        /// </summary>
        private readonly IEventDispatcher m_DispatcherTarget;
        /// <summary>
        /// Maps each event type to records sorted by ascending priority. A type's entry is dropped
        /// when its last listener is removed individually.
        /// </summary>
        private readonly Dictionary<string, List<Subject>> m_SubjectDict;

        public EventDispatcher() : this(null)
        {
        }

        public EventDispatcher(IEventDispatcher target)
        {
            m_DispatcherTarget = target ?? this;
            m_SubjectDict = new Dictionary<string, List<Subject>>();
        }

        public virtual void AddEventListener(string type, Action<SparkEvent> listener, int priority = 0)
        {
            AddEventListener<SparkEvent>(type, listener, priority);
        }

        public virtual void AddEventListener<T>(string type, Action<T> listener, int priority = 0) where T : SparkEvent
        {
            if (listener == null) return;

            if (!m_SubjectDict.TryGetValue(type, out var subjects))
            {
                subjects = new List<Subject>();
                m_SubjectDict.Add(type, subjects);
            }

            int index = 0;
            bool translation = false;
            int count = subjects.Count;
            for (int i = 0; i < count; i++)
            {
                Subject temp = subjects[i];
                // A delegate is registered once per type, so a second add of the same delegate is
                // ignored, even with a different priority.
                if (temp.listener as Action<T> == listener)
                {
                    return;
                }
                else if (!translation && priority <= temp.priority)
                {
                    // The first record whose priority is not lower marks the insert point, so the
                    // list stays ascending and a newcomer goes before records of equal priority.
                    // Example: adding A(0), B(5), C(0) gives [C, A, B], which dispatch calls as B,
                    // A, C.
                    index = i;
                    translation = true;
                }
            }

            // Filters by runtime class, so a listener for a derived event class ignores other
            // event classes that share the same type string.
            void Notify(SparkEvent evt)
            {
                if (evt is T t)
                {
                    listener?.Invoke(t);
                }
            }
            subjects.Insert(translation ? index : count, new Subject(type, priority, Notify, listener));
        }

        public virtual void RemoveEventListener(string type, Action<SparkEvent> listener)
        {
            RemoveEventListener<SparkEvent>(type, listener);
        }

        public virtual void RemoveEventListener<T>(string type, Action<T> listener) where T : SparkEvent
        {
            if (listener == null) return;

            if (m_SubjectDict.TryGetValue(type, out var subjects))
            {
                for (int i = subjects.Count - 1; i >= 0; i--)
                {
                    // Compares against the original delegate kept in the record, not the wrapping
                    // closure, which differs for every add.
                    if (subjects[i].listener as Action<T> == listener)
                    {
                        subjects.RemoveAt(i);
                        if (subjects.Count == 0)
                        {
                            m_SubjectDict.Remove(type);
                        }
                        break;
                    }
                }
            }
        }

        public virtual void RemoveEventListeners(string type)
        {
            if (m_SubjectDict.ContainsKey(type))
                m_SubjectDict.Remove(type);
        }

        public virtual void RemoveEventListeners()
        {
            m_SubjectDict.Clear();
        }

        public virtual bool HasEventListener(string type)
        {
            if (m_SubjectDict.TryGetValue(type, out var subjects))
                return subjects.Count > 0;
            return false;
        }

        public virtual void DispatchEvent(SparkEvent evt)
        {
            if (m_SubjectDict.TryGetValue(evt.type, out var subjects))
            {
                // Both targets are set only when some listener exists for the type; otherwise the
                // event is left untouched.
                evt.target = evt.currentTarget = m_DispatcherTarget;

                // The copy lets listeners add or remove listeners during the loop. Listeners added
                // now are not called until the next dispatch.
                Subject[] array = subjects.ToArray();
                for (int i = array.Length - 1; i >= 0; i--)
                {
                    var item = array[i];

                    //判断侦听器是否已被移除
                    if (!subjects.Contains(item))
                        continue;

                    //根据是否已经处理过该事件而中止事件冒泡
                    if (evt.IsPropagationStopped())
                        break;

                    item.notify(evt);
                }
            }
        }

        private struct Subject
        {
            public string type;
            public int priority;
            public Action<SparkEvent> notify;
            public object listener;

            public Subject(string type, int priority, Action<SparkEvent> notify, object listener)
            {
                this.type = type;
                this.priority = priority;
                this.notify = notify;
                this.listener = listener;
            }
        }
    }
}
