// Stand-in for the Topos data-tier framework, which is not to be had here: a small working
// replacement with only the members that the add-in calls. It reads text files line by line and
// token by token, and fills DataTables column by column.
using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Sherpa.DataTierInterface;

namespace Topos.TPDataTier
{
	public class DataTierException : Exception
	{
		public DataTierException(string message) : base(message) { }

		public DataTierException(string message, string detail, Exception inner) : base(message, inner)
		{
			Detail = detail;
		}

		public string Detail { get; private set; }
	}

	public class DataTierEndOfFile : DataTierException
	{
		public DataTierEndOfFile(string message) : base(message) { }
	}

	public class DataTierEndOfLine : DataTierException
	{
		public DataTierEndOfLine(string message) : base(message) { }
	}

	/// <summary>Reads a text file a line at a time and splits the current line into tokens.</summary>
	public class FileTxt
	{
		StreamReader mReader;
		string mLine;
		string[] mTokens = new string[0];
		int mTokenIdx;

		public FileTxt(string connection)
		{
			Connection = connection;
		}

		public string Connection { get; set; }
		public bool RestrictConnectionErrorMsg { get; set; }
		public bool IsEndOfFile { get; private set; }
		public bool IsEndOfLine { get; private set; }

		public void Open()
		{
			Close();
			try
			{
				mReader = new StreamReader(Connection);
			}
			catch (Exception ex)
			{
				throw new DataTierException(OpenErrorMessage(Connection, RestrictConnectionErrorMsg), null, ex);
			}
			IsEndOfFile = false;
		}

		public void Close()
		{
			if (mReader != null)
				mReader.Close();
			mReader = null;
		}

		public string GetLine()
		{
			mLine = mReader.ReadLine();
			IsEndOfFile = mLine == null;
			return mLine;
		}

		public void Tokenize(string pattern)
		{
			mTokens = mLine == null ? new string[0] : Regex.Split(mLine, pattern);
			IsEndOfLine = false;
			mTokenIdx = 0;
		}

		public string GetToken()
		{
			if (mTokenIdx < mTokens.Length)
				return mTokens[mTokenIdx++];
			IsEndOfLine = true;
			return null;
		}

		internal static string OpenErrorMessage(string file, bool restrict)
		{
			return restrict ? "Cannot open the data file" : string.Format("Cannot open the data file '{0}'", file);
		}
	}

	/// <summary>Adds rows to a table, taking values for the registered columns in order.</summary>
	public class MakeDataTable
	{
		readonly DataTable mTable;
		readonly ArrayList mCols = new ArrayList();
		readonly ArrayList mNullable = new ArrayList();
		DataRow mRow;
		int mColIdx;

		public MakeDataTable(DataTable table)
		{
			mTable = table;
		}

		public void AddCol(string fieldName, string typeName, bool allowNull)
		{
			DataColumn col = mTable.Columns[fieldName];
			if (col == null)
				col = mTable.Columns.Add(fieldName, Type.GetType(typeName));
			mCols.Add(col);
			mNullable.Add(allowNull);
		}

		public void NewRecord()
		{
			mRow = mTable.NewRow();
			mColIdx = 0;
		}

		public void AddData(object value)
		{
			if (mColIdx >= mCols.Count)
				throw new DataTierException(string.Format("More values than the {0} columns of table '{1}'", mCols.Count, mTable.TableName));
			DataColumn col = (DataColumn)mCols[mColIdx++];
			try
			{
				mRow[col] = Convert.ChangeType(value, col.DataType, CultureInfo.InvariantCulture);
			}
			catch (Exception ex)
			{
				throw new DataTierException(string.Format("Value '{0}' does not fit column '{1}'", value, col.ColumnName), null, ex);
			}
		}

		public void NewRecordEnd()
		{
			for (int i = mColIdx; i < mCols.Count; i++)
			{
				if (!(bool)mNullable[i])
					throw new DataTierException(string.Format("No value for column '{0}' of table '{1}'", ((DataColumn)mCols[i]).ColumnName, mTable.TableName));
			}
			mTable.Rows.Add(mRow);
			mRow = null;
		}
	}

	public class Provider
	{
		public string Connection { get; set; }
	}

	public class ProviderFileTxt : Provider
	{
		public bool IsCriticalEncryption { get; set; }
	}

	public class GenPurposeTxtFile : IGenPurpose
	{
		readonly string mConnection;

		public GenPurposeTxtFile(string connection)
		{
			mConnection = connection;
		}

		public bool RestrictConnectionErrorMsg { get; set; }

		public void TestConnection()
		{
			if (!File.Exists(mConnection))
				throw new DataTierException(FileTxt.OpenErrorMessage(mConnection, RestrictConnectionErrorMsg));
		}
	}
}

namespace Topos.DatabaseTypes
{
	public enum ProviderType { file }
}

namespace Topos.TPDBConnection
{
	/// <summary>The host's connection; for a file provider it names the data file.</summary>
	public class DBConnection
	{
		public DBConnection(string filename)
		{
			Filename = filename;
		}

		public string Filename { get; set; }
	}
}

namespace Topos.ToposExceptions
{
	public class BSTierException : Exception
	{
		public BSTierException(string message) : base(message) { }
		public BSTierException(string message, bool logged) : base(message) { }
		public BSTierException(string message, Exception inner) : base(message, inner) { }
	}
}
