/*
 * A dialog view model edits the points of one chart: the chart at position index_in_charts in the
 * parent GraphView's Items collection. The add and edit commands open fmEditPoint to get a point.
 * Each command then changes the chart in place and copies its points into the chart field of the
 * last listSettings entry. It then points Items at the chart so the grid refreshes.
 * SelectedGridIndex starts at -1 and enables the delete, edit, up and down commands.
 * DoubleConverter formats doubles as text for display and parses text back.
 */
using System;
using RetBase.NotifyPropertyChanged;
using System.Windows.Input;
using DranoVan.Windows.Base;
using System.Collections.Generic;
using System.Windows;
using DranoVan.Windows;

namespace DalriRex.GraphView
{
    public class DataDialogModel : ViewModelBase
	{
		GraphView _parent;
		int index_in_charts;
		/// <summary>
		/// The point commands dereference _parent, so a dialog built with the default null parent
		/// cannot run them.
		/// </summary>
		public DataDialogModel(GraphView parent = null, int index_in_charts = 0)
		{
			_parent = parent;
			this.index_in_charts = index_in_charts;
		}
		string textX;
		string textY;
		string graphName;

		public string TextX { get { return textX; } set { if (textX != value) { textX = value; RaisePropertyChanged("TextX"); } } }
		public string TextY { get { return textY; } set { if (textY != value) { textY = value; RaisePropertyChanged("TextY"); } } }

		public string GraphName { get { return graphName; } set { if (graphName != value) { graphName = value; RaisePropertyChanged("GraphName"); } } }

		IList<PointEx> items;

		public IList<PointEx> Items { get { return items; } set { if (items != value) { items = value; RaisePropertyChanged("Items"); } } }

		RelayCommand _AddPointCommand;
		public ICommand AddPointCommand
		{
			get
			{
				// Each command is created on first access and then reused; its CanExecute lambda
				// reads the matching Can property every time it is queried.
				if (_AddPointCommand == null)
					_AddPointCommand = new RelayCommand(OnAddPointExecute,
					   param => CanAddPoint);
				return _AddPointCommand;
			}
		}

		public void OnAddPointExecute(object parameter)
		{
			PointEx p;
			// In rectangular mode, the dialog gets the current axis bounds, both axis names and a
			// (0,0) starting point; in polar mode, it gets the maximum radius instead of the
			// bounds. A null result leaves the chart unchanged.
			if (!_parent.Items.isPolar) p = fmEditPoint.GetNumber(_parent.Items.MinX, _parent.Items.MaxX, _parent.Items.MinY, _parent.Items.MaxY,_parent.ViewModel.OXName,_parent.ViewModel.OYName, new PointEx(0, 0));
			else p = fmEditPoint.GetNumber(_parent.Items.MaxPolar, _parent.Items.isPolar,_parent.ViewModel.OXName,_parent.ViewModel.OYName, new PointEx(0, 0));

			if (p != null)
			{
				// Items must hold a Charts instance, or this cast throws InvalidCastException.
				Chart c = ((Charts)_parent.Items)[index_in_charts];
				c.Add(p);
				// A new list copies the chart's point references, so later changes to the chart's
				// membership do not reach this settings entry until the next command copies it
				// again.
				_parent.ViewModel.listSettings[_parent.ViewModel.listSettings.Count-1].chart = new System.Collections.Generic.List<PointEx>(c);
				// Items is already this chart after the first command, so the setter's inequality
				// check skips notification; the explicit RaisePropertyChanged makes the grid
				// reload anyway.
				Items = c;
					RaisePropertyChanged("Items");
			}
		}

		private bool CanAddPoint { get { return true; } }

		int _SelectedGridIndex = -1;

		RelayCommand _DeletePointCommand;
		public ICommand DeletePointCommand
		{
			get
			{
				if (_DeletePointCommand == null)
					_DeletePointCommand = new RelayCommand(OnDeletePointExecute,
					   param => CanDeletePoint);
				return _DeletePointCommand;
			}
		}

		public void OnDeletePointExecute(object parameter)
		{
			if (parameter != null)
			{
				// The parameter must be a boxed int row index, or the cast throws; an index
				// outside the chart makes RemoveAt throw ArgumentOutOfRangeException.
				int pos = (int)parameter;
				Chart c = ((Charts)_parent.Items)[index_in_charts];

				c.RemoveAt(pos);
				_parent.ViewModel.listSettings[_parent.ViewModel.listSettings.Count - 1].chart = new System.Collections.Generic.List<PointEx>(c);
				Items = c;
				RaisePropertyChanged("Items");
			}
		}

		/// <summary>
		/// _SelectedGridIndex starts at -1, so this command stays disabled until a grid row is
		/// selected.
		/// </summary>
		private bool CanDeletePoint { get { return _SelectedGridIndex != -1; } }

		RelayCommand _EditPointCommand;
		public ICommand EditPointCommand
		{
			get
			{
				if (_EditPointCommand == null)
					_EditPointCommand = new RelayCommand(OnEditPointExecute,
					   param => CanEditPoint);
				return _EditPointCommand;
			}
		}

