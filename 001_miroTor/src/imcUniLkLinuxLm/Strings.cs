namespace imcUniLkLinuxLm
{
    /// <summary>
    /// Names of the dialogs' and controls' resources, used as control names and resource keys.
    /// Each value is the member's own name.
    /// </summary>
    internal static class Strings
    {
        /// <summary>
        /// Each value is produced by nameof. Renaming a constant therefore changes its key, and the
        /// matching resource and control names have to be renamed with it.
        /// </summary>
        internal const string AdminLicense_BTN_Exit = nameof(AdminLicense_BTN_Exit);
        internal const string AdminLicense_BTN_No = nameof(AdminLicense_BTN_No);
        internal const string AdminLicense_BTN_Yes = nameof(AdminLicense_BTN_Yes);
        internal const string AdminLicense_DESC_Label = nameof(AdminLicense_DESC_Label);
        internal const string AdminLicense_LB_Msg = nameof(AdminLicense_LB_Msg);
        internal const string AdminLicense_LL_NetworkOptions = nameof(AdminLicense_LL_NetworkOptions);
        internal const string AdminLicense_LL_WithWeb = nameof(AdminLicense_LL_WithWeb);
        internal const string AdminLicense_LL_WithoutWeb = nameof(AdminLicense_LL_WithoutWeb);
        internal const string AdminLicense_LoginColor = nameof(AdminLicense_LoginColor);
        internal const string AdminLicense_MSG_Label = nameof(AdminLicense_MSG_Label);
        internal const string AdminLicense_PictureBox1 = nameof(AdminLicense_PictureBox1);
        internal const string AdminLicense_PictureBox2 = nameof(AdminLicense_PictureBox2);
        internal const string AdminLicense_SelectOkCancelDialog = nameof(AdminLicense_SelectOkCancelDialog);
        internal const string AdminLicense_SelectStartViewDialog = nameof(AdminLicense_SelectStartViewDialog);
        internal const string AdminLicense_UControl_DescriptionText = nameof(AdminLicense_UControl_DescriptionText);
        internal const string AdminLicense_UControl_MessageText = nameof(AdminLicense_UControl_MessageText);
        internal const string AdminLicense_UControl_ViewBase = nameof(AdminLicense_UControl_ViewBase);
        /// <summary>
        /// The value keeps the member's casing exactly, so the key is matched as written.
        /// </summary>
        internal const string AdminLicense_label = nameof(AdminLicense_label);
    }
}
