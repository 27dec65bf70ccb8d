/*
 * Runs an external recorder process for a stream and gives back the output files it actually
 * wrote. Before the first start the list of names is reset; each command built afterwards claims a
 * new unused .mp3 name. At the end, only names that exist on disk are returned.
 */
using System.Collections.Generic;
using System.IO;

namespace Radio2MP3Project
{
    class RecorderRunner : ProcessRunner<RecordInfo, List<string>>
    {
        private List<string> _files = new List<string>();

        /// <summary>
        /// Resets the names claimed by an earlier run, so each run's result lists only its own
        /// files.
        /// </summary>
        protected override void OnBeforeProcessInitialStart(RecordInfo procInfo)
        {
            _files = new List<string>();
        }

        protected override void GetCommandFromProcInfo(RecordInfo procInfo, out string path, out string args)
        {
            path = procInfo.Path;
            // Each call claims a fresh file name, so a rebuilt command never writes over an
            // earlier output.
            args = GenerateRecorderArgs(procInfo.Args, procInfo.Url, NextFile(procInfo.Output));
        }

        protected override List<string> ProduceResult(int exitCode)
        {
            // Names whose file never appeared are dropped; the exit code does not affect the
            // result.
            return _files.FindAll(File.Exists);
        }

        public static string GenerateRecorderArgs(string args, string url, string file)
        {
            // For example, args "-i {url} -o {out}" gets the URL as is and the file name passed
            // through Quote.
            return args.Replace("{url}", url).Replace("{out}", Quote(file));
        }

        private string NextFile(string output)
        {
            string file = output + ".mp3";
            // With output "rec" and rec.mp3 already on disk, this tries rec_1.mp3, then rec_2.mp3,
            // until a name is neither on disk nor already claimed.
            for (int i = 1; File.Exists(file) || _files.Contains(file); i++)
            {
                file = output + "_" + i + ".mp3";
            }
            _files.Add(file);
            return file;
        }
    }

    public class RecordInfo : PlayInfo
    {
        public RecordInfo(string path, string args, string url, string output)
            : base(path, args, url)
        {
            Output = output;
        }

        public string Output { get; private set; }
    }
}
