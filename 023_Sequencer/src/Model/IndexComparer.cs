/*
 * Equality comparer that treats BaseItem-derived items as equal when their Index matches, so LINQ
 * set operations deduplicate by index; nulls equal only each other and hash to 0.
 */
using System;
using System.Collections.Generic;

namespace Sequencer.Model
{
	public class IndexComparer<T> : IEqualityComparer<T> where T : BaseItem
	{
		#region IEqualityComparer<T> Members
		public bool Equals(T itm1, T itm2)
		{
			if (Object.ReferenceEquals(itm1, itm2)) return true;
			if (Object.ReferenceEquals(itm1, null) || Object.ReferenceEquals(itm2, null)) return false;
			return itm1.Index == itm2.Index;
		}
		public int GetHashCode(T itm)
		{
			if (Object.ReferenceEquals(itm, null)) return 0;
			return itm.Index.GetHashCode();
		}
		#endregion
	}
}
