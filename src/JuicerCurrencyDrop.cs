/*
 * A currency drop tied to one creature; DoesJuicerCreatureMatch is true only when the given ID
 * equals that creature's entity ID.
 */
using UnityEngine;

	public class JuicerCurrencyDrop : CurrencyDrop
	{
		public GameEntity creatureToJuice;

		public GameEntity GetCreatureToJuice()
		{
			return creatureToJuice;
		}

		public EntityID GetCreatureIDToJuice()
		{
			return creatureToJuice.GetEntityID();
		}

		public override bool DoesJuicerCreatureMatch(EntityID entityID)
		{
			if (GetCreatureIDToJuice() == entityID)
			{
				return true;
			}

			return false;
		}
	}
