// Stand-in for JsonFx.Json.Resolvers.JsonResolverStrategy: which members JSON carries and under what name.
using System.Reflection;

using JsonFx.Serialization;

namespace JsonFx.Json.Resolvers
{
    public class JsonResolverStrategy
    {
        /// <summary>
        /// Public instance properties that can be read and take no index.
        /// </summary>
        public bool IsPropertyIgnored(PropertyInfo member)
        {
            return member.GetGetMethod() == null || member.GetIndexParameters().Length > 0;
        }

        public DataName GetName(MemberInfo member)
        {
            return new DataName(member.Name);
        }
    }
}
