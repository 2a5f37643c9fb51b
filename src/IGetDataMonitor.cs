/*
 * Declares a data monitor's row queries on a DataTable with setup parameters, plus clearing its
 * SQL and a connection error message switch.
 */
using System.Data;
using Sherpa.BSTierInterface;

namespace MiriTec.Data 
{
	public interface IGetDataMonitor
	{
		int GetLastRow(DataTable tbl, ISetupParams brParam);
		int GetRowCount(DataTable tbl, ISetupParams brParam, int fromID);
		int GetDataRowRange(DataTable tbl, ISetupParams brParam, int fromID, int toID);
		void ClearSQLStatments();
		bool RestrictConnectionErrorMsg	{ get; set; }
	}

}
