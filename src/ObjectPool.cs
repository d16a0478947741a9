/*
 * Reuses copies of one prefab. Instantiate returns a queued object when one is available and
 * otherwise creates a new one. Recycle deactivates an object, parents it under the pool and queues
 * it. Awake must run first because it creates the queue.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class ObjectPool : MonoBehaviour {    
    GameObject prefab;
    Queue<GameObject> pool;

    public GameObject Prefab{
        get {return prefab;}
        set { prefab = value; }
    }

    public int Count {
        get { return pool.Count;}
    }

    // Use this for initialization
    public void Awake () {
       
        pool = new Queue<GameObject>();

    }

   

    public GameObject Instantiate(Vector3 position, Quaternion rotation) {
        GameObject go;

        // An empty queue means a fresh copy, which the pool only tracks once it is passed to
        // Recycle.
        if (pool.Count < 1) {
            go = GameObject.Instantiate(prefab, position, rotation) as GameObject;                       
        } else {
            go = pool.Dequeue();
            go.transform.parent = null;
            go.transform.position = position;
            go.transform.rotation = rotation;
            go.SetActiveRecursively(true);
            // A reused object gets Start sent again so it can reset itself like a new one.
            go.SendMessage("Start", SendMessageOptions.DontRequireReceiver);
        }
        return go;
    }

    public void Recycle(GameObject obj) {
        obj.active = false;
        obj.transform.parent = this.gameObject.transform;
        pool.Enqueue(obj);
    }
}
