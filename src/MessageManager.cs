/*
 * Keeps a stack of on-screen text messages. AddMessage can clear the current ones, moves the
 * remaining ones up, then instantiates a new message at this object's origin and tracks it in
 * allMessages. Closing any scene hides and forgets every tracked message.
 */
using System.Collections.Generic;
using UnityEngine;

public class MessageManager : MonoBehaviour
{
	public List<MessageTextControl> allMessages;
	public GameObject MessagePrefab;
	
// ----------------------------------------------------------------------------

	private void Start()
	{
		Singleton.ScenesManager.OnSceneClose += OnSceneClose;
		// The list is replaced at Start, so any entries assigned in the Inspector are dropped.
		this.allMessages = new List<MessageTextControl>();
	}

	private void OnSceneClose(ScenesManager.ESceneType sceneType, ScenesManager.LevelStatePhase phase)
	{
		// Walking from the end keeps the indices still to visit valid while each entry is removed.
		for (int i = this.allMessages.Count; i > 0; i--)
		{
			this.allMessages[i - 1].HideAndDeleteTextMessage();
			this.RemoveMessageFromList(this.allMessages[i - 1]);
		}
	}

	//globaly accesible funcion for adding messages
	public MessageTextControl AddMessage(string txt, Color color, bool timerHiding, bool hideOther)
	{
		if (hideOther) // hide other messages currently displayed (without animation)
		{
			for (int i = this.allMessages.Count; i > 0; i--)
			{
				this.allMessages[i - 1].HideAndDeleteTextMessage();
				this.RemoveMessageFromList(this.allMessages[i - 1]);
			}
		}

		// Every message already on screen moves up once per new message, so older ones end higher.
		if (this.allMessages.Count >= 1) // move other messages up
		{
			for (int i = this.allMessages.Count; i > 0; i--)
			{
				this.allMessages[i - 1].MoveUp();
			}
		}

		// show message
		var newMessageTxt = Instantiate(MessagePrefab);
		newMessageTxt.transform.SetParent(transform, false);
		newMessageTxt.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 0);
		newMessageTxt.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

		var textCompo = newMessageTxt.GetComponent<MessageTextControl>();
		textCompo.SetMessageText(txt, color, timerHiding);
		this.allMessages.Add(textCompo);
		return textCompo;
	}

	public void RemoveMessageFromList(MessageTextControl msg)
	{
		// Removes the first matching entry and does nothing when the message is absent.
		this.allMessages.Remove(msg);
	}
}
