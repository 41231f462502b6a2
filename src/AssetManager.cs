/*
 * Keeps a pool of spare instances for each prefab so that objects can be reused instead of created
 * and destroyed. Instantiate takes the most recently returned instance for the prefab, or creates
 * a new one when the pool is empty. A new instance gets an AssetInfo component that records its
 * prefab, and it is kept across scene loads. Destroy hides an instance and adds it back to its
 * prefab's list. On each scene load, AssetInfo sends its object back through Destroy.
 */
using System.Collections.Generic;
using UnityEngine;

public static class AssetManager
{
    /// <summary>
    /// Maps each prefab to its inactive instances, which are used as a stack; reach it through
    /// Assets so that it is created on first use.
    /// </summary>
    static Dictionary<GameObject, List<GameObject>> assets;

    #region stats
    static int objCreated = 0;
    static int objReused = 0;
    #endregion

    static Dictionary<GameObject, List<GameObject>> Assets
    {
        get
        {
            if (assets == null)
            {
                assets = new Dictionary<GameObject, List<GameObject>>();
            }
            return assets;
        }
    }

    public static GameObject Instantiate(GameObject prefab)
    {
        // Places the object at the world origin with no rotation.
        return Instantiate(prefab, Vector3.zero, Quaternion.identity);
    }
    public static GameObject Instantiate(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        if (!Assets.ContainsKey(prefab))
        {
            Assets.Add(prefab, new List<GameObject>());
        }
        var list = Assets[prefab];
        GameObject instance;
        // Last in, first out: with three pooled instances, the one at index 2 is taken and
        // removed.
        if (list.Count > 0)
        {
            instance = list[list.Count - 1];
            list.RemoveAt(list.Count - 1);

            instance.transform.position = position;
            instance.transform.rotation = rotation;

            instance.SetActive(true);
            objReused++;
        }
        else
        {
            instance = GameObject.Instantiate(prefab, position, rotation) as GameObject;
            // Destroy reads the recorded prefab to find which list the object goes back to.
            instance.AddComponent<AssetInfo>().Prefab = prefab;
            Object.DontDestroyOnLoad(instance);
            objCreated++;
        }

        return instance;
    }

    public static void Destroy(GameObject gameObject)
    {
        // An object without AssetInfo has no pool to return to, so it is destroyed normally after
        // the error is logged.
        if (gameObject.GetComponent<AssetInfo>() == null)
        {
            Debug.LogError("You tried to use AssetManager.Destroy on a gameobject with no AssetInfo \n either you manually removed the assetinfo, or you should check that this object was indeed instantiated by the assetmanager.");
            Object.Destroy( gameObject );
            return;
        }

        // This duplicate check runs only in the editor.
        if( Application.isEditor && Assets[gameObject.GetComponent<AssetInfo>().Prefab].Contains(gameObject ))
        {
            Debug.LogError("Trying to add an object already in pool into pool! \n this means you called AssetManager.Destroy on an already-destroyed object.");
            return ;     
        }
        // The object is detached from its parent so that it is not destroyed along with that
        // parent while it waits in the pool.
        gameObject.transform.parent = null;
        gameObject.transform.position = new Vector3( -100, -100, -100 );
        gameObject.SetActiveRecursively(false);
        Assets[gameObject.GetComponent<AssetInfo>().Prefab].Add(gameObject);
    }

    public static string GetDebugInfo()
    {
        int n = 0;
        string s = string.Empty;
        foreach( GameObject go in Assets.Keys )
        {
            n += Assets[go].Count;
            s += "\n" + go.name + ": " + Assets[go].Count;
        }

        // Reports the total number of pooled objects, the number of prefabs, the created and
        // reused counters, and one line for each prefab.
        return "Objects in pool: " + n + "Types in pool:" + Assets.Count + " \nCreated: " + objCreated + " \nReused: " + objReused + s;
    }
}

public class AssetInfo : MonoBehaviour
{
    public GameObject Prefab { get; set; }

    private void OnDestroy()
    {
        Debug.LogWarning(
            "Attempting to destory an object that is being tracked by the Asset Manager! \n Nothing bad will happen but the performance benefit is lost.");
    }

    /// <summary>
    /// After each level load, the object is returned to the pool even if it is still active.
    /// </summary>
    private void OnLevelWasLoaded()
    {
        AssetManager.Destroy( gameObject );
    }
}
