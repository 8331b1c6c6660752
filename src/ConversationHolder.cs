/*
 * Loads a floor's conversations from the text asset and hands them out. Keys are the floor ID
 * followed by a number. Key 999 fills the cutscene conversation, and numbered conversations are
 * read from 0 upward until the first missing key. GetRandomConversation filters by the floor's
 * quantity, and GetConversationEntity maps a speaker ID to the entity that speaks the line.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConversationHolder : GameClass {

	public FloorEntity attachedEntity;
	public ConversationEntity[] conversationEntities;
	public  List<Conversation> allConversations = new List<Conversation>();
	public Conversation cutsceneConversation;

	public void LoadData(TextAsset textAsset, ImportManager importManager){
		allConversations.Clear();
		attachedEntity = GetComponent<FloorEntity>();
		// Sets the back-reference on the floor, so this must run before the floor needs its
		// conversations.
		attachedEntity.conversationHolder = this;
		int conversationNumber = 0;
		// The cutscene is filled only when its text exists; otherwise cutsceneConversation keeps
		// its existing values.
		if(importManager.GetStringArray(textAsset, attachedEntity.floorID.ToString() + "999", "conversationText") != null){
			cutsceneConversation.conversationText = importManager.GetStringArray(textAsset, attachedEntity.floorID.ToString() + "999", "conversationText");
			cutsceneConversation.conversationID = importManager.GetConversationIDArray(textAsset, attachedEntity.floorID.ToString() + "999", "conversationID");
			cutsceneConversation.cutscene = true;
			cutsceneConversation.conversationNumber = 999;
		}
		// Loading stops at the first gap, so if number 2 is missing, conversations 3 and up are
		// never loaded.
		while(importManager.GetStringArray(textAsset, attachedEntity.floorID.ToString() + conversationNumber, "conversationText") != null){
			Conversation newConversation = new Conversation();
			newConversation.conversationNumber = conversationNumber;
			newConversation.conversationText = importManager.GetStringArray(textAsset, attachedEntity.floorID.ToString() + conversationNumber, "conversationText");
			newConversation.conversationID = importManager.GetConversationIDArray(textAsset, attachedEntity.floorID.ToString() + conversationNumber, "conversationID");
			newConversation.cutscene = false;
			// The quantity requirement is read as a double and truncated to an int.
			newConversation.entityRequirement = (int)importManager.GetDouble(textAsset, attachedEntity.floorID.ToString() + conversationNumber, "quantityRequirement");
			allConversations.Add(newConversation);
			conversationNumber ++;
		}
	}

	/// <summary>
	/// Picks at random among conversations the floor's quantity has unlocked, skipping the one
	/// shown last. It returns null when none qualify, for example when the only unlocked
	/// conversation is the last one shown.
	/// </summary>
	public Conversation GetRandomConversation(int lastConversation){
        List<Conversation> conversationToChoose = new List<Conversation>();
		for(int i=0; i<allConversations.Count;i++){
			if(attachedEntity.GetQuantity() >= allConversations[i].entityRequirement && allConversations[i].conversationNumber != lastConversation){
                conversationToChoose.Add(allConversations[i]);
			}
		} 
        if(conversationToChoose.Count > 0){
            return conversationToChoose[Random.Range(0, conversationToChoose.Count)];
		}
		return null;
	}

	public ConversationEntity GetConversationEntity(ConversationID conversationID){
		// IDs above HeadCultist map to this floor's entities from Entity1 on; the rest use the head
		// cultist.
		if(conversationID > ConversationID.HeadCultist){
			return conversationEntities[(int)conversationID - (int)ConversationID.Entity1];
		}
		return GetTowerManager().headCultist.GetConversationEntity();
	}
}

/// <summary>
/// One conversation as parallel arrays: line i uses conversationText[i] and speaker
/// conversationID[i]. The accessors do no bounds checks.
/// </summary>
[System.Serializable]
public class Conversation{
	[Tooltip("Text object where value will be placed (not required)")]
	public string[] conversationText;
	public ConversationID[] conversationID;
	public bool cutscene;
	public int entityRequirement;
	public int conversationNumber;

	public string GetConversationText(int number){
		return conversationText[number];
	}

	public ConversationID GetConversationID(int number){
		return conversationID[number];
	}

	public bool IsCutscene(){
		return cutscene;
	}
}
