/*
 * Static wrapper around one shared SQLite connection and at most one tracked transaction, used by
 * the other data classes. Connect must run first: it opens the configured database file, or
 * creates it from the schema XML in the configuration. Other helpers run statements, read scalars
 * and fill DataTables, mostly from the Code table. BeginTransaction, CommitTransaction and
 * RollbackTransaction manage the tracked transaction, which callers then pass to ExecSQL. Many
 * failures are reported with a message box that is not awaited.
 */
using System;
using System.Data;
using System.IO;
using System.Threading.Tasks;
using System.Xml;
using Brironix.LumberTrack.Common.UI.Controls;
using Mono.Data.Sqlite;
using Xamarin.Forms;
using Path = System.IO.Path;

namespace Brironix.LumberTrack.Common.Android.Data
{
    public class LocalData
    {
        /// <summary>
        /// Set by Connect and read later by CreateDB and the backup methods.
        /// </summary>
        private static IDatabaseConfig m_Configuration;
        private static SqliteConnection m_objSqlCeConnection;
        /// <summary>
        /// Non-null only between BeginTransaction and Commit or Rollback.
        /// </summary>
        private static SqliteTransaction m_objSqlCeTransaction;

        #region Constructor

        private LocalData()
        {
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Handles a connection to the SQLite data store. This is a read only property
        /// </summary>
        public static SqliteConnection Connection => m_objSqlCeConnection;

        /// <summary>
        /// Handles a transaction with the SQLite database. This is a read only property
        /// </summary>
        public static SqliteTransaction Transaction => m_objSqlCeTransaction;

        #endregion Properties

        #region Methods

        /// <summary>
        /// Starts Transaction
        /// </summary>
        public static void BeginTransaction()
        {
            // Only one tracked transaction may be open; a second BeginTransaction throws until the
            // first ends.
            if (m_objSqlCeTransaction != null) throw new Exception("Transaction already in progress");

            m_objSqlCeTransaction = LocalData.Connection.BeginTransaction();
        }//BeginTransaction

        /// <summary>
        /// Commit Transaction
        /// </summary>
        public static void CommitTransaction()
        {
            // Requires an open transaction. Clearing the field afterwards lets BeginTransaction
            // run again.
            m_objSqlCeTransaction.Commit();
            m_objSqlCeTransaction.Dispose();
            m_objSqlCeTransaction = null;
        }//CommitTransaction

        /// <summary>
        /// Rollback Transaction
        /// </summary>
        public static void RollbackTransaction()
        {
            // Like commit, this requires an open transaction and then clears it.
            m_objSqlCeTransaction.Rollback();
            m_objSqlCeTransaction.Dispose();
            m_objSqlCeTransaction = null;
        }//RollbackTransaction


        /// <summary>
        /// Connects to a SQLite Database
        /// </summary>
        /// <returns></returns>
        public static bool Connect(IDatabaseConfig config)
        {
            m_Configuration = config;

            bool blnConnected;

            // An existing file is opened. Otherwise CreateDB builds a new file and opens the
            // connection itself.
            if (File.Exists(m_Configuration.DBFullPath)) //Connect to DB
            {
                try
                {
                    m_objSqlCeConnection =
                        new SqliteConnection("Data Source = " + m_Configuration.DBFullPath + ";Version=3;");
                    Connection.Open();
                    blnConnected = true;
                }
                catch (Exception ex)
                {
#pragma warning disable 4014
                    MessageBox.Show(
                        "Error connecting to database.\n" + ex.Message +
                        "\nPlease make sure no other applications are currently accessing the database and try starting the application again." + "\n\n\"" +
                        m_Configuration.DBFullPath + "\"", "Database Error", MessageBoxButtons.OK,
                        Application.Current.MainPage);
#pragma warning restore 4014

                    blnConnected = false;
                }
            }
            else
            {
                //Create and Connect to the DB
                return CreateDB(); //return directly because we already set the connection in CreateDB.
            }

            return blnConnected;
        }

        public static void CompactDB()
        {
        }


        public static void Disconnect()
        {
            // The null check and the reset make repeated calls do nothing.
            if (m_objSqlCeConnection != null)
            {
                Connection.Close();
                Connection.Dispose();
                m_objSqlCeConnection = null;
            }
        }//Disconnect


        private static bool CreateDB()
        {
            bool blnCreated = false;

            try
            {
                // Creates the empty file before opening it, so the schema commands run against a
                // fresh database.
                SqliteConnection.CreateFile(m_Configuration.DBFullPath);
                m_objSqlCeConnection =
                    new SqliteConnection("Data Source = " + m_Configuration.DBFullPath + ";Version=3;");
                Connection.Open();

                XmlDocument xmldoc = new XmlDocument();
                // With a null resolver, no external resources are fetched while the schema XML is
                // parsed.
                xmldoc.XmlResolver = null;
                // SchemaFile holds the XML text itself, since LoadXml parses a string rather than
                // a path.
                xmldoc.LoadXml(m_Configuration.SchemaFile);

                // Walks the top-level children of the root. Only elements named Command are
                // executed, in document order; other nodes are skipped.
                XmlNode xmlnode = xmldoc.DocumentElement.FirstChild;

                LocalData.BeginTransaction();
                do
                {
                    //Run each "Command" node of the schema

                    if (xmlnode.Name == "Command")
                    {
                        xmlnode.InnerText.Trim();
                        LocalData.ExecSQL(xmlnode.InnerText, LocalData.Transaction);
                    } //if

                    xmlnode = xmlnode.NextSibling;
                } while (xmlnode != null); //while

                // Seeds the initial password row that Authenticator reads.
                LocalData.ExecSQL("INSERT INTO Code (Prefix,Code,Val) Values ('CONFIG','PASSWORD','PASS')", Transaction);
                LocalData.CommitTransaction();
                blnCreated = true;
            }

            catch (System.Data.SqlClient.SqlException sqlError)
            {
                LocalData.RollbackTransaction();
#pragma warning disable 4014
                MessageBox.Show(sqlError.Message, "Error creating Database", MessageBoxButtons.OK,
                    Application.Current.MainPage);
#pragma warning restore 4014
            }
            catch (Exception ex)
            {
                // The failure may happen before BeginTransaction, so a rollback is attempted only
                // when one is open.
                if (m_objSqlCeTransaction != null) LocalData.RollbackTransaction();
#pragma warning disable 4014
                MessageBox.Show(ex.Message, "Error creating Database", MessageBoxButtons.OK,
                    Application.Current.MainPage);
#pragma warning restore 4014
            }
            finally
            {
                //On any failures make sure no database remains
                if (blnCreated == false)
                {
                    // Close is null-conditional because the connection may never have been
                    // created. Deleting the file makes the next Connect try creation again.
                    Connection?.Close();
                    File.Delete(m_Configuration.DBFullPath);
                }
            }

            return blnCreated;
        }


        public static bool CheckDBVersion(string strVersion)
        {
            object o = LocalData.GetField("SELECT Version FROM Version WHERE IsCurrent = '1'");

            // Trimmed and case-insensitive, e.g. a stored " 1.2.0 " matches "1.2.0".
            if (o.ToString().Trim().ToUpper() == strVersion.Trim().ToUpper())
                return true;
            else
                return false;
        }

        /// <summary>
        /// The whole upgrade runs in one transaction, so a partial schema change is rolled back.
        /// Only SqliteException is wrapped; other exceptions propagate with the transaction still
        /// open.
        /// </summary>
        public static void UpgradeDatabase(SchemaUpgrader upgrader)
        {
            try
            {
                // The current version is read before the transaction starts and passed to the
                // upgrader as a string.
                object currentVersion = LocalData.GetField("SELECT Version FROM Version WHERE IsCurrent = '1'");

                LocalData.BeginTransaction();

                upgrader.UpdateSchema(currentVersion.ToString(), Transaction);

                LocalData.CommitTransaction();
            }
            catch (SqliteException sqlError)
            {
                if (m_objSqlCeTransaction != null) LocalData.RollbackTransaction();
                throw new Exception("Failed to update the database schema.", sqlError);
            }
        }

        public static string BackupAndDelete()
        {
            string strDBpath = Path.Combine(Global.AppPath, m_Configuration.DBFile);
            // The timestamp parts are not zero-padded, e.g. 9:05:07 contributes 957.
            string strDBbackuppath = Path.Combine(Global.AppPath, DateTime.Now.Year.ToString() + DateTime.Now.Month +
                                     DateTime.Now.Day + DateTime.Now.Hour
                                     + DateTime.Now.Minute + DateTime.Now.Second + m_Configuration.DBFile + ".BAK");
            File.Move(strDBpath, strDBbackuppath);

            if (File.Exists(strDBpath))
                File.Delete(strDBpath);

            return strDBbackuppath;
        }

        public static string Backup()
        {
            string strDBpath = m_Configuration.DBFullPath;
            // Unlike BackupAndDelete, this copies the file with a padded invariant timestamp
            // prefix and leaves the connection open.
            string strDBbackuppath = Path.Combine(m_Configuration.DBPath,
                                     DateTime.Now.ToString("yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture) + m_Configuration.DBFile + ".BAK");
            // File.Copy does not overwrite, so a second backup in the same second throws.
            File.Copy(strDBpath, strDBbackuppath);
            return strDBbackuppath;
        }


        /// <summary>
        /// Returns the affected row count. On failure it shows the statement text and rethrows. A
        /// transaction is attached only when one is passed.
        /// </summary>
        public static int ExecSQL(string sqlStatement, SqliteTransaction transaction)
        {
            using (SqliteCommand cmdSqlCe = Connection.CreateCommand())
            {
                try
                {
                    cmdSqlCe.CommandText = sqlStatement;
                    if (transaction != null)
                        cmdSqlCe.Transaction = transaction;
                    int intRes = cmdSqlCe.ExecuteNonQuery();
                    return intRes;
                }
                catch
                {
#pragma warning disable 4014
                    MessageBox.Show(sqlStatement, "Error executing SQL", MessageBoxButtons.OK,
                        Application.Current.MainPage);
#pragma warning restore 4014
                    throw;
                }
            }
        }

        public static int ExecSQL(string sqlStatement)
        {
            return ExecSQL(sqlStatement, null);
        }


        public static SqliteDataReader ExecuteReader(string strSQLQuery)
        {
            // The returned reader stays open, and the caller must dispose it.
            SqliteCommand Command = m_objSqlCeConnection.CreateCommand();
            Command.CommandText = strSQLQuery;

            return Command.ExecuteReader();
        }


        public static object GetField(string query)
        {
            // The connection is closed and reopened before every scalar query.
            m_objSqlCeConnection.Close();
            m_objSqlCeConnection.Open();

            using (SqliteCommand objSqlCeCommand = m_objSqlCeConnection.CreateCommand())
            {
                objSqlCeCommand.CommandText = query;
                // Returns the first column of the first row, or null when there are no rows.
                return objSqlCeCommand.ExecuteScalar();
            }
        }

        public static string GetDefault(string code)
        {
            object defaultVal =
                LocalData.GetField(string.Format("SELECT Val FROM Code WHERE Prefix = 'DEFAULTS' AND Code = '{0}'",
                    code?.Replace("'", "''")));

            // A missing DEFAULTS row gives null rather than an empty string.
            if (defaultVal == null)
                return null;

            return defaultVal.ToString();

        }

        public static bool IsHidden(string code)
        {
            object defaultSequence =
                LocalData.GetField(
                    string.Format("SELECT Sequence FROM Code WHERE Prefix = 'DEFAULTS' AND Code = '{0}'", code?.Replace("'", "''")));

            if (defaultSequence == null)
                return false;

            // True when Sequence contains HID anywhere, in any case, e.g. "Hidden" or "hide".
            return defaultSequence.ToString().ToUpper().IndexOf("HID") >= 0;
        }

        public static string[] GetCodes(string prefix)
        {
            DataTable dt = LoadList(prefix);

            // An empty prefix gives null, not an empty array.
            if (dt == null || dt.Rows.Count == 0)
                return null;

            string[] codes = new string[dt.Rows.Count];

            for (int i = 0; i < dt.Rows.Count; i++)
                codes[i] = dt.Rows[i]["Code"].ToString();

            return codes;
        }

        public static DataTable LoadList(string strPrefix)
        {
            // Sorted by Sequence first, then by Code.
            SqliteDataAdapter ad = new SqliteDataAdapter("SELECT Code FROM Code WHERE Prefix = '" +
                                                            strPrefix?.Replace("'", "''") + "' ORDER BY Sequence, Code",
                m_objSqlCeConnection);
            DataTable dt = new DataTable();

            ad.Fill(dt);

            // The key on Code lets callers use Rows.Find. Setting it throws if the prefix holds
            // duplicate codes.
            dt.PrimaryKey = new DataColumn[] { dt.Columns["Code"] };
            // The table is named after its prefix, so callers can tell the loaded lists apart.
            dt.TableName = strPrefix;

            return dt;
        }

        public static DataTable LoadFullList(string strPrefix)
        {
            SqliteDataAdapter ad = new SqliteDataAdapter("SELECT * FROM Code WHERE Prefix = '" +
                                                            strPrefix?.Replace("'", "''") + "' ORDER BY Sequence, Code",
                m_objSqlCeConnection);
            DataTable dt = new DataTable();

            ad.Fill(dt);

            dt.PrimaryKey = new DataColumn[] { dt.Columns["Code"] };
            dt.TableName = strPrefix;

            return dt;
        }

        public static DataTable LoadTableFromQuery(string strQuery, string strTableName)
        {
            // Fills from any query. No key or name is set on the table.
            SqliteDataAdapter ad = new SqliteDataAdapter(strQuery, m_objSqlCeConnection);
            DataTable dt = new DataTable();

            ad.Fill(dt);

            return dt;
        }

        public static Task<bool> RunSeed(System.Collections.ArrayList alCommands)
        {
            // Runs on a thread pool thread. The task completes with true, or faults with the
            // exception after a rollback.
            return Task.Run(() =>
            {
                SqliteTransaction Transaction = null;

                try
                {
                    int iCommandCount = alCommands.Count;

                    // Uses its own local transaction rather than the tracked one, so
                    // BeginTransaction's guard does not see it.
                    Transaction = LocalData.Connection.BeginTransaction();

                    foreach (string command in alCommands)
                    {
                        Console.WriteLine(command);
                        LocalData.ExecSQL(command, Transaction);
                    }

                    // After all seed commands succeed, the DEFAULTS INVENTORY row is removed in
                    // the same transaction.
                    LocalData.ExecSQL("DELETE FROM Code WHERE Prefix = 'DEFAULTS' and Code = 'INVENTORY'", Transaction);

                    Transaction.Commit();
                }

                catch (System.Data.SqlClient.SqlException sqlEx)
                {
                    if (Transaction != null)
                        Transaction.Rollback();

                    throw sqlEx;
                }
                catch (Exception exc)
                {
                    if (Transaction != null)
                        Transaction.Rollback();

                    throw exc;
                }
                return true;
            });
        }

        public static bool PrePrinted()
        {
            // A missing row or a failed lookup gives null here, which reaches the throw below.
            object obj = CodesMasterData.GetCodeValue("CONFIG", "PREPRINTED");

            try
            {
                // An exact, case-sensitive match, e.g. "YES" gives true, while "NO" and "yes" give
                // false.
                if (obj != null)
                    return obj.ToString() == "YES";
            }
            catch
            {
            }
            throw (new Exception("Invalid PREPRINTED specified in codes table.  PREPRINTED must be YES or NO."));
        }

        #endregion Methods
    }
}
