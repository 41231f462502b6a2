/*
 * Drives a flying enemy that moves toward a chosen point, fires a plasma projectile at its target
 * hero, and on death falls, spins and explodes when it touches terrain. Think picks a target and a
 * move point. Update turns the resulting state into a desired velocity, eases the actual velocity
 * toward it, sweeps for terrain in CheckCollisions and then moves. While a target is set, only the
 * peer whose local hero is that target runs Think, and SyncMonster copies its result to the other
 * peers. Death only marks the demon as dying; FinalDeath, reached from the terrain sweep, plays
 * the explosion, damages nearby enemies and removes the object.
 */
using UnityEngine;
using Badumna;
using Badumna.Autoreplication.Serialization;
public class CrapoDemon : Enemy {
	/// <summary>
	/// Actual velocity in units per second, applied to the position at the end of Update;
	/// knockback, collision shoves and gravity add to it directly.
	/// </summary>
	private Vector3 velocity;
	private Vector3 desiredMovePos;
	public float speed;
	public float accel;
	public float rotSpeed;
	public float damage;
	public float projectileAOE;
	public float projectileSpeed;
	/// <summary>
	/// Collider radius cached in Awake; used as the overlap distance in the avoidance step.
	/// </summary>
	protected float size = 0;

	protected Vector3 desiredVelocity;
	protected float dyingCounter = 0;
	public float minimumHeight;
	Animation anim;
	int attackPhase = 0;
	
	protected State state = State.Moving;

	/// <summary>
	/// Other demons within collider radius times this value count for avoidance, so radius 1 gives
	/// an avoidance sphere of radius 3.
	/// </summary>
	float avoidanceRadiusMultiplier = 3;
	float avoidancePushForce = 1;

	
	public float explosionRadius = 8;

	protected override void Awake() {
		base.Awake();
		desiredMovePos = transform.position;
		anim = GetComponentInChildren<Animation>();
		
		size = GetComponent<SphereCollider>().radius;
	}

