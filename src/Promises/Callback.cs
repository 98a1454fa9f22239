using System;

namespace Promises
{
	/// <summary>
	/// Represents an internal callback.
	/// </summary>
	internal class Callback
	{
		/// <summary>
		/// Condition used to call the callback.
		/// </summary>
		public enum Condition
		{
			/// <summary>
			/// The callback is always called.
			/// </summary>
			Always,

			/// <summary>
			/// The callback is called when resolved.
			/// </summary>
			Success,

			/// <summary>
			/// The callback is called when rejected.
			/// </summary>
			Fail
		}

		/// <summary>
		/// Gets whether the callback returns a value.
		/// </summary>
		public bool IsReturnValue { get; private set; }

		/// <summary>
		/// Gets the delegate.
		/// </summary>
		public Delegate Del { get; private set; }

		/// <summary>
		/// Gets the condition.
		/// </summary>
		public Condition Cond { get; private set; }

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="del">Delegate.</param>
		/// <param name="cond">Condition.</param>
		/// <param name="returnValue">True if it has to return a value, false otherwise.</param>
		public Callback(Delegate del, Condition cond, bool returnValue)
		{
			// The constructor only stores the delegate, the condition and the return flag. They
			// are read-only afterward because the setters are private.
			Del = del;
			Cond = cond;
			IsReturnValue = returnValue;
		}
	}
}
