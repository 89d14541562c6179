// Stand-in for the MasterAudio library (DarkTonic): playing a sound prints its name unless the mixer is muted.
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class MasterAudio
    {
        public static bool MixerMuted { get; set; }

        public static void PlaySoundAndForget(string sound)
        {
            if (!MixerMuted) Debug.Log("[Sound] " + sound);
        }
    }
}
