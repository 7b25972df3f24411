using System;
using System.Data;

namespace Brironix.LumberTrack.Common.Android.Data
{
	/// <summary>
	/// This is sort of an interface class where one can specify methods that any data source should have.
	/// The methods themselves are not implemented.
	/// The datasource classes are not currently an interface of this class for some reason.
	/// </summary>
	public abstract class IDataSource
	{
		/// <summary>
		/// eAction lists the operations a tag screen can perform.
		/// </summary>
		public enum eAction
		{
			AddProductionTag,
			AddReceiveTag,
			ModifyTag,
			DeleteTag,
			ShowDetails
		}

		public enum TagType
		{
			All,
			Production,
			Receiving
		}


		protected IDataSource() {}
		public abstract DataTable GetHeaders();
		public abstract DataTable GetDetails();
		public abstract void Validate(DataRow dr);
		public abstract DataRow GetEmptyRow();
		public abstract DataRow GetEmptyDetailsRow();
		public abstract void AddRow(DataRow dr);
		public abstract void AddDetailsRow(DataRow dr);
		public abstract void Save();
		public abstract void SendAllTags(TagType eType);
		public abstract void SendCurrentTag(DataRow dr);
		public abstract void DeleteTag(ref DataRow dr);
		public abstract int PurgeAllSent();

		/// <summary>
		/// Each tag type maps to a three-letter code, and StringToTagType reverses that mapping.
		/// </summary>
		public static string TagTypeToString(TagType eType)
		{
			switch (eType)
			{
				case TagType.Production:
					return "PRD";

				case TagType.Receiving:
					return "RCV";

				case TagType.All:
					return "ALL";

				default:
					throw(new ArgumentException("The provided type does not map to any known value.", "eType"));
			}
		}
		/// <summary>
		/// Case and surrounding spaces are ignored, so " prd" maps to Production. A null value
		/// throws NullReferenceException, not ArgumentException.
		/// </summary>
		public static TagType StringToTagType(string strType)
		{
			switch (strType.ToUpper().Trim())
			{
				case "PRD":
					return TagType.Production;
				case "RCV":
					return TagType.Receiving;
				case "ALL":
					return TagType.All;
				default:
					throw(new ArgumentException("The type '" + strType + "' does not map to any known value.", "strType"));
			}

		}


	}
}
