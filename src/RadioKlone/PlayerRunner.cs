using System.IO;

namespace Radio2MP3Project
{
    class PlayerRunner : PlayProcessRunner<PlayInfo>
    {
        protected override void GetCommandFromProcInfo(PlayInfo procInfo, out string path, out string args)
        {
            path = procInfo.Path;
            args = GenerateRecorderArgs(procInfo.Args, procInfo.Url);
        }

        public static string GenerateRecorderArgs(string args, string url)
        {
            args = url;
            return args;
        }
    }
}
