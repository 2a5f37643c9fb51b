/*
 * Tests of what a tier reads from the TestFiles CSVs. GetBrowserData lists every sample with a
 * line position counted across files, and Acquire(Session) keeps the positions in SampleIDs with
 * their repeats as child rows. Detail adds to the held data set, and Detail fails on a new tier.
 */
using System.Data;
using System.Linq;
using Sherpa.SherpaBSTier;
using Topos.ToposExceptions;
using Xunit;

namespace MiriTec.Data.Tests
{
	public class SessionTests
	{
		[Fact]
		public void BrowserDataCountsLinesAcrossFiles()
		{
			DataTable samples = TestFiles.Tier(TestFiles.Two()).GetBrowserData().Tables["Samples"];
			Assert.Equal(new object[] { "Blank", "Std 1", "Std 2", "River A", "River B", "QC" }, TestFiles.Column(samples, "SampleID"));
			// Positions continue from 4 in the second file rather than starting again at 1.
			Assert.Equal(new object[] { 1, 2, 3, 4, 5, 6 }, TestFiles.Column(samples, "LinePos"));
			Assert.Equal(new System.DateTime(2026, 11, 2, 10, 0, 0), samples.Rows[0]["TimeStamp"]);
		}

		[Fact]
		public void UnknownHeaderCaptionIsRefused()
		{
			Assert.Throws<BSTierException>(() => TestFiles.Tier(TestFiles.WithUnknownCaption()).GetBrowserData());
		}

		[Fact]
		public void SessionDataHoldsOnlyTheChosenLinesWithTheirRepeats()
		{
			BSTier bsTier = TestFiles.Tier(TestFiles.Two());
			FileParams fileParams = (FileParams)bsTier.SetupParams;
			// Positions 2 and 5 are Std 1 in the first file and River B in the second.
			fileParams.SampleIDs.Add(2);
			fileParams.SampleIDs.Add(5);

			DataSet dataSet = bsTier.Acquire(AcquisitionType.Session);
			DataTable samples = dataSet.Tables["Samples"];
			Assert.Equal(new object[] { "Std 1", "River B" }, TestFiles.Column(samples, "SampleID"));
			DataRow[] repeats = samples.Rows[1].GetChildRows("Repeats");
			Assert.Equal(new object[] { 1, 2, 3 }, repeats.Select(r => r["RepeatNum"]).ToArray());
			// River B's concentration is 1.2, so its intensity is 1200 and its repeats are 1199,
			// 1200 and 1201.
			Assert.Equal(new object[] { 1199.0, 1200.0, 1201.0 }, repeats.Select(r => r["Intensity"]).ToArray());

			// Detail adds to the data set already held.
			Assert.Same(dataSet, bsTier.Acquire(AcquisitionType.Detail));
			// Detail appends the same two samples again, so row 3 is the second River B, which
			// keeps its three repeats.
			Assert.Equal(new object[] { "Std 1", "River B", "Std 1", "River B" }, TestFiles.Column(samples, "SampleID"));
			Assert.Equal(3, samples.Rows[3].GetChildRows("Repeats").Length);
			bsTier.Acquire(AcquisitionType.Requery);
			// After Requery, browsing on this tier fails.
			Assert.Throws<BSTierException>(() => bsTier.GetBrowserData());
		}

		[Fact]
		public void ASampleWithoutRepeatsIsKept()
		{
			// Keeping 11 fields drops the Rep 1 to Rep 3 values, leaving a line with no repeats.
			string noRepeats = string.Join(",", TestFiles.Row("Spike", "Sample", 3).Split(',').Take(11));
			BSTier bsTier = TestFiles.Tier(TestFiles.Write("spike.csv", TestFiles.Header, TestFiles.Row("Blank", "Blank", 0.5), noRepeats));
			Assert.Equal(new object[] { 1, 2 }, TestFiles.Column(bsTier.GetBrowserData().Tables["Samples"], "LinePos"));
			((FileParams)bsTier.SetupParams).SampleIDs.Add(2);
			DataTable samples = bsTier.Acquire(AcquisitionType.Session).Tables["Samples"];
			Assert.Equal(new object[] { "Spike" }, TestFiles.Column(samples, "SampleID"));
			Assert.Empty(samples.Rows[0].GetChildRows("Repeats"));
		}

		[Fact]
		public void DetailNeedsAHeldDataSet()
		{
			Assert.Throws<BSTierException>(() => TestFiles.Tier(TestFiles.Two()).Acquire(AcquisitionType.Detail));
		}
	}
}
