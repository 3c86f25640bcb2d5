// Stand-in for the Master Audio package, which NuGet doesn't serve. There is no sound device: it
// keeps the two volumes and writes each sound it would play, with the volume it plays at.
using System;

namespace DarkTonic.MasterAudio
{
    public class MasterAudio
    {
        public static float PlaylistMasterVolume;
        public static float MasterVolumeLevel;

        public static void PlaySound(string sound) => Console.WriteLine("sound " + sound + " at volume " + MasterVolumeLevel);
    }
}
