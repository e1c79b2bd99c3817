/*
 * GroupFigures is itself a Chart of points and also holds a separate list of child charts.
 * Add(Chart), the indexer and GetEnumerator serve the child list, hiding the inherited point
 * members of the same shape. A GroupFigures variable therefore indexes and enumerates charts,
 * while a Chart reference still sees points. Count, Clear and RemoveAt for the child list are
 * reachable only through IList<Chart> or ICollection<Chart>.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace DalriRex.GraphView
{
    public class GroupFigures : Chart, IList<Chart>
	{
		private readonly IList<Chart> _list = new List<Chart>();

		public GroupFigures()
		{
		}
		public int IndexOf(Chart item)
		{
			return _list.IndexOf(item);
		}

		public void Insert(int index, Chart item)
		{
			_list.Insert(index, item);
		}

		public Chart this[int index]
		{
			get { return _list[index]; }
			set { _list[index] = value; }
		}

		public void Add(Chart item)
		{
			_list.Add(item);
		}

		public bool Contains(Chart item)
		{
			return _list.Contains(item);
		}

		public void CopyTo(Chart[] array, int arrayIndex)
		{
			_list.CopyTo(array, arrayIndex);
		}

		public bool IsReadOnly { get { return _list.IsReadOnly; } }

		public bool Remove(Chart item)
		{
			return _list.Remove(item);
		}

		public IEnumerator<Chart> GetEnumerator()
		{
			return _list.GetEnumerator();
		}

		int ICollection<Chart>.Count { get { return _list.Count; } }

		void ICollection<Chart>.Clear()
		{
			_list.Clear();
		}

		void IList<Chart>.RemoveAt(int index)
		{
			_list.RemoveAt(index);
		}

    }
}
