/*
 * Base class for projectiles. Each frame, Update first casts a ray; on a hit, the subclass's
 * effects and damage run and the object is destroyed. Without a hit, the projectile moves and
 * spins forward. After lifeTime seconds it is destroyed in any case.
 */
using UnityEngine;

public abstract class Projectile : MonoBehaviour 
{
	/// <summary>
	/// Zero masks out every layer, so a subclass must set this in Awake for any hit to register.
	/// </summary>
	protected int hitLayer = 0;
    protected float speed;
    protected float damage;
    protected float radius;
    protected float lifeTime = 20;
    public bool IsLocal = false;
    public SoundHolder soundHolder;
	protected abstract void MakeEffects(RaycastHit hit);
	protected abstract void ApplyDamage();
	protected virtual void Update () 
	{
		if(RunCollisions())
		{
		
		}
		else
		{
			transform.Translate(Vector3.forward * speed * Time.deltaTime);
	        transform.Rotate(Vector3.forward, speed * Time.deltaTime * 20);
		}
		if((lifeTime -= Time.deltaTime) < 0)
		{
			Destroy(gameObject);
		}
	}
    protected virtual bool RunCollisions()
    {
        RaycastHit hit;
        // The ray starts one unit behind and reaches 1.5 units plus this frame's travel, so a
        // target the projectile would pass through this frame is still hit.
        if (Physics.Raycast(transform.position - transform.forward, transform.forward, out hit, 1.5f + speed * Time.deltaTime, hitLayer))          
        {
            transform.position = hit.point;
            MakeEffects(hit);
            ApplyDamage();
            Destroy(gameObject);
            return true;
        }
        return false;
    }
    /// <summary>
    /// Until this is called, speed is zero and the projectile stays put.
    /// </summary>
    public void Launch(Vector3 origin, Quaternion rotation, float speed, float damage, float aoe, bool IsLocal)
    {
        transform.position = origin;
        transform.rotation = rotation;
        this.speed = speed;
        this.damage = damage;
        this.radius = aoe;
        this.IsLocal = IsLocal;
    }
    public virtual void SetTarget(Vector3 target)
    {
    	
    }
    
}
