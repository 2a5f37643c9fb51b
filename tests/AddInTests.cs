/*
 * Checks the add-in with xUnit. The manager offers one tier, found by its exact name. A tier's
 * connection test passes only when its file exists. Browser parameters written by Save read back
 * through a BinaryFormatter. The helpers turn sample IDs into bracketed, comma-separated lists.
 */
using System.Collections;
using System.Data;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Sherpa.SherpaBSTier;
using Topos.DatabaseTypes;
using Topos.ToposExceptions;
using Xunit;

namespace MiriTec.Data.Tests
{
	public class AddInTests
	{
		[Fact]
		public void AddInManagerOffersOnlyTheSamplesFileTier()
		{
			IAddInMgr addInMgr = new AddInManager();
			Assert.Equal(new ArrayList { "Samples File" }, addInMgr.GetDataTypeList());
			Assert.IsType<BSTSamplesFile>(addInMgr.GetBSTier(new BSTierInfo { DataTypeName = "Samples File" }));
			// The same name in lower case finds no tier, so the lookup is case-sensitive.
			Assert.Null(addInMgr.GetBSTier(new BSTierInfo { DataTypeName = "samples file" }));
			Assert.Equal(new byte[64], addInMgr.GetWhat());
		}

		[Fact]
		public void TestConnectionPassesForAnExistingFileOnly()
		{
			BSTier bsTier = TestFiles.Tier(TestFiles.Two());
			bsTier.TestConnection();
			Assert.Equal(new[] { ProviderType.file }, bsTier.GetProviderList());

			BSTier missing = TestFiles.Tier(Path.Combine(TestFiles.Dir, "missing.csv"));
			Assert.Throws<BSTierException>(() => missing.TestConnection());
		}

		[Fact]
		public void SavedBrowserParamsReadBack()
		{
			SampleBrowserParam saved = new SampleBrowserParam { SampleType = "Standard", UserName = "lab1" };
			saved.SampleIDs.Add(2);
			saved.SampleIDs.Add(5);
			MemoryStream stream = new MemoryStream();
			saved.Save(stream);
			stream.Position = 0;
			SampleBrowserParam read = (SampleBrowserParam)new BinaryFormatter().Deserialize(stream);
			Assert.Equal("Standard", read.SampleType);
			Assert.Equal("lab1", read.UserName);
			Assert.Equal(new ArrayList { 2, 5 }, read.SampleIDs);

			// A stream that cannot be written must surface as a BSTierException, not as the
			// stream's own error.
			Assert.Throws<BSTierException>(() => saved.Save(new MemoryStream(new byte[0], false)));
		}

		[Fact]
		public void WhereListHelpers()
		{
			DataTable table = new DataTable();
			table.Columns.Add("ID", typeof(int));
			table.Rows.Add(3);
			table.Rows.Add(7);
			ArrayList ids = AddInUtils.BuildSampleIDList(table, "ID");
			Assert.Equal(new ArrayList { 3, 7 }, ids);
			// A column the table lacks gives null rather than an exception.
			Assert.Null(AddInUtils.BuildSampleIDList(table, "Name"));
			// Each list ends with a space. In the text form every item is quoted, numbers included
			// (7 becomes '7'), and an embedded quote is doubled; an empty list gives null in both
			// forms.
			Assert.Equal("(3,7) ", AddInUtils.BuildWhereList(ids));
			Assert.Equal("('O''Brien','7') ", AddInUtils.BuildWhereListText(new ArrayList { "O'Brien", 7 }));
			Assert.Null(AddInUtils.BuildWhereList(new ArrayList()));
			Assert.Null(AddInUtils.BuildWhereListText(new ArrayList()));
		}
	}
}
