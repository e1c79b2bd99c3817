/*
 * Lets a DataGrid enter edit mode as soon as a cell is selected, through an attached
 * SingleClickEditMode flag. Setting the flag to true hooks the grid's SelectedCellsChanged event.
 * The handler then starts editing and moves keyboard focus into the content of the newly selected
 * cells.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;


namespace DranoVan.RetomConfig.Base
{
	internal class DataGridSingleClickEditModeBehavior
	{
		public static readonly DependencyProperty AttachedSingleClickEditModeProperty;

		public static void SetSingleClickEditMode(DependencyObject obj, object value)
		{
			obj.SetValue(AttachedSingleClickEditModeProperty, value);
		}

		public static bool GetSingleClickEditMode(DependencyObject obj)
		{
			return (bool)obj.GetValue(AttachedSingleClickEditModeProperty);
		}

		private static void OnAttachedSingleClickEditModePropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
		{
			var dataGrid = dependencyObject as DataGrid;

			if (dataGrid == null)
			{
					return;
			}

			// The property is registered as bool, so the new value is always a bool here. Only a
			// change to true subscribes the handler.
			var newAttachedPropertyValue = (bool)e.NewValue;

			if (newAttachedPropertyValue)
			{
				dataGrid.SelectedCellsChanged += Datagrid_SelectedCellsChanged;
			}
		}

		private static void Datagrid_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
		{
			var dataGrid = sender as DataGrid;

			if (dataGrid != null)
			{
				// BeginEdit acts on the grid's current cell. Focus then goes to the content of
				// each newly selected cell, and cells with no generated content (null) are
				// skipped.
				dataGrid.BeginEdit();

				foreach (var addedCell in e.AddedCells)
				{
					var content = addedCell.Column.GetCellContent(addedCell.Item);
					if (content != null)
					{
						content.Focus();
					}
				}
			}
		}


		static DataGridSingleClickEditModeBehavior()
		{
			if (AttachedSingleClickEditModeProperty == null)
			{
				AttachedSingleClickEditModeProperty =
					DependencyProperty.RegisterAttached(
						"SingleClickEditMode",
						typeof(bool),
						typeof(DataGridSingleClickEditModeBehavior),
						new UIPropertyMetadata(false, OnAttachedSingleClickEditModePropertyChanged));
			}
		}

		/// <summary>
		/// Depth-first search of the visual tree. It checks each child before that child's own
		/// descendants and returns the first element of type T, or null if there is none.
		/// </summary>
		private T GetFirstChildByType<T>(DependencyObject prop) where T : DependencyObject
		{
			for (int i = 0; i < VisualTreeHelper.GetChildrenCount(prop); i++)
			{
				DependencyObject child = VisualTreeHelper.GetChild(prop, i);
				if (child != null)
				{
					var dependencyObject = child as T;
					if (dependencyObject != null)
						return dependencyObject;

					dependencyObject = GetFirstChildByType<T>(child);
					if (dependencyObject != null)
						return dependencyObject;
				}
			}
			return null;
		}

	}
}
