using System;
using Mono.Data.Sqlite;

namespace Brironix.LumberTrack.Common.Android.Data
{
	/// <summary>
	/// Update the database schema (database version) to the latest version for the application.
	/// </summary>
	public abstract class SchemaUpgrader
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SchemaUpgrader"/> class.
		/// </summary>
		protected SchemaUpgrader()
		{
		}

		/// <summary>
		/// Updates the schema.
		/// </summary>
		/// <param name="oldDatabaseVersion">The old database version, or an empty string if the
		/// database version is undefined</param>
		/// <param name="transaction">The current transaction to use for any database updates</param>
		public abstract void UpdateSchema(string oldDatabaseVersion, SqliteTransaction transaction);

		/// <summary>
		/// Sets the DB version.
		/// </summary>
		/// <param name="version">The version.</param>
		/// <param name="transaction">The transaction.</param>
		protected void SetDBVersion(string version, SqliteTransaction transaction)	
		{
			// The Version table always holds a single row, which is marked current.
			LocalData.ExecSQL("DELETE FROM Version", transaction);
			LocalData.ExecSQL(String.Format("INSERT INTO Version (IsCurrent, Version) VALUES ('1', '{0}')", version?.Replace("'", "''")), transaction);
		}

		/// <summary>
		/// Gets the version object for a simple version string of the format x.x.x.x.
		/// </summary>
		/// <param name="versionString">The version string.</param>
		/// <returns></returns>
		protected Version GetVersion(string versionString)
		{
			// Throws ArgumentException or FormatException for text that is not in a.b[.c[.d]]
			// form, including an empty string.
			return (new Version(versionString));
		}
	}//SchemaUpgrader
}//Brironix.LumberTrack.Common.Android
