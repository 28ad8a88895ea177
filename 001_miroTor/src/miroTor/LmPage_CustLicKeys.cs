/*
 * Lets the user edit license keys in a bound grid, and on some machines import them from or export
 * them to an XML file. The grid shows displayKeys, a list of DisplKey row objects rebuilt from the
 * active list in the shared LicenseReportStore. DoUpdate copies store entries into the rows.
 * StoreKeys writes the rows back after each grid edit or delete and then notifies the wizard. A
 * checkbox switches the active list between index 0 and index 1, and XML import and export always
 * use list 1. A custom password is read from and saved to the registry through RegistryChecker.
 */
using miroTor.Properties;
using talveNia;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using CheckBoxes;
using Grids;
using Labels;
using Launcher;
using LicenceXml;
using LicenseReports;
using LicenseViews;
using RegistryProbes;
using ResourceStrings;
using StyledLinks;
using TextBoxes;

namespace miroTor
{
    public class LmPage_CustLicKeys : LmPage
    {
        /// <summary>
        /// The store passed in is kept as LicenseOrder and shared with the wizard, so edits made
        /// here change that object directly.
        /// </summary>
        internal LmPage_CustLicKeys(LicenseReportStore custLicOrder)
        {
            components = null;
            IsModified = false;
            displayKeys = new List<DisplKey>();
            LicenseOrder = custLicOrder;
            InitializeComponent();
            // ArrangeControls runs here and again on every SizeChanged, so the layout always
            // follows the current client size.
            ArrangeControls();
            askForLicenseKeysCheckBox.ForeColor = Startup2.GetAppState().GetTheme().GetTextColor();
            importFileNameLabel.ForeColor = Startup2.GetAppState().GetTheme().GetTextColor();
            importNameLabel.ForeColor = Startup2.GetAppState().GetTheme().GetTextColor();
            importFileNameLabel.Text = "";
            keyGrid.RowHeadersDefaultCellStyle.SelectionBackColor = keyGrid.RowHeadersDefaultCellStyle.BackColor;
            RegistryChecker registryChecker = new RegistryChecker(Startup2.GetLogger());
            // A registry flag set in any hive decides whether the checkbox, the import, empty and
            // export links and the file-name labels are shown.
            ShowLocalKeys = registryChecker.IsFlagSetAnyHive();
            LicenseOrder.CustomPassword = registryChecker.LoadProtectedText();
            // Double buffering cuts flicker while CellFormatting recolors many cells.
            LicenseGridHelper.SetGridDoubleBuffered(keyGrid, true);
            CornerRadius = 20;
        }

        public override PageType IsPage
        {
            get
            {
                return PageType.CustLicKeys;
            }
        }

        private void LmPage_CustLicKeys_Load(object e, EventArgs o)
        {
            descriptionText.SetText(miroTor.Properties.Resources.WizardPage_EnterLicenseKeys);
            // The List<DisplKey> is wrapped in a BindingSource because a plain List raises no
            // change events, and ListChanged is what routes grid edits into StoreKeys.
            BindingSource bindingSource = new BindingSource();
            bindingSource.DataSource = displayKeys;
            bindingSource.ListChanged += new ListChangedEventHandler(ListChangedEventHandler);
            keyGrid.DataSource = bindingSource;
            askForLicenseKeysCheckBox.Visible = ShowLocalKeys;
            importLink.Visible = ShowLocalKeys;
            emptyLink.Visible = ShowLocalKeys;
            importFileNameLabel.Visible = ShowLocalKeys;
            importNameLabel.Visible = ShowLocalKeys;
            exportLink.Visible = ShowLocalKeys;
            // The links start enabled only when the checkbox is already checked, which matches the
            // state AskForLicenseKeysCheckBox_CheckedChanged would set.
            importLink.Enabled = askForLicenseKeysCheckBox.Checked;
            emptyLink.Enabled = askForLicenseKeysCheckBox.Checked;
            exportLink.Enabled = askForLicenseKeysCheckBox.Checked;
            // These two lines override the visibility set a few lines above, so the file-name
            // labels show only when local keys are allowed and the checkbox is checked.
            importNameLabel.Visible = (ShowLocalKeys && askForLicenseKeysCheckBox.Checked);
            importFileNameLabel.Visible = (ShowLocalKeys && askForLicenseKeysCheckBox.Checked);
            infoLabel.LabelTextAlign = ContentAlignment.TopLeft;
            infoLabel.ApplyStyle();
            passwordTextBox.Text = LicenseOrder.CustomPassword;
            infoLabel.Text = miroTor.Properties.Resources.LmPageCustumPwInfo;
        }

