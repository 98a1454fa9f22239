/*
 * Token kinds for object and array bounds, properties and primitives, with None at 0.
 */
namespace JsonFx.Model
{
	#region enum ModelTokenType
	public enum ModelTokenType
	{
		None,
		ObjectBegin,
		ObjectEnd,
		ArrayBegin,
		ArrayEnd,
		Property,
		Primitive
	}
	#endregion enum ModelTokenType
}
