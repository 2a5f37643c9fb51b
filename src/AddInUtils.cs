/*
 * Gathers one column's values from a DataTable and turns them into a parenthesized,
 * comma-separated list for SQL, either as raw values or as quoted text. BuildSampleIDList returns
 * null rather than an empty list, so callers must check for null before passing its result to
 * either builder, which reads list.Count.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;

namespace MiriTec.Data
{
	public class AddInUtils
	{
		public AddInUtils()
		{
		}

		public static string BuildWhereList(System.Collections.ArrayList list)
		{
			// list comes from BuildSampleIDList function
			StringBuilder strArg = new StringBuilder();
			if (list.Count > 0)
			{
				strArg.Append("(");
				// Values are written unquoted via their string form, e.g. 3 and 7 give "(3,7) "
				// with a trailing space.
				strArg.AppendFormat("{0}", list[0]);
				for (int i = 1; i < list.Count; i++)
					strArg.AppendFormat(",{0}", list[i]);
				strArg.Append(") ");
				return strArg.ToString();
			}
			return null;
		} // end BuildWhereList (ArrayList)

		public static string BuildWhereListText(System.Collections.ArrayList list)
		{
			// list comes from BuildSampleIDList function
			StringBuilder strArg = new StringBuilder();
			if (list.Count > 0)
			{
				strArg.Append("(");
				// Single quotes are doubled, so it's becomes 'it''s'.
				strArg.AppendFormat("'{0}'", Convert.ToString(list[0]).Replace("'", "''"));
				for (int i = 1; i < list.Count; i++)
					strArg.AppendFormat(",'{0}'", Convert.ToString(list[i]).Replace("'", "''"));
				strArg.Append(") ");
				return strArg.ToString();
			}
			return null;
		} // end BuildWhereListText (ArrayList)

		public static System.Collections.ArrayList BuildSampleIDList(DataTable tbl, string idColName)
		{
			ArrayList arListSampleID = new ArrayList();
			int idCol = -1;
			if (tbl.Rows.Count > 0)
			{
				// IndexOf gives -1 for a missing column, leaving the list empty, so null is
				// returned.
				idCol = tbl.Columns.IndexOf(idColName);
				if (idCol != -1)
				{
					foreach (DataRow row in tbl.Rows)
					{
						arListSampleID.Add(row[idCol]);
					}
				}
			}
			if (arListSampleID.Count > 0)
			{
				return arListSampleID;
			}
			else
			{
				return null;
			}
		} // end BuildSampleIDList
	}
}
