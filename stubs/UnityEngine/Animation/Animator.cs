// Stand-in for the Unity engine (UnityEngine): Animator and RuntimeAnimatorController, with no clips, only timed animation events.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// A controller holds animation events: a parameter name (null for the enable event), a delay in
	/// unscaled seconds, and the method called on the animator's GameObject when the delay passes.
	/// </summary>
	public class RuntimeAnimatorController : Object
	{
		internal readonly List<AnimationEventEntry> events = new List<AnimationEventEntry>();

		/// <summary>Fires when SetTrigger(parameterName) or SetBool(parameterName, true) is called.</summary>
		public void AddEvent(string parameterName, float delay, string methodName)
		{
			events.Add(new AnimationEventEntry { parameter = parameterName, delay = delay, method = methodName });
		}

		/// <summary>Fires each time the Animator is enabled.</summary>
		public void AddEnableEvent(float delay, string methodName)
		{
			events.Add(new AnimationEventEntry { parameter = null, delay = delay, method = methodName });
		}
	}

	internal class AnimationEventEntry
	{
		public string parameter;
		public float delay;
		public string method;
	}

	public class Animator : Behaviour
	{
		private RuntimeAnimatorController controller;
		private float speedValue = 1f;

		/// <summary>Events started and not yet fired: the method name and the seconds left.</summary>
		[NonSerialized] private List<KeyValuePair<string, float>> pending = new List<KeyValuePair<string, float>>();

		public RuntimeAnimatorController runtimeAnimatorController
		{
			get { return controller; }
			set { controller = value; }
		}

		/// <summary>Playback speed: pending events count down at this rate (0 pauses them).</summary>
		public float speed
		{
			get { return speedValue; }
			set { speedValue = value; }
		}

		public void SetTrigger(string name)
		{
			StartEvents(name);
		}

		public void SetBool(string name, bool value)
		{
			if (value)
			{
				StartEvents(name);
			}
		}

		private void StartEvents(string parameter)
		{
			if (controller == null)
			{
				return;
			}
			foreach (AnimationEventEntry entry in controller.events)
			{
				if (entry.parameter == parameter)
				{
					pending.Add(new KeyValuePair<string, float>(entry.method, entry.delay));
				}
			}
		}

		private void OnEnable()
		{
			StartEvents(null);
		}

		/// <summary>Disabling the animator drops the events still waiting, as its state resets.</summary>
		private void OnDisable()
		{
			pending.Clear();
		}

		private void Update()
		{
			List<string> due = new List<string>();
			for (int i = pending.Count - 1; i >= 0; i--)
			{
				float left = pending[i].Value - Time.unscaledDeltaTime * speedValue;
				if (left <= 1e-5f)
				{
					due.Insert(0, pending[i].Key);
					pending.RemoveAt(i);
				}
				else
				{
					pending[i] = new KeyValuePair<string, float>(pending[i].Key, left);
				}
			}
			foreach (string method in due)
			{
				gameObject.SendMessage(method);
			}
		}
	}
}
