/*
 * Exception type whose three constructors pass message and inner exception to Exception; the
 * parameterless one chains to the base implicitly.
 */
using System;
namespace Brironix.LumberTrack.Common.Exceptions
{
	public class PickingRemoteException : Exception
	{
		public PickingRemoteException()
		{
		}

		public PickingRemoteException(string message) : base(message)
		{
		}

		public PickingRemoteException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
