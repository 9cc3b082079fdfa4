/*
 * Exercises the SDK's C# wrappers, ServiceAds, ServiceAnalytics, ServiceAppTrack,
 * ServiceAppConfiguration and FlowParticipants, over handles from RCSSDKPINVOKE. Each service is
 * built from a handle with the flag true and released by Dispose. The tests check handler calls,
 * list editing, recorded events, configuration lookups and use after Dispose. They also check that
 * out-of-range arguments surface as .NET exceptions and leave RCSSDK.SWIGPendingException.Pending
 * false.
 */
using System;
using System.Collections.Generic;
using Ralriro;
using Xunit;

/// <summary>The ads/analytics/configuration SDK's wrappers over the stand-in of its native side.</summary>
public class RalriroTests
{
	static List<string> Ids(FlowParticipants list)
	{
		List<string> ids = new List<string>();
		foreach (Flow.Participant participant in list)
			ids.Add(participant.Id);
		return ids;
	}

	static void Add(FlowParticipants list, string id)
	{
		// The participant is disposed right after adding, yet the ids read back later. The list
		// therefore keeps its own element, independent of the object passed in.
		using (Flow.Participant participant = new Flow.Participant(id))
			list.Add(participant);
	}

	[Fact]
	public void AnAdRequestAnswersNoAdThroughTheStateChangedDirector()
	{
		List<string> states = new List<string>();
		using (ServiceAds ads = new ServiceAds(RCSSDKPINVOKE.new_ServiceAds(), true))
			ads.Request("level_end", new ServiceAds.StateChangedHandler((placement, state) => states.Add(placement + " " + state)));

		// Both state changes, placement first, reach the handler before the service is disposed:
		// Loading, then NoAd.
		Assert.Equal(new[] { "level_end Loading", "level_end NoAd" }, states);
	}

	[Fact]
	public void FlowParticipantsAddsInsertsRemovesAndReadsBack()
	{
		// The list starts with capacity 2; the third Add grows it.
		using (FlowParticipants list = new FlowParticipants(2))
		{
			Add(list, "a");
			Add(list, "b");
			Add(list, "c");
			// [a, b, c] becomes [a, x, b, c] after Insert(1, x), then [x, b, c] after RemoveAt(0).
			using (Flow.Participant x = new Flow.Participant("x"))
				list.Insert(1, x);
			list.RemoveAt(0);

			Assert.Equal(new[] { "x", "b", "c" }, Ids(list));
			Assert.Equal("b", list[1].Id);
			Assert.True(list.Capacity >= 3);

			// The copy made from the list keeps its three elements when the original is cleared.
			using (FlowParticipants copy = new FlowParticipants(list))
			{
				list.Clear();
				Assert.Equal(0, list.Count);
				Assert.Equal(new[] { "x", "b", "c" }, Ids(copy));
			}
		}
	}

	[Fact]
	public void AnalyticsAndTrackingRecordTheirEvents()
	{
		using (ServiceAnalytics analytics = new ServiceAnalytics(RCSSDKPINVOKE.new_ServiceAnalytics(), true))
		using (ServiceAppTrack track = new ServiceAppTrack(RCSSDKPINVOKE.new_ServiceAppTrack(), true))
		{
			analytics.LogEvent("level_start", new Dictionary<string, string> { { "level", "3" } });
			// TrackEvent takes null parameters and still records one event.
			track.TrackEvent("install", null);

			Assert.Equal("level_start", analytics.events[0].Key);
			Assert.Equal("3", analytics.events[0].Value["level"]);
			Assert.Equal("install", Assert.Single(track.events).Key);
		}
	}

	[Fact]
	public void TheConfigurationGivesItsValueOrNotFound()
	{
		List<string> answers = new List<string>();
		ServiceAppConfiguration.SuccessCallback found = json => answers.Add(json);
		ServiceAppConfiguration.ErrorCallback missing = (status, message) => answers.Add(status.ToString());
		using (ServiceAppConfiguration configuration = new ServiceAppConfiguration(RCSSDKPINVOKE.new_ServiceAppConfiguration(), true))
		{
			// SetValue stores JSON under "shop", so Request passes it to the success callback.
			// "events" was never set, so the error callback gets the status NotFound.
			configuration.SetValue("shop", "{\"sale\":true}");
			configuration.Request("shop", found, missing);
			configuration.Request("events", found, missing);
		}

		Assert.Equal(new[] { "{\"sale\":true}", "NotFound" }, answers);
	}

	[Fact]
	public void ADisposedObjectThrowsAndTheLastReferenceReleasesTheNativeObject()
	{
		IntPtr handle = RCSSDKPINVOKE.new_ServiceAds();
		ServiceAds first = new ServiceAds(handle, true);
		// Two wrappers share one handle. Disposing the first makes it throw, while the second
		// still works until it too is disposed; after that, AddRef on the handle throws.
		ServiceAds second = new ServiceAds(handle, true);
		first.Dispose();

		Assert.Throws<ObjectDisposedException>(() => first.Request("menu", null));
		second.Request("menu", null);
		second.Dispose();
		Assert.Throws<ObjectDisposedException>(() => RCSSDKPINVOKE.ServiceAds_AddRef(handle));

		FlowParticipants list = new FlowParticipants();
		Add(list, "a");
		// The element comes from the list, and disposing the list makes the element, Count and Add
		// all throw ObjectDisposedException.
		Flow.Participant element = list[0];
		list.Dispose();
		Assert.Throws<ObjectDisposedException>(() => element.Id);
		Assert.Throws<ObjectDisposedException>(() => list.Count);
		Assert.Throws<ObjectDisposedException>(() => Add(list, "b"));
		Assert.False(RCSSDK.SWIGPendingException.Pending);
	}

	[Fact]
	public void AnIndexOutOfRangeThrowsThroughThePendingException()
	{
		using (FlowParticipants list = new FlowParticipants())
		{
			Add(list, "a");

			// With one element: index 1, index -1, Insert at 2 (past Count 1) and GetRange(0, 2)
			// are all out of range. The list is left holding "a" and no exception is left pending.
			Assert.Throws<ArgumentOutOfRangeException>(() => list[1]);
			Assert.Throws<ArgumentOutOfRangeException>(() => list.RemoveAt(-1));
			Assert.Throws<ArgumentOutOfRangeException>(() => list.Insert(2, list[0]));
			Assert.Throws<ArgumentException>(() => list.GetRange(0, 2));
			Assert.Throws<ArgumentNullException>(() => list.Add(null));
			Assert.False(RCSSDK.SWIGPendingException.Pending);
			Assert.Equal(new[] { "a" }, Ids(list));
		}
	}
}
