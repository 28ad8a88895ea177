/*
 * Holds seven internal integer fields that are never set here; the constructor only calls
 * Runtime3.Bootstrap2.Xbm4NnKzK1UWI.
 */
namespace Bootstrap
{
    class StartupState
    {
        internal int ReservedSlot1; 
        internal int ReservedSlot2; 
        internal int ReservedSlot3; 
        internal int ReservedSlot4; 
        internal int ReservedSlot5; 
        internal int ReservedSlot6; 
        internal int ReservedSlot7; 


        internal StartupState()
        {
            Runtime3.Bootstrap2.Xbm4NnKzK1UWI();
        }
    }
}
