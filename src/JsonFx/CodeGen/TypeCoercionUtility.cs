/*
 * Delegate shapes over object: read from a target, write a value to it, call it with arguments,
 * create from arguments.
 */
namespace JsonFx.CodeGen
{
	#region Delegates
	public delegate object GetterDelegate(object target);
	public delegate void SetterDelegate(object target, object value);
	public delegate object ProxyDelegate(object target, params object[] args);
	public delegate object FactoryDelegate(params object[] args);
	#endregion Delegates
}
