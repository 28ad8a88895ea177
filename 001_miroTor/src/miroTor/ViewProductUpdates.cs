namespace miroTor
{
	using miroTor.Properties;

	/// <summary>
	/// Product updates. Startup stops with a message before this view when it is the start view.
	/// </summary>
	internal class ViewProductUpdates : HeadlineTextView
	{
		public ViewProductUpdates() : base(View.VwProductUpdates, Resources.TreeText_Updates, Resources.UpdProdMsgText_NoUpdates)
		{
		}
	}
}