        /// <summary>
        /// Keeps the store in step with the grid and caps the list at 500 rows. At 500 rows the
        /// grid's new-row line is turned off, and a delete down to 499 turns it back on.
        /// </summary>
        public void ListChangedEventHandler(object sender, ListChangedEventArgs e)
        {
            switch (e.ListChangedType)
            {
                case ListChangedType.ItemDeleted:
                    if (e.NewIndex <= displayKeys.Count)
                    {
                        // A delete is written back at once, because no CellEndEdit follows a row
                        // removal.
                        StoreKeys();
                    }
                    if (displayKeys.Count < 500)
                    {
                        keyGrid.AllowUserToAddRows = true;
                    }
                    break;
                case ListChangedType.ItemChanged:
                    StoreKeys();
                    break;
                // An added row is not stored here: it is still the blank new-row entry, and its
                // key reaches the store through CellEndEdit or a later ItemChanged.
                case ListChangedType.ItemAdded:
                    if (displayKeys.Count >= 500)
                    {
                        keyGrid.AllowUserToAddRows = false;
                    }
                    break;
            }
        }

        /// <summary>
        /// Stacks the controls down the page using the theme spacing as margin. For example, with a
        /// margin of 10 and the description ending at y=60, the checkbox and links sit at y=70.
        /// When local keys are shown, the grid starts below the import-name label and ends 10
        /// pixels above the password box.
        /// </summary>
        private void ArrangeControls()
        {
            int margin = Startup2.GetAppState().GetTheme().Spacing;
            descriptionText.Left = margin;
            descriptionText.Width = ClientSize.Width - 2 * margin;
            descriptionText.Top = margin;
            keyGrid.Left = margin;
            keyGrid.Width = ClientSize.Width - 2 * margin;
            askForLicenseKeysCheckBox.Left = margin;
            askForLicenseKeysCheckBox.Top = descriptionText.Bottom + margin;
            importLink.Top = descriptionText.Bottom + margin;
            emptyLink.Top = descriptionText.Bottom + margin;
            exportLink.Top = descriptionText.Bottom + margin;
            importNameLabel.Top = askForLicenseKeysCheckBox.Bottom + margin;
            importFileNameLabel.Top = askForLicenseKeysCheckBox.Bottom + margin;
            importLink.Left = askForLicenseKeysCheckBox.Right + 2 * margin;
            emptyLink.Left = importLink.Right + 1;
            exportLink.Left = emptyLink.Right + 1;
            importNameLabel.Left = margin;
            importFileNameLabel.Left = importNameLabel.Right + 2 * margin;
            if (ShowLocalKeys)
            {
                keyGrid.Top = importNameLabel.Bottom + margin;
                // The height is the gap to the password box minus one margin above and one below
                // the grid, so the grid never overlaps the password area.
                keyGrid.Height = passwordTextBox.Top - importNameLabel.Bottom - 2 * margin;
                return;
            }
            keyGrid.Top = descriptionText.Bottom + margin;
            keyGrid.Height = passwordTextBox.Top - descriptionText.Bottom - 2 * margin;
        }

        /// <summary>
        /// Rebuilds every display row from the active entry list after the store validates the
        /// selected entries. Called after import, after a list switch, and from outside through the
        /// override.
        /// </summary>
        internal override void DoUpdate()
        {
            LicenseOrder.ValidateSelected();
            displayKeys.Clear();
            List<LicenseReportStore.ReportEntry> list = LicenseOrder.EntryLists[LicenseOrder.ActiveListIndex];
            for (int i = 0; i < list.Count; i++)
            {
                DisplKey displKey = new DisplKey();
                displKey.LicenseKey = list[i].ProductKey;
                displKey.SetVerified(list[i].IsValid);
                displKey.Request = list[i].IsSelected;
                // SortOrder doubles as the key origin. 0 shows as added manually, 1 as local
                // licence, and any other value keeps the local-licence text set just above.
                displKey.KeyOrigin = list[i].SortOrder;
                displKey.Comment = list[i].Note;
                string keyFrom = miroTor.Properties.Resources.TableText_LocalLicence;
                int keyOrigin = displKey.KeyOrigin;
                switch (keyOrigin)
                {
                    case 0:
                        keyFrom = miroTor.Properties.Resources.TableText_KeyAddedManually;
                        break;
                    case 1:
                        keyFrom = miroTor.Properties.Resources.TableText_LocalLicence;
                        break;
                }
                displKey.KeyFrom = keyFrom;
                displayKeys.Add(displKey);
            }
            // ResetBindings(true) is needed because displayKeys was cleared and refilled in place,
            // and the grid is not told about that change on its own.
            if (keyGrid.DataSource != null)
            {
                ((BindingSource)keyGrid.DataSource).ResetBindings(true);
            }
        }

        private void LmPage_CustLicKeys_SizeChanged(object e, EventArgs o)
        {
            ArrangeControls();
        }

