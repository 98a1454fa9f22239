using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Runtime.Serialization;

using JsonFx.Json;
using JsonFx.Json.Resolvers;

namespace JsonFx.Serialization.Resolvers
{
	#region interface IResolverCacheContainer

	public interface IResolverCacheContainer
	{
		ResolverCache ResolverCache { get; }
	}

	#endregion interface IResolverCacheContainer

	#region interface IResolverStrategy

	#region delegate ValueIgnoredDelegate
	/// <summary>
	/// Receives both the owning instance and the member's value, so the rule can also look at other
	/// members of the same object.
	/// </summary>
	public delegate bool ValueIgnoredDelegate(object instance, object memberValue);
	#endregion delegate ValueIgnoredDelegate

	/// <summary>
	/// GetName yields a sequence, so one member may map to several data names.
	/// GetValueIgnoredCallback may return null, which callers must handle.
	/// </summary>
	public interface IResolverStrategy
	{
		// Summary:
		//     Determines whether the property is ignored in a given type.
		//
		// Parameters:
		//   memberInfo:
		//     The member info.
		//
		//   isImmutableType:
		//     The immutable type.
		//
		// Returns:
		//     true if the member is ignored; otherwise false.
		// **Strategy Implementation Notes** 
		// 1: ORM capabilities are handled by the strategy implementation. 
		//   For e.g., setting up a different Property name in a [DataMember] attribute is handled in the implemenation class
		bool IsPropertyIgnored(PropertyInfo member, bool isImmutableType);

		// Summary: 
		//    Determines whether a field is ignored in a given type
		//
		// Parameters:
		//   memberInfo: FieldInfo instance
		//
		// Returns: true or false
		bool IsFieldIgnored(FieldInfo member);

		// Summary:
		//     Gets the callback for ValueIgnored implementation
		//
		// Parameters:
		//   memberInfo:
		//     The member info.
		//
		// Returns:
		//    a callback method or null otherwise
		ValueIgnoredDelegate GetValueIgnoredCallback(MemberInfo member);

		// Summary:
		//     Gets the name.
		//
		// Parameters:
		//   memberInfo:
		//     The member info.
		//
		// Returns:
		//     Return a DataName object containing name to be deserialized as & a data contract flag.
		IEnumerable<DataName> GetName(MemberInfo member);

		// Summary:
		//     Sort members
		//
		// Parameters:
		//     property info or field info, flag defining if the IsImmutableType
		//
		// Returns:
		//     An Enumerable of ordered MemberMaps
		IEnumerable<MemberMap> SortMembers(IEnumerable<MemberMap> members);
	}
	#endregion interface IResolverStrategy
}
