using System;
using System.Collections.Generic;
namespace DelimitedText
{
	internal class DelimitedTextParser
	{
		internal DelimitedTextParser()
		{
			Startup.AppBootstrap.Initialize();
		}

		internal static void SplitOnSemicolons(object text, ref List<string> fields)
		{
			DelimitedTextParser.Split(text, ref fields, ';');
		}

		/// <summary>
		/// Splits at a separator followed by a space, e.g. "a; b;c" gives "a" and "b;c". A
		/// separator at the very end is dropped, and empty text yields one empty field.
		/// </summary>
		internal static void Split(object text, ref List<string> fields, char separator)
		{
			CharEnumerator charEnumerator = ((string)text).GetEnumerator();
			// There is always a current field, so the appends below never index an empty list.
			fields.Add("");
			char c = ' ';
			bool flag = false;
			while (charEnumerator.MoveNext())
			{
				// The previous character was a separator. A space closes the field; anything else
				// keeps the separator and that character.
				if (flag)
				{
					flag = false;
					if (charEnumerator.Current == c)
					{
						fields.Add("");
					}
					else
					{
						int last = fields.Count - 1;
						fields[last] += separator.ToString();
						fields[last] += charEnumerator.Current;
					}
				}
				else if (charEnumerator.Current == separator)
				{
					flag = true;
				}
				else
				{
					int num = fields.Count - 1;
					List<string> list = fields;
					int index = num;
					list[index] += charEnumerator.Current;
				}
			}
		}
	}
}