		public void OnEditPointExecute(object parameter)
		{
			if (parameter != null)
			{
				PointEx p;
				int pos = (int)parameter;
				// The selected point is the dialog's starting value; it is read from Items, which
				// the commands set to this same chart.
				if (!_parent.Items.isPolar) p = fmEditPoint.GetNumber(_parent.Items.MinX, _parent.Items.MaxX, _parent.Items.MinY, _parent.Items.MaxY, _parent.ViewModel.OXName, _parent.ViewModel.OYName, Items[pos]);
				else p = fmEditPoint.GetNumber(_parent.Items.MaxPolar, _parent.Items.isPolar, _parent.ViewModel.OXName, _parent.ViewModel.OYName, Items[pos]);

				if (p != null)
				{
					Chart c = ((Charts)_parent.Items)[index_in_charts];
					c[pos] = p;

					// The field is set directly and notified afterwards, so the grid keeps the
					// edited row selected.
					_SelectedGridIndex = pos;
					_parent.ViewModel.listSettings[_parent.ViewModel.listSettings.Count - 1].chart = new System.Collections.Generic.List<PointEx>(c);
					Items = c;
					RaisePropertyChanged("Items");
					RaisePropertyChanged("SelectedGridIndex");
				}
			}
		}

		private bool CanEditPoint { get { return _SelectedGridIndex != -1; } }

		RelayCommand _UpPointCommand;
		public ICommand UpPointCommand
		{
			get
			{
				if (_UpPointCommand == null)
					_UpPointCommand = new RelayCommand(OnUpPointExecute,
					   param => CanUpPoint);
				return _UpPointCommand;
			}
		}

		public void OnUpPointExecute(object parameter)
		{
			if (parameter != null && parameter != null)
			{
				int pos = (int)parameter;

				// Row 0 has nothing above it and is left alone; for pos 3, c[2] and c[3] trade
				// places and the selection follows to row 2.
				if (pos != 0)
				{
					Chart c = ((Charts)_parent.Items)[index_in_charts];
					PointEx p = c[pos - 1];
					PointEx p1 = c[pos];

					c[pos] = p;
					c[pos - 1] = p1;

					_SelectedGridIndex = pos - 1;
					_parent.ViewModel.listSettings[_parent.ViewModel.listSettings.Count - 1].chart = new System.Collections.Generic.List<PointEx>(c);
					Items = c;
					RaisePropertyChanged("Items");
					RaisePropertyChanged("SelectedGridIndex");
				}
			}
		}

		private bool CanUpPoint { get { return _SelectedGridIndex != -1; } }

		RelayCommand _DownPointCommand;
		public ICommand DownPointCommand
		{
			get
			{
				if (_DownPointCommand == null)
					_DownPointCommand = new RelayCommand(OnDownPointExecute,
					   param => CanDownPoint);
				return _DownPointCommand;
			}
		}

		public void OnDownPointExecute(object parameter)
		{
			if (parameter != null && parameter != null)
			{
				int pos = (int)parameter;

				Chart c = ((Charts)_parent.Items)[index_in_charts];

				// The last row cannot move down; in a four-point chart, pos 1 trades places with
				// row 2 and the selection moves to 2.
				if (pos != c.Count - 1)
				{
					PointEx p = c[pos + 1];
					PointEx p1 = c[pos];

					c[pos] = p;
					c[pos + 1] = p1;

					_SelectedGridIndex = pos+1;
					_parent.ViewModel.listSettings[_parent.ViewModel.listSettings.Count - 1].chart = new System.Collections.Generic.List<PointEx>(c);
					Items = c;
					RaisePropertyChanged("Items");
					RaisePropertyChanged("SelectedGridIndex");
				}
			}
		}

		private bool CanDownPoint { get { return _SelectedGridIndex != -1; } }

		public int SelectedGridIndex
		{
			get { return _SelectedGridIndex; }
			set
			{
				if (_SelectedGridIndex != value)
				{
					_SelectedGridIndex = value;
					RaisePropertyChanged("SelectedGridIndex");
				}
			}
		}

		RelayCommand _AddInVisualPointCommand;
		public ICommand AddInVisualPointCommand
		{
			get
			{
				if (_AddInVisualPointCommand == null)
					_AddInVisualPointCommand = new RelayCommand(OnAddInVisualPointExecute,
					   param => CanAddInVisualPoint);
				return _AddInVisualPointCommand;
			}
		}

		public void OnAddInVisualPointExecute(object parameter)
		{
		}

		private bool CanAddInVisualPoint { get { return _parent.VisualizationMode != GraphView.VisualizationModeEnum.None && false; } }

		RelayCommand _DeleteInVisualPointCommand;
		public ICommand DeleteInVisualPointCommand
		{
			get
			{
				if (_DeleteInVisualPointCommand == null)
					_DeleteInVisualPointCommand = new RelayCommand(OnDeleteInVisualPointExecute,
					   param => CanDeleteInVisualPoint);
				return _DeleteInVisualPointCommand;
			}
		}

		public void OnDeleteInVisualPointExecute(object parameter)
		{
			_parent.VisualizationMode = DalriRex.GraphView.GraphView.VisualizationModeEnum.None;
		}

		/// <summary>
		/// Running the command sets the mode to None, which in turn disables this command.
		/// </summary>
		private bool CanDeleteInVisualPoint { get { return _parent.VisualizationMode != GraphView.VisualizationModeEnum.None; } }
	}
    /// <summary>
    /// Convert returns null for anything that is not a double; otherwise it formats with "n2" in
    /// the current culture, e.g. 1234.567 becomes "1,234.57" under en-US.
    /// </summary>
    public class DoubleConverter : System.Windows.Data.IValueConverter
	{
		public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (value == null || value.GetType() != typeof(double))
				return null;

			return ((double)value).ToString("n2");
		}


		public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Null or whitespace-only text converts back to null rather than zero.
			if (value == null) return null;

			if (((string)value).Trim() == "") return null;

			// Where the current culture's decimal mark is a comma, dots become commas before
			// parsing, so "3.5" and "3,5" both parse there; text that is not a number throws
			// FormatException.
			string s = (string)value;
			if (System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == ",") s = s.Replace('.', ',');
			return double.Parse(s);
		}
	}
}
