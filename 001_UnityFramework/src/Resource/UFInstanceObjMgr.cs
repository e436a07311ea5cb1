/*
 * Empty manager with only a constructor; UFResource.Init creates one instance.
 */
namespace UnityFramework.Resource
{
    internal class UFInstanceObjMgr
    {
        public UFInstanceObjMgr()
        {
        }
    }
}
