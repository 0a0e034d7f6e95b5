/*
 * Hooks this scene into the debug toolbar's plus/minus and dice events for its lifetime; both
 * handlers do nothing, so the events have no effect here.
 */
using UnityEngine;

using static DebugToolbar.Events;

public class SharedScene : MonoBehaviour {

	void Start () {

        // Subscription and removal use the same IsValid check, so a scene started without a valid
        // singleton neither adds nor removes listeners.
        if (Singleton.IsValid == true)
        {
            // подписка на эвенты
            Singleton.EventManager.AddListener<EventPlusMinus>(OnDebugPlusMinus);
            Singleton.EventManager.AddListener<EventDice>(OnDebugDice);
        }
    }

    private void OnDestroy()
    {
        if (Singleton.IsValid == true)
        {
            // отписка на эвенты
            Singleton.EventManager.RemoveListener<EventPlusMinus>(OnDebugPlusMinus);
            Singleton.EventManager.RemoveListener<EventDice>(OnDebugDice);
        }
    }

    #region Debug_Methods

    private void OnDebugPlusMinus(EventPlusMinus eventPlusMinus)
    {
        switch (eventPlusMinus)
        {
            case EventPlusMinus.PLUS:
                break;
            case EventPlusMinus.MINUS:
                break;
        }
    }

    private void OnDebugDice(EventDice evt)
    {
    }

    #endregion

    void Update () {
	
	}
}
