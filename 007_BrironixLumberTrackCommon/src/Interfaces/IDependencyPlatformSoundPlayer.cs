namespace Brironix.LumberTrack.Common.Interfaces
{
    /// <summary>
    /// Interface for a platform support object to play sounds among all platforms.
    /// </summary>
    public interface IDependencyPlatformSoundPlayer
    {
        /// <summary>
        /// Plays the given PCM audio data.
        /// </summary>
        /// <param name="samplingRate">The sampling rate of the audio.</param>
        /// <param name="pcmData">The array of PCM audio buffers, where each value represents a sample amplitude (suggested to be an unsigned 8-bit values raning from 0 to 255).</param>
        void PlaySound(int samplingRate, byte[] pcmData);

        /// <summary>
        /// Plays the sound packaged with the app resources as a file with the given name.
        /// </summary>
        /// <param name="fileName">The filename of the resource.</param>
        void PlayAudioFile(string fileName);
    }
}
