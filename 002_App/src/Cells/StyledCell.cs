/*
 * Stores a named cell's path, tag, ARGB colours and grid coordinates, and builds a display string
 * from them. Describe first tries the Column/Depth pair, then a two-part dotted Path, and
 * otherwise returns Path itself.
 */
using System;
using System.Drawing;
using LicensingXml;

namespace Cells
{
    class StyledCell
    {
        /// <summary>
        /// Leaves Row, Column, Depth and Order at zero, so Describe uses the Path route unless
        /// those public fields are set later.
        /// </summary>
        public StyledCell(string NameOfAnalyte,
                                                         string path)
        {

            m_Name = "";
            Path = "";
            Tag = "";
            ForeColor = DefaultForeColor().ToArgb();
            BackColor = DefaultBackColor().ToArgb();
            Row = 0;
            Column = 0;
            Depth = 0;
            Order = 0;
            m_Name = NameOfAnalyte;
            Path = path;
        }
        /// <summary>
        /// Path stays empty here, so Describe returns an empty string whenever Column or Depth is
        /// zero.
        /// </summary>
        public StyledCell(string NameOfAnalyte, int row, int column, int depth)
        {
            m_Name = "";
            Path = "";
            Tag = "";
            ForeColor = System.Drawing.Color.White.ToArgb();
            BackColor = DefaultBackColor().ToArgb();
            Row = 0;
            Column = 0;
            Depth = 0;
            Order = 0;
            m_Name = NameOfAnalyte;
            Row = row; Column = column;
            Depth = depth;
        }
        public StyledCell(string NameOfAnalyte, int row, int column, 
                                 int depth, int order)
        {
            m_Name = "";
            Path = "";
            Tag = "";
            ForeColor = DefaultForeColor().ToArgb();
            BackColor = DefaultBackColor().ToArgb();
            Row = 0;
            Column = 0;
            Depth = 0;
            Order = 0;
            m_Name = NameOfAnalyte;
            Row = row;
            Column = column;
            Depth = depth;
            Order = order;
        }
        public string m_Name;
        public string Path;
        public string Tag;

        public int ForeColor, BackColor;
        public int Row, Column, Depth, Order;

        public virtual string Describe()
        {
            string result = Path;
            // Both values must be nonzero, so a cell at Column 3, Depth 0 skips this branch.
            if (Column != 0 && Depth != 0)
            {
                return (string)LicenseXmlBuilder.FormatCounterText(Column, Depth);
            }

            // Empty entries are dropped, so "a..b" still gives two parts, while "a.b.c" gives
            // three and Path is returned unchanged. A null Path throws here.
            string[] nameComponent = Path.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            if (nameComponent.Length == 2)
            {
                result = (string)LicenseXmlBuilder.NormalizeValue(nameComponent[0], nameComponent[1]);
            }
            return result;
        }
        public static Color DefaultForeColor()
        {
            return Color.White;
        }
        public static Color DefaultBackColor()
        {
            return Color.Black;
        }
    }
}
