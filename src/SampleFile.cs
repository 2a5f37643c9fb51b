/*
 * Parses one comma-separated result file at a time into the Samples table of a caller's DataSet
 * and, for session reads, a Repeats table. The header picks which known sample fields appear and
 * in what order; the label after them must start with Rep. Browse reads store sample fields plus a
 * running line number. Session reads store only lines listed in SampleIDs, saving each trailing
 * value as a Repeats row tied to its sample's SplID. The FileParams passed in carries the counters
 * from file to file.
 */
using System;
using System.Data;
using Sherpa.DataTierInterface;
using Sherpa.BSTierInterface;
using System.Collections;
using Topos.TPDataTier;

namespace MiriTec.Data
{
	public class  SampleFile : FileTxt, IGetData
	{
		/// <summary>
		/// Prefix that marks the first repeat column in the header.
		/// </summary>
		const string mRepeat = "Rep";
		FileParams mFileParams;
		DataTable mSplTbl;
		DataTable mRepTbl;
		private MakeDataTable mSampleData;
		private MakeDataTable mRepeatData;
		/// <summary>
		/// SplID of the latest session-mode sample row; each Repeats row stores it.
		/// </summary>
		private int mSampleID = 1;
		/// <summary>
		/// Index of SplID in Samples, or -1 if it is absent, in which case repeats are skipped.
		/// </summary>
		int mSplIDOrd;
		/// <summary>
		/// Count of recognized header labels, which is also how many leading tokens of each data
		/// line are sample values.
		/// </summary>
		int mSmplTokenCnt;
		/// <summary>
		/// Maps a header label to its column name, type and null rule; its 11 entries cap how many
		/// sample fields a header can name.
		/// </summary>
		Hashtable mSampleNames;


		public struct MakeTblParams
		{
			public string mFieldName;
			public string mFieldType;
			public bool mAllowNull;
			public MakeTblParams (string fieldName, string fieldType, bool allowNull)
			{
				mFieldName = fieldName;
				mFieldType = fieldType;
				mAllowNull = allowNull;
			}
		}

		public SampleFile(string connection)
			: base (connection)
		{
			mSampleNames = new Hashtable();
			mSampleNames.Add("Sample ID", new MakeTblParams("SampleID","System.String",true));
			mSampleNames.Add("Time Stamp", new MakeTblParams("TimeStamp","System.DateTime",true));
			mSampleNames.Add("Sample Type", new MakeTblParams("SampleType","System.String",false));
			mSampleNames.Add("Average Conc.", new MakeTblParams("AverageConc","System.Double",false));
			mSampleNames.Add("%RSD Conc.", new MakeTblParams("RSD_Conc","System.Double",false));
			mSampleNames.Add("Conc. Units", new MakeTblParams("ConcUnits","System.String",false));
			mSampleNames.Add("Average Intensity", new MakeTblParams("AverageIntensity","System.Double",false));
			mSampleNames.Add("%RSD Intensity", new MakeTblParams("RSD_Intensity","System.Double",false));
			mSampleNames.Add("Sample Wt.", new MakeTblParams("SampleWt","System.Double",false));
			mSampleNames.Add("Sample Vol.", new MakeTblParams("SampleVol","System.Double",false));
			mSampleNames.Add("Instrumental Diln.", new MakeTblParams("InstrumentalDiln","System.Double",false));
		}

		/// <summary>
		/// Replaces the connection string given to the base reader; the business tier sets it to
		/// each file name in turn.
		/// </summary>
		public string SetFilename
		{
			set {Connection = value;}
		}

		/// <summary>
		/// Creates Samples only if the DataSet lacks it, so later files append to the first file's
		/// table. SplID numbers rows 1, 2, 3 and is the key that Repeats rows point to. A fresh
		/// wrapper is built on each call for HandleHeader to register columns on.
		/// </summary>
		private void BuildSamplesTbl(DataSet dataSet,bool isBrowser)
		{
			mSplTbl = dataSet.Tables["Samples"];
			if (mSplTbl == null)
			{
				mSplTbl = new DataTable("Samples");
				dataSet.Tables.Add(mSplTbl);

				mSplTbl.Columns.Add("SampleID", typeof(string));
				mSplTbl.Columns.Add("TimeStamp", typeof(DateTime));
				mSplTbl.Columns.Add("SampleType", typeof(string));
				mSplTbl.Columns.Add("AverageConc", typeof(double));
				mSplTbl.Columns.Add("RSD_Conc", typeof(double));
				mSplTbl.Columns.Add("ConcUnits", typeof(string));
				mSplTbl.Columns.Add("AverageIntensity", typeof(double));
				mSplTbl.Columns.Add("RSD_Intensity", typeof(double));
				mSplTbl.Columns.Add("SampleWt", typeof(double));
				mSplTbl.Columns.Add("SampleVol", typeof(double));
				mSplTbl.Columns.Add("InstrumentalDiln", typeof(double));
				if (isBrowser)
				{
					mSplTbl.Columns.Add("LinePos", typeof(int));
				}
				if (!mSplTbl.Columns.Contains("SplID"))
				{
					DataColumn splID = new DataColumn("SplID", typeof(int));
					splID.AutoIncrement = true;
					splID.AutoIncrementStep = 1;
					splID.AutoIncrementSeed = 1;
					mSplTbl.Columns.Add(splID);
				}
			}
			mSampleData = new MakeDataTable(mSplTbl);
		}

