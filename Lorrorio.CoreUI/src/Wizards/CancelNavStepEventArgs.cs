using Lorrorio.Core.Utility;
using System;

namespace Lorrorio.CoreUI.Wizards
{
	/// <summary>
	/// Represents data for NavStep wizard events raised when the end-user is trying to navigating between 
	/// the steps in a wizard
	/// </summary>
	public class CancelNavStepEventArgs : System.ComponentModel.CancelEventArgs
	{
		#region Constructors
		/// <summary> Constructor </summary>
		public CancelNavStepEventArgs(NavStep currentStep, NavStep newStep, bool isBackward)
		{
			// The steps and the direction are fixed once built; only Cancel, inherited from
			// CancelEventArgs, can change while handlers run.
			CurrentStep = currentStep;
			NewStep = newStep;
			IsBackward = isBackward;
		}
		#endregion Constructors

		#region Properties
		/// <summary> The current step </summary>
		public NavStep CurrentStep { get; private set; }
		/// <summary> The new step if a navigation is requested </summary>
		public NavStep NewStep { get; private set; }
		/// <summary> When TRUE, indicates the reason for the event is to navigate to a previous step </summary>
		public bool IsBackward { get; private set; }
		/// <summary> Property intended only to assist with debugging </summary>
		public string TraceContext
		{
			get
			{
				// Returns an empty string when tracing is off, so a debugger watch on this
				// property stays cheap and formats nothing.
				if (Core.State.IsTracing)
					return ToString();
				else
					return "";
			}
		}
		#endregion Properties

		#region Overrides
		/// <summary>
		/// Returns a string representation of the object containing a list of key-value-pairs. Use for debugging/tracing only
		/// </summary>
		/// <returns>String representation of the object</returns>
		public override string ToString()
		{
			// Only for tracing and debugging: every call builds a fresh key/value array and
			// formats it, so keep it out of hot paths.
			return Lorrorio.Core.Utility.Str.ParamArrayToString(MemberState);
		}
		#endregion Overrides

		#region Private Properties
		/// <summary> This object's current state in a parameter array that can be easily consumed into a string </summary>
		private object[] MemberState
		{
			get
			{
				// Keys and values alternate, name first, so the array length must stay even.
				// Cancel is read at call time, so it shows whatever a handler has set so far.
				return new object[]
				{
					"IsBackward", IsBackward,
					"CurrentStep", NavStep.GetName(CurrentStep),
					"NewStep", NavStep.GetName(NewStep),
					"Cancel", Cancel
				};
			}
		}
		#endregion Private Properties
	}
}
