/*
 * Shows a topmost log window in which each process entry becomes one row of a grid bound to an
 * in-memory DataTable. The constructor builds six columns and binds them to the grid. Other
 * threads call RefreshProcessList, which switches to the UI thread, appends rows, sizes the window
 * to fit up to ten rows and pins it near the bottom-right of the primary screen. Columns 3 and 4
 * are hidden and hold ARGB values that the cell-painting handler uses to colour the last column.
 * RequestClose also switches to the UI thread to close the form, and closing clears the table.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Threading;
using System.Data;
using System.Diagnostics;
using System.Drawing;

namespace ProcessViewer
{
    internal class Form4 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Holds the DataTable created in FillColumns and is cast at every use; it stays null until
        /// FillColumns runs.
        /// </summary>
        object dtLog = null;
        /// <summary>
        /// When true, the next Activated event resizes the window to Heights and moves it, then
        /// resets this flag so the move happens only once.
        /// </summary>
        internal bool RepositionPending = false;

        /// <summary>
        /// Client height in pixels, computed by UpdateGridHeight and read by Form4_Activated; if
        /// UpdateGridHeight was never called it is 0.
        /// </summary>
        private Int32 Heights = 0;

        private System.ComponentModel.IContainer components = null;
        System.Windows.Forms.DataGridView dataGridView1;
        private System.ServiceProcess.ServiceController serviceController1;

        /// <summary>
        /// InitializeComponent must come first because FillColumns and FitGridToClient both use
        /// dataGridView1, which it creates.
        /// </summary>
        internal Form4()
        {
            InitializeComponent();
            FillColumns();
            this.TopLevel = true;
            this.TopMost = true;
            FitGridToClient();

            // Any failure while reading the process module or extracting its icon is swallowed, so
            // the icon from the resources stays in place.
            try
            {
                System.Diagnostics.Process mainProcess =
                   System.Diagnostics.Process.GetCurrentProcess();
                if (mainProcess != null && mainProcess.MainModule != null)
                {
                    System.Drawing.Icon icon =
                        System.Drawing.Icon.ExtractAssociatedIcon(
                        mainProcess.MainModule.FileName);
                    if (icon != null)
                    {
                        this.Icon = icon;
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Column order is a contract: AppendRows writes cells by index 0 to 5, and the paint
        /// handler casts columns 3 and 4 to Int32, which only works because they are typed Int32
        /// here.
        /// </summary>
        private void FillColumns()
        {
            // Цвет текста в ячейках
            dataGridView1.DefaultCellStyle.ForeColor = System.Drawing.Color.FromArgb(255, 220, 0, 0);

            // Формируем таблицу в памяти. Таблица будет привязана к сетке.
            // Но также эта таблица будет хранить данные и не позволит им пропасть
            dtLog = new System.Data.DataTable();

            //Создаем таблицу - ЛОГ
            ((System.Data.DataTable)dtLog).Columns.Add(new System.Data.DataColumn());
            ((System.Data.DataTable)dtLog).Columns[0].DataType = typeof(System.String);
            ((System.Data.DataTable)dtLog).Columns[0].ColumnName = "№"; //Порядковый номер

            ((System.Data.DataTable)dtLog).Columns.Add(new System.Data.DataColumn());
            ((System.Data.DataTable)dtLog).Columns[1].DataType = typeof(System.String);
            ((System.Data.DataTable)dtLog).Columns[1].ColumnName = "Запись лога";

            ((System.Data.DataTable)dtLog).Columns.Add(new System.Data.DataColumn());
            ((System.Data.DataTable)dtLog).Columns[2].DataType = typeof(System.String);
            ((System.Data.DataTable)dtLog).Columns[2].ColumnName = "Действие";

            ((System.Data.DataTable)dtLog).Columns.Add(new System.Data.DataColumn());
            ((System.Data.DataTable)dtLog).Columns[3].DataType = typeof(System.Int32);
            ((System.Data.DataTable)dtLog).Columns[3].ColumnName = "Пакет";

            ((System.Data.DataTable)dtLog).Columns.Add(new System.Data.DataColumn());
            ((System.Data.DataTable)dtLog).Columns[4].DataType = typeof(System.Int32);
            ((System.Data.DataTable)dtLog).Columns[4].ColumnName = "Button";

            ((System.Data.DataTable)dtLog).Columns.Add(new System.Data.DataColumn());
            ((System.Data.DataTable)dtLog).Columns[5].DataType = typeof(System.String);
            ((System.Data.DataTable)dtLog).Columns[5].ColumnName = "Время и дата";

            // Binding generates the grid columns from the table columns, so the
            // dataGridView1.Columns indexes below exist only after this line.
            dataGridView1.DataSource = dtLog;

            // Заголовки колонок по центру
            dataGridView1.ColumnHeadersDefaultCellStyle.Alignment =
                System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;

            // Все колонки только для чтения, без автоподбора ширины, выравнивание по левому краю
            for (int i = 0; i < dataGridView1.Columns.Count; i++)
            {
                dataGridView1.Columns[i].AutoSizeMode =
                    System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
                dataGridView1.Columns[i].ReadOnly = true;
                dataGridView1.Columns[i].DefaultCellStyle.Alignment =
                    System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            }

            // Колонка с порядковым номером
            dataGridView1.Columns[0].Width = 40;
            dataGridView1.Columns[0].DefaultCellStyle.Alignment =
                System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;

            // Column 1 auto-sizes to its cell contents on the next line, so this width is only a
            // starting value.
            dataGridView1.Columns[1].Width = 120;
            dataGridView1.Columns[1].AutoSizeMode =
                System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;

            dataGridView1.Columns[2].Width = 60;
            dataGridView1.Columns[2].DefaultCellStyle.Alignment =
                System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;

            // Колонки с цветами строки скрыты
            dataGridView1.Columns[3].AutoSizeMode =
                System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            dataGridView1.Columns[3].FillWeight = 20;
            dataGridView1.Columns[3].MinimumWidth = 10;
            dataGridView1.Columns[3].Visible = false;

            dataGridView1.Columns[4].AutoSizeMode =
                System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            dataGridView1.Columns[4].FillWeight = 20;
            dataGridView1.Columns[4].MinimumWidth = 10;
            dataGridView1.Columns[4].Visible = false;

            // Последняя колонка подстраивается под ширину сетки
            dataGridView1.Columns[5].AutoSizeMode =
                System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            // Fill mode gives this column the width left over after the fixed columns, but never
            // less than 100 pixels.
            dataGridView1.Columns[5].FillWeight = 500;
            dataGridView1.Columns[5].MinimumWidth = 100;
        }

        // Сетка занимает всю клиентскую область формы
        private void FitGridToClient()
        {
            dataGridView1.Left = 0;
            dataGridView1.Top = 0;
            dataGridView1.Width = this.ClientSize.Width;
            dataGridView1.Height = this.ClientSize.Height;
        }

        // Рисование ячеек
        void dataGridView1_CellPainting(
            object sender, 
            System.Windows.Forms.DataGridViewCellPaintingEventArgs e)
        {
            // Row index -1 is the column header row; returning here keeps the headers in their
            // default style.
            if (e.RowIndex == -1) return;

            e.CellStyle.ForeColor = System.Drawing.Color.Black;
            // Columns 0 to 2 are drawn black on white. Other columns take their colours from the
            // row's hidden cells: for example, a stored value of -1 (0xFFFFFFFF) gives opaque
            // white.
            if (e.ColumnIndex <= 2)
            {
                e.CellStyle.BackColor = System.Drawing.Color.White;
            }
            else
            {
                e.CellStyle.BackColor = System.Drawing.Color.FromArgb(
                    (Int32)dataGridView1.Rows[e.RowIndex].Cells[3].Value);
                e.CellStyle.ForeColor = System.Drawing.Color.FromArgb(
                    (Int32)dataGridView1.Rows[e.RowIndex].Cells[4].Value);
            }
        }
        
        /// <summary>
        /// Returns 0 when the table has not been created yet. The finally block keeps
        /// EndCriticalRegion paired with BeginCriticalRegion even if reading the count throws.
        /// </summary>
        internal Int32 CountRowsSafely()
        {            
            Int32 Count = 0;
            try
            {
                System.Threading.Thread.BeginCriticalRegion();
                if (dtLog != null)
                {
                    if (((System.Data.DataTable)dtLog).Rows != null)
                        Count = ((System.Data.DataTable)dtLog).Rows.Count;
                }
                
            }
            finally
            {
                System.Threading.Thread.EndCriticalRegion();
            }
            return Count;
        }

        /// <summary>
        /// Empties the table when the form closes, which also removes every row from the bound
        /// grid.
        /// </summary>
        void Form4_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
        {            
            if (dtLog != null)
            {
                ((System.Data.DataTable)dtLog).Clear();
            }            
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form4));

            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.serviceController1 = new System.ServiceProcess.ServiceController();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToResizeRows = false;
            this.dataGridView1.BackgroundColor = System.Drawing.SystemColors.ControlLight;
            this.dataGridView1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dataGridView1.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dataGridView1.Location = new System.Drawing.Point(12, 12);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.dataGridView1.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.RowTemplate.ReadOnly = true;
            this.dataGridView1.Size = new System.Drawing.Size(593, 56);
            this.dataGridView1.TabIndex = 0;
            this.dataGridView1.VirtualMode = true;
            this.dataGridView1.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(dataGridView1_CellPainting);
            // 
            // Form4
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(623, 80);
            this.Controls.Add(this.dataGridView1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Form4";
            this.Text = "Last log";
            this.Activated += new EventHandler(Form4_Activated);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(Form4_FormClosed);
            this.Shown += new EventHandler(Form4_Shown);
            this.SizeChanged += new EventHandler(Form4_SizeChanged);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Sets the client width to the outer Width and the height to Heights. The window is then
        /// placed 30 pixels from the right edge and 50 from the bottom of the primary screen's full
        /// bounds.
        /// </summary>
        private void Form4_Activated(object sender, EventArgs e)
        {
            if (RepositionPending)
            {
                this.ClientSize = new System.Drawing.Size(this.Width, Heights);
                var goals = Screen.PrimaryScreen;
                var mspt = goals.Bounds;
                this.Left = mspt.Right - this.Width - 30;
                this.Top = Screen.PrimaryScreen.Bounds.Bottom - this.Height - 50;
                RepositionPending = false;
            }
        }

        private void Form4_Shown(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Each sequence number is the current row count plus one, so after three rows the next row
        /// gets "4". A null list is ignored. This method touches the grid, so it belongs on the UI
        /// thread, as RefreshProcessList arranges.
        /// </summary>
        internal void AppendRows(System.Collections.Generic.List<ProcessModel.ProcessInfo> processes)
        {
            if (processes != null)
            {               
                for (Int32 i = 0; i < processes.Count; i++)
                {
                    System.Data.DataRow dr = ((System.Data.DataTable)dtLog).NewRow();
                    Int32 MaxCount = ((System.Data.DataTable)dtLog).Rows.Count + 1;
                    dr[0] = MaxCount.ToString();
                    dr[1] = processes[i].m_Name;
                    dr[2] = processes[i].GetAction();
                    dr[3] = processes[i].m_Code;
                    dr[4] = processes[i].m_Color;
                    dr[5] = processes[i].m_Time;
                    ((System.Data.DataTable)dtLog).Rows.Add(dr);
                }
                // Scrolls so that the newest row is the first one displayed. The guard avoids
                // setting a scroll index on an empty grid.
                if (dataGridView1.Rows.Count > 0)
                    dataGridView1.FirstDisplayedScrollingRowIndex = dataGridView1.Rows.Count - 1;
            }
        }

        private void Form4_SizeChanged(object sender, EventArgs e)
        {
            FitGridToClient();
        }

        /// <summary>
        /// Caps the count at 10. For example, with Quantity 4, a header height of 23 and a row
        /// height of 22, Heights becomes 4*23+22 = 114.
        /// </summary>
        internal void UpdateGridHeight(Int32 Quantity)
        {
            if (Quantity < 10)
            {
                this.Heights = Quantity * dataGridView1.ColumnHeadersHeight + dataGridView1.RowTemplate.Height;
            }
            else
            {
                this.Heights = 10 * dataGridView1.ColumnHeadersHeight + dataGridView1.RowTemplate.Height;
            }
        }

        /// <summary>
        /// Invoke blocks the calling thread until CloseForm has run on the UI thread, so the form's
        /// handle must already exist.
        /// </summary>
        internal void RequestClose()
        {
            this.Invoke(new System.Windows.Forms.MethodInvoker(CloseForm));
        }

        void CloseForm()
        {
            this.Close();
        }

        /// <summary>
        /// All of this work runs on the UI thread through Invoke. The caller waits until rows are
        /// appended and the window is resized.
        /// </summary>
        internal void RefreshProcessList(System.Collections.Generic.List<ProcessModel.ProcessInfo> processes)
        {            
            this.Invoke((System.Windows.Forms.MethodInvoker)(() =>
            {
                AppendRows(processes);

                Int32 visibleRows;
                // Caps the visible rows at ten so the window stops growing. For example, with 3
                // rows, a row height of 22 and a header height of 23 the height is 89, and with 15
                // rows it stays at 10*22+23 = 243.
                if (((System.Data.DataTable)dtLog).Rows.Count >= 10)
                {
                    visibleRows = 10;
                }
                else
                {
                    visibleRows = ((System.Data.DataTable)dtLog).Rows.Count;
                }

                Int32 height = visibleRows * dataGridView1.RowTemplate.Height + dataGridView1.ColumnHeadersHeight;
                // Setting ClientSize raises SizeChanged, which makes FitGridToClient stretch the
                // grid to the new client area.
                this.ClientSize = new System.Drawing.Size(this.dataGridView1.Width, height);
                // The window is placed at the same offsets used in Form4_Activated: 30 pixels from
                // the right and 50 from the bottom of the primary screen.
                this.Left = Screen.PrimaryScreen.Bounds.Right - this.Width - 30;
                this.Top = Screen.PrimaryScreen.Bounds.Bottom - this.Height - 50;

                // Forces a repaint so that the paint handler reapplies the row colours to the
                // newly added rows.
                dataGridView1.Invalidate();
                this.Invalidate();
            }
            ));
        }
    }
}
