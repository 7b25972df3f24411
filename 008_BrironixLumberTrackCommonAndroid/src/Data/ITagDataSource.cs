/*
 * Extends the abstract data-source contract with abstract factories that supply controls with
 * data: combo-box sources for lookups, indexed description lists, and text or check-box sources
 * chosen by code.
 */
namespace Brironix.LumberTrack.Common.Android.Data
{
	/// <summary>
	/// Summary description for TagDataSource.
	/// </summary>
	public abstract class ITagDataSource : IDataSource
	{
		public abstract IComboBoxDataSource GetProdType();
		public abstract IComboBoxDataSource GetLocation();
		public abstract IComboBoxDataSource GetMachineCenter();
		public abstract IComboBoxDataSource GetSubLoc();
		public abstract IComboBoxDataSource GetDesc(int Index);
		public abstract IComboBoxDataSource GetInvDesc(int Index);
		public abstract ITextBoxDataSource GetTextDataSource(string Code);
		public abstract ICheckBoxDataSource GetCheckboxDataSource(string Code);

	}
}
