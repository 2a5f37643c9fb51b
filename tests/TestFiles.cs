using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using MiriTec.Data;
using Sherpa.SherpaBSTier;
using Topos.TPDBConnection;
using Xunit;

// The Windows Forms tests share one display and one message loop.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MiriTec.Data.Tests
{
	/// <summary>Small result files, and a tier that the add-in manager gives and the host connects.</summary>
	static class TestFiles
	{
		public const string Header = "\"Sample ID\",\"Time Stamp\",\"Sample Type\",\"Average Conc.\",\"%RSD Conc.\",\"Conc. Units\"," +
			"\"Average Intensity\",\"%RSD Intensity\",\"Sample Wt.\",\"Sample Vol.\",\"Instrumental Diln.\",\"Rep 1\",\"Rep 2\",\"Rep 3\"";

		public static readonly string Dir = Path.Combine(Path.GetTempPath(), "miritec-data-tests");

		public static string Write(string name, string header, params string[] rows)
		{
			Directory.CreateDirectory(Dir);
			string path = Path.Combine(Dir, name);
			File.WriteAllLines(path, new[] { header }.Concat(rows));
			return path;
		}

		/// <summary>A sample whose repeats are conc*1000 - 1, conc*1000 and conc*1000 + 1.</summary>
		public static string Row(string id, string type, double conc)
		{
			double intensity = conc * 1000;
			return string.Format(CultureInfo.InvariantCulture, "\"{0}\",\"2026-11-02 10:00:00\",{1},{2},1.5,mg/L,{3},0.9,1,50,1,{4},{3},{5}",
				id, type, conc, intensity, intensity - 1, intensity + 1);
		}

		/// <summary>Line positions 1-3 in the first file, 4-6 in the second.</summary>
		public static string[] Two()
		{
			return new[]
			{
				Write("1-standards.csv", Header, Row("Blank", "Blank", 0.5), Row("Std 1", "Standard", 1), Row("Std 2", "Standard", 5)),
				Write("2-samples.csv", Header, Row("River A", "Sample", 0.7), Row("River B", "Sample", 1.2), Row("QC", "QC", 2.5)),
			};
		}

		/// <summary>A file whose header names a caption that SampleFile does not know.</summary>
		public static string WithUnknownCaption()
		{
			return Write("operator.csv", Header.Replace("\"Conc. Units\"", "\"Operator\""), Row("Blank", "Blank", 0.5));
		}

		/// <summary>One column's values, row by row.</summary>
		public static object[] Column(DataTable table, string column)
		{
			return table.Rows.Cast<DataRow>().Select(row => row[column]).ToArray();
		}

		public static BSTier Tier(params string[] files)
		{
			BSTierInfo bsTierInfo = new BSTierInfo();
			bsTierInfo.DataTypeName = "Samples File";
			BSTier bsTier = new AddInManager().GetBSTier(bsTierInfo);
			bsTier.Connect(new DBConnection(files[0]));
			foreach (string file in files)
				((FileParams)bsTier.SetupParams).FileListAdd(file);
			return bsTier;
		}
	}
}
