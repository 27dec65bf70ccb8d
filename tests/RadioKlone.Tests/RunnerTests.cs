/*
 * Integration tests that run RecorderRunner and PlayerRunner against a real mplayer, using a
 * generated one-second WAV file as the stream URL. Each test gets its own temporary directory.
 * Runner events go into a concurrent queue or complete TaskCompletionSource objects, which the
 * helpers wait on with timeouts.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace Radio2MP3Project
{
    // Runs the real mplayer (Debian package) against a short WAV file that each test writes.
    public class RunnerTests
    {
        const string RecordArgs = "{url} -cache 2048 -dumpstream -dumpfile {out}"; // MainWindow.default_args
        readonly string _dir = Directory.CreateTempSubdirectory("radioklone").FullName;
        readonly ConcurrentQueue<string> _output = new ConcurrentQueue<string>();

        public RunnerTests()
        {
            // mplayer reads its config from MPLAYER_HOME, and ao=null discards sound output, so
            // the tests need no audio device.
            File.WriteAllText(Path.Combine(_dir, "config"), "ao=null\n");
            Environment.SetEnvironmentVariable("MPLAYER_HOME", _dir);
        }

        string MakeWav()
        {
            // 8000 samples at 8000 Hz gives one second of 16-bit mono audio, which is 16000 data
            // bytes.
            const int rate = 8000, samples = 8000;
            string path = Path.Combine(_dir, "stream.wav");
            using (var w = new BinaryWriter(File.Create(path)))
            {
                // Standard RIFF/WAVE header: RIFF size 36 + 16000 = 16036, a 16-byte fmt chunk,
                // PCM format 1, one channel, byte rate 16000 and block align 2.
                w.Write("RIFF".ToCharArray()); w.Write(36 + samples * 2); w.Write("WAVEfmt ".ToCharArray());
                w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(rate); w.Write(rate * 2);
                w.Write((short)2); w.Write((short)16); w.Write("data".ToCharArray()); w.Write(samples * 2);
                for (int i = 0; i < samples; i++)
                {
                    w.Write((short)(3000 * Math.Sin(i / 5.0)));
                }
            }
            return path;
        }

        void SawLine(string text)
        {
            // Polls for up to ten seconds because output lines arrive on other threads; null lines
            // are skipped.
            Assert.True(SpinWait.SpinUntil(() => _output.Any(l => l != null && l.Contains(text)), 10000), "no line with: " + text);
        }

        static T Await<T>(TaskCompletionSource<T> done)
        {
            Assert.True(done.Task.Wait(30000), "the runner did not finish");
            return done.Task.Result;
        }

        [Fact]
        public void RecordsTheWholeStreamIntoOutputMp3()
        {
            string wav = MakeWav();
            string output = Path.Combine(_dir, "media");
            var runner = new RecorderRunner { KeepProcessAlive = false };
            var done = new TaskCompletionSource<List<string>>();
            runner.OutputReceived += _output.Enqueue;
            runner.ProcessCompleted += done.SetResult;

            runner.RunProcess(new RecordInfo("mplayer", RecordArgs, wav, output));

            // The test expects .mp3 to be appended to the output base and that single file to be
            // reported. -dumpstream copies bytes unchanged, so the recording must equal the WAV
            // byte for byte.
            Assert.Equal(new[] { output + ".mp3" }, Await(done));
            Assert.Equal(File.ReadAllBytes(wav), File.ReadAllBytes(output + ".mp3"));
            SawLine("Exiting... (End of file)");
        }

        [Fact]
        public void TimedRecordingRestartsIntoNewFilesUntilStopped()
        {
            string wav = MakeWav();
            string output = Path.Combine(_dir, "media");
            // A media.mp3 that already exists checks that restarts write numbered files such as
            // media_1.mp3 instead of overwriting it.
            File.WriteAllText(output + ".mp3", "earlier recording");
            var runner = new RecorderRunner { KeepProcessAlive = true };
            var done = new TaskCompletionSource<List<string>>();
            int starts = 0;
            runner.ProcessStarted += n => Interlocked.Increment(ref starts);
            runner.ProcessCompleted += done.SetResult;

            runner.RunProcess(new RecordInfo("mplayer", RecordArgs, wav, output));
            // Three starts means the stream ended and mplayer was relaunched at least twice, while
            // ProcessCompleted has not yet fired.
            Assert.True(SpinWait.SpinUntil(() => starts >= 3, 30000), "mplayer was not started again");
            Assert.False(done.Task.IsCompleted);
            runner.StopProcess();

            List<string> files = Await(done);
            Assert.Equal("earlier recording", File.ReadAllText(output + ".mp3"));
            // The reported list must match exactly the numbered files on disk, in any order.
            Assert.Equal(Directory.GetFiles(_dir, "media_*.mp3").OrderBy(f => f), files.OrderBy(f => f));
            Assert.True(files.Count >= 2);
            Assert.Equal(File.ReadAllBytes(wav), File.ReadAllBytes(output + "_1.mp3"));
        }

        [Fact]
        public void PlaysTheStream()
        {
            string wav = MakeWav();
            var runner = new PlayerRunner { KeepProcessAlive = false };
            var done = new TaskCompletionSource<bool>();
            runner.OutputReceived += _output.Enqueue;
            runner.ProcessCompleted += () => done.SetResult(true);

            runner.RunProcess(new PlayInfo("mplayer", "{url}", wav));

            Assert.True(Await(done));
            SawLine("Starting playback...");
        }

        [Fact]
        public void EmptyPathReportsAnError()
        {
            var runner = new RecorderRunner();
            var errored = new TaskCompletionSource<Exception>();
            runner.ProcessErrored += errored.SetResult;

            // An empty executable path must be reported as an ArgumentException through
            // ProcessErrored.
            runner.RunProcess(new RecordInfo("", RecordArgs, "stream.wav", Path.Combine(_dir, "media")));

            Exception error = Await(errored);
            Assert.IsType<ArgumentException>(error);
            Assert.Equal("No path specified for process", error.Message);
        }
    }
}
