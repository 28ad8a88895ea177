namespace miroTor
{
	/// <summary>
	/// Start view: the empty view area under the frame's logo, shown until the start view opens.
	/// </summary>
	internal class LogoView : ViewBase
	{
		public LogoView() : base(View.Logo)
		{
			this.Visible = false;
		}
	}
}
