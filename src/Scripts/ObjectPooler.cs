using System.Collections.Generic;
using UnityEngine;

namespace GarnoNo
{
    /// <summary>
    /// Keeps inactive copies of each ObjectToPool and hands them out.
    /// </summary>
    public class ObjectPooler : MonoSingleton<ObjectPooler>
    {
        public List<ObjectPoolItem> ItemsToPool;

        private readonly Dictionary<PoolableObject, ObjectPoolItem> pooledObjects = new Dictionary<PoolableObject, ObjectPoolItem>();

        private static readonly List<PoolableObject> handedOut = new List<PoolableObject>();

        private void Awake()
        {
            foreach (ObjectPoolItem item in ItemsToPool)
            {
                for (int i = 0; i < item.AmountToPool; i++)
                {
                    CreatePooledObject(item);
                }
            }
        }

        private PoolableObject CreatePooledObject(ObjectPoolItem item)
        {
            PoolableObject obj = Instantiate(item.ObjectToPool, transform);
            obj.Pool = this;
            obj.gameObject.SetActive(false);
            pooledObjects.Add(obj, item);
            return obj;
        }

        /// <summary>
        /// An inactive copy of the pooled T, activated and Init-ed; null when all are out and the pool may not grow.
        /// </summary>
        public T GetPooledObject<T>() where T : PoolableObject
        {
            return (T)HandOut(item => item.ObjectToPool.GetType() == typeof(T));
        }

        /// <summary>
        /// An inactive copy of the item pooled under key, activated and Init-ed.
        /// </summary>
        public PoolableObject GetPooledObject(string key, string name)
        {
            return HandOut(item => item.Key == key);
        }

        private PoolableObject HandOut(System.Func<ObjectPoolItem, bool> isItem)
        {
            PoolableObject obj = null;
            foreach (var pooled in pooledObjects)
            {
                if (!pooled.Key.gameObject.activeSelf && isItem(pooled.Value))
                {
                    obj = pooled.Key;
                    break;
                }
            }
            if (obj == null)
            {
                ObjectPoolItem item = ItemsToPool.Find(i => isItem(i));
                if (item.ObjectToPool == null || !item.ShouldExpand)
                {
                    return null;
                }
                obj = CreatePooledObject(item);
            }
            obj.gameObject.SetActive(true);
            handedOut.Add(obj);
            obj.Init();
            return obj;
        }

        /// <summary>
        /// Takes a handed out object back: inactive, under the pool again.
        /// </summary>
        public void Recall(PoolableObject obj)
        {
            handedOut.Remove(obj);
            obj.gameObject.SetActive(false);
            obj.transform.SetParent(transform, false);
        }

        /// <summary>
        /// Calls back every object the poolers handed out, cleaning each up first when cleanUp is set.
        /// </summary>
        public static void CallAllPooledObjects(bool cleanUp)
        {
            foreach (PoolableObject obj in handedOut.ToArray())
            {
                if (obj == null || obj.Pool == null)
                {
                    handedOut.Remove(obj);
                }
                else if (cleanUp)
                {
                    obj.Deactivate();
                }
                else
                {
                    obj.Pool.Recall(obj);
                }
            }
        }
    }
}
