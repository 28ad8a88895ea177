/*
 * Models an entry with a timestamp that recolours itself and sets a localized hint based on the
 * days left before that timestamp. It also builds a display name from the timestamp, from a
 * Start/Length pair, or from a two-part dotted Path.
 */
using System;
using System.Drawing;
using Licensing3;
using Localization2;
using ReminderBaseNamespace;

namespace ExpiryReminders
{
	internal class ExpiryNotice : StyledEntry
	{
		internal DateTime CreatedOn;

		internal ExpiryNotice(string name, string value)
			: base(name, value)
		{
			// Ticks zero equals DateTime.MinValue, which GetQualifiedName treats as "no
			// timestamp".
			CreatedOn = new DateTime(0L);
		}

		internal ExpiryNotice(string name, int first, int second, int third, int fourth, DateTime createdOn)
			: base(name, first, second, third, fourth)
		{
			CreatedOn = new DateTime(0L);
			CreatedOn = createdOn;
		}

		internal ExpiryNotice(string name, string first, string second, int third, int fourth)
			: base(name, first, second, third, fourth)
		{
			CreatedOn = new DateTime(0L);
		}

		internal void UpdateStatus(ExpiryNotice other)
		{
			CreatedOn = other.CreatedOn;
			// Days truncates, so 1 day 23 hours gives Days 1. Ticks is at or below zero once the
			// moment has passed.
			TimeSpan remaining = other.CreatedOn - DateTime.Now;
			if (remaining.Ticks <= 0)
			{
				ForeColor = Color.Red.ToArgb();
				Hint = string.Format((string)ResourceNamespace.Messages.S5glbBlK97());
				return;
			}
			if (remaining.Days == 0)
			{
				ForeColor = Color.Red.ToArgb();
				Hint = string.Format((string)ResourceNamespace.Messages.uW2luATtfO());
				return;
			}
			if (remaining.Days == 1)
			{
				ForeColor = Color.Red.ToArgb();
				Hint = string.Format((string)ResourceNamespace.Messages.aNJlTiDTLw(), remaining.Days);
				return;
			}
			if (remaining.Days <= 3)
			{
				ForeColor = Color.Red.ToArgb();
				Hint = string.Format((string)ResourceNamespace.Messages.nQ8lKZfXJf(), remaining.Days);
				return;
			}
			if (remaining.Days <= 10)
			{
				ForeColor = Color.Tomato.ToArgb();
				Hint = string.Format((string)ResourceNamespace.Messages.nQ8lKZfXJf(), remaining.Days);
				return;
			}
			// Beyond 31 days, ForeColor and Hint are left as they were.
			if (remaining.Days <= 31)
			{
				ForeColor = Color.Yellow.ToArgb();
				Hint = string.Format((string)ResourceNamespace.Messages.nQ8lKZfXJf(), remaining.Days);
			}
		}

		internal override string GetQualifiedName()
		{
			string text = (string)Path;
			// The timestamp branch wins over Start/Length even when both are set.
			if (CreatedOn != DateTime.MinValue)
			{
				text = (string)ResourceLookup.RVJCSRliqt(3170);
			}
			else if (Start != 0 && Length != 0)
			{
				text = (string)LicenseDocumentBuilder.FormatDuration(Start, Length);
			}
			else
			{
				// Empty parts are dropped, so "a..b" still yields two parts, while "a.b.c" yields
				// three and keeps Path.
				string[] array = ((string)Path).Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
				if (array.Length == 2)
				{
					text = (string)LicenseDocumentBuilder.FormatRange(array[0], array[1]);
				}
			}
			return text;
		}
	}
}
