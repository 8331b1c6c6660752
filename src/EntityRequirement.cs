/*
 * Sets a prerequisite on other entities that is met only when every listed entity is unlocked, or
 * owned in at least the required quantity. The same per-entry test drives the "Requires" text and
 * ShouldShowEntity, which also consults each prerequisite's own requirement.
 */
using UnityEngine;

public class EntityRequirement : Requirement {

	public string requirementText;
	public EntityRequirementObject[] entityRequirements;

	public string GetRequirementText() {
		for(int i = 0; i < entityRequirements.Length; i++) {
			// The name comes from the prerequisite's own entity requirement, so failed entries
			// whose entity has none are skipped.
			if(FailedRequirement(i) && entityRequirements[i].requirementEntity != null) {
				if(entityRequirements[i].requirementEntity.GerEntityRequirement() != null) {
					return "Requires " + entityRequirements[i].requirementEntity.GerEntityRequirement().linkedEntity.GetEntityName();
				}
			}
		}

		return "Requires Nothing";
	}


	public override bool CheckRequirements(int level) {
		if(FindFailedRequirement() == null) {
			return true;
		}

		return false;
	}

	EntityRequirementObject FindFailedRequirement() {
		if(entityRequirements.Length > 0) {
			for(int i = 0; i < entityRequirements.Length; i++) {
				if(FailedRequirement(i)) {
					return entityRequirements[i];
				}
			}
		}

		return null;
	}

	bool FailedRequirement(int requirement) {
		if(entityRequirements[requirement].requirementEntity != null) {
			// A quantity of 1 means unlocked; other values compare the owned quantity, so
			// requiredQuantity 5 with 3 owned fails. An entry with no entity always fails.
			if(entityRequirements[requirement].requiredQuantity == 1) {
				if(entityRequirements[requirement].requirementEntity.IsUnlocked()) {
					return false;
				} else {
					return true;
				}
			} else {
				if(entityRequirements[requirement].requirementEntity.GetQuantity() >= entityRequirements[requirement].requiredQuantity) {
					return false;
				}
			}
		}

		return true;
	}

	public bool ShouldShowEntity() {
		if(entityRequirements.Length > 0) {
			for(int i = 0; i < entityRequirements.Length; i++) {
				// Null entries are skipped here, although FailedRequirement counts them as failed.
				if(entityRequirements[i].requirementEntity == null) {
					continue;
				}
				if(entityRequirements[i].requirementEntity.GerEntityRequirement() != null) {
					if(!entityRequirements[i].requirementEntity.GerEntityRequirement().CheckRequirements()) {
						return false;
					}
				} else {
					if(entityRequirements[i].requirementEntity.IsTutorial()) {
						if(!CheckRequirements()) {
							return false;
						}
					}
				}
			}
		}

		return true;
	}
}

[System.Serializable]
public class EntityRequirementObject {
	public GameEntity requirementEntity;
	public int requiredQuantity = 1;
}
