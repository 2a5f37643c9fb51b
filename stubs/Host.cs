// Stand-in for the host program's add-in interfaces (Sherpa), which are not to be had here: the
// types the add-in implements and extends, and a few public calls through which a host connects a
// tier, runs its setup and acquires its data.
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Runtime.Serialization;
using Sherpa.BSTierInterface;
using Topos.DatabaseTypes;
using Topos.TPDataTier;
using Topos.TPDBConnection;

namespace Sherpa.BSTierInterface
{
	public interface ISetupParams { }
}

namespace Sherpa.DataTierInterface
{
	public interface IGetData
	{
		void GetBrowserData(DataSet dataSet, ISetupParams setupParam);
		void GetSessionData(DataSet dataSet, ISetupParams setupParam);
		bool RestrictConnectionErrorMsg { get; set; }
	}

	public interface IGenPurpose
	{
		void TestConnection();
		bool RestrictConnectionErrorMsg { get; set; }
	}

	/// <summary>The query parameters a browser hands to its tier: the chosen sample IDs.</summary>
	[Serializable]
	public abstract class BrowserParam : ISetupParams, ISerializable
	{
		ArrayList mSampleIDs = new ArrayList();

		protected BrowserParam() { }

		protected BrowserParam(SerializationInfo info, StreamingContext ctxt)
		{
			mSampleIDs = (ArrayList)info.GetValue("SampleIDs", typeof(ArrayList));
		}

		public virtual void GetObjectData(SerializationInfo info, StreamingContext ctxt)
		{
			info.AddValue("SampleIDs", mSampleIDs);
		}

		public ArrayList SampleIDs
		{
			get { return mSampleIDs; }
		}

		public abstract void Save(Stream stream);
	}
}

namespace Sherpa.SherpaBSTier
{
	public enum AcquisitionType { Browser, Session, Detail, Requery }

	public class BSTierInfo
	{
		public string DataTypeName { get; set; }
	}

	public interface IAddInMgr
	{
		BSTier GetBSTier(BSTierInfo bsTierInfo);
		ArrayList GetDataTypeList();
		byte[] GetWhat();
	}

	public interface IBSTierSetup
	{
		void Execute();
		bool GetStatus();
	}

	/// <summary>The base of every data tier; the public calls at the end are the host's side.</summary>
	public abstract class BSTier
	{
		protected bool mRequeryEnable;
		protected bool mAppendEnable;
		protected AcquisitionType mAcquisitionType;
		protected DataSet mDataSet;
		ISetupParams mSetupParams;

		protected abstract Provider ProviderRef { get; }
		protected abstract void EstablishDataTiers();
		protected abstract void EstablishDepSessionObjects();
		protected abstract ISetupParams EstablishSetupParams();
		protected abstract ISetupParams EstablishSetupParams(Stream stream);
		protected abstract IBSTierSetup InvokeBSTierSetup();
		protected abstract DataSet GetData();
		public abstract DataSet GetBrowserData();
		public abstract void EstablishProvider(DBConnection dbCon);
		public abstract ProviderType[] GetProviderList();
		public abstract bool HasAddinConnectionHandler();
		public abstract void TestConnection();
		public abstract object GetDepSessionObject();

		protected void AddRelation(DataSet dataSet, string parentTable, string parentColumn, string childTable, string childColumn, string relationName, bool nested)
		{
			// A later acquisition adds to a data set that already holds the relation.
			if (dataSet.Relations.Contains(relationName))
				return;
			DataRelation relation = dataSet.Relations.Add(relationName,
				dataSet.Tables[parentTable].Columns[parentColumn], dataSet.Tables[childTable].Columns[childColumn]);
			relation.Nested = nested;
		}

		public void Connect(DBConnection dbCon)
		{
			EstablishProvider(dbCon);
			ProviderRef.Connection = dbCon.Filename;
			EstablishDataTiers();
			EstablishDepSessionObjects();
		}

		public ISetupParams SetupParams
		{
			get
			{
				if (mSetupParams == null)
					mSetupParams = EstablishSetupParams();
				return mSetupParams;
			}
		}

		/// <summary>Runs the tier's setup; true when the user ended it with OK.</summary>
		public bool Setup()
		{
			if (SetupParams == null)
				return false;
			mAcquisitionType = AcquisitionType.Browser;
			IBSTierSetup setup = InvokeBSTierSetup();
			if (setup == null)
				return false;
			setup.Execute();
			return setup.GetStatus();
		}

		public DataSet Acquire(AcquisitionType acquisitionType)
		{
			mAcquisitionType = acquisitionType;
			mDataSet = GetData();
			return mDataSet;
		}
	}
}
