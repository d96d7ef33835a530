/*
 * Routes spawn and despawn requests to named pools held in one dictionary keyed by pool ID.
 * CreatePool must run before any spawn for that ID, or SpawnObject and SpawnNewObject log an error
 * and return null. A despawned object finds its pool through the poolID on its PoolObject
 * component, so that ID must match the key the pool was created under.
 */
using UnityEngine;
using System.Collections.Generic;

namespace PeldaLin
{
    public class PoolManager : MonoBehaviour
    {

        /// <summary>
        /// Holds one pool per ID; CreatePool overwrites an existing entry rather than adding a
        /// second.
        /// </summary>
        private Dictionary<string, SpawnPool> _poolDictionary = new Dictionary<string, SpawnPool>();

        public GameObject SpawnObject(string poolID, Vector3 position, Quaternion rotation)
        {
            GameObject spawnedObject = null;

            if (_poolDictionary.ContainsKey(poolID))
            {
                SpawnPool pool = _poolDictionary[poolID];
                spawnedObject = pool.NextAvailableObject(position, rotation);

                // Null here means the pool had nothing to hand out, so callers must check the
                // result.
                if (spawnedObject == null)
                {
                    Debug.LogWarningFormat("No object available in pool. Consider setting {0}'s fixedSize to false.", poolID);
                }
            }
            else
            {
                Debug.LogErrorFormat("Invalid pool ID specified: {0} ", poolID);
            }

            return spawnedObject;
        }

        public GameObject SpawnNewObject(string poolID, Vector3 localScale)
        {
            GameObject spawnedObject = null;

            if (_poolDictionary.ContainsKey(poolID))
            {
                SpawnPool pool = _poolDictionary[poolID];
                // Builds a fresh copy from the pool's prefab instead of taking a pooled instance.
                // The scale is set on that copy; the prefab keeps its own.
                spawnedObject = Instantiate(pool.getPrefab());
                spawnedObject.transform.localScale = localScale;
            }
            else
            {
                Debug.LogErrorFormat("Invalid pool ID specified: {0} ", poolID);
            }

            return spawnedObject;
        }

        public void DespawnObject(GameObject go)
        {
            PoolObject objectToDespawn = go.GetComponent<PoolObject>();
            // An object without PoolObject stays in the scene; the call only logs a warning.
            if (objectToDespawn == null)
            {
                Debug.LogWarningFormat("Specified object is not a pooled instance: {0}", go.name);
            }
            else
            {
                if (_poolDictionary.ContainsKey(objectToDespawn.poolID))
                {
                    SpawnPool pool = _poolDictionary[objectToDespawn.poolID];
                    pool.ReturnObjectToPool(objectToDespawn);
                }
                else
                {
                    Debug.LogWarningFormat("No pool available with ID: {0}", objectToDespawn.poolID);
                }
            }
        }

        public bool HasPool(string poolID)
        {
            return _poolDictionary.ContainsKey(poolID);
        }

        public void CreatePool(string poolID, GameObject prefab, int poolSize, bool isfixedSize)
        {
            var pool = new SpawnPool(poolID, prefab, poolSize, isfixedSize);
            _poolDictionary[poolID] = pool;
            Debug.LogFormat("Created pool with ID: {0}", poolID);
        }
    }
}
