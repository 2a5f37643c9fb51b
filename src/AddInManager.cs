/*
 * Offers a single data type, "Samples File". GetBSTier returns a new non-flat BSTSamplesFile only
 * when the requested name compares equal to it, and null for any other name.
 */
using System;
using System.Collections;
using Sherpa.SherpaBSTier;

namespace MiriTec.Data
{
	public class AddInManager : Sherpa.SherpaBSTier.IAddInMgr
	{
		public AddInManager()
		{
		}

		public BSTier GetBSTier(BSTierInfo bsTierInfo)
		{
			BSTier bsTier = null;

			if (bsTierInfo.DataTypeName.CompareTo("Samples File") == 0)
			{
				bool isFlat = false;
				bsTier = new BSTSamplesFile(isFlat);
			}

			return bsTier;
		}

		public ArrayList GetDataTypeList()
		{
			ArrayList dataTypeList = new ArrayList();
			dataTypeList.Add("Samples File");
			return dataTypeList;
		}

		public byte[] GetWhat()
		{
			return new byte[64];
		}
	}
}
