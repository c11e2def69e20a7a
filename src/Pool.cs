/*
 * Keeps a fixed-size array of inactive copies of one prefab and hands them out by activating them.
 * CreatePool must run first, because GetObject walks the array it fills. A handed-out object
 * becomes available again once something deactivates it.
 */
using UnityEngine;

public class Pool : MonoBehaviour {


    private GameObject[] ObjectPool;//对象池
    private GameObject ObjectToPool;

    public void CreatePool(GameObject ObjectToPool,int numberOfObjects)
    {
        this.ObjectPool = new GameObject[numberOfObjects];
        this.ObjectToPool = ObjectToPool;
        for (int i = 0; i < this.ObjectPool.Length; i++)
        {
             ObjectPool[i] = Instantiate(ObjectToPool);
            ObjectPool[i].SetActive(false);
        }



    }
    /// <summary>
    /// Returns the first inactive slot after activating it. A slot whose object was destroyed gets
    /// a fresh inactive copy and the scan moves on. Null comes back when no inactive object is
    /// found.
    /// </summary>
    public GameObject GetObject()
    {
        for (int i = 0; i < this.ObjectPool.Length; i++)
        {
            if (ObjectPool[i])
            {
                if (!ObjectPool[i].activeSelf)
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

        return null ; 
    }
}
