/*
 * Loads sample result files into DataSets through a file provider. EstablishProvider must run
 * before setup, reads or TestConnection, because they use the provider. An EstablishSetupParams
 * overload must run before SelectFile, because SelectFile uses mFileParams. Setup lets the user
 * pick files and fills the shared FileParams list. GetBrowserData and GetData then point one
 * SampleFile at each sorted name in turn, so every file adds rows to the same DataSet. Data tier
 * failures are rewrapped as BSTierException.
 */
using System.Data;
using Sherpa.SherpaBSTier;
using Sherpa.BSTierInterface;
using Sherpa.DataTierInterface;
using Topos.DatabaseTypes;
using Topos.ToposExceptions;
using Topos.TPDataTier;
using Topos.TPDBConnection;
using System.Windows.Forms;
using System.IO; 

namespace MiriTec.Data
{
	public class BSTSamplesFile : BSTier
	{
		private ProviderFile mProviderFile;
		private FileParams mFileParams;
		IGetData mIGetDataAnalyzer;
		bool mIsFlat = true;

		public BSTSamplesFile (bool isFlat)
		{
			mRequeryEnable = true;
			mAppendEnable = true;
			mIsFlat = isFlat;
		}
		protected override Provider ProviderRef
		{
			get {return mProviderFile;}
		}

		protected override void EstablishDataTiers ()
		{
		}

		protected override void EstablishDepSessionObjects()
		{
		}

		protected override ISetupParams EstablishSetupParams ()
		{
			mFileParams = new FileParams();
			return mFileParams;
		}

		/// <summary>
		/// The stream is not read; a new, empty FileParams replaces any earlier one along with its
		/// file list.
		/// </summary>
		protected override ISetupParams EstablishSetupParams(System.IO.Stream stream)
		{
			mFileParams = new FileParams();
			return mFileParams;
		}

		/// <summary>
		/// Returns true or throws: Cancel raises a BSTierException, so false is never returned. On
		/// OK the chosen names replace mFileParams' list in sorted order; the fileParams argument
		/// is not used.
		/// </summary>
		public bool SelectFile(FileParams fileParams, string rootFilename)
		{
			bool retVal = true;

				OpenFileDialog ofd = new OpenFileDialog();
				ofd.Multiselect = true;
				// A root name ending in .csv lists only *.csv files.
				ofd.Filter = string.Format("TALRENIX Result Files (*{0}) | *{0}", System.IO.Path.GetExtension(rootFilename));
				if(Directory.Exists(Path.GetDirectoryName(rootFilename)))
					ofd.InitialDirectory = Path.GetDirectoryName(rootFilename);
				else
					ofd.InitialDirectory = @"C:\";
				ofd.Title = "Select Multiple TALRENIX Result Files";
				DialogResult res = ofd.ShowDialog();
				if (res == DialogResult.OK)
				{
					retVal = true;
					if (ofd.FileNames.Length > 0)
					{
						mFileParams.FileListClear();
						foreach(string filename in ofd.FileNames)
						{
							mFileParams.FileListAdd(filename);
						}
						mFileParams.FileListSort();
					}
				}
				else
				{
					throw new BSTierException("Cancel was selected. No Files selected", false);
				}
				Application.DoEvents();
			return retVal;
		}

		/// <summary>
		/// Returns null when there is no provider. The provider's connection string serves as the
		/// root file name that sets the dialog's folder and extension.
		/// </summary>
		protected override IBSTierSetup InvokeBSTierSetup()
		{
			BrowserSelectDlg dlg = null;
		
			if (mProviderFile != null)
			{
				string filename = mProviderFile.GetFilename;
				if (SelectFile(mFileParams, filename))
				{
					dlg = new BrowserSelectDlg(this, mFileParams); 
					return dlg;
				}
			}
			return null;
		}

