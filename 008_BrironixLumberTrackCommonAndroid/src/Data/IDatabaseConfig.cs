/*
 * Exposes a database's file name, directory, full path, compact file name and schema file.
 */
namespace Brironix.LumberTrack.Common.Android.Data
{
    public interface IDatabaseConfig
    {
        string DBFile { get; }

        string DBFullPath { get; }

        string DBPath { get; }

        string DBFileCompact { get; }

        string SchemaFile { get; }
    }
}