        /// <summary>
        /// Paints a non-empty key in red when the store rejects its format, and in black otherwise;
        /// both colors are also used for selection so the warning stays visible. Any exception,
        /// such as a missing cell, is swallowed so that painting never fails.
        /// </summary>
        private void KeyGrid_CellFormatting(object e, DataGridViewCellFormattingEventArgs o)
        {
            try
            {
                if (o.RowIndex >= 0)
                {
                    o.CellStyle.SelectionBackColor = Startup2.GetAppState().GetTheme().GetSelectionColor();
                    string text = (string)keyGrid.Rows[o.RowIndex].Cells["Col_Key"].Value;
                    if (text != null && text.Length > 0 && !LicenseOrder.IsValidKeyFormat(text))
                    {
                        o.CellStyle.ForeColor = System.Drawing.Color.Red;
                        o.CellStyle.SelectionForeColor = System.Drawing.Color.Red;
                    }
                    else
                    {
                        o.CellStyle.ForeColor = System.Drawing.Color.Black;
                        o.CellStyle.SelectionForeColor = System.Drawing.Color.Black;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Rebuilds the active entry list from the display rows, dropping duplicate keys. A
        /// repeated key only ORs its Request flag into the first entry with that key. For example,
        /// the rows A(off), B(off), A(on) become the entries A(selected), B. New entries carry only
        /// the key, the selection and the note, so the origin and validity of the rows are not
        /// kept.
        /// </summary>
        private void StoreKeys()
        {
            List<LicenseReportStore.ReportEntry> list = LicenseOrder.EntryLists[LicenseOrder.ActiveListIndex];
            list.Clear();
            for (int i = 0; i < displayKeys.Count; i++)
            {
                bool flag = false;
                for (int j = 0; j < list.Count && !flag; j++)
                {
                    // The comparison is exact and case-sensitive, so keys that differ only in case
                    // are both kept.
                    flag = displayKeys[i].LicenseKey.Equals(list[j].ProductKey);
                    if (flag)
                    {
                        list[j].IsSelected |= displayKeys[i].Request;
                    }
                }
                if (!flag)
                {
                    LicenseReportStore.ReportEntry item = new LicenseReportStore.ReportEntry(displayKeys[i].LicenseKey);
                    item.IsSelected = displayKeys[i].Request;
                    item.Note = displayKeys[i].Comment;
                    list.Add(item);
                }
            }
            NotifyWizard();
        }

        private void KeyGrid_DataError(object e, DataGridViewDataErrorEventArgs o)
        {
            // Cancelling suppresses the grid's default error dialog when a cell value cannot be
            // converted, and the cell keeps its previous value.
            o.Cancel = true;
        }

        /// <summary>
        /// For column 0 (the key column, first in InitializeComponent), it strips one fixed string
        /// from the key and then either removes the row as a duplicate or stores all rows. For
        /// column 3 (the comment column), it copies only the comment to the entry at the same
        /// index. This assumes row and entry indexes line up, which holds after StoreKeys when
        /// there are no duplicates.
        /// </summary>
        private void KeyGrid_CellEndEdit(object e, DataGridViewCellEventArgs o)
        {
            List<LicenseReportStore.ReportEntry> list = LicenseOrder.EntryLists[LicenseOrder.ActiveListIndex];
            if (o.RowIndex >= 0 && o.RowIndex < displayKeys.Count && o.ColumnIndex == 0)
            {
                // The text removed comes from StringTable entry 910, and every occurrence of it is
                // removed from the typed key.
                string value = displayKeys[o.RowIndex].LicenseKey.Replace(StringTable.GetString(910), "");
                displayKeys[o.RowIndex].LicenseKey = value;
                bool flag = false;
                for (int i = 0; i < displayKeys.Count && !flag; i++)
                {
                    if (o.RowIndex != i)
                    {
                        flag = displayKeys[o.RowIndex].LicenseKey.Equals(displayKeys[i].LicenseKey);
                    }
                }
                if (flag)
                {
                    // Removing the row raises ItemDeleted, which calls StoreKeys, so the store is
                    // still updated on this path.
                    keyGrid.Rows.RemoveAt(o.RowIndex);
                    return;
                }
                StoreKeys();
                return;
            }
            else
            {
                if (o.RowIndex >= 0 && o.RowIndex < displayKeys.Count && o.ColumnIndex == 3 && o.RowIndex < list.Count)
                {
                    list[o.RowIndex].Note = displayKeys[o.RowIndex].Comment;
                }
                return;
            }
        }

        /// <summary>
        /// Loads keys from an XML file into list 1, replacing that list's whole contents. Up to 500
        /// licensekey children of the root are read. A node missing the value or request attribute
        /// throws and is skipped by the inner catch. Request is true only for the exact lowercase
        /// text "true", and comment is optional.
        /// </summary>
        private void ImportLink_LinkClicked(object e, LinkLabelLinkClickedEventArgs o)
        {
            try
            {
                OpenFileDialog openFileDialog = new OpenFileDialog();
                int major = Environment.OSVersion.Version.Major;
                int minor = Environment.OSVersion.Version.Minor;
                // On Windows 6.1 and later the dialog is forced to the older style by turning off
                // AutoUpgradeEnabled.
                if ((major > 6 || (major == 6 && minor >= 1)))
                {
                    openFileDialog.AutoUpgradeEnabled = false;
                }
                openFileDialog.FileName = "";
                openFileDialog.Filter = "XML files (*.xml)|*.xml";
                openFileDialog.FilterIndex = 1;
                openFileDialog.RestoreDirectory = true;
                if (openFileDialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                importFileNameLabel.Text = openFileDialog.FileName;
                XmlDocument xmlDocument = new XmlDocument();
                // With no resolver, external DTDs and entities named in the file are not fetched
                // while it loads.
                xmlDocument.XmlResolver = null;
                xmlDocument.Load(openFileDialog.FileName);
                XmlNodeList xmlNodeList = xmlDocument.DocumentElement.SelectNodes("licensekey");
                if (xmlNodeList == null)
                {
                    return;
                }
                // Import always fills list 1, so the grid shows the result only while the checkbox
                // has made list 1 active.
                List<LicenseReportStore.ReportEntry> list = LicenseOrder.EntryLists[1];
                list.Clear();
                for (int i = 0; i < xmlNodeList.Count && i < 500; i++)
                {
                    try
                    {
                        string value = xmlNodeList[i].Attributes["value"].Value.ToString();
                        LicenseReportStore.ReportEntry item = new LicenseReportStore.ReportEntry(value);
                        item.IsSelected = xmlNodeList[i].Attributes["request"].Value.ToString().Equals("true");
                        XmlAttribute xmlAttribute = xmlNodeList[i].Attributes["comment"];
                        if (xmlAttribute != null && xmlAttribute.Value != null)
                        {
                            item.Note = xmlAttribute.Value.ToString();
                        }
                        list.Add(item);
                    }
                    catch
                    {
                    }
                }
                DoUpdate();
                if (Parent != null)
                {
                    ((ViewBase)Parent).DoUpdateWizardControls();
                }
            }
            catch
            {
                // Any failure outside a single node, such as a bad file or a malformed XML, clears
                // the file name. That in turn disables the export link below.
                importFileNameLabel.Text = "";
            }
            // Export is enabled exactly when a file name is known, because ExportKeys writes to
            // that name without asking.
            exportLink.Enabled = (importFileNameLabel.Text.Length > 0);
        }

        private void EmptyLink_LinkClicked(object e, LinkLabelLinkClickedEventArgs o)
        {
            // An empty name forces ExportKeys to show the save dialog, with customlicenses.xml as
            // the default name.
            ExportKeys("");
        }

        private void ExportLink_LinkClicked(object e, LinkLabelLinkClickedEventArgs o)
        {
            // Writes list 1 back to the last imported or saved file with no prompt.
            ExportKeys(importFileNameLabel.Text);
        }

        /// <summary>
        /// Writes list 1 as a licensekeys root holding one licensekey element per entry, with
        /// value, request ("true"/"false") and comment attributes, which is the same shape
        /// ImportLink_LinkClicked reads. When the name is empty, a save dialog asks for one, and
        /// cancelling it leaves the name empty so nothing is written.
        /// </summary>
        private void ExportKeys(string e)
        {
            string text = e;
            if (text.Length == 0)
            {
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                int major = Environment.OSVersion.Version.Major;
                int minor = Environment.OSVersion.Version.Minor;
                if ((major > 6 || (major == 6 && minor >= 1)))
                {
                    saveFileDialog.AutoUpgradeEnabled = false;
                }
                // The name is always empty inside this branch, so the default file name is always
                // offered.
                saveFileDialog.FileName = ((text.Length > 0) ? text : "customlicenses.xml");
                saveFileDialog.Filter = "XML files (*.xml)|*.xml";
                saveFileDialog.FilterIndex = 1;
                saveFileDialog.RestoreDirectory = true;
                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    text = saveFileDialog.FileName;
                }
                saveFileDialog.Dispose();
            }
            if (text.Length == 0)
            {
                return;
            }
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.AppendChild(xmlDocument.CreateXmlDeclaration(LicenceXmlBuilder.Version, LicenceXmlBuilder.Encoding(), null));
            XmlNode xmlNode = xmlDocument.CreateElement("licensekeys");
            xmlDocument.AppendChild(xmlNode);
            List<LicenseReportStore.ReportEntry> list = LicenseOrder.EntryLists[1];
            for (int i = 0; i < list.Count; i++)
            {
                XmlNode xmlNode2 = xmlDocument.CreateElement("licensekey");
                XmlAttribute xmlAttribute = xmlDocument.CreateAttribute("value");
                xmlAttribute.Value = list[i].ProductKey;
                xmlNode2.Attributes.Append(xmlAttribute);
                xmlAttribute = xmlDocument.CreateAttribute("request");
                xmlAttribute.Value = (list[i].IsSelected ? "true" : "false");
                xmlNode2.Attributes.Append(xmlAttribute);
                xmlAttribute = xmlDocument.CreateAttribute("comment");
                xmlAttribute.Value = list[i].Note;
                xmlNode2.Attributes.Append(xmlAttribute);
                xmlDocument.DocumentElement.AppendChild(xmlNode2);
            }
            if (xmlDocument != null)
            {
                try
                {
                    xmlDocument.Save(text);
                    // A successful save remembers the path, so a later Export overwrites the same
                    // file. A failed save clears the path.
                    importFileNameLabel.Text = text;
                    return;
                }
                catch
                {
                    importFileNameLabel.Text = "";
                    return;
                }
            }
        }

        /// <summary>
        /// Switches the grid between list 1 (checked) and list 0 (unchecked), reloads the rows from
        /// the newly active list, and refreshes the wizard buttons. Export stays tied to a known
        /// file name, not to the checkbox.
        /// </summary>
        private void AskForLicenseKeysCheckBox_CheckedChanged(object e, EventArgs o)
        {
            importLink.Enabled = askForLicenseKeysCheckBox.Checked;
            emptyLink.Enabled = askForLicenseKeysCheckBox.Checked;
            exportLink.Enabled = (importFileNameLabel.Text.Length > 0);
            importNameLabel.Visible = askForLicenseKeysCheckBox.Checked;
            importFileNameLabel.Visible = askForLicenseKeysCheckBox.Checked;
            LicenseOrder.ActiveListIndex = (askForLicenseKeysCheckBox.Checked ? 1 : 0);
            DoUpdate();
            if (Parent != null)
            {
                ((ViewBase)Parent).DoUpdateWizardControls();
            }
        }

        private void KeyGrid_CurrentCellDirtyStateChanged(object e, EventArgs o)
        {
            if (keyGrid.CurrentCell != null && keyGrid.CurrentCell.ValueType.Name.Equals("System.Boolean"))
            {
                keyGrid.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        /// <summary>
        /// Walks the rows from last to first so that removing a row does not shift the indexes
        /// still to visit. Rows with no bound item are the grid's blank new-row line and are
        /// skipped. Each removal raises ItemDeleted, which stores the keys.
        /// </summary>
        private void RemoveRowsMenuItem_Click(object e, EventArgs o)
        {
            for (int i = keyGrid.Rows.Count - 1; i >= 0; i--)
            {
                if (keyGrid.Rows[i].Selected && keyGrid.Rows[i].DataBoundItem != null)
                {
                    keyGrid.Rows.Remove(keyGrid.Rows[i]);
                }
            }
        }

        /// <summary>
        /// The menu item named "add" is removeRowsMenuItem. It is disabled when the blank new-row
        /// line is among the selected rows or when no row is selected.
        /// </summary>
        private void GridContextMenu_Opening(object e, CancelEventArgs o)
        {
            if (keyGrid.ContextMenuStrip != null)
            {
                ToolStripItem toolStripItem = keyGrid.ContextMenuStrip.Items["add"];
                if (toolStripItem != null)
                {
                    toolStripItem.Enabled = true;
                    for (int i = 0; i < keyGrid.Rows.Count && toolStripItem.Enabled; i++)
                    {
                        if (keyGrid.Rows[i].DataBoundItem == null && keyGrid.Rows[i].Selected)
                        {
                            toolStripItem.Enabled = false;
                        }
                    }
                    toolStripItem.Enabled &= (keyGrid.SelectedRows.Count > 0);
                }
            }
        }

        /// <summary>
        /// The password is written to the registry only when it differs from the stored value, so
        /// focus leaving the box without a change writes nothing.
        /// </summary>
        private void PasswordTextBox_Leave(object e, EventArgs o)
        {
            if (!passwordTextBox.Text.Equals(LicenseOrder.CustomPassword))
            {
                RegistryChecker registryChecker = new RegistryChecker(Startup2.GetLogger());
                registryChecker.SaveProtectedText(passwordTextBox.Text);
                LicenseOrder.CustomPassword = passwordTextBox.Text;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Column order matters: key, origin, request, comment are indexes 0 to 3, which
        /// CellEndEdit relies on, and the remove item is named "add" for GridContextMenu_Opening.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(LmPage_CustLicKeys));
            DataGridViewCellStyle dataGridViewCellStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle4 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle5 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle6 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle7 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle8 = new DataGridViewCellStyle();
            descriptionText = new UserControl_DescriptionText();
            gridContextMenu = new ContextMenuStrip(components);
            removeRowsMenuItem = new ToolStripMenuItem();
            askForLicenseKeysCheckBox = new TransparentCheckBox();
            importFileNameLabel = new StyledLabel();
            importNameLabel = new StyledLabel();
            keyGrid = new StyledDataGridView();
            importLink = new HyperlinkLabel();
            emptyLink = new HyperlinkLabel();
            exportLink = new HyperlinkLabel();
            importColumnLabel = new StyledLabel();
            passwordTextBox = new StyledTextBox();
            infoLabel = new StyledLabel();
            keyColumn = new DataGridViewTextBoxColumn();
            keyFromColumn = new DataGridViewTextBoxColumn();
            requestColumn = new DataGridViewCheckBoxColumn();
            commentColumn = new DataGridViewTextBoxColumn();
            gridContextMenu.SuspendLayout();
            ((ISupportInitialize)keyGrid).BeginInit();
            SuspendLayout();
            componentResourceManager.ApplyResources(descriptionText, "UserControl_DescriptionText");
            descriptionText.Name = "UserControl_DescriptionText";
            componentResourceManager.ApplyResources(gridContextMenu, "menuStrip1");
            gridContextMenu.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
            gridContextMenu.Items.AddRange(new ToolStripItem[]
            {
                removeRowsMenuItem
            });
            gridContextMenu.Name = "menuStrip1";
            gridContextMenu.ShowImageMargin = false;
            gridContextMenu.Opening += new CancelEventHandler(GridContextMenu_Opening);
            componentResourceManager.ApplyResources(removeRowsMenuItem, "add");
            removeRowsMenuItem.Name = "add";
            removeRowsMenuItem.Click += new EventHandler(RemoveRowsMenuItem_Click);
            componentResourceManager.ApplyResources(askForLicenseKeysCheckBox, "CheckBox_AskForLicenseKeys");
            askForLicenseKeysCheckBox.BackColor = System.Drawing.Color.Transparent;
            askForLicenseKeysCheckBox.ImageKey = miroTor.Properties.Resources.LmPageCustumPwInfo;
            askForLicenseKeysCheckBox.Name = "CheckBox_AskForLicenseKeys";
            askForLicenseKeysCheckBox.UseVisualStyleBackColor = false;
            askForLicenseKeysCheckBox.CheckedChanged += new EventHandler(AskForLicenseKeysCheckBox_CheckedChanged);
            componentResourceManager.ApplyResources(importFileNameLabel, "ImportXml_FileName");
            importFileNameLabel.BackColor = System.Drawing.Color.Transparent;
            importFileNameLabel.ForeColor = System.Drawing.Color.Black;
            importFileNameLabel.ImageKey = miroTor.Properties.Resources.LmPageCustumPwInfo;
            importFileNameLabel.Name = "ImportXml_FileName";
            componentResourceManager.ApplyResources(importNameLabel, "ImportXml_Name");
            importNameLabel.BackColor = System.Drawing.Color.Transparent;
            importNameLabel.ForeColor = System.Drawing.Color.Black;
            importNameLabel.ImageKey = miroTor.Properties.Resources.LmPageCustumPwInfo;
            importNameLabel.Name = "ImportXml_Name";
            componentResourceManager.ApplyResources(keyGrid, "dataGridView1");
            keyGrid.AllowUserToResizeRows = false;
            keyGrid.BackgroundColor = System.Drawing.Color.FromArgb(230, 232, 234);
            keyGrid.BorderStyle = BorderStyle.None;
            keyGrid.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle.BackColor = System.Drawing.Color.FromArgb(63, 116, 165);
            dataGridViewCellStyle.Font = new System.Drawing.Font("Segoe UI", 9.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            dataGridViewCellStyle.ForeColor = System.Drawing.Color.FromArgb(255, 255, 255);
            dataGridViewCellStyle.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle.WrapMode = DataGridViewTriState.True;
            keyGrid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle;
            keyGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            keyGrid.Columns.AddRange(new DataGridViewColumn[]
            {
                keyColumn,
                keyFromColumn,
                requestColumn,
                commentColumn
            });
            keyGrid.ContextMenuStrip = gridContextMenu;
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Segoe UI", 9.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            dataGridViewCellStyle2.ForeColor = SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = SystemColors.ControlText;
            dataGridViewCellStyle2.WrapMode = DataGridViewTriState.False;
            keyGrid.DefaultCellStyle = dataGridViewCellStyle2;
            keyGrid.EnableHeadersVisualStyles = false;
            keyGrid.GridColor = System.Drawing.Color.Gray;
            keyGrid.Name = "dataGridView1";
            keyGrid.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.Color.FromArgb(63, 116, 165);
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Segoe UI", 9.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            dataGridViewCellStyle3.ForeColor = System.Drawing.Color.FromArgb(255, 255, 255);
            dataGridViewCellStyle3.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = DataGridViewTriState.True;
            keyGrid.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            dataGridViewCellStyle4.BackColor = System.Drawing.Color.FromArgb(226, 234, 241);
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.Color.FromArgb(226, 234, 241);
            keyGrid.RowsDefaultCellStyle = dataGridViewCellStyle4;
            keyGrid.RowTemplate.DefaultCellStyle.Font = new System.Drawing.Font("Segoe UI", 9.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            keyGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            keyGrid.CellEndEdit += new DataGridViewCellEventHandler(KeyGrid_CellEndEdit);
            keyGrid.CellFormatting += new DataGridViewCellFormattingEventHandler(KeyGrid_CellFormatting);
            keyGrid.CurrentCellDirtyStateChanged += new EventHandler(KeyGrid_CurrentCellDirtyStateChanged);
            keyGrid.DataError += new DataGridViewDataErrorEventHandler(KeyGrid_DataError);
            componentResourceManager.ApplyResources(importLink, "lnkImport");
            importLink.ActiveLinkColor = System.Drawing.Color.FromArgb(0, 106, 202);
            importLink.BackColor = System.Drawing.Color.Transparent;
            importLink.DisabledLinkColor = System.Drawing.Color.FromArgb(160, 160, 160);
            importLink.ImageKey = miroTor.Properties.Resources.LmPageCustumPwInfo;
            importLink.LinkBehavior = LinkBehavior.HoverUnderline;
            importLink.LinkColor = System.Drawing.Color.FromArgb(0, 106, 202);
            importLink.Name = "lnkImport";
            importLink.TabStop = true;
            importLink.LinkClicked += new LinkLabelLinkClickedEventHandler(ImportLink_LinkClicked);
            componentResourceManager.ApplyResources(emptyLink, "lnkEmpty");
            emptyLink.ActiveLinkColor = System.Drawing.Color.FromArgb(0, 106, 202);
            emptyLink.BackColor = System.Drawing.Color.Transparent;
            emptyLink.DisabledLinkColor = System.Drawing.Color.FromArgb(160, 160, 160);
            emptyLink.ImageKey = miroTor.Properties.Resources.LmPageCustumPwInfo;
            emptyLink.LinkBehavior = LinkBehavior.HoverUnderline;
            emptyLink.LinkColor = System.Drawing.Color.FromArgb(0, 106, 202);
            emptyLink.Name = "lnkEmpty";
            emptyLink.TabStop = true;
            emptyLink.LinkClicked += new LinkLabelLinkClickedEventHandler(EmptyLink_LinkClicked);
            componentResourceManager.ApplyResources(exportLink, "lnkExport");
            exportLink.ActiveLinkColor = System.Drawing.Color.FromArgb(0, 106, 202);
            exportLink.BackColor = System.Drawing.Color.Transparent;
            exportLink.DisabledLinkColor = System.Drawing.Color.FromArgb(160, 160, 160);
            exportLink.ImageKey = miroTor.Properties.Resources.LmPageCustumPwInfo;
            exportLink.LinkBehavior = LinkBehavior.HoverUnderline;
            exportLink.LinkColor = System.Drawing.Color.FromArgb(0, 106, 202);
            exportLink.Name = "lnkExport";
            exportLink.TabStop = true;
            exportLink.LinkClicked += new LinkLabelLinkClickedEventHandler(ExportLink_LinkClicked);
            componentResourceManager.ApplyResources(importColumnLabel, "ImportXml_Column");
            importColumnLabel.BackColor = System.Drawing.Color.Transparent;
            importColumnLabel.ForeColor = System.Drawing.Color.Black;
            importColumnLabel.ImageKey = miroTor.Properties.Resources.LmPageCustumPwInfo;
            importColumnLabel.Name = "ImportXml_Column";
            componentResourceManager.ApplyResources(passwordTextBox, "textBox1");
            passwordTextBox.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            passwordTextBox.Name = "textBox1";
            passwordTextBox.Leave += new EventHandler(PasswordTextBox_Leave);
            componentResourceManager.ApplyResources(infoLabel, "LmPageInfoText");
            infoLabel.BackColor = System.Drawing.Color.Transparent;
            infoLabel.ForeColor = System.Drawing.Color.Black;
            infoLabel.ImageKey = miroTor.Properties.Resources.LmPageCustumPwInfo;
            infoLabel.Name = "LmPageInfoText";
            keyColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            keyColumn.DataPropertyName = "Col_Key";
            dataGridViewCellStyle6.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle6.BackColor = System.Drawing.Color.FromArgb(255, 234, 170);
            dataGridViewCellStyle6.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle6.NullValue = "";
            dataGridViewCellStyle6.Padding = new Padding(10, 0, 0, 0);
            keyColumn.DefaultCellStyle = dataGridViewCellStyle6;
            keyColumn.FillWeight = 152.2843f;
            componentResourceManager.ApplyResources(keyColumn, "Col_Key");
            keyColumn.Name = "Col_Key";
            keyColumn.ToolTipText = miroTor.Properties.Resources.String3;
            keyFromColumn.DataPropertyName = "Col_KeyFrom";
            dataGridViewCellStyle7.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle7.BackColor = System.Drawing.Color.FromArgb(255, 234, 170);
            dataGridViewCellStyle7.NullValue = "";
            dataGridViewCellStyle7.Padding = new Padding(10, 0, 0, 0);
            keyFromColumn.DefaultCellStyle = dataGridViewCellStyle7;
            componentResourceManager.ApplyResources(keyFromColumn, "Col_KeyFrom");
            keyFromColumn.Name = "Col_KeyFrom";
            keyFromColumn.ReadOnly = true;
            keyFromColumn.Resizable = DataGridViewTriState.True;
            keyFromColumn.ToolTipText = miroTor.Properties.Resources.String3;
            requestColumn.DataPropertyName = "Col_Key_request";
            dataGridViewCellStyle8.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle8.BackColor = System.Drawing.Color.FromArgb(255, 234, 170);
            dataGridViewCellStyle8.NullValue = false;
            requestColumn.DefaultCellStyle = dataGridViewCellStyle8;
            componentResourceManager.ApplyResources(requestColumn, "Col_Key_request");
            requestColumn.Name = "Col_Key_request";
            requestColumn.ToolTipText = miroTor.Properties.Resources.String3;
            commentColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            commentColumn.DataPropertyName = "comment";
            dataGridViewCellStyle5.Padding = new Padding(10, 0, 0, 0);
            commentColumn.DefaultCellStyle = dataGridViewCellStyle5;
            componentResourceManager.ApplyResources(commentColumn, "comment");
            commentColumn.Name = "comment";
            commentColumn.ToolTipText = miroTor.Properties.Resources.String3;
            componentResourceManager.ApplyResources(this, "$this");
            Controls.Add(passwordTextBox);
            Controls.Add(exportLink);
            Controls.Add(importColumnLabel);
            Controls.Add(emptyLink);
            Controls.Add(importLink);
            Controls.Add(infoLabel);
            Controls.Add(importNameLabel);
            Controls.Add(importFileNameLabel);
            Controls.Add(askForLicenseKeysCheckBox);
            Controls.Add(keyGrid);
            Controls.Add(descriptionText);
            DoubleBuffered = true;
            Name = "LmPage_CustLicKeys";
            Load += new EventHandler(LmPage_CustLicKeys_Load);
            SizeChanged += new EventHandler(LmPage_CustLicKeys_SizeChanged);
            gridContextMenu.ResumeLayout(false);
            ((ISupportInitialize)keyGrid).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Shared with the wizard. EntryLists holds the lists, and ActiveListIndex chooses which
        /// one the grid edits.
        /// </summary>
        internal LicenseReportStore LicenseOrder;

        internal bool IsModified;

        /// <summary>
        /// Read once from the registry flag in the constructor, and used for layout and for which
        /// controls are visible.
        /// </summary>
        internal bool ShowLocalKeys;

        /// <summary>
        /// The grid's data: one DisplKey per row, mirroring the active entry list. It is refilled
        /// by DoUpdate and read back by StoreKeys.
        /// </summary>
        private List<DisplKey> displayKeys;

        private IContainer components;

        private UserControl_DescriptionText descriptionText;

        private ContextMenuStrip gridContextMenu;

        private ToolStripMenuItem removeRowsMenuItem;

        private TransparentCheckBox askForLicenseKeysCheckBox;

        private StyledLabel importFileNameLabel;

        private StyledLabel importNameLabel;

        private StyledDataGridView keyGrid;

        private HyperlinkLabel importLink;

        private HyperlinkLabel emptyLink;

        private HyperlinkLabel exportLink;

        private StyledLabel importColumnLabel;

        private StyledTextBox passwordTextBox;

        private StyledLabel infoLabel;

        private DataGridViewTextBoxColumn keyColumn;

        private DataGridViewTextBoxColumn keyFromColumn;

        private DataGridViewCheckBoxColumn requestColumn;

        private DataGridViewTextBoxColumn commentColumn;

        /// <summary>
        /// Row object bound to the grid. Rows the user adds through the grid start empty,
        /// unrequested and unverified, with KeyOrigin 1.
        /// </summary>
        public class DisplKey
        {
            public string LicenseKey
            {
                get
                {
                    return licenseKey;
                }
                set
                {
                    licenseKey = value;
                }
            }

            public string KeyFrom
            {
                get
                {
                    return keyFrom;
                }
                set
                {
                    keyFrom = value;
                }
            }

            public bool Request
            {
                get
                {
                    return request;
                }
                set
                {
                    request = value;
                }
            }

            internal bool GetVerified()
            {
                return verified;
            }

            internal void SetVerified(bool value)
            {
                verified = value;
            }

            public string Comment
            {
                get
                {
                    return comment;
                }
                set
                {
                    comment = value;
                }
            }

            public DisplKey()
            {
                licenseKey = "";
                request = false;
                verified = false;
                keyFrom = miroTor.Properties.Resources.TableText_KeyAddedManually;
                KeyOrigin = 1;
                comment = "";
            }

            /// <summary>
            /// Set from the entry's SortOrder in DoUpdate and mapped there to the origin text.
            /// StoreKeys does not write it back to the store.
            /// </summary>
            internal int KeyOrigin;

            private string licenseKey;

            private string keyFrom;

            private bool request;

            private bool verified;

            private string comment;
        }
    }
}
