/*
 * One pool of copies of a prefab for PoolManager. The constructor makes poolSize inactive copies,
 * each tagged with a PoolObject; NextAvailableObject hands one out placed and active, or a new
 * copy when none is left and the pool may grow; ReturnObjectToPool takes a copy back.
 */
using UnityEngine;
using System.Collections.Generic;

namespace PeldaLin
{
    public class SpawnPool
    {
        private string poolID;
        private GameObject prefab;
        private bool isfixedSize;
        private List<PoolObject> pooledObjects = new List<PoolObject>();

        public SpawnPool(string poolID, GameObject prefab, int poolSize, bool isfixedSize)
        {
            this.poolID = poolID;
            this.prefab = prefab;
            this.isfixedSize = isfixedSize;
            for (int i = 0; i < poolSize; i++)
            {
                PoolObject po = AddObject();
                po.gameObject.SetActive(false);
                po.isPooled = true;
            }
        }

        private PoolObject AddObject()
        {
            GameObject go = Object.Instantiate(prefab);
            PoolObject po = go.AddComponent<PoolObject>();
            po.poolID = poolID;
            pooledObjects.Add(po);
            return po;
        }

        public GameObject NextAvailableObject(Vector3 position, Quaternion rotation)
        {
            PoolObject po = pooledObjects.Find(p => p != null && p.isPooled);
            if (po == null)
            {
                if (isfixedSize)
                {
                    return null;
                }
                po = AddObject();
            }
            po.isPooled = false;
            po.transform.position = position;
            po.transform.rotation = rotation;
            po.gameObject.SetActive(true);
            return po.gameObject;
        }

        public GameObject getPrefab()
        {
            return prefab;
        }

        public void ReturnObjectToPool(PoolObject po)
        {
            po.gameObject.SetActive(false);
            po.isPooled = true;
        }
    }
}
