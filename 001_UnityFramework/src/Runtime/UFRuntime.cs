/*
 * Static entry point that creates the instance manager, the material manager and the GameObject
 * pool once, and routes instantiation, destruction, material requests and pool upkeep to them.
 * Destroy chooses the manager by the object's type: materials are released by name, GameObjects go
 * to the pool and anything else goes to the instance manager.
 */
using UnityEngine;
using UnityFramework.Runtime.Materials;
namespace UnityFramework.Runtime
{
    public class UFRuntime
    {
        static UFInstanceObjectMgr s_instanceMgr = new UFInstanceObjectMgr();
        static UFMaterialMgr s_materialMgr = new UFMaterialMgr();
        /// <summary>
        /// Built when the class is first used; the pool's constructor creates its root GameObject
        /// at that moment.
        /// </summary>
        static UFGameObjectPool s_gameObjPoolMgr = new UFGameObjectPool();

        /// <summary>
        /// 获得UFInstanceObjectMgr实例
        /// </summary>
        internal static UFInstanceObjectMgr UFInstanceObjectMgr
        {
            get
            {
                return s_instanceMgr;
            }
        }
        /// <summary>
        /// 获得UFMaterialMgr实例
        /// </summary>
        internal static UFMaterialMgr UFMaterialMgr
        {
            get
            {
                return s_materialMgr;
            }
        }

        /// <summary>
        /// 实例化对象，并负责管理对象引用计数
        /// </summary>
        /// <param name="obj"></param>
        public static UnityEngine.Object Instantiate(UnityEngine.Object obj)
        {
            // A clone of a tracked resource adds a reference to that resource, which Destroy later
            // releases.
            return s_instanceMgr.Instantiate(obj);
        }
        /// <summary>
        /// 实例化游戏对象，并决定它是否由游戏对象池进行管理
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="useObjectPool"></param>
        /// <returns></returns>
        public static GameObject Instantiate(GameObject obj, bool useObjectPool)
        {
            if (useObjectPool)
            {
                return s_gameObjPoolMgr.Instantiate(obj);
            }
            else
            {
                // The source is a GameObject, so its clone is one too and the cast yields it.
                return s_instanceMgr.Instantiate(obj) as GameObject;
            }
        }
        /// <summary>
        /// 释放或删除对象。
        /// 参数obj为Material必须将对应的材质释放后，才调用该方法
        /// 参数Obj为GameObject时，可能会将GameObject隐藏并不会销毁GameObject
        /// </summary>
        /// <param name="obj"></param>
        public static void Destroy(UnityEngine.Object obj)
        {
            // The material's name must still be the key UFSingleTextureMaterial gave it; a renamed
            // material, or one not from GetMaterial, is not found and is not destroyed.
            if (obj is Material)
            {
                // 只管理自身创建的材质，释放材质引用计数
                UFMaterialMgr.ReleaseSmartMaterial(obj.name);
            }
            else if (obj is GameObject)
            {
                // Every GameObject goes to the pool, which hands ones it did not create to the
                // instance manager.
                s_gameObjPoolMgr.Destroy(obj as GameObject);
            }
            else
            {
                // Other objects release the resource reference taken by Instantiate, if any, and
                // are destroyed.
                s_instanceMgr.Destroy(obj);
            }
        }
        /// <summary>
        /// 获得一个智能材质。管理材质引用计数
        /// </summary>
        /// <param name="texture"></param>
        /// <param name="shader"></param>
        /// <returns></returns>
        public static Material GetMaterial(Texture texture, Shader shader)
        {
            return UFMaterialMgr.GetMaterial(texture, shader);
        }

        /// <summary>
        /// 获得一个智能材质,同时允许传入用户材质ID。
        /// 如果唯一ID不是string.Empty，那么一定会返回一个新的材质。
        /// 而不会返回和之前使用相同的texture和shader的材质。
        /// </summary>
        /// <param name="texture"></param>
        /// <param name="shader"></param>
        /// <param name="uniqueID"></param>
        /// <returns></returns>
        public static Material GetMaterial(Texture texture, Shader shader, string uniqueID)
        {
            return UFMaterialMgr.GetMaterial(texture, shader, uniqueID);
        }
        /// <summary>
        /// 清理缓存池
        /// </summary>
        public static void ClearObjectPool()
        {
            // Forced: removes every unused clone without the keep flag, whatever its age.
            s_gameObjPoolMgr.ClearAllObjectsInPools(true);
        }

        /// <summary>
        /// 设置游戏对象在缓存池被清除的时候不能被清除。
        /// </summary>
        /// <param name="obj"></param>
        public static void DontDestroyWhenClearObjectPool(GameObject obj)
        {
            s_gameObjPoolMgr.DontDestroyWhenClearObjectPool(obj);
        }

        /// <summary>
        /// UFRuntimeScript passes Time.time as tick.
        /// </summary>
        internal static void Update(float tick)
        {
            s_gameObjPoolMgr.Update(tick);
        }

    }
}
