/*
 * Carries the chosen file list and the running read position between BSTSamplesFile and
 * SampleFile. The business tier fills and sorts the list, sets Filename for each file and resets
 * LineCnt and SampleIdx. The reader advances those counters, so their values carry from one file
 * to the next.
 */
using System;
using System.Collections;
using Sherpa.BSTierInterface;
using Sherpa.DataTierInterface;

namespace MiriTec.Data
{
	public class FileParams : SampleBrowserParam
	{
		private string mFilename;
		private string mRootPath;
		ArrayList mFileList;
		int mLineCnt;
		int mSampleIdx;

		public FileParams()
		{
			mFileList = new ArrayList();
		}

		/// <summary>
		/// Constructor. Provides the ability to initialize this object after
		/// instantiation.
		/// </summary>
		protected FileParams(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt)
		{
		}

		/// <summary>
		/// Adds nothing, not even the base class fields, so serializing this object keeps none of
		/// its state.
		/// </summary>
		public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt)
		{
		}

		public string Filename
		{
			get { return mFilename; }
			set { mFilename = value; }
		}

		public string RootPath
		{
			get { return mRootPath; }
			set { mRootPath = value; }
		}

		public int LineCnt
		{
			get {return mLineCnt;}
			set {mLineCnt = value;}
		}

		public int SampleIdx
		{
			get { return mSampleIdx; }
			set { mSampleIdx = value; }
		}

		public ArrayList GetFileList
		{
			get {return mFileList;}
		}

		public int GetFileCount
		{
			get {return mFileList.Count;}
		}

		public void FileListClear()
		{
			if (mFileList != null)
				mFileList.Clear();
		}

		public void FileListAdd(string file)
		{
			mFileList.Add(file);
		}

		/// <summary>
		/// Uses the default string comparison, so files are read in the order of their full path
		/// names.
		/// </summary>
		public void FileListSort()
		{
			mFileList.Sort();
		}

		public override void Save(System.IO.Stream stream)
		{
		}
	}
}
