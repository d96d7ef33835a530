/*
 * Tags a spawned object with its pool's ID and its pooled state.
 */
using UnityEngine;

namespace PeldaLin
{
    public class PoolObject : MonoBehaviour
    {
        public string poolID;
        public bool isPooled;
    }
}
