/*
 * Filters shapes and grid cells down to multiple-recurrence items with a non-minimum original
 * date, and returns the filtered cells with extra flag bits set. Expand runs the steps in order:
 * shape cells are wrapped and collected, input cells are filtered and optionally adjusted from the
 * exception list, then flags are added to the collected cells. Both lists are fields that are
 * never cleared, so repeated Expand calls on one instance accumulate.
 */
using Core;
using ExceptionModel;
using Grid;
using RawModel;
using Recurrence;
using Runtime2;
using System;
using System.Collections.Generic;

namespace Scheduling
{
	class RecurrenceExpander : ProcessorBase
	{
		private List<GridCell> shapeCells = new List<GridCell>();

		private List<GridCell> recurringCells = new List<GridCell>();

		private List<ExceptionInfo> exceptions = null;

		private bool alternateMode = false;

		internal RecurrenceExpander(ExpanderContext context, List<ExceptionInfo> exceptionList, bool ignoreExceptions, bool alternate) : base(context)
		{
			exceptions = exceptionList;
			alternateMode = alternate;
			IgnoreExceptions = ignoreExceptions;
		}

		private void CollectShapeCells(List<IShape> shapes)
		{
			// Walking backward stores matches in reverse input order.
			for (int i = shapes.Count - 1; i >= 0; i--)
			{
				GridCell cell = new GridCell(shapes[i]);
				if (cell.Kind == RecurrenceKind.Multiple && cell.OriginalDate != DateTime.MinValue)
				{
					cell.Flags |= 1073741824u;
					shapeCells.Add(cell);
				}
			}
		}

		private void CollectCells(List<GridCell> cells)
		{
			// A null list adds nothing, leaving recurringCells as before.
			if (cells == null)
			{
				return;
			}
			for (int index = cells.Count - 1; index >= 0; index--)
			{
				GridCell cell = cells[index];
				if (cell.Kind == RecurrenceKind.Multiple && cell.OriginalDate != DateTime.MinValue)
				{
					if (!IgnoreExceptions)
					{
						ApplyExceptions(exceptions, cell);
					}
					recurringCells.Add(cell);
				}
			}
		}

		internal List<GridCell> Expand(List<IShape> shapes, List<GridCell> cells)
		{
			CollectShapeCells(shapes);
			CollectCells(cells);
			ApplyFlags();
			return recurringCells;
		}

		internal void ApplyFlags()
		{
			for (int i = 0; i < recurringCells.Count; i++)
			{
				GridCell cell = recurringCells[i];
				cell.Flags |= 2049u;
				// 0x40000000 equals 1073741824, the bit CollectShapeCells sets.
				bool flag = (cell.Flags & 0x40000000) != 0;
				if (!flag)
				{
					continue;
				}
				cell.Flags |= 4096u;
			}
		}
	}
}
