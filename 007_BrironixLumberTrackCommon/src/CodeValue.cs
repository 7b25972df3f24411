/*
 * A plain record of four settable strings, built through an empty constructor.
 */
namespace Brironix.LumberTrack.Common
{
	public class CodeValue
	{
		public string Code { get; set; }
		public string Prefix { get; set; }
		public string Val { get; set; }		
		public string Sequence { get; set; }

		public CodeValue()
		{

		}
	}
}
