/*
 * Reads and edits the Code table, whose rows are grouped by the values listed in the Prefix table,
 * over the shared LocalData connection. GetDetails builds an adapter for one prefix with explicit
 * delete, insert and update commands, and UpdateDetails later writes the table's changes through
 * that same adapter inside a LocalData transaction. GetDetails must therefore run before
 * UpdateDetails, and the adapter follows the most recent call. The static helpers read single Val
 * or Sequence values by prefix and code, and return null when there is no row or the query fails.
 */
using System;
using System.Data;
using Mono.Data.Sqlite;

namespace Brironix.LumberTrack.Common.Android.Data
{
	/// <summary>
	/// Summary description for CodesMaster.
	/// </summary>
	public class CodesMasterData
	{
		/// <summary>
		/// Reused by every GetHeaders call; built once in the constructor.
		/// </summary>
		SqliteDataAdapter m_daHeaders;
		/// <summary>
		/// Replaced on each GetDetails call and used by UpdateDetails, so updates go to the prefix
		/// loaded last.
		/// </summary>
		SqliteDataAdapter m_daDetails;

		public CodesMasterData()
		{
			m_daHeaders = new SqliteDataAdapter("SELECT * FROM Prefix ORDER BY Prefix", LocalData.Connection);
		}

		public DataTable GetHeaders()
		{
			DataTable dt = new DataTable();
			m_daHeaders.Fill(dt);

			return dt;
		}

		public DataTable GetDetails(string strHeaderID)
		{
			DataTable dt = new DataTable();

			// Single quotes in the prefix are doubled before being placed inside the SQL literal,
			// e.g. O'K becomes O''K.
			m_daDetails = new SqliteDataAdapter("SELECT * FROM Code WHERE Prefix = '" + strHeaderID?.Replace("'", "''") + "' ORDER BY Code", LocalData.Connection);
			new SqliteCommandBuilder(m_daDetails);
			// Positional parameters, bound in order from each deleted row's Prefix and Code
			// columns.
			SqliteCommand cmddel = new SqliteCommand("DELETE FROM Code WHERE Prefix = ? AND Code = ?", LocalData.Connection);
			cmddel.Parameters.Add("@Prefix", DbType.String).SourceColumn = "Prefix";
			cmddel.Parameters.Add("@Code", DbType.String).SourceColumn = "Code";
			m_daDetails.DeleteCommand = cmddel;

			SqliteCommand cmdins = new SqliteCommand(@" INSERT INTO [Code] ([Prefix], [Code], [Val], [Sequence]) VALUES (@p1, @p2, @p3, @p4) ", LocalData.Connection);
			cmdins.Parameters.Add("@p1", DbType.String).SourceColumn = "Prefix";
			cmdins.Parameters.Add("@p2", DbType.String).SourceColumn = "Code";
			cmdins.Parameters.Add("@p3", DbType.String).SourceColumn = "Val";
			cmdins.Parameters.Add("@p4", DbType.String).SourceColumn = "Sequence";
			m_daDetails.InsertCommand = cmdins;

			// Optimistic concurrency: the row is updated only if its original Prefix, Code, Val
			// and Sequence still match. If another writer changed it, no row is affected and the
			// adapter raises a DBConcurrencyException.
			SqliteCommand cmdupd = new SqliteCommand(@" UPDATE [Code] SET [Prefix] = @p1, [Code] = @p2, [Val] = @p3, [Sequence] = @p4 WHERE (([Prefix] = @p5)  AND ([Code] = @p6) AND ((@p7 = 1 AND [Val] IS NULL) OR ([Val] = @p8)) AND ((@p9 = 1 AND [Sequence] IS NULL)  OR ([Sequence] = @p10))) ", LocalData.Connection);
			cmdupd.Parameters.Add("@p1", DbType.String).SourceColumn = "Prefix";
			cmdupd.Parameters.Add("@p2", DbType.String).SourceColumn = "Code";
			cmdupd.Parameters.Add("@p3", DbType.String).SourceColumn = "Val";
			cmdupd.Parameters.Add("@p4", DbType.String).SourceColumn = "Sequence";
			cmdupd.Parameters.Add(new SqliteParameter("@p5", DbType.String) { SourceColumn = "Prefix", SourceVersion = DataRowVersion.Original });
			cmdupd.Parameters.Add(new SqliteParameter("@p6", DbType.String) { SourceColumn = "Code", SourceVersion = DataRowVersion.Original });
			// SourceColumnNullMapping makes @p7 equal 1 when the original Val is null. The WHERE
			// clause then matches a NULL column instead of comparing with @p8. @p9 does the same
			// for Sequence.
			cmdupd.Parameters.Add(new SqliteParameter("@p7", DbType.Int32) { SourceColumn = "Val", SourceVersion = DataRowVersion.Original, SourceColumnNullMapping = true });
			cmdupd.Parameters.Add(new SqliteParameter("@p8", DbType.String) { SourceColumn = "Val", SourceVersion = DataRowVersion.Original });
			cmdupd.Parameters.Add(new SqliteParameter("@p9", DbType.Int32) { SourceColumn = "Sequence", SourceVersion = DataRowVersion.Original, SourceColumnNullMapping = true });
			cmdupd.Parameters.Add(new SqliteParameter("@p10", DbType.String) { SourceColumn = "Sequence", SourceVersion = DataRowVersion.Original });
			m_daDetails.UpdateCommand = cmdupd;
			

			m_daDetails.Fill(dt);
			// Adds the source schema, such as keys and constraints, to the filled table so edits
			// are checked before UpdateDetails.
			m_daDetails.FillSchema(dt, SchemaType.Source);

			return dt;
		}

