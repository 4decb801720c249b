/*
 * Builds a fixed number of inactive clones of one prefab and hands out the first inactive clone,
 * activating it. Callers return an object by deactivating it. CreatePool must run before
 * GetObject.
 */
using UnityEngine;

public class Pool : MonoBehaviour
{
    GameObject[] ObjectPool;
    GameObject ObjectToPool;

    public void CreatePool(GameObject ObjectToPool, int numberOfObjects)
    {
        ObjectPool = new GameObject[numberOfObjects];

        this.ObjectToPool = ObjectToPool;

        for (int i = 0; i < ObjectPool.Length; i++)
        {
            ObjectPool[i] = Instantiate(ObjectToPool);
            ObjectPool[i].SetActive(false);
        }
    }

    public GameObject GetObject()
    {
        for (int i = 0; i < ObjectPool.Length; i++)
        {
            // A destroyed entry tests false here. Its slot gets a fresh inactive clone, but that
            // clone is not handed out until a later call.
            if (ObjectPool[i])
            {
                if (ObjectPool[i].activeSelf == false)
                {
                    ObjectPool[i].SetActive(true);
                    return ObjectPool[i];
                }
            }
            else
            {
                ObjectPool[i] = Instantiate(ObjectToPool);
                ObjectPool[i].SetActive(false);
            }
        }
        // Null is returned when every slot is active, or when the only free slots were refilled in
        // this pass.
        return null;
    }
}
