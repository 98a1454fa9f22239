// Stand-in for JsonFx.Serialization.Resolvers.MemberMap: one serialized field or property of a type.
using System;
using System.Reflection;

namespace JsonFx.Serialization.Resolvers
{
    public sealed class MemberMap
    {
        private readonly MemberInfo m_member;
        public readonly Type Type;
        public readonly DataName DataName;
        public readonly bool CanWrite;

        public MemberMap(MemberInfo member, DataName name)
        {
            m_member = member;
            DataName = name;
            FieldInfo field = member as FieldInfo;
            if (field != null)
            {
                Type = field.FieldType;
                CanWrite = !field.IsInitOnly && !field.IsLiteral;
            }
            else
            {
                PropertyInfo property = (PropertyInfo)member;
                Type = property.PropertyType;
                CanWrite = property.GetSetMethod() != null;
            }
        }

        public object GetValue(object target)
        {
            FieldInfo field = m_member as FieldInfo;
            return field != null ? field.GetValue(target) : ((PropertyInfo)m_member).GetValue(target, null);
        }

        public void SetValue(object target, object value)
        {
            FieldInfo field = m_member as FieldInfo;
            if (field != null)
                field.SetValue(target, value);
            else
                ((PropertyInfo)m_member).SetValue(target, value, null);
        }
    }
}
