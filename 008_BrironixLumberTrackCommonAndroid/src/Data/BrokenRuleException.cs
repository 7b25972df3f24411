/*
 * Exception type that carries only a message and adds nothing else.
 */
using System;

namespace Brironix.LumberTrack.Common.Android.Data
{
	public class BrokenRuleException: Exception
	{
		public BrokenRuleException(string strMessage) : base(strMessage) {}
	}//End BrokenRuleException
}
