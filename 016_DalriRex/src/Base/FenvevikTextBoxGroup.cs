/*
 * Tracks, per group name, which TextBoxValid is selected, in static state shared across the
 * process, so that selecting a box deselects the previous one in its group. Every instance
 * registers itself on construction and gets a change notification named after the group whenever
 * that group's selection is set.
 */
using RetBase.NotifyPropertyChanged;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using DranoVan.Windows.Controls;

namespace DalriRex.Base
{
	public class FenvevikTextBoxGroup : PropertyChangedBase
	{
		private class stGroups
		{
			public TextBoxValid list;
			public string strName;
		}
		/// <summary>
		/// Entries are found by a linear scan on strName; SetSelected is the only place that adds
		/// them, and none are removed.
		/// </summary>
		private static ObservableCollection<stGroups> listGroups = new ObservableCollection<stGroups>();

		private static ObservableCollection<FenvevikTextBoxGroup> listThis = new ObservableCollection<FenvevikTextBoxGroup>();

		public FenvevikTextBoxGroup()
			: base()
		{
			listThis.Add(this);
		}

		~FenvevikTextBoxGroup()
		{
			listThis.Remove(this);
		}
		public static void SetSelected(string groupName, TextBoxValid item)
		{
			stGroups find = null;
			foreach (var v in listGroups)
			{
				if (v.strName == groupName)
				{
					find = v;
					break;
				}
			}
			if (find == null)
			{
				find = new stGroups();
				listGroups.Add(find);
			}
			else
			{
				// Reselecting the current item only renotifies instances; its Selected flag is
				// left as it is.
				if (find.list == item)
				{
					foreach (var v in listThis)
					{
						if (v != null)
							v.RaisePropertyChanged(groupName);
					}
					return;
				}
				// The previous box is told it is no longer selected before the new one is stored.
				if (find.list != null)
					find.list.Selected = false;
			}
			find.list = item;
			find.strName = groupName;

			foreach (var v in listThis)
			{
				if (v != null)
					v.RaisePropertyChanged(groupName);
			}
		}

		public static void RemoveSelected(string groupName, TextBoxValid item)
		{
			stGroups find = null;
			foreach (var v in listGroups)
			{
				if (v.strName == groupName)
				{
					find = v;
					break;
				}
			}
			if (find != null)
			{
				// Clears the group only if the given item is its current selection; no
				// notification is raised.
				if (find.list == item)
					find.list = null;
			}
		}


		public static TextBoxValid GetSelected(string groupName)
		{
			if (listGroups.Count == 0)
				return null;
			foreach (var v in listGroups)
			{
				if (v.strName == groupName)
				{
					return v.list;
				}
			}
			// An unknown group name yields null, as does a group whose selection was removed.
			return null;
		}
	}

}
