using Badumna.Autoreplication.Serialization;
using UnityEngine;
using Badumna;

/// <summary>
/// Updates-Balance: These Entities should only be non-local and controlled by
/// whatever machine is hosting it.
/// </summary>
public class HostedEntity : MonoBehaviour {

    public float health = 10;

    /// <summary>
    /// Empty base hooks. Subclasses override them to act on replicated calls.
    /// </summary>
    [Replicable]
    protected virtual void TakeDamageRPC(float damage, Vector3 knockBack) { }

    protected virtual void OnDestroy() { }

    [Replicable]
    protected virtual void Death() {
        print(" Base Death"+gameObject);
    }

}
