using System;

namespace WELVIZO.Services.Rest.Caching
{
    /// <summary>
    /// Denotes which of the method's parameters is the cache's primary key
    /// </summary>
    public class RefitCachePrimaryKeyAttribute : Attribute
    {
        /// <summary>
        /// Creates an instance of <see cref="RefitCachePrimaryKeyAttribute"/> with no specific property name
        /// </summary>
        public RefitCachePrimaryKeyAttribute()
        {
        }

        /// <summary>
        /// Optional property name for the primary key
        /// </summary>
        public string PropertyName { get; }

        /// <summary>
        /// Creates an instance of <see cref="RefitCachePrimaryKeyAttribute"/> with an explicit <paramref name="propertyName"/> 
        /// </summary>
        /// <param name="propertyName">Property name to use when using as part of the hash key's value</param>
        public RefitCachePrimaryKeyAttribute(string propertyName)
        {
            // When the parameterless constructor is used, this stays null.
            PropertyName = propertyName;
        }
    }
}
