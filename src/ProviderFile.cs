/*
 * Uses the provider's connection string as a file name and builds readers from it. Each call
 * returns a new SampleFile or GenPurposeTxtFile carrying the critical-encryption flag, or null
 * when no connection is set.
 */
using Sherpa.DataTierInterface;
using Topos.ToposExceptions;
using Topos.TPDataTier;


namespace MiriTec.Data
{
	public class ProviderFile : ProviderFileTxt
	{
		IGetData iGetData;

		public ProviderFile()
		{
		}

		public string GetFilename
		{
			get {return Connection;}
		}
		public IGetData GetSampleFile()
		{
			if (Connection != null)
			{
				iGetData = new SampleFile(Connection);
				iGetData.RestrictConnectionErrorMsg = IsCriticalEncryption;
				return iGetData;
			}
			return null;
		}
		public IGenPurpose GetGenPurpose()
		{
			if (Connection != null)
			{
				IGenPurpose genPurpose = new GenPurposeTxtFile(Connection);
				genPurpose.RestrictConnectionErrorMsg = IsCriticalEncryption;
				return genPurpose;
			}
			return null;
		}
	}
}
