// Stand-in for Infragistics' UltraGrid, a commercial control that is not to be had here: a caption
// over a DataGridView, with the members that the add-in calls. It shows one DataTable, keeps each
// grid row tied to its DataRow, and applies column filters by marking the rows that fail them
// (shown greyed). A right click on a column header lists that column's values to filter on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Infragistics.Win
{
	public enum DefaultableBoolean { Default, True, False }
	public enum UIElementBorderStyle { Default, Inset }
}

namespace Infragistics.Win.UltraWinGrid
{
	public enum HeaderClickAction { Default, SortSingle }
	/// <summary>
	/// Only AppearancesOnly exists in this stub, and RowFilterAction is never read, so filtered-out
	/// rows always stay visible and greyed. UltraGrid also has values that hide or disable those
	/// rows.
	/// </summary>
	public enum RowFilterAction { AppearancesOnly }
	public enum Activation { AllowEdit, NoEdit }
	public enum FilterLogicalOperator { And, Or }
	public enum FilterComparisionOperator
	{
		Equals, NotEquals, GreaterThan, GreaterThanOrEqualTo, LessThan, LessThanOrEqualTo, Like, NotLike,
		Match, DoesNotMatch, StartsWith, DoesNotStartWith, EndsWith, DoesNotEndWith, Contains, DoesNotContain, Custom
	}

	public delegate void InitializeLayoutEventHandler(object sender, InitializeLayoutEventArgs e);
	public delegate void AfterSelectChangeEventHandler(object sender, AfterSelectChangeEventArgs e);
	public delegate void AfterRowFilterChangedEventHandler(object sender, AfterRowFilterChangedEventArgs e);

	public class InitializeLayoutEventArgs : EventArgs { }
	public class AfterSelectChangeEventArgs : EventArgs { }

	public class AfterRowFilterChangedEventArgs : EventArgs
	{
		public AfterRowFilterChangedEventArgs(UltraGridColumn column, ColumnFilter newColumnFilter)
		{
			Column = column;
			NewColumnFilter = newColumnFilter;
		}

		public UltraGridColumn Column { get; private set; }
		public ColumnFilter NewColumnFilter { get; private set; }
	}

	public class UltraGrid : Control, ISupportInitialize
	{
		readonly Label mCaption = new Label();
		readonly DataGridView mView = new DataGridView();
		DataTable mTable;
		bool mSelecting;

		public event InitializeLayoutEventHandler InitializeLayout;
		public event AfterSelectChangeEventHandler AfterSelectChange;
		public event AfterRowFilterChangedEventHandler AfterRowFilterChanged;

		public UltraGrid()
		{
			DisplayLayout = new UltraGridLayout(this);
			Rows = new RowsCollection(this);
			Selected = new Selected(this);
			mCaption.Dock = DockStyle.Top;
			mCaption.TextAlign = ContentAlignment.MiddleCenter;
			mView.Dock = DockStyle.Fill;
			mView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			mView.AllowUserToAddRows = false;
			mView.AllowUserToDeleteRows = false;
			mView.SelectionChanged += delegate
			{
				if (!mSelecting && AfterSelectChange != null)
					AfterSelectChange(this, new AfterSelectChangeEventArgs());
			};
			mView.ColumnHeaderMouseClick += new DataGridViewCellMouseEventHandler(View_ColumnHeaderMouseClick);
			Controls.Add(mView);
			Controls.Add(mCaption);
		}

		public UltraGridLayout DisplayLayout { get; private set; }
		public RowsCollection Rows { get; private set; }
		public Selected Selected { get; private set; }

		internal DataGridView View
		{
			get { return mView; }
		}

