/*
 * A DataGridView that looks up its theme colours and fonts from the application's screen base on
 * every layout pass, rather than storing them. It also repaints after a leftward horizontal scroll
 * and draws its own background as a horizontal gradient. If the grid is wider than the split
 * width, the gradient covers only the leftmost part and the rest is filled with the end colour.
 * Otherwise one gradient spans the whole width.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Launcher;

namespace Grids
{
    class StyledDataGridView : DataGridView
    {
        public StyledDataGridView()
        {
            InitializeControl();
        }

        private void InitializeControl()
        {
            SuspendLayout();
            
            Layout += OnLayout;
            Scroll += OnScroll;
            
            ResumeLayout(false);
        }

        void OnLayout(object sender, LayoutEventArgs e)
        {
            BackgroundColor = Startup2.GetAppState().GetScreenBase().GetListColor();
			RowsDefaultCellStyle.BackColor = Startup2.GetAppState().GetScreenBase().GetListColor();
            RowsDefaultCellStyle.SelectionBackColor = Startup2.GetAppState().GetScreenBase().GetListColor();
            // The selection colours are set equal to the normal row colours, so selected rows look
            // the same as unselected ones.
            RowsDefaultCellStyle.SelectionForeColor = RowsDefaultCellStyle.ForeColor;

            DefaultCellStyle.SelectionForeColor = DefaultCellStyle.ForeColor;
			DefaultCellStyle.Font = Startup2.GetAppState().GetScreenBase().GetGridFont();

			ColumnHeadersDefaultCellStyle.BackColor = Startup2.GetAppState().GetScreenBase().GetCaptionBarColor();       
			ColumnHeadersDefaultCellStyle.ForeColor = Startup2.GetAppState().GetScreenBase().GetTextColor();
			ColumnHeadersDefaultCellStyle.Font = Startup2.GetAppState().GetScreenBase().GetGridFont();

			RowHeadersDefaultCellStyle.BackColor = Startup2.GetAppState().GetScreenBase().GetCaptionBarColor();
			RowHeadersDefaultCellStyle.ForeColor = Startup2.GetAppState().GetScreenBase().GetTextColor();
			RowHeadersDefaultCellStyle.Font = Startup2.GetAppState().GetScreenBase().GetGridFont();

			RowTemplate.DefaultCellStyle.Font = Startup2.GetAppState().GetScreenBase().GetGridFont();
        }

        void OnScroll(object sender, ScrollEventArgs e)
        {
            if (e.ScrollOrientation == ScrollOrientation.HorizontalScroll)
            {
                // Only a horizontal scroll to the left, where the new offset is smaller than the
                // old one, invalidates the whole grid. Rightward and vertical scrolls keep the
                // default repaint.
                if (e.NewValue < e.OldValue)
                {
                    Invalidate();
                }
            }
        }
        
        protected override void PaintBackground(Graphics graphics, Rectangle clipBounds, Rectangle gridBounds)
        {
            // The base background is painted first, and the gradient is then drawn over it.
            base.PaintBackground(graphics, clipBounds, gridBounds);
            
            Rectangle bounds = gridBounds;

            Color startColor = Startup2.GetAppState().GetScreenBase().GetGradientStartColor();
            Color vBrushColor = Startup2.GetAppState().GetScreenBase().GetGradientEndColor();

            // Split width in pixels. With an 800-pixel grid, the gradient covers 0 to 300 and a
            // solid fill covers the remaining 500. With a 250-pixel grid, a single 250-pixel
            // gradient is drawn.
            int gNoSplitAreaWidth = 300;

            // Nothing is painted when the grid has no width or height.
            if ((bounds.Width <= 0) || (bounds.Height <= 0))
            {
                return;
            }

            // The rectangle is anchored at the origin, not at gridBounds' position, so drawing
            // always starts at the top-left of the graphics surface.
            Rectangle GLinearGradient = new Rectangle(0, 0, bounds.Width, bounds.Height);

            // When the grid is no wider than the split width, one gradient spans the whole width
            // instead.
            if ((gNoSplitAreaWidth == 0) || (gNoSplitAreaWidth >= GLinearGradient.Width))
            {
                using (LinearGradientBrush brush = new LinearGradientBrush(GLinearGradient, startColor, vBrushColor, LinearGradientMode.Horizontal))
                {
                    graphics.FillRectangle(brush, 0, 0, GLinearGradient.Width, GLinearGradient.Height);
                }
            }
            else
            {
                Rectangle gradientArea = new Rectangle(0, 0, gNoSplitAreaWidth, bounds.Height);
                Rectangle solidArea = new Rectangle(gNoSplitAreaWidth, 0, bounds.Width - gNoSplitAreaWidth, bounds.Height);

                using (LinearGradientBrush gradientBrush = new LinearGradientBrush(gradientArea, startColor, vBrushColor, LinearGradientMode.Horizontal))
                {
                    graphics.FillRectangle(gradientBrush, 0, 0, gradientArea.Width, gradientArea.Height);

                    // A gradient brush whose start and end colours are equal acts as a solid fill
                    // in the end colour.
                    using (LinearGradientBrush solidBrush = new LinearGradientBrush(solidArea, vBrushColor, vBrushColor, LinearGradientMode.Horizontal))
                    {
                        graphics.FillRectangle(solidBrush, solidArea);
                    }
                }
            }
        }
    }

}
