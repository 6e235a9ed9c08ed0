// Stand-in for the Master Audio package (DarkTonic.MasterAudio): no sound is played, every call does nothing.
namespace DarkTonic.MasterAudio
{
    public class MasterAudio
    {
        public class Playlist
        {
        }

        public static void PlaySoundAndForget(string sType, float volumePercentage = 1f) { }

        public static Playlist GrabPlaylist(string playlistName) => null;

        public static void StopPlaylist(string playlistControllerName) { }
    }
}
