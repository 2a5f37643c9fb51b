/*
 * Tests drive the browse dialog over a tier built by TestFiles, either shown modelessly through
 * Open or run as a blocking call with AnswerModal answering windows from a timer. They click
 * buttons, select rows and add grid filters, then check the count label, the Get button's text and
 * the SampleIDs list in the tier's setup parameters. AnswerModal must be started before the
 * blocking call (Execute or Setup), because nothing after that call runs until the dialogs close.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using Sherpa.SherpaBSTier;
using Topos.ToposExceptions;
using Topos.Utility;
using Xunit;

namespace MiriTec.Data.Tests
{
	/// <summary>The browse dialog as the tier opens it, shown modelessly so that no test waits on it.</summary>
	public class BrowseTests
	{
		/// <summary>
		/// Show returns at once, so the test keeps control. The tier's own SetupParams is handed
		/// in, and that is the object SampleIDs later reads.
		/// </summary>
		static BrowserSelectDlg Open(BSTier bsTier)
		{
			BrowserSelectDlg dlg = new BrowserSelectDlg(bsTier, bsTier.SetupParams);
			dlg.Show();
			return dlg;
		}

		static T Find<T>(Control parent, string name) where T : Control
		{
			// Controls.Find searches nested children, and Single throws on zero or several
			// matches, so a renamed control fails the test instead of yielding null.
			return (T)parent.Controls.Find(name, true).Single();
		}

		/// <summary>The grid's view, where a user's clicks select rows.</summary>
		static DataGridView View(BrowserSelectDlg dlg)
		{
			return dlg.GridRef.Controls.OfType<DataGridView>().Single();
		}

		/// <summary>
		/// Answers the modal windows that the test opens next: a timer hands the newest open form
		/// to answer until answer returns true.
		/// </summary>
		static void AnswerModal(Func<Form, bool> answer)
		{
			// A Windows Forms timer ticks on the UI thread's message loop, so it still fires while
			// the test is blocked inside a modal call. Returning false keeps it running for the
			// next window.
			Timer timer = new Timer { Interval = 300 };
			timer.Tick += delegate
			{
				// The last open form is the newest one. If none is open yet, this tick does
				// nothing and the next one retries.
				Form form = Application.OpenForms.Cast<Form>().LastOrDefault();
				if (form != null && answer(form))
					timer.Stop();
			};
			timer.Start();
		}

		static ArrayList SampleIDs(BSTier bsTier)
		{
			return ((FileParams)bsTier.SetupParams).SampleIDs;
		}

		[Fact]
		public void BrowseDialogListsTheSamplesOfAllFiles()
		{
			BrowserSelectDlg dlg = Open(TestFiles.Tier(TestFiles.Two()));
			// Two files of three rows each give six rows.
			Assert.Equal(6, dlg.GridRowCount);
			Assert.Equal("6 Records", Find<Label>(dlg, "lblNumSelected").Text);
			Assert.Equal(Utils.DateTimeFormatString, dlg.GridRef.DisplayLayout.Bands[0].Columns["TimeStamp"].Format);
			Assert.True(Find<Button>(dlg, "btnGetAll").Enabled);
			Assert.Equal("Get All", Find<Button>(dlg, "btnGetAll").Text);
			dlg.Close();
		}

		[Fact]
		public void ChosenRowsGiveSortedLinePositions()
		{
			BSTier bsTier = TestFiles.Tier(TestFiles.Two());
			BrowserSelectDlg dlg = Open(bsTier);
			Button getAll = Find<Button>(dlg, "btnGetAll");
			Label numSelected = Find<Label>(dlg, "lblNumSelected");
			DataGridView view = View(dlg);
			view.Sort(view.Columns["LinePos"], System.ComponentModel.ListSortDirection.Descending);
			view.Rows[0].Selected = true;
			view.Rows[4].Selected = true;
			Assert.Equal("2 Selected", numSelected.Text);
			Assert.Equal("Get Selected", getAll.Text);

			// With nothing selected, the label and the button go back to the record count and Get
			// All.
			view.ClearSelection();
			Assert.Equal("6 Records", numSelected.Text);
			Assert.Equal("Get All", getAll.Text);
			Assert.True(getAll.Enabled);

			view.Rows[0].Selected = true;
			view.Rows[4].Selected = true;
			getAll.PerformClick();
			Assert.Equal(new ArrayList { 2, 6 }, SampleIDs(bsTier));
			Assert.True(dlg.GetStatus());
		}

		[Fact]
		public void SelectAllThenGetSelectedTakesEveryRow()
		{
			BSTier bsTier = TestFiles.Tier(TestFiles.Two());
			BrowserSelectDlg dlg = Open(bsTier);
			Find<Button>(dlg, "btnSelectAll").PerformClick();
			Assert.Equal("6 Selected", Find<Label>(dlg, "lblNumSelected").Text);
			Find<Button>(dlg, "btnGetAll").PerformClick();
			Assert.Equal(new ArrayList { 1, 2, 3, 4, 5, 6 }, SampleIDs(bsTier));
			Assert.True(dlg.GetStatus());
		}

		[Fact]
		public void CancelGivesNoStatus()
		{
			BrowserSelectDlg dlg = Open(TestFiles.Tier(TestFiles.Two()));
			Find<Button>(dlg, "btnCancel").PerformClick();
			Assert.False(dlg.GetStatus());
		}

		[Fact]
		public void UnreadableFileShowsItsErrorAndCancels()
		{
			BSTier bsTier = TestFiles.Tier(TestFiles.WithUnknownCaption());
			// The dialog is not shown here, because Execute shows it and blocks.
			BrowserSelectDlg dlg = new BrowserSelectDlg(bsTier, bsTier.SetupParams);
			Form shown = null;
			AnswerModal(form =>
			{
				shown = form;
				form.Close();
				return true;
			});
			dlg.Execute();
			// The window the timer closed is not the browse dialog, so the unreadable file brought
			// up another window, and Execute ended without a status.
			Assert.IsNotType<BrowserSelectDlg>(shown);
			Assert.False(dlg.GetStatus());
		}

		[Fact]
		public void GridFiltersLimitGetAllUntilCleared()
		{
			BSTier bsTier = TestFiles.Tier(TestFiles.Two());
			BrowserSelectDlg dlg = Open(bsTier);
			// Only Std 1 and Std 2 are Standard, at line positions 2 and 3, so Get All takes just
			// those two visible rows.
			dlg.GridRef.Rows.ColumnFilters["SampleType"].FilterConditions.Add(FilterComparisionOperator.Equals, "Standard");
			Assert.Equal("2 Records", Find<Label>(dlg, "lblNumSelected").Text);
			Assert.True(Find<Button>(dlg, "btnShowFilters").Enabled);
			Find<Button>(dlg, "btnGetAll").PerformClick();
			Assert.Equal(new ArrayList { 2, 3 }, SampleIDs(bsTier));

			dlg = Open(bsTier);
			dlg.GridRef.Rows.ColumnFilters["AverageConc"].FilterConditions.Add(FilterComparisionOperator.GreaterThan, 1.0);
			Button showFilters = Find<Button>(dlg, "btnShowFilters");
			// Two clicks give the dialog two owned forms, indexed by opening order below.
			showFilters.PerformClick();
			showFilters.PerformClick();
			Form[] filterDlgs = dlg.OwnedForms;
			Assert.Equal("'1'", filterDlgs[0].Controls.OfType<ListView>().Single().Items[0].SubItems[3].Text);
			// The display form's only button clears the filters, which restores all six records
			// and disables Show Filters.
			filterDlgs[0].Controls.OfType<Button>().Single().PerformClick();
			Assert.Equal("6 Records", Find<Label>(dlg, "lblNumSelected").Text);
			Assert.False(showFilters.Enabled);
			// The newer display dialog closes first.
			filterDlgs[1].Close();
			filterDlgs[0].Close();
			Find<Button>(dlg, "btnGetAll").PerformClick();
			// The earlier result was {2, 3}, so a count of six, not eight, shows that Get replaces
			// SampleIDs rather than adding to it.
			Assert.Equal(6, SampleIDs(bsTier).Count);
		}

		/// <summary>The host's setup: the file dialog, then the browse dialog, each modal and answered from a timer.</summary>
		[Fact]
		public void SetupPicksFilesThenSamples()
		{
			string[] files = TestFiles.Two();
			// The tier starts with only the first file, so the second one can come only from the
			// file dialog.
			BSTier bsTier = TestFiles.Tier(files[0]);
			AnswerModal(form =>
			{
				BrowserSelectDlg dlg = form as BrowserSelectDlg;
				if (dlg == null)
				{
					// The file dialog: both files named in the file name box, the second first.
					form.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text =
						string.Format("\"{0}\" \"{1}\"", files[1], files[0]);
					form.Controls.OfType<Button>().First(b => b.Text == "Open").PerformClick();
					// False keeps the timer running, so the browse dialog that opens next is
					// answered too.
					return false;
				}
				// In unsorted order, rows 1 and 4 are line positions 2 and 5: Std 1 and River B.
				View(dlg).Rows[1].Selected = true;
				View(dlg).Rows[4].Selected = true;
				Find<Button>(dlg, "btnGetAll").PerformClick();
				return true;
			});
			Assert.True(bsTier.Setup());
			// The files come back in their original order, even though the second was named first.
			Assert.Equal(new ArrayList(files), ((FileParams)bsTier.SetupParams).GetFileList);

			System.Data.DataTable samples = bsTier.Acquire(AcquisitionType.Session).Tables["Samples"];
			Assert.Equal(new object[] { "Std 1", "River B" }, TestFiles.Column(samples, "SampleID"));
			Assert.Equal(3, samples.Rows[1].GetChildRows("Repeats").Length);
		}

		[Fact]
		public void CancelledFileDialogEndsTheSetup()
		{
			BSTier bsTier = TestFiles.Tier(TestFiles.Two()[0]);
			AnswerModal(form =>
			{
				// Closing the first window, the file dialog, makes Setup throw instead of
				// returning false.
				form.Close();
				return true;
			});
			BSTierException ex = Assert.Throws<BSTierException>(() => bsTier.Setup());
			Assert.Equal("Cancel was selected. No Files selected", ex.Message);
		}
	}
}
