using Brironix.LumberTrack.Common.Interfaces;
using System;
using Xamarin.Forms;

namespace Brironix.LumberTrack.Common.UI.Utils
{
    /// <summary>
    /// Plays a generated triangle tone or the bundled success and error sound files.
    /// </summary>
    public class SoundPlayer
    {
        private const int samplingRate = 22050;
		public const string SUCCESS_SOUND = "SuccessSound.wav";
		public const string ERROR_SOUND = "ErrorSound.wav";

		/// <summary>
		/// The buffer length follows the duration: 250 ms at 22050 Hz gives 5512 samples, 11024
		/// bytes of 16-bit mono.
		/// </summary>
		public static void PlaySound( double frequency = 440.0, int duration = 250 )
        {
			// Determine period
			double period = frequency / samplingRate;

			// Determine number of samples
			short[] sampleBuffer = new short[samplingRate * duration / 1000];

			// Calculate samples
			double ramp = 0;

			// The ramp is the phase in cycles from 0 to 1; each sample moves it forward by
			// frequency divided by rate, for 440 Hz about 0.02.
			for (int index = 0; index < sampleBuffer.Length; index++)
			{
				// Raw triangle wave
				double angle;

				if (ramp < .25)
				{
					angle = 4 * ramp;       // goes from 0 to 1
				}
				else if (ramp < .75)
				{
					angle = 4 * (.5 - ramp); // goes from 1 to -1
				}
				else
				{
					angle = 4 * (ramp - 1); // goes from -1 to 0
				}

				// Convert to short
				sampleBuffer[index] = (short)(short.MaxValue * angle);

				// Increment ramp
				ramp += period;

				// Adjust ramp downward as needed
				while (ramp > 1)
				{
					// The loop keeps the phase in range even when a step is larger than one cycle.
					ramp -= 1;
				}
			}

			// Convert to byte array buffer
			byte[] binaryBuffer = new byte[2 * sampleBuffer.Length];
			// The copy takes the machine's byte order, little-endian on the usual targets.
			Buffer.BlockCopy(sampleBuffer, 0, binaryBuffer, 0, binaryBuffer.Length);

            // Send to audio device     
            DependencyService.Get<IDependencyPlatformSoundPlayer>().PlaySound(samplingRate, binaryBuffer);
        }

		public static void PlaySuccess()
		{
			DependencyService.Get<IDependencyPlatformSoundPlayer>().PlayAudioFile( SUCCESS_SOUND );
		}

		public static void PlayError()
		{
			DependencyService.Get<IDependencyPlatformSoundPlayer>().PlayAudioFile(ERROR_SOUND);
		}
	}
}
