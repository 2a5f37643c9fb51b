// Stand-in for the host program's filter list and filter display dialog (Sherpa), and for the
// Topos utility classes, which are not to be had here.
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace Sherpa.SherpaBSTier
{
	/// <summary>The grid filters in force: column, logical operator, comparison and value.</summary>
	public class ColFilterList
	{
		readonly ArrayList mFilters = new ArrayList();

		public int Count
		{
			get { return mFilters.Count; }
		}

		public void AddFilter(string column, string logicalOperator, string compareOperator, string value)
		{
			mFilters.Add(new string[] { column, logicalOperator, compareOperator, value });
		}

		public void DeleteFilter(string column)
		{
			for (int i = mFilters.Count - 1; i >= 0; i--)
			{
				if (((string[])mFilters[i])[0] == column)
					mFilters.RemoveAt(i);
			}
		}

		public void ClearAllFilters()
		{
			mFilters.Clear();
		}

		public ListViewItem[] BuildListViewFilters()
		{
			ListViewItem[] items = new ListViewItem[mFilters.Count];
			for (int i = 0; i < items.Length; i++)
				items[i] = new ListViewItem((string[])mFilters[i]);
			return items;
		}
	}

	/// <summary>Lists the applied filters and lets the user clear them.</summary>
	public class FilterDisplayDlg : Form
	{
		public delegate void FiltersClearedHandler(object sender, EventArgs e);
		public delegate void FilterDlgClosedHandler(object sender, EventArgs e);
		public event FiltersClearedHandler FiltersClearedEvent;
		public event FilterDlgClosedHandler FilterDlgClosedEvent;

		readonly ListView mList = new ListView();
		readonly Button mBtnClear = new Button();

		public FilterDisplayDlg()
		{
			Text = "Applied Filters";
			ClientSize = new Size(440, 220);
			StartPosition = FormStartPosition.Manual;
			mList.View = View.Details;
			mList.Dock = DockStyle.Fill;
			foreach (string caption in new string[] { "Column", "Logical", "Operator", "Value" })
				mList.Columns.Add(caption, 100);
			mBtnClear.Text = "Clear All Filters";
			mBtnClear.Dock = DockStyle.Bottom;
			mBtnClear.Click += new EventHandler(BtnClear_Click);
			Controls.Add(mList);
			Controls.Add(mBtnClear);
		}

		public void Initialize(ListViewItem[] filters)
		{
			mList.Items.Clear();
			mList.Items.AddRange(filters);
		}

		public void SetStartLocation(Point point)
		{
			Location = point;
		}

		void BtnClear_Click(object sender, EventArgs e)
		{
			mList.Items.Clear();
			if (FiltersClearedEvent != null)
				FiltersClearedEvent(this, EventArgs.Empty);
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			base.OnFormClosed(e);
			if (FilterDlgClosedEvent != null)
				FilterDlgClosedEvent(this, EventArgs.Empty);
		}
	}
}

namespace Topos.Utility
{
	public class Utils
	{
		public static string DateTimeFormatString = "yyyy-MM-dd HH:mm:ss";
	}

	public class ExceptionMessageBox
	{
		/// <summary>Shows the message, the prompt and the messages of the exception and its causes.</summary>
		public static void Show(string message, string prompt, Exception exception)
		{
			StringBuilder text = new StringBuilder(message).AppendLine().AppendLine();
			for (Exception e = exception; e != null; e = e.InnerException)
			{
				text.AppendLine(e.Message);
				Topos.TPDataTier.DataTierException dte = e as Topos.TPDataTier.DataTierException;
				if (dte != null && dte.Detail != null)
					text.AppendLine(dte.Detail);
			}
			text.AppendLine().Append(prompt);
			MessageBox.Show(text.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
	}
}
