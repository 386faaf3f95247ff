/*
 * Lets a bound grid sort the list in place: ApplySortCore reorders the inner list by one
 * property's values, stores the property and direction, and raises a reset. The binding reads its
 * sorted state back from that stored state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace BrasaTec.Common.Collections
{
	/// <summary>
	/// A BindingList that a DataGridView can sort by clicking a column header.
	/// </summary>
	public class SortableBindingList<T> : BindingList<T>
	{
		bool _isSorted;
		ListSortDirection _sortDirection;
		PropertyDescriptor _sortProperty;

		public SortableBindingList()
		{
		}

		public SortableBindingList(IList<T> list) : base(list)
		{
		}

		protected override bool SupportsSortingCore => true;
		protected override bool IsSortedCore => _isSorted;
		protected override ListSortDirection SortDirectionCore => _sortDirection;
		protected override PropertyDescriptor SortPropertyCore => _sortProperty;

		protected override void ApplySortCore(PropertyDescriptor prop, ListSortDirection direction)
		{
			// Only an inner List<T> can be sorted in place; with any other inner list, neither the
			// order nor the sort state changes.
			var items = Items as List<T>;
			if (items == null)
				return;
			// Values are compared as objects through Comparer<object>.Default, so a null sorts
			// before any value.
			Comparison<T> compare = (a, b) => Comparer<object>.Default.Compare(prop.GetValue(a), prop.GetValue(b));
			// Descending swaps the arguments instead of negating the result, so values 1, 3, 2
			// become 3, 2, 1.
			items.Sort(direction == ListSortDirection.Ascending ? compare : (a, b) => compare(b, a));
			_sortProperty = prop;
			_sortDirection = direction;
			_isSorted = true;
			// Reset makes the grid re-read every row, because any row may have moved.
			OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
		}

		protected override void RemoveSortCore()
		{
			// Removing the sort keeps the current order; the items stay as last sorted.
			_isSorted = false;
			_sortProperty = null;
		}
	}
}
