/*
 * Supplies the Android database configuration: fixed file names, a database path under the user's
 * documents folder, and the schema text read from the app's bundled assets through the
 * AssetManager given to the constructor. The static paths are computed once, when the class is
 * first used. Only SchemaFile reads an asset, and it does so on every access.
 */
using System;
using System.IO;
using System.Reflection;
using Android.Content.Res;

namespace Brironix.LumberTrack.Common.Android
{
    public class DatabaseInfo : Data.IDatabaseConfig
    {
        AssetManager _assetManager;

        public DatabaseInfo(AssetManager assets)
        {
            _assetManager = assets;
        }

        /// <summary>
        /// Reads the whole named asset as text; disposing the reader also closes the asset stream.
        /// </summary>
        private string GetAssset(string asset)
        {
            string strXml = string.Empty;
            using (StreamReader rdr = new StreamReader(_assetManager.Open(asset)))
            {
                strXml = rdr.ReadToEnd();
            }
            return strXml;
        }

        private static readonly string s_strDBFile = "HHHWET.db";
        private static readonly string s_strDatabaseFileCompact = s_strDBFile + ".tmp";
        private static readonly string s_strSchemaFile = "Schema.xml";
        private static readonly string s_strAppPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);

        private static readonly string s_strDBFullPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), s_strDBFile);
        private static readonly string s_strDBPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
        private static readonly string s_strDBCompactFullPath = s_strDBPath + @"\" + s_strDatabaseFileCompact;
        private static readonly string s_strSchemaFullPath = s_strAppPath + @"\" + s_strSchemaFile;

        public string DBFile
        {
            get { return s_strDBFile; }
        }

        public string DBFullPath
        {
            get { return s_strDBFullPath; }
        }

        public string DBPath
        {
            get { return s_strDBPath; }
        }

        public string DBFileCompact
        {
            get { return s_strDatabaseFileCompact; }
        }

        public string SchemaFile
        {
            // Returns the schema's contents rather than a path.
            get { return GetAssset(s_strSchemaFile); }
        }
    }
}
