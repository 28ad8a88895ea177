/*
 * Abstract contract for a string-keyed entry store that also exposes a SystemInfoCollector.
 */
namespace StateStorage;

internal abstract class StateStoreBase
{
	internal abstract bool HasEntry(string p0);

	internal abstract void AddEntry(string p0);

	internal abstract SystemInventory.SystemInfoCollector GetState();

	protected StateStoreBase()
	{
	}
}
