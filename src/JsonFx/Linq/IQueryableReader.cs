/*
 * Extends IDataReader with Query overloads that mirror its Read overloads over a TextReader or a
 * string, returning IQueryable instead.
 */
using System;
using System.IO;
using System.Linq;

using JsonFx.Serialization;
using JsonFx.Model;

namespace JsonFx.Linq
{
	#region interface IQueryableReader

	public interface IQueryableReader : IDataReader
	{
		#region Query

		/// <summary>
		/// The ignored argument only lets the compiler infer TResult, for example from a sample
		/// anonymous-type instance.
		/// </summary>
		IQueryable<TResult> Query<TResult>(TextReader input, TResult ignored);

		IQueryable<TResult> Query<TResult>(TextReader input);

		IQueryable Query(TextReader input);

		IQueryable Query(TextReader input, Type targetType);

		IQueryable<TResult> Query<TResult>(string input, TResult ignored);

		IQueryable<TResult> Query<TResult>(string input);

		IQueryable Query(string input);

		IQueryable Query(string input, Type targetType);
		
		#endregion Query
	}
	#endregion interface IQueryableReader
}
