// Stand-in for JsonFx.Serialization.Resolvers.ResolverCache: a type's serialized members, looked up once.
using System;
using System.Collections.Generic;
using System.Reflection;

using JsonFx.Json.Resolvers;

namespace JsonFx.Serialization.Resolvers
{
    public sealed class ResolverCache
    {
        private readonly JsonResolverStrategy m_strategy;
        private readonly Dictionary<Type, IDictionary<string, MemberMap>> m_maps = new Dictionary<Type, IDictionary<string, MemberMap>>();

        public ResolverCache(JsonResolverStrategy strategy)
        {
            m_strategy = strategy;
        }

        /// <summary>
        /// The members keyed by data name, in declaration order: fields first, then properties.
        /// </summary>
        public IDictionary<string, MemberMap> LoadMaps(Type type)
        {
            IDictionary<string, MemberMap> maps;
            if (m_maps.TryGetValue(type, out maps))
                return maps;
            maps = new OrderedDictionary<string, MemberMap>();
            // Every public instance field is mapped with no ignore check from the strategy, unlike
            // JsonFx, whose resolver also asks the strategy (IsFieldIgnored) before mapping a
            // field.
            foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
                Add(maps, field);
            foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!m_strategy.IsPropertyIgnored(property))
                    Add(maps, property);
            }
            m_maps[type] = maps;
            return maps;
        }

        private void Add(IDictionary<string, MemberMap> maps, MemberInfo member)
        {
            DataName name = m_strategy.GetName(member);
            if (!maps.ContainsKey(name.LocalName))
                maps.Add(name.LocalName, new MemberMap(member, name));
        }
    }
}