		/// <summary>
		/// Reuses an existing Repeats table as well. Its three data columns are registered with a
		/// new wrapper on each call, while RepID numbers the rows itself.
		/// </summary>
		private void BuildRepeatesTbl(DataSet dataSet)
		{
			mRepTbl = dataSet.Tables["Repeats"];
			if (mRepTbl == null)
			{
				mRepTbl = new DataTable("Repeats");
				dataSet.Tables.Add(mRepTbl);
				mRepTbl.Columns.Add("RepeatNum", typeof(int));
				mRepTbl.Columns.Add("Intensity", typeof(double));
				mRepTbl.Columns.Add("SplID", typeof(int));
				DataColumn repeatID = new DataColumn("RepID", typeof(int));
				repeatID.AutoIncrement = true;
				repeatID.AutoIncrementStep = 1;
				repeatID.AutoIncrementSeed = 1;
				mRepTbl.Columns.Add(repeatID);
			}
			if (mRepTbl != null)
			{
				mRepeatData = new MakeDataTable(mRepTbl);
				mRepeatData.AddCol("RepeatNum","System.Int32",false);
				mRepeatData.AddCol("Intensity","System.Double",false);
				mRepeatData.AddCol("SplID","System.Int32",false);
			}
		}

		/// <summary>
		/// Registers a column for each known label in header order, with quotes stripped, and stops
		/// at the first label starting with Rep. An unknown label, or a twelfth one not starting
		/// with Rep, throws. Example: Sample ID, Average Conc., Rep1 gives a count of 2.
		/// </summary>
		private void HandleHeader(bool isBrowser)
		{
			const string quote = @"""";
			string tmpLine;
			string tmpStr;
			object tblParams;
			bool repeatsFound = false;

			mSmplTokenCnt = 0;
			tmpLine = GetLine();
			if (tmpLine != null)
			{
				Tokenize("[,]+");
				tmpStr = GetToken();
				while (!IsEndOfFile && !IsEndOfLine)
				{
					if (tmpStr != null && tmpStr != "")
					{
						if (mSmplTokenCnt < mSampleNames.Count && !repeatsFound)
						{
							tmpStr = tmpStr.TrimStart(quote[0]);
							tmpStr = tmpStr.TrimEnd(quote[0]);
							tblParams = mSampleNames[tmpStr];
							if (tblParams != null)
							{
								MakeTblParams makeTblParams;
								makeTblParams = (MakeTblParams)tblParams;
								mSampleData.AddCol(makeTblParams.mFieldName, makeTblParams.mFieldType, makeTblParams.mAllowNull);
								mSmplTokenCnt++;
							}
							else
							{
								repeatsFound = true;
							}
						}
						else
						{
							repeatsFound = true;
						}
						if (repeatsFound)
						{
							tmpStr = tmpStr.TrimStart(quote[0]);
							tmpStr = tmpStr.TrimEnd(quote[0]);
							if (tmpStr.StartsWith(mRepeat))
								break;
							else
								throw new DataTierException (string.Format ("File header parsing error, unknown format. Read - '{0}' expected a valid sample field name or repeat field name in the file header",tmpStr));
						}
					}
					tmpStr = GetToken();
				}
			}

			if (isBrowser)
			{
				mSampleData.AddCol("LinePos","System.Int32", false);
			}
		}

		/// <summary>
		/// Example with two sample fields and tokens S1, 4.2, 100, 102: session mode ends the
		/// sample row on reaching 100, reads its SplID and writes repeats (1, 100) and (2, 102).
		/// Browse mode instead appends LineCnt at that point and returns, ignoring the repeats.
		/// </summary>
		private void HandleData(bool isBrowser)
		{
			const string quote = @"""";
			string tmpStr;
			int repeatNum = 0;

			mSampleData.NewRecord();
			Tokenize("[,]+");
			tmpStr = GetToken();
			int dataOrd = 0;
			while (!IsEndOfFile && !IsEndOfLine)
			{
				if (dataOrd < mSmplTokenCnt)
				{
					// Only the first two sample fields lose their surrounding double quotes.
					if (dataOrd < 2)
					{
						tmpStr = tmpStr.TrimStart(quote[0]);
						tmpStr = tmpStr.TrimEnd(quote[0]);
					}
					if (tmpStr != null && tmpStr != "")
					{
						mSampleData.AddData(tmpStr);
					}
				}
				else
				{
					// Here the record stays open and is closed after the loop, with no repeats
					// read.
					if (mSplIDOrd == -1)
					{
						break;
					}
					else if (dataOrd == mSmplTokenCnt)
					{
						if (isBrowser)
						{
							mSampleData.AddData((double)mFileParams.LineCnt);
							mSampleData.NewRecordEnd();
							return;
						}
						else
						{
							mSampleData.NewRecordEnd();
							// Reads back the SplID just generated so the repeats below point to
							// it.
							mSampleID= (int)mSplTbl.Rows[mSplTbl.Rows.Count-1][mSplIDOrd];
							repeatNum = 0;
						}
					}

					// The first empty value ends this line's repeats.
					if (tmpStr != null && tmpStr != "")
					{
						repeatNum++;
						mRepeatData.NewRecord();
						mRepeatData.AddData((double)repeatNum);
						mRepeatData.AddData(tmpStr);
						mRepeatData.AddData((double)mSampleID);
						mRepeatData.NewRecordEnd();
					}
					else
						break;
				}


				tmpStr = GetToken();
				dataOrd++;
			}
			// A line that ends right after its sample fields has no repeats; its row is still
			// stored.
			if (dataOrd == mSmplTokenCnt)
			{
				if (isBrowser)
				{
					mSampleData.AddData((double)mFileParams.LineCnt);
				}
				mSampleData.NewRecordEnd();
			}
		}

