/*
 * Checks Spark's EventDispatcher. Listeners for an event type run from highest priority to lowest,
 * with equal priorities in the order they were added, and a repeated add of the same delegate is
 * ignored. Listeners removed during a dispatch, or after StopPropagation, are not called. A typed
 * listener hears only events of its class. A dispatcher built around another sets each event's
 * target to the inner one. No engine frames are needed.
 */
using System.Collections.Generic;
using Spark;
using Xunit;

public class EventDispatcherTests
{
	[Fact]
	public void CallsListenersByPriorityAndStopsCallingRemovedOnes()
	{
		EventDispatcher dispatcher = new EventDispatcher();
		List<string> calls = new List<string>();
		System.Action<SparkEvent> low = e => calls.Add("low");
		System.Action<SparkEvent> first = e => calls.Add("first");
		System.Action<SparkEvent> second = e => calls.Add("second");
		System.Action<SparkEvent> high = e => calls.Add("high");
		dispatcher.AddEventListener(SparkEvent.COMPLETE, low, -1);
		// With no priority given, first and second get the default, which falls between high's 5
		// and low's -1. Between the two of them, order of adding decides.
		dispatcher.AddEventListener(SparkEvent.COMPLETE, first);
		dispatcher.AddEventListener(SparkEvent.COMPLETE, second);
		dispatcher.AddEventListener(SparkEvent.COMPLETE, high, 5);

		SparkEvent evt = new SparkEvent(SparkEvent.COMPLETE);
		dispatcher.DispatchEvent(evt);
		Assert.Equal(new[] { "high", "first", "second", "low" }, calls);
		// Dispatching sets the event's target to the dispatcher that sent it.
		Assert.Same(dispatcher, evt.target);

		calls.Clear();
		dispatcher.RemoveEventListener(SparkEvent.COMPLETE, first);
		dispatcher.DispatchEvent(new SparkEvent(SparkEvent.COMPLETE));
		// Only first is gone and the rest keep their order.
		Assert.Equal(new[] { "high", "second", "low" }, calls);
	}

	[Fact]
	public void ASecondAddOfAListenerIsIgnoredAndKeepsItsFirstPriority()
	{
		EventDispatcher dispatcher = new EventDispatcher();
		List<string> calls = new List<string>();
		System.Action<SparkEvent> a = e => calls.Add("a");
		System.Action<SparkEvent> b = e => calls.Add("b");
		dispatcher.AddEventListener("x", a, 0);
		dispatcher.AddEventListener("x", b, 1);
		// Adding a again with priority 2 is ignored: a keeps 0, so b at 1 runs first and a runs
		// only once.
		dispatcher.AddEventListener("x", a, 2);

		dispatcher.DispatchEvent(new SparkEvent("x"));

		Assert.Equal(new[] { "b", "a" }, calls);
	}

	[Fact]
	public void StoppingPropagationOrRemovingDuringDispatchSkipsTheRest()
	{
		EventDispatcher dispatcher = new EventDispatcher();
		List<string> calls = new List<string>();
		System.Action<SparkEvent> last = e => calls.Add("last");
		// The remover has priority 1, so it runs first and removes last before last's turn comes;
		// last never runs.
		dispatcher.AddEventListener("remove", e => { calls.Add("remover"); dispatcher.RemoveEventListener("remove", last); }, 1);
		dispatcher.AddEventListener("remove", last);
		// StopPropagation in the first listener keeps the second from running.
		dispatcher.AddEventListener("stop", e => { calls.Add("stopper"); e.StopPropagation(); }, 1);
		dispatcher.AddEventListener("stop", e => calls.Add("stopped"));

		dispatcher.DispatchEvent(new SparkEvent("remove"));
		dispatcher.DispatchEvent(new SparkEvent("stop"));

		Assert.Equal(new[] { "remover", "stopper" }, calls);
	}

	[Fact]
	public void ATypedListenerHearsOnlyItsEventTypeAndTheTargetIsTheWrappedSource()
	{
		EventDispatcher source = new EventDispatcher();
		EventDispatcher wrapper = new EventDispatcher(source);
		List<float> progress = new List<float>();
		// The typed add wraps the handler so that it runs only for events that are a
		// ProgressEvent, even though the plain SparkEvent below carries the same type string.
		wrapper.AddEventListener<ProgressEvent>(ProgressEvent.PROGRESS, e => progress.Add(e.progress));

		// bytesLoaded reads 100, that is progress 0.5 times the 200 passed here.
		LoaderEvent loaded = new LoaderEvent(ProgressEvent.PROGRESS, "a.png", 0.5f, 200);
		wrapper.DispatchEvent(loaded);
		wrapper.DispatchEvent(new SparkEvent(ProgressEvent.PROGRESS));

		Assert.Equal(new[] { 0.5f }, progress);
		Assert.Equal(100f, loaded.bytesLoaded);
		// The target is the wrapped source, not the wrapper that dispatched the event.
		Assert.Same(source, loaded.target);
	}
}
