/*
 * Cancelable event data carrying the wizard step that a pending navigation would move to.
 */
using System.ComponentModel;

namespace Lorrorio.OC.Import.Wizard
{
	class BeforeNavigateEventArgs : CancelEventArgs
	{
		public BeforeNavigateEventArgs()
		{
		}

		public BeforeNavigateEventArgs(efmdStep step)
		{
			Step = step;
		}

		public efmdStep Step { get; set; }
	}
}
