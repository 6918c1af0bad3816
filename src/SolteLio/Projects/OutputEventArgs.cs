/*
 * Event data carrying one block of build tool output text to handlers.
 */
namespace SolteLio.Projects
{
	class OutputEventArgs : System.EventArgs
	{
		public OutputEventArgs(string output)
		{
			this.OutputText = output;
		}

		public string OutputText { get; private set; }
	}
}
