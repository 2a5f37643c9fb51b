using Sherpa.DataTierInterface;
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace MiriTec.Data
{
	/// <summary>
	/// SampleBrowserParam provides a way to configure the BSTier
	/// upon a call to BSTier::GetBrowserData. This object is meant to be created by a 
	/// calling object (i.e. a UI Object) and then sent to the BSTier to configure
	/// what type of data is to be read and the parameters used in that request. The
	/// class is extended from the abstract class BrowserParam. SampleBrowserParam is
	/// Serializable.
	/// </summary>
	[Serializable]
	public class SampleBrowserParam : BrowserParam, ISerializable
	{
		private string mSampleType;
		private string mUserName;
		private string mManualWhereList;
		private int mVersion = 1;

		public SampleBrowserParam() :base()
		{
		}

		/// <summary>
		/// Constructor. Provides the ability to initialize this object after
		/// instantiation.
		/// </summary>
		protected SampleBrowserParam(SerializationInfo info, StreamingContext ctxt)
			: base(info, ctxt)
		{
			// The version value is read so the stream position follows the writer's layout, but it
			// is not used; every stored version is read the same way.
			info.GetInt32("SampleBrowserVersion");

			// ManualWhereList is not written by GetObjectData, so it always comes back null after
			// deserialization.
			mSampleType = info.GetString("SampleType");
			mUserName = info.GetString("UserName");
		}

		/// <summary>
		/// The base data is written first, and the deserializing constructor reads it first through
		/// the base constructor.
		/// </summary>
		public override void GetObjectData(SerializationInfo info, StreamingContext ctxt)		
		{
			base.GetObjectData(info, ctxt);

			info.AddValue("SampleBrowserVersion", mVersion);
			info.AddValue("SampleType", mSampleType);
			info.AddValue("UserName", mUserName);
		}

		public string SampleType
		{
			get { return mSampleType; }
			set { mSampleType = value; }
		}

		public string UserName
		{
			get { return mUserName; }
			set { mUserName = value; }
		}

		public string ManualWhereList
		{
			get { return mManualWhereList; }
			set { mManualWhereList = value; }
		}

		/// <summary>
		/// Every failure is rethrown as a BSTierException, so callers only need to catch that one
		/// type.
		/// </summary>
		public override void Save(System.IO.Stream stream)
		{
			try
			{
				BinaryFormatter bFormat = new BinaryFormatter();

				// Save data to stream.
				bFormat.Serialize(stream, this);
			}
			catch (SerializationException sEx)
			{
				throw new Topos.ToposExceptions.BSTierException("Failed Saving Session Query params", sEx);
			}
			catch(System.Reflection.TargetInvocationException tiEx)
			{
				throw new Topos.ToposExceptions.BSTierException("Failed Saving Session Query params", tiEx);
			}
			catch(SystemException sysEx)
			{
				//Wrap exception in a BSTier exception and re-throw
				throw new Topos.ToposExceptions.BSTierException("Failed Saving Session Query Params", sysEx);
			}
		}
	}
}
