// The host example: it does the host program's part and no more. It loads the add-in, connects
// its "Samples File" tier to the result file named on the command line, runs the tier's setup
// (file dialog, then browse dialog) and prints the session data that comes back.
using System;
using System.Data;
using MiriTec.Data;
using Sherpa.SherpaBSTier;
using Topos.ToposExceptions;
using Topos.TPDBConnection;

namespace Host
{
	static class Program
	{
		[STAThread]
		static int Main(string[] args)
		{
			IAddInMgr addInMgr = new AddInManager();
			foreach (string dataType in addInMgr.GetDataTypeList())
				Console.WriteLine("Data type: " + dataType);
			BSTierInfo bsTierInfo = new BSTierInfo();
			bsTierInfo.DataTypeName = "Samples File";
			BSTier bsTier = addInMgr.GetBSTier(bsTierInfo);
			if (args.Length != 1)
			{
				Console.WriteLine("Usage: Host.exe RESULT_FILE");
				return 2;
			}

			bool chosen;
			try
			{
				bsTier.Connect(new DBConnection(System.IO.Path.GetFullPath(args[0])));
				bsTier.TestConnection();
			}
			catch (BSTierException ex)
			{
				Console.WriteLine(ex.Message);
				return 1;
			}
			try
			{
				chosen = bsTier.Setup();
			}
			catch (BSTierException ex)
			{
				Console.WriteLine(ex.Message);
				chosen = false;
			}
			if (!chosen)
			{
				Console.WriteLine("Nothing was chosen.");
				return 0;
			}

			DataSet dataSet = bsTier.Acquire(AcquisitionType.Session);
			foreach (DataRow sample in dataSet.Tables["Samples"].Rows)
			{
				Console.WriteLine("{0}  {1}  {2}", sample["SampleID"], sample["SampleType"], sample["AverageConc"]);
				foreach (DataRow repeat in sample.GetChildRows("Repeats"))
					Console.WriteLine("    Rep {0}: {1}", repeat["RepeatNum"], repeat["Intensity"]);
			}
			return 0;
		}
	}
}