		public object DataSource
		{
			get { return mTable; }
			set
			{
				// Only a DataTable binds in this stub: a DataSet or any other source leaves the
				// grid with no columns or rows. Only band 0 ever gets columns. UltraGrid accepts
				// those sources and adds a band for each level of relations.
				mTable = value as DataTable;
				ColumnsCollection columns = new ColumnsCollection();
				// Rebuilding the rows makes the first one current and selected, which is not the
				// user's choice.
				SelectQuietly(delegate
				{
					mView.Rows.Clear();
					mView.Columns.Clear();
					if (mTable != null)
					{
						foreach (DataColumn col in mTable.Columns)
						{
							DataGridViewColumn viewCol = mView.Columns[mView.Columns.Add(col.ColumnName, col.ColumnName)];
							viewCol.ValueType = col.DataType;
							// HeaderClickAction is read only here, when a source is assigned, so
							// changing it later has no effect until the next DataSource
							// assignment, unlike UltraGrid.
							viewCol.SortMode = DisplayLayout.Override.HeaderClickAction == HeaderClickAction.SortSingle
								? DataGridViewColumnSortMode.Automatic : DataGridViewColumnSortMode.NotSortable;
							columns.Add(new UltraGridColumn(col, viewCol));
						}
						foreach (DataRow row in mTable.Rows)
							mView.Rows[mView.Rows.Add(row.ItemArray)].Tag = row;
					}
					mView.ClearSelection();
				});
				DisplayLayout.Bands[0].Columns = columns;
				Rows.ColumnFilters = new ColumnFiltersCollection(this);
				if (InitializeLayout != null)
					InitializeLayout(this, new InitializeLayoutEventArgs());
			}
		}

		protected override void OnTextChanged(EventArgs e)
		{
			mCaption.Text = Text;
			base.OnTextChanged(e);
		}

		public void BeginInit() { }
		public void EndInit() { }

		/// <summary>Changes the selection without raising AfterSelectChange, which is for the user's changes.</summary>
		internal void SelectQuietly(Action change)
		{
			mSelecting = true;
			change();
			mSelecting = false;
		}

		/// <summary>Greys the rows that the column filters leave out.</summary>
		internal void ShowFilters()
		{
			for (int i = 0; i < Rows.Count; i++)
				mView.Rows[i].DefaultCellStyle.ForeColor = Rows[i].IsFilteredOut ? Color.Gray : Color.Empty;
			mView.Invalidate();
		}

		internal void OnRowFilterChanged(ColumnFilter filter)
		{
			ShowFilters();
			if (AfterRowFilterChanged != null)
				AfterRowFilterChanged(this, new AfterRowFilterChangedEventArgs(filter.Column, filter));
		}

		void View_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
		{
			// Filtering is offered only through this right-click menu, in place of UltraGrid's
			// header filter drop-down. Each distinct value gives one item, and choosing it adds an
			// Equals condition. Picking 5, then 7 on one column, under the default And, leaves
			// every row failing.
			if (e.Button != MouseButtons.Right || DisplayLayout.Override.AllowRowFiltering != DefaultableBoolean.True)
				return;
			string key = mTable.Columns[e.ColumnIndex].ColumnName;
			ContextMenuStrip menu = new ContextMenuStrip();
			ArrayList values = new ArrayList();
			foreach (DataRow row in mTable.Rows)
			{
				object value = row[key];
				if (values.Contains(value))
					continue;
				values.Add(value);
				menu.Items.Add(Convert.ToString(value), null,
					delegate { Rows.ColumnFilters[key].FilterConditions.Add(FilterComparisionOperator.Equals, value); });
			}
			menu.Show(Cursor.Position);
		}
	}

	public class UltraGridLayout
	{
		readonly UltraGrid mGrid;

		internal UltraGridLayout(UltraGrid grid)
		{
			mGrid = grid;
			Bands = new List<UltraGridBand>();
			Bands.Add(new UltraGridBand());
			Override = new UltraGridOverride();
			RowScrollRegions = new RowScrollRegion[] { new RowScrollRegion(grid) };
		}

		public List<UltraGridBand> Bands { get; private set; }
		public UltraGridOverride Override { get; private set; }
		public RowScrollRegion[] RowScrollRegions { get; private set; }

