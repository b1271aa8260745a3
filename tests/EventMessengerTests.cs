/*
 * Exercises the event messenger's subscribe, cast and unsubscribe rules with a Recorder that
 * appends to its received string from the method named at subscription, so the final string shows
 * which casts reached it and in what order. Each test starts from Game.Reset, which gives an empty
 * console capture for the error checks.
 */
using UnityEngine;
using Xunit;

public class EventMessengerTests
{
	static Recorder NewRecorder()
	{
		return new GameObject("Recorder").AddComponent<Recorder>();
	}

	[Fact]
	public void SubscribersGetEventsWithAndWithoutValueUntilTheyUnsubscribe()
	{
		Game.Reset();
		Recorder recorder = NewRecorder();
		EventMessenger.Subscribe(recorder, EventTypes.EVNT_END, "OnEvent");
		EventMessenger.Subscribe(recorder, EventTypes.CTRL_MOVE_CHANGELEVEL, "OnValue");

		// The cast without a value calls OnEvent, adding "event;", and the cast with 2 calls
		// OnValue, adding "2;".
		EventMessenger.CastEvent(EventTypes.EVNT_END);
		EventMessenger.CastEvent(EventTypes.CTRL_MOVE_CHANGELEVEL, 2);
		EventMessenger.Unsubscribe(recorder, EventTypes.EVNT_END);
		EventMessenger.Unsubscribe(recorder, EventTypes.CTRL_MOVE_CHANGELEVEL);
		// After both unsubscribes these two casts reach nobody, so the string stays "event;2;".
		EventMessenger.CastEvent(EventTypes.EVNT_END);
		EventMessenger.CastEvent(EventTypes.CTRL_MOVE_CHANGELEVEL, 1);

		Assert.Equal("event;2;", recorder.received);
	}

	[Fact]
	public void ASecondSubscriptionAndAnUnknownUnsubscribeAreRefused()
	{
		Game.Reset();
		Recorder recorder = NewRecorder();
		EventMessenger.Subscribe(recorder, EventTypes.EVNT_END, "OnEvent");
		// The same subscriber and event a second time is refused, so OnValue never joins and the
		// cast below adds only "event;".
		EventMessenger.Subscribe(recorder, EventTypes.EVNT_END, "OnValue");
		EventMessenger.Unsubscribe(recorder, EventTypes.EVNT_START);

		EventMessenger.CastEvent(EventTypes.EVNT_END);

		Assert.Equal("event;", recorder.received);
		string output = Game.Output();
		Assert.Contains("Error: EventDispatcher: Subscribe failed.", output);
		Assert.Contains("Error: EventDispatcher: Unsubscribe failed.", output);
		EventMessenger.Unsubscribe(recorder, EventTypes.EVNT_END);
	}

	[Fact]
	public void ADestroyedSubscriberIsPassedOver()
	{
		Game.Reset();
		Recorder destroyed = NewRecorder(), recorder = NewRecorder();
		EventMessenger.Subscribe(destroyed, EventTypes.EVNT_END, "OnEvent");
		EventMessenger.Subscribe(recorder, EventTypes.EVNT_END, "OnEvent");
		Object.Destroy(destroyed.gameObject);
		// Destroy takes effect at the end of a frame, so one host step runs before the cast.
		Host.Step();

		EventMessenger.CastEvent(EventTypes.EVNT_END);

		Assert.Equal("event;", recorder.received);
		Assert.DoesNotContain("MissingReferenceException", Game.Output());
	}
}