		/// <summary>
		/// Every line after the header, blank or not, advances LineCnt, but only non-blank lines
		/// add rows. Any failure becomes a DataTierException, and the file is closed either way.
		/// </summary>
		public void GetBrowserData(DataSet dataSet, ISetupParams setupParam)
		{
			mFileParams = setupParam as FileParams;
			bool isBrowser = true;
			try
			{
				Open();
				BuildSamplesTbl(dataSet, isBrowser);			
				HandleHeader(isBrowser);

				mSplIDOrd = mSplTbl.Columns.IndexOf("SplID");

				string tmpLine = GetLine();
				while (!IsEndOfFile)
				{
					mFileParams.LineCnt++;
					if (tmpLine != null && tmpLine != "")
					{
						HandleData(isBrowser);
					}
					tmpLine = GetLine();
				}
			}
			catch(DataTierEndOfFile fEx)
			{
				throw new DataTierException("File parsing error", "Possible Cause: File doesn't exist, Attempt to parse incorrect file or file format has been modified ", fEx);
			}
			catch(DataTierEndOfLine lEx)
			{
				throw new DataTierException("File parsing error", "Possible Cause: File doesn't exist, Attempt to parse incorrect file or file format has been modified ", lEx);
			}
			catch(DataTierException dEx)
			{
				throw new DataTierException("File parsing error", "Possible Cause: File doesn't exist, Attempt to parse incorrect file or file format has been modified ", dEx);
			}
			catch(Exception ex)
			{
				//Wrap exception in a DataTier exception and re-throw
				throw new DataTierException("File parsing error", "Possible Cause: File doesn't exist, Attempt to parse incorrect file or file format has been modified ", ex);
			}
			finally
			{
				Close();
			}

		}

		public void GetSessionData(DataSet dataSet, ISetupParams setupParam)
		{
			bool isBrowser = false;
			mFileParams = setupParam as FileParams;
			int sampleIdx = mFileParams.SampleIdx;

			try
			{
				Open();
				BuildSamplesTbl(dataSet, isBrowser);
				BuildRepeatesTbl(dataSet);
				HandleHeader(isBrowser);

				mSplIDOrd = mSplTbl.Columns.IndexOf("SplID");

				string tmpLine = GetLine();
				while (!IsEndOfFile)
				{
					mFileParams.LineCnt++;
					if (tmpLine != null && tmpLine != "" && mFileParams.LineCnt == (int)(mFileParams.SampleIDs[sampleIdx]))
					{
						if (sampleIdx+1 < mFileParams.SampleIDs.Count)
							sampleIdx++;

						HandleData(isBrowser);
					}

					tmpLine = GetLine();
				}
			}
			catch(DataTierEndOfFile fEx)
			{
				throw new DataTierException("File parsing error", "Possible Cause: File doesn't exist, Attempt to parse incorrect file or file format has been modified ", fEx);
			}
			catch(DataTierEndOfLine lEx)
			{
				throw new DataTierException("File parsing error", "Possible Cause: File doesn't exist, Attempt to parse incorrect file or file format has been modified ", lEx);
			}
			catch(DataTierException dEx)
			{
				throw new DataTierException("File parsing error", "Possible Cause: File doesn't exist, Attempt to parse incorrect file or file format has been modified ", dEx);
			}
			catch(Exception ex)
			{
				//Wrap exception in a DataTier exception and re-throw
				throw new DataTierException("File parsing error", "Possible Cause: File doesn't exist, Attempt to parse incorrect file or file format has been modified ", ex);
			}
			finally
			{
				// Saved even on failure so the next file resumes matching from this index.
				mFileParams.SampleIdx = sampleIdx;
				Close();
			}

		}
	}
}
