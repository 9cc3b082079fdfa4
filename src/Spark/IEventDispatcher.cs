using System;

namespace Spark
{
    /// <summary>
    /// What an event source offers; EventDispatcher implements it and can stand in for another.
    /// </summary>
    public interface IEventDispatcher
    {
        void AddEventListener(string type, Action<SparkEvent> listener, int priority = 0);
        void AddEventListener<T>(string type, Action<T> listener, int priority = 0) where T : SparkEvent;
        void RemoveEventListener(string type, Action<SparkEvent> listener);
        void RemoveEventListener<T>(string type, Action<T> listener) where T : SparkEvent;
        void RemoveEventListeners(string type);
        void RemoveEventListeners();
        bool HasEventListener(string type);
        void DispatchEvent(SparkEvent evt);
    }
}
