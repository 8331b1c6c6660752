/*
 * Base for units that fight, holding health, damage, an attack timer and a dead flag. Subclasses
 * supply stats through CalculateHealth and CalculateDamage, and targets through FindYourEnemy.
 * AttemptToAttack is driven each frame, counts the timer down by Time.deltaTime, and attacks once
 * it reaches zero. Damage that drops health to zero calls the overridable Dead, which subclasses
 * use to start the animation and the removal coroutine.
 */
using UnityEngine;
using System.Collections;

public class CombatEntity : GameEntity {
	public Animator animator;
	public Sprite entityIcon;
	public float attackCoolDown;
	float timeToAttack;
	double currentHealth;
	double maxHealth;
	double currentDamage;
	bool dead;
	public FloorEntity attachedFloorEntity;
	public bool hideInstantlyOnDeath;

	public override Sprite GetEntityIcon(){
		return entityIcon;
	}

	public void AnimateDead(){
		animator.SetTrigger("Dead");
		StartCoroutine(DeathAnimation ());
	}

	IEnumerator DeathAnimation(){
		// Waits for the length of whatever state is currently playing on layer 0 before hiding or
		// fading.
		yield return new WaitForSeconds (animator.GetCurrentAnimatorStateInfo (0).length);
		if (hideInstantlyOnDeath) {
			animator.SetTrigger ("Hide");
		} else {
			animator.SetTrigger ("Fade");
		}
	}

	public void AnimateAttack(){
		animator.SetTrigger("Attack");
	}

	public void AnimateInjured(bool state){
		animator.SetBool("Injured", state);
	}

	public bool IsDead(){
		return dead;
	}

	public void SetDead(){
		dead = true;
	}

	/// <summary>
	/// Stats are set before InitializeSpecific so subclass setup sees them, and the first attack is
	/// delayed by one full cooldown.
	/// </summary>
	public override void Initialize(){
		if(GetComponent<Animator>() != null){
			animator = GetComponent<Animator>();
		}
		SetStats();
		InitializeSpecific();
		SetInitialAttackTime(0);
	}

	public virtual void InitializeSpecific(){
	}
	
	public virtual double CalculateDamage(){
		return 0;
	}

	public virtual double CalculateHealth(){
		return 0;
	}

	/// <summary>
	/// Max health is copied from the freshly set health, so SetHealth must run first.
	/// </summary>
	public void SetStats(){
		SetHealth (CalculateHealth ());
		SetDamage(CalculateDamage());
		SetMaxHealth(GetHealth ());
	}
	
	public void SetDamage(double newDamage){
		currentDamage = newDamage;
	}
	public virtual double GetDamage(){
		return currentDamage;
	}
	
	public virtual double GetHealth(){
		return currentHealth;
	}
	
	public virtual void SetHealth(double newHealth){
		currentHealth = newHealth;
	}
	
	public double GetMaxHealth(){
		return maxHealth;
	}
	
	public virtual void SetMaxHealth(double newHealth){
		maxHealth = newHealth;
	}
	
	public double GetHealthPercentage(){
		return GetHealth() / GetMaxHealth();
	}
	
	public virtual void Dead(){
	}
	
	public void TakeDamage(double newDamage){
		// Health is clamped at zero; damage reaching zero health calls Dead.
		if(GetHealth() - newDamage <= 0){
			SetHealth(0);
			Dead();
		} else{
			SetHealth (GetHealth() - newDamage);
		}
		// Runs after both branches, including a hit that killed the entity.
		TakeDamageSpecific();
	}

	public virtual void TakeDamageSpecific(){
	}
	
	/// <summary>
	/// The timer only counts down while CanAttack is true, so a dead or blocked unit keeps its
	/// remaining time.
	/// </summary>
	public void AttemptToAttack(){
		if (CanAttack()) {
			if (GetTimeToAttack() <= 0){
				Attack(FindYourEnemy());
			}else{
				SetTimeToAttack (GetTimeToAttack () - Time.deltaTime);
			}
		}
	}
	
	/// <summary>
	/// When there is no target the cooldown still restarts through a virtual hook, so the search is
	/// not repeated every frame.
	/// </summary>
	public void Attack(CombatEntity entityToAttack){
		if (entityToAttack != null) {
			AnimateAttack ();
			entityToAttack.TakeDamage (GetDamage ());
			SetTimeToAttack (attackCoolDown);
		} else {
			IfNoEnemeySetAttackCooldown();
		}
	}

	public virtual void IfNoEnemeySetAttackCooldown(){
		SetTimeToAttack (attackCoolDown);
	}
	
	/// <summary>
	/// Negative values are clamped to zero.
	/// </summary>
	public void SetTimeToAttack(float amount){
		timeToAttack = amount;
		if(timeToAttack < 0){
			timeToAttack = 0;
		}
	}
	
	public float GetTimeToAttack(){
		return timeToAttack;
	}

	/// <summary>
	/// The modifier is added on top of the cooldown; Initialize passes 0.
	/// </summary>
	public void SetInitialAttackTime(float modifier){
		SetTimeToAttack(modifier + attackCoolDown);
	}
	
	public virtual bool CanAttack(){
		if(IsDead()){
			return false;
		}
		return true;
	}

	public virtual CombatEntity FindYourEnemy (){
		return null;
	}

	public void StartDeathSequence(){
		StartCoroutine(DeathIEnumerator());
	}

	/// <summary>
	/// The game object is destroyed three seconds after the death sequence starts.
	/// </summary>
	IEnumerator DeathIEnumerator(){
		yield return new WaitForSeconds(3f);
		Destroy(gameObject);
	}
}
