/*
 * Holds one speaker's settings for conversations: its ConversationID and which side its speech
 * bubble appears on.
 */
using UnityEngine;

public class ConversationEntity : MonoBehaviour { 

	public bool bubbleOnLeft;
	public ConversationID conversationID;
}
