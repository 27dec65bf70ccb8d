/*
 * Player runner that launches PlayInfo's executable path with an argument string built by
 * GeneratePlayerArgs, which returns the stream URL alone.
 */
using System.IO;

namespace Radio2MP3Project
{
    class PlayerRunner : PlayProcessRunner<PlayInfo>
    {
        protected override void GetCommandFromProcInfo(PlayInfo procInfo, out string path, out string args)
        {
            path = procInfo.Path;
            args = GeneratePlayerArgs(procInfo.Args, procInfo.Url);
        }

        public static string GeneratePlayerArgs(string args, string url)
        {
            return url;
        }
    }
}
