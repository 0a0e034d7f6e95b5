using System;
using System.Collections.Generic;

/// <summary>
/// A typed event bus: listeners are kept per event type, and Raise calls the ones registered for
/// the type of the raised value.
/// </summary>
public class EventManager : BaseSingletonObject
{
	private Dictionary<Type, Delegate> _listeners = new Dictionary<Type, Delegate>();

	protected override void DeinitInternal()
	{
		_listeners.Clear();
		base.DeinitInternal();
	}

	public void AddListener<T>(Action<T> listener)
	{
		Delegate listeners;
		_listeners.TryGetValue(typeof(T), out listeners);
		_listeners[typeof(T)] = Delegate.Combine(listeners, listener);
	}

	public void RemoveListener<T>(Action<T> listener)
	{
		Delegate listeners;
		if (_listeners.TryGetValue(typeof(T), out listeners))
		{
			_listeners[typeof(T)] = Delegate.Remove(listeners, listener);
		}
	}

	public void Raise<T>(T evt)
	{
		Delegate listeners;
		if (_listeners.TryGetValue(typeof(T), out listeners) && listeners != null)
		{
			((Action<T>)listeners)(evt);
		}
	}
}
