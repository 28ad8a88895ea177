/*
 * Fills a DataTable of license rows and binds it to a styled grid whose columns are given fixed
 * widths, alignment and freezing. LicenseTable makes every new row a LicenseRow, so each row also
 * carries enable and mark flags and its source product node outside the visible columns.
 * BuildColumns creates or resets Table and binds it, so it must run before AddLicenseRow, which
 * formats one node into column texts. Two static helpers act on any control: one sets a non-public
 * grid property by reflection, and one paints a gradient background plus optional border lines and
 * a corner mark.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Windows.Forms;
namespace LicenseViews
{
	internal class LicenseGridHelper
	{
		/// <summary>
		/// These fields are plain members, not table columns, so the grid never shows them; they
		/// only let callers map a row back to its license.
		/// </summary>
		internal class LicenseRow : DataRow
		{
			public bool IsEnabled;
			public bool IsMarked;
			public ProductTree.ProductNode License;
			public LicenseRow(DataRowBuilder builder)
				: base(builder)
			{
				IsEnabled = true;
				IsMarked = false;
				License = null;
			}
		}
		internal class LicenseTable : DataTable
		{
			/// <summary>
			/// Both overrides make Table.NewRow return a LicenseRow, which the cast in
			/// AddLicenseRow depends on.
			/// </summary>
			protected override Type GetRowType()
			{
				return typeof(LicenseRow);
			}
			protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
			{
				return new LicenseRow(builder);
			}
			public LicenseTable()
			{
			}
		}
		internal class LicenseGridBinder
		{
			/// <summary>
			/// Null until the first BuildColumns call; later calls reuse the same instance.
			/// </summary>
			internal LicenseTable Table;
			internal Grids.StyledDataGridView Grid;
			internal bool ShowLicenseUsers;
			internal DateTimeFormatting.DateTimeParser DateFormatter;
			internal LicenseGridBinder(Grids.StyledDataGridView grid)
			{
				DateFormatter = new DateTimeFormatting.DateTimeParser();
				Grid = grid;
				Table = null;
				ShowLicenseUsers = false;
			}
			/// <summary>
			/// The column type comes from a type name resolved with Type.GetType. The column name
			/// is the localized header text, so the grid is looked up by that same resource text
			/// later.
			/// </summary>
			private void AddColumn(string typeName, string columnName)
			{
				DataColumn r = new DataColumn();
				r.DataType = Type.GetType(typeName);
				r.ColumnName = columnName;
				Table.Columns.Add(r);
			}
			/// <summary>
			/// Clearing both columns and rows lets the column set change between calls, since the
			/// user-count column exists only when showLicenseUsers is true.
			/// </summary>
			internal void BuildColumns(bool showLicenseUsers)
			{
				string fillColumnName = ResourceStrings.StringTable.Cjvtf0fWIq(27806);
				ShowLicenseUsers = showLicenseUsers;
				if (Table == null)
				{
					Table = new LicenseTable();
				}
				else
				{
					Table.Columns.Clear();
					Table.Clear();
				}
				AddColumn(ResourceStrings.StringTable.Cjvtf0fWIq(33458), global::miroTor.Properties.Resources.TableColmText_Product);
				AddColumn(ResourceStrings.StringTable.Cjvtf0fWIq(33458), global::miroTor.Properties.Resources.TableColmText_Version);
				AddColumn(ResourceStrings.StringTable.Cjvtf0fWIq(33458), global::miroTor.Properties.Resources.TableColmText_Type);
				if (ShowLicenseUsers)
				{
					AddColumn(ResourceStrings.StringTable.Cjvtf0fWIq(33458), global::miroTor.Properties.Resources.TableColmText_LicUsers);
				}
				AddColumn(ResourceStrings.StringTable.Cjvtf0fWIq(33458), global::miroTor.Properties.Resources.TableColmText_PeriodOfValidity);
				AddColumn(ResourceStrings.StringTable.Cjvtf0fWIq(33458), global::miroTor.Properties.Resources.TableColmText_Date);
				AddColumn(ResourceStrings.StringTable.Cjvtf0fWIq(33458), global::miroTor.Properties.Resources.TableColmText_Update);
				AddColumn(ResourceStrings.StringTable.Cjvtf0fWIq(33488), global::miroTor.Properties.Resources.TableColmText_Select);
				AddColumn(ResourceStrings.StringTable.Cjvtf0fWIq(33458), global::miroTor.Properties.Resources.TableColmText_UID);
				// The last column is named by fillColumnName and is switched to Fill mode below,
				// so it takes up any width the fixed columns leave.
				AddColumn(ResourceStrings.StringTable.Cjvtf0fWIq(33458), fillColumnName);
				// Binding makes the grid generate one column per table column, so the loop below
				// sees exactly the columns just added.
				Grid.DataSource = Table;
				Grid.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
				DataGridViewColumnCollection dataGridViewColumnCollection = Grid.Columns;
				// Every column first gets the same read-only, non-sortable, 100-pixel default; the
				// named blocks below then override single columns.
				for (int i = 0; i < dataGridViewColumnCollection.Count; i++)
				{
					dataGridViewColumnCollection[i].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
					dataGridViewColumnCollection[i].Resizable = DataGridViewTriState.False;
					dataGridViewColumnCollection[i].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
					dataGridViewColumnCollection[i].ReadOnly = true;
					dataGridViewColumnCollection[i].SortMode = DataGridViewColumnSortMode.NotSortable;
					dataGridViewColumnCollection[i].MinimumWidth = 20;
					dataGridViewColumnCollection[i].Width = 100;
					dataGridViewColumnCollection[i].FillWeight = 100f;
					dataGridViewColumnCollection[i].Resizable = DataGridViewTriState.True;
				}
				// The name indexer yields null for a column that is not present, so each block
				// only acts on columns this call created. For example, the user-count block is
				// skipped when ShowLicenseUsers is false.
				if (dataGridViewColumnCollection[global::miroTor.Properties.Resources.TableColmText_Product] != null)
				{
					dataGridViewColumnCollection[global::miroTor.Properties.Resources.TableColmText_Product].Width = 180;
					dataGridViewColumnCollection[global::miroTor.Properties.Resources.TableColmText_Product].Resizable = DataGridViewTriState.True;
					dataGridViewColumnCollection[global::miroTor.Properties.Resources.TableColmText_Product].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
					dataGridViewColumnCollection[global::miroTor.Properties.Resources.TableColmText_Product].DefaultCellStyle.WrapMode = DataGridViewTriState.False;
					// Product, Version and Type are the first three columns and are all frozen, so
					// they stay visible during horizontal scrolling.
					dataGridViewColumnCollection[global::miroTor.Properties.Resources.TableColmText_Product].Frozen = true;
				}
				if (dataGridViewColumnCollection[global::miroTor.Properties.Resources.TableColmText_Version] != null)
				{
					dataGridViewColumnCollection[global::miroTor.Properties.Resources.TableColmText_Version].Width = 65;
					dataGridViewColumnCollection[global::miroTor.Properties.Resources.TableColmText_Version].Frozen = true;
				}
				if (dataGridViewColumnCollection[global::miroTor.Properties.Resources.TableColmText_PID] != null)
				{
					dataGridViewColumnCollection[global::miroTor.Properties.Resources.TableColmText_PID].Width = 40;
				}
				if (dataGridViewColumnCollection[global::miroTor.Properties.Resources.TableColmText_Type] != null)
				{
					dataGridViewColumnCollection[global::miroTor.Properties.Resources.TableColmText_Type].Width = 80;
					dataGridViewColumnCollection[global::miroTor.Properties.Resources.TableColmText_Type].Frozen = true;
				}
				if (dataGridViewColumnCollection[global::miroTor.Properties.Resources.TableColmText_LicUsers] != null)
				{
					dataGridViewColumnCollection[global::miroTor.Properties.Resources.TableColmText_LicUsers].Width = 60;
				}
				if (dataGridViewColumnCollection[global::miroTor.Properties.Resources.TableColmText_PeriodOfValidity] != null)
				{
					dataGridViewColumnCollection[global::miroTor.Properties.Resources.TableColmText_PeriodOfValidity].Width = 110;
				}
				if (dataGridViewColumnCollection[global::miroTor.Properties.Resources.TableColmText_Date] != null)
				{
					dataGridViewColumnCollection[global::miroTor.Properties.Resources.TableColmText_Date].Width = 90;
				}
				if (dataGridViewColumnCollection[global::miroTor.Properties.Resources.TableColmText_Update] != null)
				{
					dataGridViewColumnCollection[global::miroTor.Properties.Resources.TableColmText_Update].Width = 190;
					dataGridViewColumnCollection[global::miroTor.Properties.Resources.TableColmText_Update].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
				}
				if (dataGridViewColumnCollection[global::miroTor.Properties.Resources.TableColmText_Comment] != null)
				{
					dataGridViewColumnCollection[global::miroTor.Properties.Resources.TableColmText_Comment].MinimumWidth = 120;
					dataGridViewColumnCollection[global::miroTor.Properties.Resources.TableColmText_Comment].Width = 120;
					dataGridViewColumnCollection[global::miroTor.Properties.Resources.TableColmText_Comment].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
				}
				if (dataGridViewColumnCollection[global::miroTor.Properties.Resources.TableColmText_Select] != null)
				{
					dataGridViewColumnCollection[global::miroTor.Properties.Resources.TableColmText_Select].MinimumWidth = 100;
					dataGridViewColumnCollection[global::miroTor.Properties.Resources.TableColmText_Select].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
					// Select is the only column made editable again after the loop set all columns
					// read-only.
					dataGridViewColumnCollection[global::miroTor.Properties.Resources.TableColmText_Select].ReadOnly = false;
				}
				if (dataGridViewColumnCollection[global::miroTor.Properties.Resources.TableColmText_UID] != null)
				{
					dataGridViewColumnCollection[global::miroTor.Properties.Resources.TableColmText_UID].Width = 65;
					dataGridViewColumnCollection[global::miroTor.Properties.Resources.TableColmText_UID].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
				}
				dataGridViewColumnCollection[fillColumnName].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
				// Normal and selected backgrounds use the same theme colour, so selecting a row
				// does not change its background.
				Grid.RowTemplate.DefaultCellStyle.BackColor = Launcher.Startup2.GetAppState().GetThemeSettings().GetListColor();
				Grid.RowTemplate.DefaultCellStyle.SelectionBackColor = Launcher.Startup2.GetAppState().GetThemeSettings().GetListColor();
			}
			/// <summary>
			/// Needs Table from BuildColumns. The user-count cell is written only when
			/// ShowLicenseUsers is set, matching whether that column exists.
			/// </summary>
			internal void AddLicenseRow(ProductTree.ProductNode license, bool enabled)
			{
				LicenseRow row = (LicenseRow)Table.NewRow();
				row.IsEnabled = enabled;
				row.License = license;
				row[global::miroTor.Properties.Resources.TableColmText_Product] = ResourceStrings.StringTable.Cjvtf0fWIq(27806) + license.m_Name;
				// A StartDate of DateTime.MinValue marks a license with no fixed start; only then
				// does this column show a duration built from Month and Day. Otherwise it shows a
				// fixed table string.
				if (license.StartDate == DateTime.MinValue)
				{
					row[global::miroTor.Properties.Resources.TableColmText_Version] = Licensing4.LicenseCatalog.FormatDuration(license.Month, license.Day);
				}
				else
				{
					row[global::miroTor.Properties.Resources.TableColmText_Version] = ResourceStrings.StringTable.Cjvtf0fWIq(954);
				}
				row[global::miroTor.Properties.Resources.TableColmText_Type] = Licensing.LicenseType.GetLabel(license.Kind);
				// A positive count is shown as a number, zero as a fixed string, and a negative
				// count keeps the Unlimited text. If reading UserCount throws, a separate fixed
				// string is shown instead.
				if (ShowLicenseUsers)
				{
					string text = global::miroTor.Properties.Resources.LicText_Unlimited;
					try
					{
						int userCount = license.UserCount;
						if (userCount > 0)
						{
							text = userCount.ToString();
						}
						else
						{
							if (userCount == 0)
							{
								text = ResourceStrings.StringTable.Cjvtf0fWIq(21834);
							}
						}
					}
					catch
					{
						text = ResourceStrings.StringTable.Cjvtf0fWIq(24192);
					}
					row[global::miroTor.Properties.Resources.TableColmText_LicUsers] = text;
				}
				string text2 = global::miroTor.Properties.Resources.LicText_Unlimited;
				if (license.StartDate != DateTime.MinValue)
				{
					// Adding one day counts the end date itself as usable. For an end date five
					// days ahead at midnight and a time of 10:00 now, the span is 5 days 14 hours,
					// so Days is 5. Zero or less shows Expired, up to 31 shows the day count, and
					// more shows the formatted end date, both through the same format string.
					TimeSpan timeSpan = license.EndDate.AddDays(1.0) - DateTime.Now;
					if (timeSpan.Days <= 0)
					{
						text2 = global::miroTor.Properties.Resources.TableText_Expired;
					}
					else
					{
						if (timeSpan.Days <= 31)
						{
							text2 = string.Format(ResourceStrings.StringTable.Cjvtf0fWIq(37588), timeSpan.Days);
						}
						else
						{
							text2 = string.Format(ResourceStrings.StringTable.Cjvtf0fWIq(37588), DateFormatter.FormatDate(license.EndDate));
						}
					}
				}
				else
				{
					try
					{
						// Without a start date, the cell shows the priority and day count wrapped
						// in two table strings, but only for a positive day count; otherwise it
						// stays Unlimited, or shows the error string if reading DayCount throws.
						int dayCount = license.DayCount;
						if (dayCount > 0)
						{
							text2 = license.Priority.ToString() + ResourceStrings.StringTable.Cjvtf0fWIq(31786) + license.DayCount + ResourceStrings.StringTable.Cjvtf0fWIq(31794);
						}
					}
					catch
					{
						text2 = ResourceStrings.StringTable.Cjvtf0fWIq(24192);
					}
				}
				row[global::miroTor.Properties.Resources.TableColmText_PeriodOfValidity] = text2;
				// The stored date text is parsed with a fixed format and re-formatted for display.
				// If parsing or formatting throws, the raw text is kept.
				string dateText = license.DateText;
				try
				{
					DateTimeFormatting.DateTimeParser parser = new DateTimeFormatting.DateTimeParser();
					DateTime dateTime = parser.ParseDateWithFixedFormat(dateText);
					dateText = parser.FormatDate(dateTime);
				}
				catch
				{
				}
				row[global::miroTor.Properties.Resources.TableColmText_Date] = dateText;
				string text3 = global::miroTor.Properties.Resources.LicText_FullVersion;
				// Tier 0 keeps the full-version text. Otherwise Tier equal to Year selects the
				// update wording and any other value selects the upgrade wording. With
				// dependencies present, that wording is appended between two table strings after
				// the full-version text; without them, it replaces the text.
				if (license.Tier != 0)
				{
					if (license.Dependencies != null && license.Dependencies.Count > 0)
					{
						if (!(license.Tier == license.Year))
						{
							text3 = text3 + ResourceStrings.StringTable.Cjvtf0fWIq(31786) + global::miroTor.Properties.Resources.LicText_BasicPlusUpgrade + ResourceStrings.StringTable.Cjvtf0fWIq(31794);
						}
						else
						{
							text3 = text3 + ResourceStrings.StringTable.Cjvtf0fWIq(31786) + global::miroTor.Properties.Resources.LicText_BasicPlusUpdate + ResourceStrings.StringTable.Cjvtf0fWIq(31794);
						}
					}
					else
					{
						if (!(license.Tier == license.Year))
						{
							text3 = global::miroTor.Properties.Resources.LicText_Upgrade;
						}
						else
						{
							text3 = global::miroTor.Properties.Resources.LicText_Update;
						}
					}
				}
				row[global::miroTor.Properties.Resources.TableColmText_Update] = text3;
				LicenseRow selectRow = row;
				string tableColmText_Select = global::miroTor.Properties.Resources.TableColmText_Select;
				int value;
				// Bit 0x1000 of StateFlags decides the Select checkbox; for an unsigned value, <=
				// 0 is the same as == 0.
				if ((license.StateFlags & 0x1000u) <= 0u)
				{
					value = 0;
				}
				else
				{
					value = 1;
				}
				selectRow[tableColmText_Select] = value != 0;
				row[global::miroTor.Properties.Resources.TableColmText_UID] = license.Note;
				Table.Rows.Add(row);
			}
		}
		internal LicenseGridHelper()
		{
		}
		/// <summary>
		/// Sets a non-public instance property, named by a string-table entry, on the grid's
		/// runtime type. If no such property is found, nothing happens.
		/// </summary>
		public static void SetGridDoubleBuffered(DataGridView grid, bool enabled)
		{
			Type type = grid.GetType();
			PropertyInfo property = type.GetProperty(ResourceStrings.StringTable.Cjvtf0fWIq(43060), BindingFlags.Instance | BindingFlags.NonPublic);
			if (property != null)
			{
				property.SetValue(grid, enabled, null);
			}
		}
		/// <summary>
		/// In borders, 8 draws the left edge, 4 the top, 2 the right, 1 the bottom, and 0x10 a
		/// filled corner triangle. With gradientWidth 0 or wider than the area, the whole area is a
		/// horizontal gradient. Otherwise, for a width of 300 and a gradientWidth of 100, pixels
		/// 0–99 blend from startColor to endColor and 100–299 are filled solid with endColor.
		/// </summary>
		internal static void PaintGradientFrame(PaintEventArgs args, Size size, int borders, Color startColor, Color endColor, bool gradient, int gradientWidth)
		{
			if (gradient)
			{
				Rectangle rectangle = new Rectangle(0, 0, size.Width, size.Height);
				if (gradientWidth == 0 || gradientWidth > rectangle.Width)
				{
					// Zero-sized rectangles are skipped before any brush is created from them.
					if (rectangle.Width > 0 && rectangle.Height > 0)
					{
						using (LinearGradientBrush brush = new LinearGradientBrush(rectangle, startColor, endColor, LinearGradientMode.Horizontal))
						{
							args.Graphics.FillRectangle(brush, 0, 0, rectangle.Width, rectangle.Height);
						}
					}
				}
				else
				{
					Rectangle rectangle2 = new Rectangle(0, 0, gradientWidth, size.Height);
					Rectangle rectangle3 = new Rectangle(gradientWidth, 0, size.Width - gradientWidth, size.Height);
					if (rectangle2.Width > 0 && rectangle2.Height > 0)
					{
						using (LinearGradientBrush brush2 = new LinearGradientBrush(rectangle2, startColor, endColor, LinearGradientMode.Horizontal))
						{
							args.Graphics.FillRectangle(brush2, 0, 0, rectangle2.Width, rectangle2.Height);
							if (rectangle3.Width > 0 && rectangle3.Height > 0)
							{
								using (LinearGradientBrush brush3 = new LinearGradientBrush(rectangle3, endColor, endColor, LinearGradientMode.Horizontal))
								{
									args.Graphics.FillRectangle(brush3, rectangle3);
								}
							}
						}
					}
				}
			}
			if ((borders & 0x10) != 0)
			{
				using (Brush brush4 = new SolidBrush(Launcher.Startup2.GetAppState().GetThemeSettings().GetBorderColor()))
				{
					Point[] points = new Point[3]
					{
						new Point(0, 0),
						new Point(6, 0),
						new Point(0, 6)
					};
					args.Graphics.FillPolygon(brush4, points);
				}
			}
			// Returns early when no edge bit is set, so no pen is made.
			if ((borders & 0xF) == 0)
			{
				return;
			}
			using (Pen pen = new Pen(new SolidBrush(Launcher.Startup2.GetAppState().GetThemeSettings().GetBorderColor())))
			{
				pen.Width = 1f;
				// Using width - 1 and height - 1 keeps the right and bottom lines on the last
				// pixel inside the area: a 200 by 50 area draws them at x 199 and y 49.
				int num = size.Width - 1;
				int num2 = size.Height - 1;
				if ((borders & 8) != 0)
				{
					args.Graphics.DrawLine(pen, 0, 0, 0, num2);
				}
				if ((borders & 4) != 0)
				{
					args.Graphics.DrawLine(pen, 0, 0, num, 0);
				}
				if ((borders & 2) != 0)
				{
					args.Graphics.DrawLine(pen, num, 0, num, num2);
				}
				if ((borders & 1) != 0)
				{
					args.Graphics.DrawLine(pen, 0, num2, num, num2);
				}
			}
		}
	}
}