	protected override void Update () {
		base.Update();
		desiredVelocity = Vector3.zero;
		// While dying there is no easing: gravity of 30 units per second squared builds up, the
		// spin rate grows with speed, and the fall ends when CheckCollisions meets terrain.
		if(state == State.Dying){
			dyingCounter += Time.deltaTime;
			if(dyingCounter > 0.2f){
				// Resetting to a random 0 to 0.05 instead of zero spreads the spark interval over
				// about 0.15 to 0.2 seconds.
				dyingCounter = Random.value * 0.05f;
				EffectsController.CreatePurpleSparks(transform.position, Vector3.zero, 40, 12);
			}
			velocity += Vector3.down * Time.deltaTime * 30;
			transform.Rotate(Vector3.right,velocity.magnitude * Time.deltaTime * 16);
		}else if(state == State.Moving){
			
			// Moves only while farther than one radius from the move point; inside that,
			// desiredVelocity stays zero and the lerp below brakes the demon.
			if(Vector3.Distance(transform.position,desiredMovePos) >GetComponent<SphereCollider>().radius){
				
				desiredVelocity  = (desiredMovePos - transform.position).normalized * speed;
				
				// Pushes away from nearby demons with a weight of 1 at contact falling to 0 at the
				// sphere's edge, e.g. radius 1 and a neighbour 1.5 away gives 1 - 1.5/3 = 0.5.
				foreach(Collider coll in Physics.OverlapSphere(transform.position, GetComponent<SphereCollider>().radius * avoidanceRadiusMultiplier, 1 << LayerMask.NameToLayer("Enemy"))){
					if(coll.GetComponent<CrapoDemon>() != null && coll.GetComponent<CrapoDemon>() != this){
						Vector3 dir = transform.position - coll.transform.position;
						float magnitude = 1-dir.magnitude/((avoidanceRadiusMultiplier) * GetComponent<SphereCollider>().radius);
						desiredVelocity += magnitude*dir.normalized * avoidancePushForce;
						
						// Demons closer than one radius also get an immediate shove of twice accel
						// per second, which bypasses the easing.
						if(dir.sqrMagnitude < size*size)
							velocity += dir.normalized* Time.deltaTime * accel*2;
						
					}
				}

				// Renormalizing keeps the speed at speed, so avoidance only bends the direction.
				desiredVelocity = desiredVelocity.normalized * speed;
				
				// Turns to face its travel only beyond 1.5 radii, so orientation is left as is on
				// the final approach.
				if(Vector3.Distance(transform.position, desiredMovePos) > GetComponent<SphereCollider>().radius*1.5f){
					transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(desiredVelocity), Time.deltaTime * rotSpeed);
				}
			}
		}else if(state == State.Attacking){
			
			transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(targetHero.transform.position - transform.position), Time.deltaTime * rotSpeed);
			// Pinning thinkDelay every frame stops Enemy.Update from calling Think mid-attack;
			// phase 3 calls Think itself.
			thinkDelay = 1.0f;
			switch(attackPhase){
			case 0:
				anim.Play("MouthOpen");
				attackPhase = 1;
				break;
			case 1:
				if(!anim.IsPlaying("MouthOpen")){
					attackPhase = 2;
					anim.Play ("MouthOpenCycle");
				}
				break;
			case 2:
				// attackDelayLeft starts at 3 in EnterAttackMode and Enemy.Update also lowers it,
				// so here it drops by twice the frame time per frame, and time spent in phases 0
				// and 1 counts toward it.
				if((attackDelayLeft-=Time.deltaTime) <= 0){
					ProjectileController.instance.FireCrapoPlasma_Local(transform.position, Quaternion.LookRotation(targetHero.transform.position + Vector3.up - transform.position ), damage, projectileSpeed, projectileAOE);
					Sound.PlaySoundEffect(soundHolder.attackSounds, 0.4f, transform.position);

					attackPhase = 3;
					anim.Play ("MouthClose");

				}
				break;
			case 3:
				if(!anim.IsPlaying("MouthClose")){
					anim.Play ("Run");
					state = State.Moving;
					Think();
				}
				break;
			}
			
		}
		// Eases toward desiredVelocity at double rate when stopping, e.g. accel 4 at 0.02 s per
		// frame closes 8% of the gap per frame while moving and 16% when braking.
		if(state == State.Attacking || state == State.Moving)
			velocity = Vector3.Lerp(velocity, desiredVelocity, Time.deltaTime * accel * (desiredVelocity == Vector3.zero ? 2 : 1));

		// Runs before the position step so that a terrain hit can zero velocity before it is
		// applied.
		CheckCollisions();
		
		transform.position += velocity * Time.deltaTime;
	}

	private void CheckCollisions(){
		Ray ray = new Ray(transform.position, velocity);
		// Sweeps a sphere 0.4 smaller than the collider along this frame's travel; touching
		// terrain finishes a dying demon or stops a living one in place.
		if(Physics.SphereCast(ray, GetComponent<SphereCollider>().radius-0.4f, (velocity * Time.deltaTime).magnitude, MapController.TerrainLayer)){
			if(state == State.Dying)
				FinalDeath();
			else
				velocity = Vector3.zero;
		}
	}
	
	[Replicable]
	protected override void TakeDamageRPC(float damage, Vector3 knockBack){
		
		// A lethal hit sets weight to 2, so with the default weight of 1 a knockback of 10 becomes
		// 5; the new weight remains for later hits.
		if(health - damage <= 0)
			weight = 2;
		velocity += knockBack / weight ;
		base.TakeDamageRPC(damage, knockBack);

	}

	public override bool TakeDamage(float damage, Vector3 knockBack){
		
		if(health - damage <= 0)
			weight = 2;
		velocity += knockBack / weight ;
		return base.TakeDamage (damage,knockBack);
	}

	protected override void Think() {
		if(state == State.Dying) return;


		// The next think is 1.5 to 2.5 seconds away.
		thinkDelay = 1.5f+Random.value;
		if(targetHero == null && GameManager.IsHost){
			targetHero = HeroController.GetClosestHero(transform.position);

			// A zero move point means none has been chosen, so the next think searches for one.
			desiredMovePos = Vector3.zero;
			state = State.Moving;


			RPCController.CallMethodOnOthers<System.Guid, int, Vector3, Vector3>(SyncMonster, targetHero.GUID, (int)state, transform.position, desiredMovePos);
		}else if(targetHero != null && Player.localPlayer.hero != null && targetHero == Player.localPlayer.hero){
			
			// A visible hero is attacked on an 80% roll; every other case rolls again, with 80%
			// going to reposition and 20% to holding still and retargeting.
			if(CanSeeHero(transform.position, targetHero) && Random.value > 0.2f){
				EnterAttackMode();
				
			}else if(Random.value > 0.2f){
				state = State.Moving;
				// Searches only when no point is set or the hero can't be seen from it; otherwise
				// the current point is kept.
				if(desiredMovePos == Vector3.zero || !CanSeeHero(desiredMovePos, targetHero)){
					RaycastHit hit;
					
					Vector3 bestPosition = Vector3.zero;
					float bestDistance = float.PositiveInfinity;
					
					// Samples are centered on a point 30% to 100% of the way from the demon to the
					// hero.
					Vector3 centerAdjust = Vector3.Lerp(transform.position, targetHero.transform.position, Random.Range(0.3f,1f));
					
					Vector3 checkPos = centerAdjust;
					// Fifteen candidates: the centre itself first, then random points within 0.8
					// of maxAttackRange around it.
					for(int n = 0; n < 15; n++){
						// A candidate less than minimumHeight above terrain is lifted to exactly
						// that height.
						if(Physics.SphereCast(checkPos, GetComponent<SphereCollider>().radius, Vector3.down, out hit, minimumHeight, MapController.TerrainLayer)){
							checkPos.y = hit.point.y + minimumHeight;
						}
						
						
						// Keeps only candidates the demon can reach in a straight sweep without
						// touching terrain.
						if(!Physics.SphereCast(transform.position, GetComponent<SphereCollider>().radius,checkPos - transform.position, out hit, Vector3.Distance(transform.position,checkPos),MapController.TerrainLayer)){
							
							float tempDistance = Vector3.Distance(checkPos, transform.position);
							
							// A point with a view of the hero counts at half its distance, e.g.
							// one 20 away with a view scores 10 and beats one 15 away without.
							if(CanSeeHero(checkPos, targetHero))
								tempDistance *= 0.5f;
							
							
							if(tempDistance < bestDistance){
								bestPosition = checkPos;
								bestDistance = tempDistance;
								
							}
						}
						checkPos = centerAdjust + Random.insideUnitSphere * maxAttackRange * 0.8f;
						
					}
					
					
					// Zero means no candidate passed, so the old move point stays.
					if(bestPosition != Vector3.zero)
						desiredMovePos = bestPosition;
					
				}
			}else{
				state = State.Moving;
				
				desiredMovePos = transform.position;
				
				Hero closestHero = null;
				float closestHeroDistance = float.PositiveInfinity;
				foreach(Hero hero in HeroController.instance.heroes){
					float heroDis = Vector3.Distance(hero.transform.position, transform.position);
					
					// Subtracting height favours higher heroes: one 30 away at y 12 scores 18 and
					// beats one 20 away at y 0.
					heroDis -= hero.transform.position.y;
					
					if(heroDis < closestHeroDistance){
						closestHero = hero;
						closestHeroDistance = heroDis;
						
					}
				}
				
				if(closestHero != null)  //this will only be null if this somehow happens in the same frame that hero dies
					targetHero = closestHero;
				
				
				
			}
			
			RPCController.CallMethodOnOthers<System.Guid, int, Vector3, Vector3>(SyncMonster, targetHero.GUID, (int)state, transform.position, desiredMovePos);
		}
		
		
	}
	
	private void EnterAttackMode(){
		state = State.Attacking;
		// Restarts the sequence at phase 0 with a 3 second fire countdown.
		attackDelayLeft = 3;
		attackPhase = 0;
	}
	
	
	private void EnterMoveMode(Vector3 newMovePos){
		desiredMovePos = newMovePos;
	}
	
	[Replicable]
	private void SyncMonster(System.Guid targetHeroGuid, int state, Vector3 pos, Vector3 movePos){
		targetHero = HeroController.GetHero( targetHeroGuid);
		this.state =  (State)state;
		
		transform.position = pos;
		desiredMovePos = movePos;
		if(this.state == State.Moving)
			EnterMoveMode(movePos);
		else if(this.state == State.Attacking)
			EnterAttackMode();

	}

	protected override void Death() {
		
		// On a repeated call the demon stays dying and is finished at once if it is below -10 or
		// its health is under -100.
		if(Dead){
			state = State.Dying;
			if(transform.position.y < -10 || health < -100){
				FinalDeath();
			}
			return;
		}
		
		// Unlike Enemy.Death, the object stays active here and falls until FinalDeath.
		Sound.PlaySoundEffect(soundHolder.deathSounds, 0.4f, transform.position);
		health = 0;
		Dead = true;
		state = State.Dying;

		AddSmashPoints();
	}

	protected void FinalDeath(){
		MakeDeathEffects();
		Sound.PlaySoundEffect(soundHolder.specialSounds, 0.4f, transform.position);
		StopAllCoroutines();
		gameObject.SetActive(false);
		
		// On other peers the object is only deactivated here.
		if(GameManager.IsHost){
			Destroy (gameObject);
			EntityController.UnregisterHostedEntity(this);
		}
	}

	public static CrapoDemon CreateInstance(Vector3 position) {
		// Loads the prefab from Resources; only the host registers the new instance with
		// EntityController.
		GameObject prefab = Resources.Load("Enemies/CrapoDemon") as GameObject;
		GameObject g = (GameObject)Instantiate(prefab, position, Quaternion.identity);
		
		CrapoDemon enemy = g.GetComponent<CrapoDemon>();
		
		if(GameManager.IsHost){
			EntityController.RegisterHostedEntity(enemy, EntityType.CrapoDemon);
		}
		
		return enemy;
	}


	protected override void MakeDeathEffects(){
		float force= velocity.magnitude *0.7f;
		// Gore follows velocity with its vertical part mirrored, so a fast fall sprays upward, and
		// force adds 70% of the speed to the upward launch.
		lastDamageDirection = velocity;
		lastDamageDirection.y =- lastDamageDirection.y;
		EffectsController.CreateBloodGib(transform.position + Vector3.up* 0.5f,lastDamageDirection *2+ Vector3.up *(10+force), 5+force,0.25f,40,1f, 0.5f);
		EffectsController.CreateFleshGib(transform.position + Vector3.up* 0.5f,lastDamageDirection*2 + Vector3.up *(10+force), 5+force,0.25f,27,1.3f, 0.5f);
		
		
		EffectsController.MakePurplePlumes(transform.position, Vector3.up*35+lastDamageDirection,55,Random.Range(3,5));
		EffectsController.CreatePurpleSparks(transform.position, Vector3.up *50, 150, 222);
		
		RaycastHit hit;

		// Shock rings appear only when terrain lies within 7 units below.
		if(Physics.Raycast(transform.position, Vector3.down, out hit, 7,MapController.TerrainLayer)){
			EffectsController.CreateShockWaveRing(hit.point, 4f,10,0,0,0);
			EffectsController.CreateShockWaveRing(hit.point, 6f,15, 0.2f, -0.25f,0.30f);
			EffectsController.CreateShockWaveRing(hit.point, 8f,20, 0.4f, -0.5f,0.6f);
			EffectsController.CreateShockWaveRing(hit.point, 10f,27, 0.6f, -0.7f,0.90f);
		}

		EffectsController.CreateExplosionPurpleSmoke(transform.position,1.3f, 1.1f);
		EffectsController.CreateDisplacementRing(transform.position, 0.5f, 5,35,0.05f);

		ScreenShake.Shake(1f, 0.2f,1,transform.position);
		// Damage falls off linearly from the nearest bounds point, e.g. radius 8 and distance 2
		// give falloff 0.75, so 30 damage and a knockback of the outward-plus-up direction times
		// 7.5.
		foreach(Collider coll in Physics.OverlapSphere(transform.position, explosionRadius, 1 << LayerMask.NameToLayer("Enemy"))){
			if(coll.gameObject.GetComponent<Enemy>() != null){
				Vector3 nearest = coll.ClosestPointOnBounds(transform.position);
				float dist = Vector3.Distance(nearest, transform.position);
				float falloff = 1-(Mathf.Clamp01(dist / explosionRadius));
				coll.gameObject.GetComponent<Enemy>().TakeDamage(falloff*40, ((coll.transform.position-transform.position).normalized + Vector3.up) * 10*falloff);
			}
		}
	}

}
