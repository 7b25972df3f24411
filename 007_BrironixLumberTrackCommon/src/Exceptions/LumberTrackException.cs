using System;

using Xamarin.Forms;

using Brironix.LumberTrack.Common.Interfaces;

namespace Brironix.LumberTrack.Common.Exceptions
{
	public class LumberTrackException : Exception
	{
		public LumberTrackException(): base()
		{

		}

		/// <summary>
		/// Chains to the base constructor, so the message and inner exception given here
		/// are kept.
		/// </summary>
		public LumberTrackException(string message) : base(message)
		{
		}

		public LumberTrackException(string message, Exception innerException): base(message, innerException)
		{
		}

		/// <summary>
		/// Plays the error sound only when the object implements IErrors and reports errors;
		/// anything else is ignored.
		/// </summary>
		public static void GetErrorAlert(object obj)
		{
			var errorObj = obj as IErrors;

			if (errorObj != null)
			{
				if (errorObj.HasErrors())
				{
					DependencyService.Get<IDependencyPlatformSoundPlayer>().PlayAudioFile("ErrorSound.wav");
				}
			}
		}
	}
}
