namespace miroTor
{
	using Activation;
	using Launcher;
	using miroTor.Properties;

	/// <summary>
	/// Overview of the product deactivation group. As on the activation info view, a disabled
	/// update mode shows the warning instead.
	/// </summary>
	internal class DeactivationView : HeadlineTextView
	{
		public DeactivationView() : base(View.VwDeactivation, Resources.VwHeadlineText_Deactivation, Resources.VwText_DocProductDeActivation)
		{
			if (Startup2.GetAppState().GetActivationState().Update == ActivationState.UpdateMode.Disabled)
			{
				infoLabel.ForeColor = Startup2.GetAppState().GetStyle().GetWarningColor();
				infoLabel.Text = Resources.VwText_DocProductDeActivationNotPossible;
			}
		}
	}
}
