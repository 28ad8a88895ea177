/*
 * Matches comma-separated filter text against an account group's rows, and runs a fixed chain of
 * collection steps under a temporarily switched culture. Both match methods get the group from
 * FindGroup for the filter op, split the text on commas, and return false when no group is found.
 * ReportLocalizedErrors sets the thread culture, runs each step in a set order with a log call
 * before it when Logger is set, and restores the culture in finally.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;

namespace Accounts
{
	internal partial class AccountGroupCollector
	{
		internal bool MatchAnyField(string e, FilterOp l)
		{
			bool num = false;
			AccountGroup group = FindGroup(l);
			List<string> list = new List<string>();
			// The text is split before the null check, so splitting runs even when no group is
			// found.
			DelimitedText.DelimitedTextParser.Split(e, ref list, ',');
			if (group == null)
			{
				return num;
			}
			// For the four part ops, only the part at that position is tested, and only against
			// the first row's number. For example, SecondPart with "a,b" compares "b".
			if (l == FilterOp.FirstPart || l == FilterOp.SecondPart || l == FilterOp.ThirdPart || l == FilterOp.FourthPart)
			{
				int index = 0;
				switch (l)
				{
				case FilterOp.FirstPart:
					index = 0;
					break;
				case FilterOp.SecondPart:
					index = 1;
					break;
				case FilterOp.ThirdPart:
					index = 2;
					break;
				case FilterOp.FourthPart:
					index = 3;
					break;
				}
				if (list.Count > index && group.Rows.Count > 0)
				{
					// A zero number is compared as an empty string instead of being formatted.
					string inputVal = group.Rows[0].Number != 0L ? group.Rows[0].Number.ToString(GetString(2016)) : "";
					num = IsMatch(list[index], inputVal);
				}
				return num;
			}
			// For other ops, the result is true if any part matches any row's number, and the
			// loops stop at the first match.
			for (int i = 0; i < list.Count && !num; i++)
			{
				for (int j = 0; j < group.Rows.Count && !num; j++)
				{
					num = IsMatch(list[i], group.Rows[j].Number.ToString(GetString(2016)));
				}
			}
			return num;
		}

		internal bool MatchEveryRow(string e, FilterOp l)
		{
			bool num = false;
			AccountGroup group = FindGroup(l);
			if (group == null)
			{
				return num;
			}
			List<string> list = new List<string>();
			DelimitedText.DelimitedTextParser.Split(e, ref list, ',');
			// The result is true once any part matches any selected column of any row. An empty
			// list or a group with no rows gives false.
			for (int i = 0; i < list.Count && !num; i++)
			{
				for (int j = 0; j < group.Rows.Count && !num; j++)
				{
					for (int k = 0; k < group.ColumnIndexes.Count && !num; k++)
					{
						string text = group.Rows[j].Fields[group.ColumnIndexes[k]];
						num = IsMatch(text, list[i]);
					}
				}
			}
			return num;
		}

		internal void ReportLocalizedErrors()
		{
			// The culture is saved here so finally can restore it even if a step throws.
			CultureInfo currentCulture = Thread.CurrentThread.CurrentCulture;
			try
			{
				Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture(GetString(3046));
				if (Logger != null)
				{
					((Logging.ILogger)Logger).LogMessage(108001, "");
				}
				CollectOverview();
				if (Logger != null)
				{
					((Logging.ILogger)Logger).LogMessage(108002, "");
				}
				CollectSettings();
				if (Logger != null)
				{
					((Logging.ILogger)Logger).LogMessage(108003, "");
				}
				CollectDiskTables();
				if (Logger != null)
				{
					((Logging.ILogger)Logger).LogMessage(108004, "");
				}
				CollectNetworkTables();
				if (Logger != null)
				{
					((Logging.ILogger)Logger).LogMessage(108005, "");
				}
				CollectTables();
				if (Logger != null)
				{
					((Logging.ILogger)Logger).LogMessage(108006, "");
				}
				CollectTableColumns();
				if (Logger != null)
				{
					((Logging.ILogger)Logger).LogMessage(108007, "");
				}
				Load();
				if (Logger != null)
				{
					((Logging.ILogger)Logger).LogMessage(108008, "");
				}
				CollectSingleTable();
				if (Logger != null)
				{
					((Logging.ILogger)Logger).LogMessage(108009, "");
				}
				CollectAccountGroups();
			}
			finally
			{
				Thread.CurrentThread.CurrentCulture = currentCulture;
			}
		}
	}
}