		public UIElementBorderStyle BorderStyle
		{
			get { return mGrid.View.BorderStyle == System.Windows.Forms.BorderStyle.Fixed3D ? UIElementBorderStyle.Inset : UIElementBorderStyle.Default; }
			set { mGrid.View.BorderStyle = value == UIElementBorderStyle.Inset ? System.Windows.Forms.BorderStyle.Fixed3D : System.Windows.Forms.BorderStyle.FixedSingle; }
		}

		public void RefreshFilters()
		{
			mGrid.ShowFilters();
		}
	}

	public class UltraGridOverride
	{
		public HeaderClickAction HeaderClickAction { get; set; }
		public DefaultableBoolean AllowRowFiltering { get; set; }
		public RowFilterAction RowFilterAction { get; set; }
	}

	public class RowScrollRegion
	{
		readonly UltraGrid mGrid;

		internal RowScrollRegion(UltraGrid grid)
		{
			mGrid = grid;
		}

		public void ScrollRowIntoView(UltraGridRow row)
		{
			mGrid.View.FirstDisplayedScrollingRowIndex = row.Index;
		}
	}

	public class UltraGridBand
	{
		internal UltraGridBand()
		{
			Columns = new ColumnsCollection();
		}

		public ColumnsCollection Columns { get; internal set; }
	}

	public class ColumnsCollection : List<UltraGridColumn>
	{
		public UltraGridColumn this[string key]
		{
			get { return Find(col => col.Key == key) ?? throw new ArgumentException("No column with the key " + key); }
		}
	}

	public class UltraGridColumn
	{
		readonly DataGridViewColumn mViewCol;

		internal UltraGridColumn(DataColumn col, DataGridViewColumn viewCol)
		{
			Key = col.ColumnName;
			DataType = col.DataType;
			mViewCol = viewCol;
			Header = new ColumnHeader(viewCol);
		}

		public string Key { get; private set; }
		public Type DataType { get; private set; }
		public ColumnHeader Header { get; private set; }

		public string Format
		{
			get { return mViewCol.DefaultCellStyle.Format; }
			set { mViewCol.DefaultCellStyle.Format = value; }
		}

		public int Width
		{
			get { return mViewCol.Width; }
			set { mViewCol.Width = value; }
		}

		public bool Hidden
		{
			get { return !mViewCol.Visible; }
			set { mViewCol.Visible = !value; }
		}

		public Activation CellActivation
		{
			get { return mViewCol.ReadOnly ? Activation.NoEdit : Activation.AllowEdit; }
			set { mViewCol.ReadOnly = value == Activation.NoEdit; }
		}

		public override string ToString()
		{
			return Key;
		}
	}

	public class ColumnHeader
	{
		readonly DataGridViewColumn mViewCol;

		internal ColumnHeader(DataGridViewColumn viewCol)
		{
			mViewCol = viewCol;
		}

		public string Caption
		{
			get { return mViewCol.HeaderText; }
			set { mViewCol.HeaderText = value; }
		}
	}

	public class RowsCollection
	{
		readonly UltraGrid mGrid;

		internal RowsCollection(UltraGrid grid)
		{
			mGrid = grid;
			ColumnFilters = new ColumnFiltersCollection(grid);
		}

		public int Count
		{
			get { return mGrid.View.Rows.Count; }
		}

		/// <summary>Rows in the order shown, sorted or not.</summary>
		public UltraGridRow this[int index]
		{
			// A new wrapper is made on each read, so two reads of one index never give the same
			// object, unlike UltraGrid's persistent row objects.
			get { return new UltraGridRow(mGrid, mGrid.View.Rows[index]); }
		}

		public int FilteredInRowCount
		{
			get
			{
				int count = 0;
				for (int i = 0; i < Count; i++)
				{
					if (!this[i].IsFilteredOut)
						count++;
				}
				return count;
			}
		}

		public ColumnFiltersCollection ColumnFilters { get; internal set; }
	}

	public class UltraGridRow
	{
		readonly UltraGrid mGrid;
		readonly DataGridViewRow mViewRow;

