/*
 * Event data carrying a single BuildError to error event handlers.
 */
using System;
using Romulus.Plugin;

namespace SolteLio.Projects
{
	class ErrorEventArgs : EventArgs
	{
		public ErrorEventArgs(BuildError error)
		{
			this.Error = error;
		}

		public BuildError Error { get; private set; }
	}
}
