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
		/// Chains to the parameterless constructor, so the message and inner exception given here
		/// are not kept.
		/// </summary>
		public LumberTrackException(string message) : this()
		{
		}

		public LumberTrackException(string message, Exception innerException): this()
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