		internal UltraGridRow(UltraGrid grid, DataGridViewRow viewRow)
		{
			mGrid = grid;
			mViewRow = viewRow;
		}

		internal int Index
		{
			get { return mViewRow.Index; }
		}

		public bool Selected
		{
			get { return mViewRow.Selected; }
			set { mGrid.SelectQuietly(delegate { mViewRow.Selected = value; }); }
		}

		public bool IsFilteredOut
		{
			get { return !mGrid.Rows.ColumnFilters.Passes((DataRow)mViewRow.Tag); }
		}

		/// <summary>The row's values as the bound table holds them.</summary>
		public UltraGridCell[] Cells
		{
			get
			{
				// An array in the table's column order, so cells are reached only by position, and
				// each Value is read-only. UltraGrid's cells can also be found by column key and
				// accept new values.
				object[] values = ((DataRow)mViewRow.Tag).ItemArray;
				UltraGridCell[] cells = new UltraGridCell[values.Length];
				for (int i = 0; i < values.Length; i++)
					cells[i] = new UltraGridCell(values[i]);
				return cells;
			}
		}
	}

	public class UltraGridCell
	{
		internal UltraGridCell(object value)
		{
			Value = value;
		}

		public object Value { get; private set; }
	}

	public class Selected
	{
		internal Selected(UltraGrid grid)
		{
			Rows = new SelectedRowsCollection(grid);
		}

		public SelectedRowsCollection Rows { get; private set; }
	}

	public class SelectedRowsCollection
	{
		readonly UltraGrid mGrid;

		internal SelectedRowsCollection(UltraGrid grid)
		{
			mGrid = grid;
		}

		public int Count
		{
			get { return mGrid.View.SelectedRows.Count; }
		}

		public void Clear()
		{
			mGrid.SelectQuietly(mGrid.View.ClearSelection);
		}
	}

	public class ColumnFiltersCollection
	{
		readonly UltraGrid mGrid;
		readonly Hashtable mFilters = new Hashtable();

		internal ColumnFiltersCollection(UltraGrid grid)
		{
			mGrid = grid;
		}

		public ColumnFilter this[string key]
		{
			get
			{
				ColumnFilter filter = (ColumnFilter)mFilters[key];
				if (filter == null)
				{
					filter = new ColumnFilter(mGrid, mGrid.DisplayLayout.Bands[0].Columns[key]);
					mFilters[key] = filter;
				}
				return filter;
			}
		}

		public void ClearAllFilters()
		{
			mFilters.Clear();
			mGrid.ShowFilters();
		}

		internal bool Passes(DataRow row)
		{
			foreach (ColumnFilter filter in mFilters.Values)
			{
				if (!filter.Passes(row))
					return false;
			}
			return true;
		}
	}

	public class ColumnFilter
	{
		internal ColumnFilter(UltraGrid grid, UltraGridColumn column)
		{
			Column = column;
			FilterConditions = new FilterConditionsCollection(grid, this);
		}

		public UltraGridColumn Column { get; private set; }
		public FilterConditionsCollection FilterConditions { get; private set; }
		public FilterLogicalOperator LogicalOperator { get; set; }

		internal bool Passes(DataRow row)
		{
			if (FilterConditions.Count == 0)
				return true;
			bool any = LogicalOperator == FilterLogicalOperator.Or;
			foreach (FilterCondition condition in FilterConditions)
			{
				if (condition.Meets(row, Column.Key) == any)
					return any;
			}
			return !any;
		}
	}

	public class FilterConditionsCollection : IEnumerable
	{
		readonly UltraGrid mGrid;
		readonly ColumnFilter mFilter;
		readonly ArrayList mConditions = new ArrayList();

		internal FilterConditionsCollection(UltraGrid grid, ColumnFilter filter)
		{
			mGrid = grid;
			mFilter = filter;
		}

		public int Count
		{
			get { return mConditions.Count; }
		}