		/// <summary>
		/// Starts from a new DataSet. LineCnt is reset once, before the first file, so it keeps
		/// counting across files and each LinePos is a running number over the whole list.
		/// </summary>
		public override DataSet GetBrowserData()
		{
			DataSet dataSet;

			if (mAcquisitionType == AcquisitionType.Browser ||
				mAcquisitionType == AcquisitionType.Session ||
				mAcquisitionType == AcquisitionType.Detail)
			{
				dataSet = new DataSet();
				mIGetDataAnalyzer = mProviderFile.GetSampleFile();
			}
			else
			{
				//Throw invalid acquisition exception
				throw new BSTierException("Invalid or unsupported Data acquisition request for current Session");
			}

			try
			{
				SampleFile tmpIGetDataAnalyzer = mIGetDataAnalyzer as SampleFile;
				// With no sample file or no files, the empty DataSet is returned.
				if (tmpIGetDataAnalyzer != null && mFileParams.GetFileCount > 0)
				{	
					mFileParams.LineCnt = 0;
					foreach (string filename in mFileParams.GetFileList)
					{
						// Tell File Provider System the new filename
						tmpIGetDataAnalyzer.SetFilename = filename;
						mFileParams.Filename = filename;
						mIGetDataAnalyzer.GetBrowserData(dataSet, mFileParams);
					}
					mIGetDataAnalyzer = null;
				}
			}
			catch (DataTierException dte)
			{
				throw new BSTierException("Failed getting Browser Data", dte);
			}

			return dataSet;
		}

		/// <summary>
		/// Detail and Requery append into mDataSet and fail if it is null. SampleIdx is reset along
		/// with LineCnt and both carry across files, so SampleIDs must use the running line numbers
		/// that GetBrowserData produced.
		/// </summary>
		protected override DataSet GetData()
		{
			DataSet dataSet;

			if (mAcquisitionType == AcquisitionType.Browser ||
				mAcquisitionType == AcquisitionType.Session)
			{
				dataSet = new DataSet();
				mIGetDataAnalyzer = mProviderFile.GetSampleFile();
			}
			else if (mAcquisitionType == AcquisitionType.Detail ||
				mAcquisitionType == AcquisitionType.Requery)
			{
				if (mDataSet != null)
				{
					dataSet = mDataSet;
					mIGetDataAnalyzer = mProviderFile.GetSampleFile();
				}
				else
				{
					//Throw bad dataset exception
					throw new BSTierException("Invalid or unsupported Data acquisition request for current Session");				
				}
			}
			else
			{
				//Throw invalid acquisition exception
				throw new BSTierException("Invalid or unsupported Data acquisition request for current Session");
			}

			try
			{
				SampleFile tmpIGetDataAnalyzer = mIGetDataAnalyzer as SampleFile;
				// Here, with no sample file or no files, null is returned instead of an empty set.
				if (tmpIGetDataAnalyzer != null && mFileParams.GetFileCount > 0)
				{
					mFileParams.LineCnt = 0;
					mFileParams.SampleIdx = 0;
					foreach (string filename in mFileParams.GetFileList)
					{
						// Tell File Provider System the new filename
						tmpIGetDataAnalyzer.SetFilename = filename;
						mFileParams.Filename = filename;
						mIGetDataAnalyzer.GetSessionData(dataSet, mFileParams);
					}
					mIGetDataAnalyzer = null;	
					// The relation is added once all files are read, so it covers rows from every
					// file.
					AddRelation(dataSet, "Samples", "SplID", "Repeats", "SplID", "Repeats", false);

				}
				else
					dataSet = null;
			}
			catch (DataTierException dte)
			{
				throw new BSTierException("Failed getting Session Data", dte);
			}

			return dataSet;
		}

		public override void EstablishProvider(DBConnection dbCon)
		{
			mProviderFile = new ProviderFile();
			if (mProviderFile == null)
			{
				throw new BSTierException("Failed to get a valid file provider");
			}
		}

		public override ProviderType[] GetProviderList()
		{
			ProviderType[] list = new ProviderType[1];
			list[0] = ProviderType.file;
			return list;
		}

		public override bool HasAddinConnectionHandler()
		{
			return false;
		}

		/// <summary>
		/// Only the data tier's message is kept, not the inner exception.
		/// </summary>
		public override void TestConnection()
		{
			IGenPurpose genPurpose;

			genPurpose = mProviderFile.GetGenPurpose();
			try
			{
				genPurpose.TestConnection();
			}
			catch (DataTierException dte)
			{
				throw new BSTierException(dte.Message);
			}
		}

		public override object GetDepSessionObject()
		{
			return null;
		}
	}
}
