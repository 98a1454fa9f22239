/*
 * Declares turning any object into a sequence of tokens of kind T.
 */
using System.Collections;
using System.Collections.Generic;

namespace JsonFx.Serialization
{
	#region IObjectWalker

	public interface IObjectWalker<T>
	{
		IEnumerable<Token<T>> GetTokens(object value);
	}

	#endregion IObjectWalker<T>
}
