namespace App.Admin.Views
{
	using miroTor;
	using miroTor.Properties;

	/// <summary>
	/// Overview of the administration group.
	/// </summary>
	internal class AdminHeaderView : HeadlineTextView
	{
		public AdminHeaderView() : base(View.VwAdmin, Resources.ViewHeadlineText_Admin, Resources.VwText_DocAdmin)
		{
		}
	}
}
