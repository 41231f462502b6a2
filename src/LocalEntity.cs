/*
 * Base for entities owned by one machine. Setup records whether this copy is local, and only local
 * copies register with EntityController and unregister when destroyed.
 */
using Badumna.Autoreplication;
using UnityEngine;

public class LocalEntity : MonoBehaviour {

    public bool isLocal;

    public virtual void Setup(bool IsLocal, EntityType entityType) {
        this.isLocal = IsLocal;

        if (IsLocal) {
            print("Register "+gameObject);
            EntityController.RegisterEntity(this, entityType);
        }
    }

    protected virtual void OnDestroy() {
        print("Destroy " + gameObject);
        if (isLocal) {
            EntityController.UnregisterEntity(this);
        }
    }
}
