/*
 * Plays a sound file asynchronously with SoundPlayer and treats a path with no extension as a WAV
 * file, so "chime" becomes "chime.WAV".
 */
using System;
using System.Media;
using System.IO;

namespace Lorrorio.Core.Media
{
    public class Audio
    {
        public static void Play(string filePath)
        {
            try
            {
                if (string.IsNullOrEmpty(Path.GetExtension(filePath)))
                {
                    filePath = filePath + ".WAV";
                }

                new SoundPlayer(filePath).Play();
            }
            catch (Exception x)
            {
                // Failures are swallowed and are logged only while tracing is on.
                if (State.IsTracing)
                {
                    Log.Exception(x, "filePath", filePath);
                }
            }
        }
    }
}
