namespace SolteLio
{
	/// <summary>
	/// Every notification carries no arguments, so handlers must reread the changed state.
	/// </summary>
	interface IPluginInfoEvents
	{
		void ToolbarRemoved();
		void ToolbarAdded();
		void StatusTextChanged();
		void MenuSet();
		void ClipboardOptionsChanged();
	}//end interface
}//end namespace
