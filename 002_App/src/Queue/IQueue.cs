using System.Collections.Generic;

namespace Queue
{
	/// <summary>
	/// Contract for a collection of ExpiryReminders.ExpiryNotice items.
	/// </summary>
	internal interface IQueue
	{
		void Clear();

		void AddRange(List<ExpiryReminders.ExpiryNotice> notices);

		int GetCount();
	}
}
