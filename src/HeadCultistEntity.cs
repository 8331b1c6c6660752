/*
 * Keeps the head cultist on the tower's active floor and walks it between floors through a
 * MoveEntity. MoveHeadCultist starts a walk towards the old floor's door and sets moving. When the
 * walk ends, ArrivedAtFloor clears moving, switches the active floor, puts the cultist at the new
 * floor's door and sends it on to its standing spot. The speech bubble side follows the facing
 * direction.
 */
using UnityEngine;

	public class HeadCultistEntity : GameEntity
	{
		public MoveEntity moveEntity;
		public FloorEntity activeFloor;
		/// <summary>
		/// Set when a walk to another floor starts and cleared in ArrivedAtFloor; it lets a repeat
		/// request for the same floor re-route the walk.
		/// </summary>
		bool moving;

		public ConversationEntity conversationEntity;

		public ConversationEntity GetConversationEntity()
		{
			return conversationEntity;
		}

        public override void Initialize()
        {
			activeFloor = GetTowerManager().GetActiveFloor();
			transform.position = activeFloor.GetHeadCultistPosition();

			GetConversationEntity().bubbleOnLeft = true;
        }

        public override void ChangedDirection(bool isleft)
        {
			GetConversationEntity().bubbleOnLeft = isleft;
        }

        public void MoveHeadCultist(FloorEntity newFloor)
		{
			// Without a known active floor, or with a target floor that has no door, the request
			// is dropped.
			if (activeFloor != null && newFloor.doorEntity != null)
			{
				if (newFloor.GetEntityID() != activeFloor.GetEntityID())
				{
					moveEntity.MoveThisEntity(activeFloor, newFloor, activeFloor.GetDoorPosition());
					moving = true;
				}
				else if (moving)
				{
					// The same floor was asked for while a walk is under way, so the walk is
					// re-routed to the cultist spot on that floor.
					moveEntity.MoveThisEntity(newFloor, newFloor, newFloor.GetHeadCultistPosition());
				}
			}
		}

		public override void ArrivedAtFloor(FloorEntity currentFloor)
		{
			moving = false;

			// Floors are compared by entity ID, so arriving back on the current floor only clears
			// moving.
			if (currentFloor != null && currentFloor.GetEntityID() != activeFloor.GetEntityID())
			{
				activeFloor = currentFloor;

				transform.position = activeFloor.GetDoorPosition();

				moveEntity.MoveThisEntity(null, null, activeFloor.GetHeadCultistPosition());

				GetConversationManager().UpdateHeadCultistSpeechBubble();
			}
		}
	}
