/*
 * Declares turning a LINQ expression tree into its query text.
 */
using System.Linq.Expressions;

namespace JsonFx.Linq
{
	#region interface IQueryTextProvider
	public interface IQueryTextProvider
	{
		string GetQueryText(Expression expression);
	}
	#endregion interface IQueryTextProvider
}
