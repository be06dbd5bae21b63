/*
 * Holds the caching metadata for API interface methods. One class describes a single attributed
 * parameter. The other identifies a method by its interface type plus its MethodInfo, so it can
 * serve as a key in hashed lookups.
 */
using System;
using System.Reflection;

namespace WELVIZO.Services.Rest.Caching
{
    public class MethodCacheAttributes
    {
        public MethodCacheAttributes(RefitCacheAttribute cacheAttribute, RefitCachePrimaryKeyAttribute primaryKeyAttribute, string paramName, Type paramType, int paramOrder)
        {
            CacheAttribute = cacheAttribute;
            CachePrimaryKeyAttribute = primaryKeyAttribute;
            ParameterName = paramName;
            ParameterType = paramType;
            ParameterOrder = paramOrder;
        }

        public int ParameterOrder { get; }
        public RefitCacheAttribute CacheAttribute { get; }
        public RefitCachePrimaryKeyAttribute CachePrimaryKeyAttribute { get; }
        public string ParameterName { get; }
        public Type ParameterType { get; }
    }

    internal class MethodCacheDetails
    {
        public MethodCacheDetails(Type apiInterfaceType, MethodInfo methodInfo)
        {
            ApiInterfaceType = apiInterfaceType;
            MethodInfo = methodInfo;
        }

        public Type ApiInterfaceType { get; }
        public MethodInfo MethodInfo { get; }
        /// <summary>
        /// CacheAttribute is settable and is left out of Equals and GetHashCode. Two details that
        /// differ only in this attribute therefore count as the same key.
        /// </summary>
        public RefitCacheAttribute CacheAttribute { get; internal set; }

        public override int GetHashCode()
        {
            // The hash combines only the two members that Equals compares, so equal instances
            // always produce equal hashes.
            return ApiInterfaceType.GetHashCode() * 23 * MethodInfo.GetHashCode() * 23 * 29;
        }

        public override bool Equals(object obj)
        {
            return obj is MethodCacheDetails other &&
                   other.ApiInterfaceType.Equals(ApiInterfaceType) &&
                   other.MethodInfo.Equals(MethodInfo);
        }
    }
}