		public FilterCondition Add(FilterComparisionOperator comparisionOperator, object compareValue)
		{
			FilterCondition condition = new FilterCondition(comparisionOperator, compareValue);
			mConditions.Add(condition);
			mGrid.OnRowFilterChanged(mFilter);
			return condition;
		}

		public IEnumerator GetEnumerator()
		{
			return mConditions.GetEnumerator();
		}
	}

	public class FilterCondition
	{
		internal FilterCondition(FilterComparisionOperator comparisionOperator, object compareValue)
		{
			ComparisionOperator = comparisionOperator;
			CompareValue = compareValue;
		}

		public FilterComparisionOperator ComparisionOperator { get; private set; }
		/// <summary>A value, DBNull, or another column of the same row.</summary>
		public object CompareValue { get; private set; }

		internal bool Meets(DataRow row, string key)
		{
			object value = row[key];
			UltraGridColumn otherCol = CompareValue as UltraGridColumn;
			object compare = otherCol != null ? row[otherCol.Key] : CompareValue;
			string text = Convert.ToString(value, CultureInfo.InvariantCulture);
			string pattern = Convert.ToString(compare, CultureInfo.InvariantCulture);
			switch (ComparisionOperator)
			{
			case FilterComparisionOperator.Equals: return Compare(value, compare) == 0;
			case FilterComparisionOperator.NotEquals: return Compare(value, compare) != 0;
			case FilterComparisionOperator.GreaterThan: return Compare(value, compare) > 0;
			case FilterComparisionOperator.GreaterThanOrEqualTo: return Compare(value, compare) >= 0;
			case FilterComparisionOperator.LessThan: return Compare(value, compare) < 0;
			case FilterComparisionOperator.LessThanOrEqualTo: return Compare(value, compare) <= 0;
			case FilterComparisionOperator.Like: return IsLike(text, pattern);
			case FilterComparisionOperator.NotLike: return !IsLike(text, pattern);
			case FilterComparisionOperator.Match: return Regex.IsMatch(text, pattern);
			case FilterComparisionOperator.DoesNotMatch: return !Regex.IsMatch(text, pattern);
			case FilterComparisionOperator.StartsWith: return text.StartsWith(pattern, StringComparison.OrdinalIgnoreCase);
			case FilterComparisionOperator.DoesNotStartWith: return !text.StartsWith(pattern, StringComparison.OrdinalIgnoreCase);
			case FilterComparisionOperator.EndsWith: return text.EndsWith(pattern, StringComparison.OrdinalIgnoreCase);
			case FilterComparisionOperator.DoesNotEndWith: return !text.EndsWith(pattern, StringComparison.OrdinalIgnoreCase);
			case FilterComparisionOperator.Contains: return text.IndexOf(pattern, StringComparison.OrdinalIgnoreCase) >= 0;
			case FilterComparisionOperator.DoesNotContain: return text.IndexOf(pattern, StringComparison.OrdinalIgnoreCase) < 0;
			default: return true;
			}
		}

		/// <summary>Compares in the value's own type where the other converts to it, else as text.</summary>
		static int Compare(object value, object compare)
		{
			bool valueNull = value == null || value is DBNull;
			bool compareNull = compare == null || compare is DBNull;
			if (valueNull || compareNull)
				return valueNull == compareNull ? 0 : (valueNull ? -1 : 1);
			try
			{
				return ((IComparable)value).CompareTo(Convert.ChangeType(compare, value.GetType(), CultureInfo.InvariantCulture));
			}
			catch (Exception)
			{
				return string.Compare(Convert.ToString(value, CultureInfo.InvariantCulture), Convert.ToString(compare, CultureInfo.InvariantCulture), StringComparison.OrdinalIgnoreCase);
			}
		}

		/// <summary>"*" stands for any run of characters and "?" for one.</summary>
		static bool IsLike(string text, string pattern)
		{
			string regex = "^" + Regex.Escape(pattern).Replace(@"\*", ".*").Replace(@"\?", ".") + "$";
			return Regex.IsMatch(text, regex, RegexOptions.IgnoreCase);
		}
	}
}
