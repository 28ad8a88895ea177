namespace miroTor
{
    using System;
    using System.Windows.Forms;
    using System.Xml;
    using LicenceActivation;

    /// <summary>
    /// Deactivation without internet: the products chosen on this PC are written, signed, to a
    /// deactivation file for a PC with internet access (whose wizard reads it with
    /// LmPage_LoadDeactivationFile), and then removed here (DelDeactLic).
    /// </summary>
    internal class VwProdDeactivWithoutWeb_ExportFile : VwProdDeactivWeb_WizardN
    {
        public VwProdDeactivWithoutWeb_ExportFile()
            : base(View.DeactivationWithoutWeb_ExportFile, false, null)
        {
        }

        internal override void SendDeactivation()
        {
            activation.ServerAddress = "";
            activation.ServerPath = "";
            activation.RequestStatus = LicenceActivator.JobStatus.NOK;
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = Properties.Resources.Filter_ImportDeactFile;
            if (dialog.ShowDialog(this) != DialogResult.OK)
            {
                activation.StatusMessage = Properties.Resources.ErrMsg_DataNotSaved;
                return;
            }
            try
            {
                XmlDocument file = activation.BuildActivationRequest(activation, LicensingCore.LicenseSettings.ReleaseDate);
                XmlCrypto.CryptoHelper.SignXml(ref file);
                file.Save(dialog.FileName);
                activation.TryDeactivate();
                activation.LicenceFilePath = dialog.FileName;
                activation.StatusMessage = dialog.FileName;
                activation.RequestStatus = LicenceActivator.JobStatus.RequestSuccess;
            }
            catch (Exception ex)
            {
                activation.StatusMessage = ex.Message;
            }
        }
    }
}
