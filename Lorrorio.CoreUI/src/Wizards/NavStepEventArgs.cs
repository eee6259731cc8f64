using Lorrorio.Core.Utility;
using System;

namespace Lorrorio.CoreUI.Wizards
{
	/// <summary>
	/// Represents data for basic NavStep wizard events
	/// </summary>
	public class NavStepEventArgs : EventArgs
	{
		#region Constructors
		/// <summary> constructor that sets properties </summary>
		public NavStepEventArgs(NavStep navStep)
		{
			// The setter is public, so any handler sharing this instance can replace CurrentStep
			// before later handlers see it.
			CurrentStep = navStep;
		}
		#endregion Constructors

		#region Properties
		/// <summary> Returns the current navigation step </summary>
		public NavStep CurrentStep { get; set; }
		#endregion Properties
	}
}
