/*
 * An exception type that adds nothing to Exception, offering its three standard constructor forms.
 */
using System;

namespace Brironix.VelroDex.Common.Objects
{
	public class LocalDBException : Exception
	{
		public LocalDBException()
		{
		}

		public LocalDBException(string message)
				: base(message)
		{
		}

		public LocalDBException(string message, Exception innerException)
				: base(message, innerException)
		{
		}
	}
}
