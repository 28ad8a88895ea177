/*
 * Holds four integer identifiers for a product: an ID, family, subfamily and edition. Each is
 * exposed through a public property over an internal field that code in the same assembly can also
 * set directly.
 */
namespace miroTor
{
	public class ProductFamily 
	{
        internal int   IdStore;
        internal int   FamilyStore;
        internal int   SubFamilyStore;
        internal int   EditionStore;
		public int ID 
		{
			get { return IdStore; }
			set { IdStore = value; }
		}
		public int Family 
		{
			get { return FamilyStore; }
			set { FamilyStore = value; }
		}
		public int SubFamily 
		{
			get { return SubFamilyStore; }
			set { SubFamilyStore = value; }
		}
		public int Edition 
		{
			get { return EditionStore; }
			set { EditionStore = value; }
		}

		/// <summary>
		/// Leaves all four values at zero.
		/// </summary>
		internal ProductFamily() 
		{
        }

        internal ProductFamily(int _Id, int _Family, int _SubFamily, int _Edition) 
        {
            IdStore        = _Id;
            FamilyStore    = _Family;
            SubFamilyStore = _SubFamily;
            EditionStore   = _Edition;
        }
	}
}
