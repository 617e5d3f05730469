/*
 * Lazily creates one data-access object per interface type and caches it, so every later call for
 * that interface gets the same instance. The class name comes from dropping the interface name's
 * first letter and looking that name up under the DAL namespace, in the assembly that defines the
 * interface.
 */
using System;
using System.Collections.Concurrent;

namespace TortaVia.NetTrmp.Common.DALFactory
{
    /// <summary>
    /// 数据层工厂：接口 IX（任一 IDAL 命名空间）对应 TortaVia.NetTrmp.Common.DAL.X
    /// </summary>
    public static class DataAccess
    {
        private static readonly ConcurrentDictionary<Type, object> instances = new ConcurrentDictionary<Type, object>();

        public static T CreatDalInstace<T>()
        {
            // GetOrAdd may run the factory more than once when callers race, but only one result
            // is stored and handed out.
            return (T)instances.GetOrAdd(typeof(T), type =>
            {
                // Only the simple type name is used, so IDAL.DirectShare.IDirectShare maps to
                // DAL.DirectShare and not to a nested namespace.
                var className = "TortaVia.NetTrmp.Common.DAL." + type.Name.Substring(1);
                var dalType = type.Assembly.GetType(className, false)
                    ?? throw new InvalidOperationException($"No DAL class {className} implements {type.FullName}");
                // Needs a public parameterless constructor. The cast to T throws if the found
                // class does not implement the interface.
                return Activator.CreateInstance(dalType);
            });
        }
    }
}
