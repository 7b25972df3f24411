/*
 * Plays sound for the shared code, either raw 16-bit mono PCM through an AudioTrack or a bundled
 * asset file through a MediaPlayer. Only the latest AudioTrack is kept, so each PlaySound call
 * stops and frees the one before it. Asset players are not tracked; each one frees itself when its
 * playback completes, and calls do not stop earlier players.
 */
using System;
using Android.Content.Res;
using Android.Content;
using Android.Media;
using Android.Speech.Tts;

[assembly: Xamarin.Forms.Dependency(typeof(Brironix.LumberTrack.Common.Android.DependencySvcImpl.DependencyPlatformSoundPlayer))]
namespace Brironix.LumberTrack.Common.Android.DependencySvcImpl
{
   public class DependencyPlatformSoundPlayer : Brironix.LumberTrack.Common.Interfaces.IDependencyPlatformSoundPlayer
   {
      private AudioTrack previousAudioTrack;
      public void PlaySound(int samplingRate, byte[] pcmData)
      {
         if (previousAudioTrack != null)
         {
            previousAudioTrack.Stop();
            previousAudioTrack.Release();
         }
         // Static mode takes the whole clip up front, so the buffer is sized from the data and the
         // write must happen before Play.
         AudioTrack audioTrack = new AudioTrack(
            // Stream type
            Stream.Music,
            // Frequency
            samplingRate,
            // Mono or stereo
            ChannelOut.Mono,
            // Audio encoding
            Encoding.Pcm16bit,
            // Length of the audio clip
            pcmData.Length * 2,
            // Mode
            AudioTrackMode.Static);
         audioTrack.Write(pcmData, 0, pcmData.Length);
         audioTrack.Play();
         previousAudioTrack = audioTrack;
      }

      public void PlayAudioFile(string fileName)
      {
         var player = new MediaPlayer();
         {
            var fd = global::Android.App.Application.Context.Assets.OpenFd(fileName);
            player.SetDataSource(fd.FileDescriptor, fd.StartOffset, fd.Length);
            player.Prepare();
            // Nothing else holds a reference to the player, so the completion handler is where it
            // gets released.
            player.Completion += OnCompletion;
            player.Start();
         }
      }

      private void OnCompletion(object sender, EventArgs e)
      {
         MediaPlayer player = (MediaPlayer)sender;
         player.Release();
      }
   }
}
