using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Global publish/subscribe hub delivering events through SendMessage by method name. Subscriptions
/// are never removed automatically; destroyed components stay registered unless they unsubscribe,
/// and casting an event passes over them.
/// </summary>
static class EventMessenger 
{
	
	/// <summary>
	/// Contains all events with a subscriber for each event.
	/// </summary>
	/// <remarks>
	/// Key: Unique EventType enum expression.
	/// Value: A Subscriber.
	/// <remarks/>
	/// Subscriber is itself a Dictionary.
	/// <br/>
	/// Key: Component to send its event.
	/// Value: name of the CallbackMethod that is triggered once a component gets an event.
	/// <remarks/>
	private static Dictionary<EventTypes,Dictionary<Component,string>> _subscribers=new Dictionary<EventTypes,Dictionary<Component,string>>();
		
	/// <summary>
	/// Subscribes Component to eventName via the Method callbackMethod
	/// </summary>
	/// <param name="component">
	/// Component wanting to get notified<br/> <see cref="Component"/>
	/// </param>
	/// <param name="eventname">
	/// EventType<br/> <see cref="EventTypes"/>
	/// </param>
	/// <param name="callbackMethod">
	/// Name of the method in the Component that handles the event.<br/> <see cref="System.String"/>
	/// </param>
	public static void Subscribe(Component component, EventTypes eventname, string callbackMethod)		
	{
		if (_subscribers.ContainsKey(eventname))
		{
			// Each component may hold one callback per event; a second subscription is rejected
			// and logged, and the first name stays.
			if (!_subscribers[eventname].ContainsKey(component))			
			{		
				_subscribers[eventname].Add(component,callbackMethod);
				Debug.Log("EventDispatcher: Component \""+component+"\" subscribed event \""+eventname+"\".");				
			}
			else
			{
				Debug.LogError("EventDispatcher: Subscribe failed. Component \""+component+"\" has already subscribed event \""+eventname+"\"!");
			}
		}
		else
		{
			Dictionary<Component,string> newEntry=new Dictionary<Component, string>();
			newEntry.Add(component,callbackMethod);
			_subscribers.Add(eventname,newEntry);
			Debug.Log("EventDispatcher: New event subscriber map added for event \""+eventname+"\".");
			Debug.Log("EventDispatcher: Component \""+component+"\" subscribed event \""+eventname+"\".");				
		}
	}
	
	/// <summary>
	/// Unsubscribes Component from eventName.
	/// </summary>
	/// <param name="component">
	/// Component<br/> <see cref="Component"/>
	/// </param>
	/// <param name="eventname">
	/// EventType<br/> <see cref="EventTypes"/>
	/// </param>
	public static void Unsubscribe(Component component, EventTypes eventname)
	{
		if (_subscribers.ContainsKey(eventname) && _subscribers[eventname].ContainsKey(component))
		{
			_subscribers[eventname].Remove(component);
			// If there are no subscribers left for this event -> remove entirely!
			if (_subscribers[eventname].Count<=0)
			{
				_subscribers.Remove(eventname);
				Debug.Log("EventDispatcher: Component \""+component+"\" unsubscribed event \""+eventname+"\".");			
			}
		}
		else
		{
			Debug.LogError("EventDispatcher: Unsubscribe failed. Component "+component+" has not subscribed event \""+eventname+"\"!");	
		}
	}
	
	/// <summary>
	/// Call for every event that has no parameters.
	/// </summary>
	/// <param name="eventname">
	/// EventType<br/> <see cref="EventTypes"/>
	/// </param>
	public static void CastEvent(EventTypes eventname)
	{
		Debug.Log("EventDispatcher: Event \""+eventname+"\" triggered!");
		if (_subscribers.ContainsKey(eventname))
		{
			// Handlers must not subscribe or unsubscribe for the same event while it is being
			// cast, since that changes the dictionary during the foreach and throws.
			foreach (KeyValuePair<Component,string> keyValuePair in _subscribers[eventname])
			{
				if (keyValuePair.Key == null) continue;
				// Send message to Subscriber of current KeyValue pair.
				keyValuePair.Key.SendMessage(keyValuePair.Value,SendMessageOptions.DontRequireReceiver);
			}
		}
		else
		{
			Debug.LogWarning("EventDispatcher: No subscribers were found for event \""+eventname+"\"!" );
		}
	}
	
	/// <summary>
	///  Call for every event where you have to transfer arguments.<br/><br/>
	/// 	 Send message to Subscriber of current KeyValue pair.
	/// </summary>
	/// <param name="eventname">
	/// EventType<br/> <see cref="EventTypes"/>
	/// </param>
	/// <param name="parameters">
	/// A <see cref="System.Object"/>
	/// </param>
	public static void CastEvent(EventTypes eventname, System.Object parameters)
	{
		// parameters must not be null, since ToString is called on it for the log.
		Debug.Log("EventDispatcher: Event \""+eventname+"\" triggered with parameters \""+parameters.ToString()+"\"!");
		if (_subscribers.ContainsKey(eventname))
		{
			foreach (KeyValuePair<Component,string> keyValuePair in _subscribers[eventname])
			{
				if (keyValuePair.Key == null) continue;
				// Send message to Subscriber of current KeyValue pair.
				keyValuePair.Key.SendMessage(keyValuePair.Value,parameters, SendMessageOptions.DontRequireReceiver);
			}
		}
		else
		{
			Debug.LogWarning("EventDispatcher: No subscribers were found for event \""+eventname+"\"!" );
		}
	}
}
