/*
 * Brings an older local database up to the current schema and holds the app's fixed version, title
 * and file-name strings; UpdateSchema takes ApplicationStrings.SchemaVersion as the version it
 * stamps on the database.
 */
namespace Brironix.LumberTrack.Common.Android
{
    public class SchemaUpgrader : Data.SchemaUpgrader
    {
        public override void UpdateSchema(string strOldDatabaseVersion, Mono.Data.Sqlite.SqliteTransaction transaction)
        {
            if (GetVersion(strOldDatabaseVersion) < GetVersion("10.9.1"))
            {
                Data.LocalData.ExecSQL("INSERT INTO Code (Prefix,Code,Val) Values ('CONFIG','PREPRINTED','NO')", transaction);
            }

            // Runs whatever the old version was, so the stored version always ends at
            // SchemaVersion within the same transaction.
            SetDBVersion(ApplicationStrings.SchemaVersion, transaction);
        }
    }

    public class ApplicationStrings
    {
        //*****   Keep this version string for updates and releases   *****
        public static readonly string Version = "10.9.1";

        public static readonly string SchemaVersion = "10.9.1";

        public static readonly string AppTitle = "LumberTrack Tally";

        public static readonly string VersionDisplayString = "Version: " + Version;

        public static readonly string SeedFile = "Seed.sql";

        public static readonly string TagFile = "Template.ltt";
    }
}
