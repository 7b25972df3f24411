/*
 * Exception type with three constructors, each handing its message and inner exception straight to
 * Exception.
 */
using System;

namespace Brironix.LumberTrack.Common.Exceptions
{
	public class FTRemoteException : Exception
	{
		public FTRemoteException(): base()
		{
		}

		public FTRemoteException(string message): base (message)
		{
		}

		public FTRemoteException(string message, Exception innerException): base (message, innerException)
		{
		}
	}
}