		public void UpdateDetails(DataTable dtDetails)
		{
			// A null table is ignored and no transaction is opened.
			if(dtDetails != null)
			{
				try
				{
					LocalData.BeginTransaction();

					// Each command must join the open transaction, so that every delete, insert
					// and update commits or rolls back together.
					m_daDetails.DeleteCommand.Transaction = LocalData.Transaction;
					m_daDetails.InsertCommand.Transaction = LocalData.Transaction;
					m_daDetails.UpdateCommand.Transaction = LocalData.Transaction;
					m_daDetails.Update(dtDetails);

					LocalData.CommitTransaction();
				}
				catch (Exception)
				{
					// The transaction is rolled back and the original exception is rethrown
					// unchanged to the caller.
					LocalData.RollbackTransaction();
					throw;
				}
			}
		}

		public bool RecordExists(string strHeaderID, string strDetailsID)
		{
			// True when a row exists, because GetField returns null only when the query returns no
			// rows.
			return LocalData.GetField("SELECT Code FROM Code WHERE Prefix = '" + strHeaderID?.Replace("'", "''") + "' AND Code = '" + strDetailsID?.Replace("'", "''") + "'") != null;
		}

		static public object GetDefault(string strPrefix) 
		{
			// Looks up the DEFAULTS row whose Code equals the given prefix name.
			return GetCodeValue("DEFAULTS", strPrefix);
		}//GetDefault

		static public bool IsHidden(string strCode) 
		{
			string str_sequence = "";
			object obj_sequence = null;

			obj_sequence = GetSequenceValue("DEFAULTS", strCode);
			if(obj_sequence != null) 
			{
				str_sequence = (string)obj_sequence;
			}//if
			
			// True only for exactly HIDE in any case, e.g. "hide" gives true and "HIDDEN" gives
			// false. LocalData.IsHidden instead accepts any value containing HID.
			return (str_sequence.ToUpper() == "HIDE");
		}//IsHidden

		static public object GetCodeValue(string strPrefix, string strCode) 
		{
			//If an exception is thrown don't return it
			//attempt to select the code from codes

			object o = null;

			try 
			{
				// Any query failure is swallowed, so null means either no row or an error.
				o = LocalData.GetField("SELECT Val FROM Code WHERE Prefix = '" + strPrefix?.Replace("'", "''") + "' AND Code = '" + strCode?.Replace("'", "''") + "'");
			}
			catch(Exception) 
			{
                //don't show error message - it would show the db error when
                //we have an internal error
            }

			return o;

		}//GetCodeValue

		static public object GetSequenceValue(string strPrefix, string strCode) 
		{
			//If an exception is thrown don't return it

			object o = null;

			try 
			{
				o = LocalData.GetField("SELECT Sequence FROM Code WHERE Prefix = '" + strPrefix?.Replace("'", "''") + "' AND code = '" + strCode?.Replace("'", "''") + "'");
			}
			catch(Exception) 
			{
                //don't show error message - it would show the db error when
                //we have an internal error
            }

			return o;

		}//GetSequenceValue
		
		/// <summary>
		/// Example: code A1 with Val "Ash" returns "Ash", and A1 with no row returns "A1". A null
		/// Code returns an empty string.
		/// </summary>
		static public string GetDescription(string strPrefix, object Code) 
		{
			//Returns either the Vaue for the Code in the codes table, or the code itself if the code 
			//has no value set.

			string str_value = "";

			if(Code != null) 
			{
				str_value = Code.ToString();

				object o = GetCodeValue(strPrefix, str_value);

				if(o != null) 
				{
					str_value = o.ToString();
				}//if
			
			}//if

			return str_value;

		}//GetDescription

	}//End Class CodesMaster
}//end namespace
