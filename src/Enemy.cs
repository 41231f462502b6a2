/*
 * Shared behaviour for networked enemies: each frame decides whether this peer runs Think, counts
 * down the think and attack timers, and triggers Death when health runs out or the enemy falls
 * below -40. TakeDamage applies damage locally and mirrors it to other peers through
 * TakeDamageRPC. Awake adds the enemy to the wave list, which OnDestroy undoes, and the pathing
 * components run only on the host.
 */
using UnityEngine;
using Badumna;
using Badumna.Autoreplication.Serialization;

public class Enemy : HostedEntity {

	public enum State{
		Moving,
		Attacking,
		Dying
	}
	
	public SoundHolder soundHolder;

	public float inferredSpeed;

	public float attackRate = 5;
	public float maxAttackRange = 50;
	public float weight = 1;
	protected float startWeight = 1;
	
	
	
	protected Vector3 lastDamageDirection;
	protected int lastDamageAmount;
	
	
	protected float thinkDelay = 0;
	protected float attackDelayLeft = 0;
	
	private Vector3 lastPosition;
	
	public Hero targetHero;
	
	private AIFollow aiFollow;
	private RVOController rvoController;

	protected bool Dead = false;
	protected bool smashPointsAdded = false;

	public float smashPointsWorth = 0.05f;


	
	protected virtual void Update () {
		
		// With no target only the host thinks; with a target only the peer whose local hero is
		// targeted thinks, once thinkDelay has run out.
		if(targetHero == null){
			if(GameManager.IsHost)
				Think();
		}else if(thinkDelay <= 0  && 
		         Player.localPlayer.hero != null 
		         && targetHero == Player.localPlayer.hero)
		{
			Think();
		}
		
		attackDelayLeft-=Time.deltaTime;
		thinkDelay -= Time.deltaTime;
		
		startWeight = weight;
		
		if(!Dead){
			if(health <= 0 || transform.position.y < -40)
				Death();
			
		}
		CheckIfHost();
	}
	
	protected virtual void FixedUpdate(){
		
		// Distance moved per physics step, not per second.
		inferredSpeed = (gameObject.transform.position - lastPosition).magnitude;
		
		lastPosition = gameObject.transform.position;
		
	}
	
	protected virtual void Awake(){
		WaveController.Instance.enemies.Add(this);

		// Knockback is divided by weight, so zero is replaced by 1.
		if(weight == 0){
			Debug.LogError("Monster has weight of 0, this will cause div0 errors.");
			weight = 1;
			
		}
		lastPosition = transform.position;
		aiFollow = GetComponent<AIFollow>();
		rvoController = GetComponent<RVOController>();
		CheckIfHost();
	}
	
	private void CheckIfHost(){
		if(aiFollow != null){
			aiFollow.enabled = GameManager.IsHost;
		}
		
		if(rvoController != null){
			rvoController.enabled = GameManager.IsHost;
		}
	}
	
	protected override void OnDestroy() {
		base.OnDestroy();
		if(!GameController.Quitting)
			WaveController.Instance.enemies.Remove(this);
	}
	
	
	
	
	[Replicable]
	protected override void TakeDamageRPC(float damage, Vector3 knockBack){
		lastDamageAmount = (int)damage;
		lastDamageDirection = knockBack;
		health -= damage;
		
	}
	
	public virtual bool TakeDamage(float damage, Vector3 knockBack){
		bool wasAlive = health > 0;
		health -= damage;
		lastDamageAmount = (int)damage;
		lastDamageDirection = knockBack;
		RPCController.CallMethodOnOthers<float, Vector3>(TakeDamageRPC, damage, knockBack);
		
		// True only for the hit that takes a living enemy to zero or below, e.g. health 10 and
		// damage 15 returns true, and a further hit returns false.
		if(health <= 0 && wasAlive && !Dead)
			return true;
		return false;
	}
	
	protected override void Death() {
		if(Dead)
			return;
		health = 0;
		Dead = true;
		
		
		
		MakeDeathEffects();
		
		StopAllCoroutines();
		gameObject.SetActive(false);
		
		if(GameManager.IsHost){
			Destroy (gameObject);
			EntityController.UnregisterHostedEntity(this);
		}

		AddSmashPoints();
	}

	protected virtual void AddSmashPoints(){
		// Credits the smash bar once per enemy.
		if(!smashPointsAdded){
			smashPointsAdded = true;
			SmashBar.instance.Value += smashPointsWorth;
		}
	}
	
	
	protected virtual void MakeDeathEffects(){
		EffectsController.instance.CreateCrapBloodEffect(transform.position);
	}
	
	protected virtual bool CanSeeHero(Vector3 fromPos, Hero targetHero){
		
		RaycastHit hit;
		// Aims at the hero's mid-height; the hero counts as visible only if the first collider hit
		// within maxAttackRange belongs to that hero.
		if(Physics.Raycast(transform.position, targetHero.transform.position+targetHero.GetComponent<PlayerMover>().height/2 * Vector3.up- transform.position,
			                   out hit, maxAttackRange)){
			return hit.collider.gameObject.GetComponent<Hero>() == targetHero;
		}
		return false;
	}

	protected virtual void Think(){
		
	}

}
