/*
 * Writes silent 16-bit mono WAV fragments, named by call id, parties and start time, into a folder
 * and points Settings.Default.RecordLocation at it. It then checks what RecordFixer.ReadFiles
 * leaves behind. One case expects the call's two fragments to be merged into a single file named
 * after the first fragment's parties and time. The other expects fragments with different sample
 * rates to stay on disk. Both reload the settings at the end, so the changed RecordLocation is
 * dropped.
 */
using System;
using System.IO;
using Galtezo.Model.Recording;
using Galtezo.Properties;
using NAudio.Wave;
using Xunit;

namespace Galtezo.Tests
{
    [Collection("Galtezo")]
    public class RecordFixerTests
    {
        /// <summary>
        /// Each sample is two zero bytes because the format is 16 bits on one channel, so 800
        /// samples at the default 8000 Hz make 1600 bytes, a tenth of a second of silence.
        /// </summary>
        private static void WriteFragment(string path, int samples, int rate = 8000)
        {
            using (var writer = new WaveFileWriter(path, new WaveFormat(rate, 16, 1)))
            {
                writer.Write(new byte[samples * 2], 0, samples * 2);
            }
        }

        [Fact]
        public void FragmentsOfACallAreJoinedIntoOneRecording()
        {
            // The folder path ends with a separator because the file names below are appended to
            // it by plain string concatenation.
            string folder = Path.Combine(AppDataFixture.AppData, "records") + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(folder);
            string callid = "abcdefghijklmnopqrstuvwxyz0123";
            WriteFragment(folder + callid + "_1001_1002_2024-3-7_9-5-3.wav", 800);
            WriteFragment(folder + callid + "_1001_1002_2024-3-7_9-5-9.wav", 400);
            WriteFragment(folder + "zzzzzzzzzzzzzzzzzzzzzzzzzzzzzz_1003_1004_2024-3-7_9-6-0.wav", 100);
            Settings.Default.RecordLocation = folder;

            new RecordFixer().ReadFiles("line1", callid);

            var joined = Path.Combine(folder, "GaltezoRecordings-1001_1002_2024-3-7_9-5-3.wav");
            using (var reader = new WaveFileReader(joined))
            {
                // The two fragments of this call give 800 + 400 = 1200 samples, and the other
                // call's 100-sample fragment is not added.
                Assert.Equal(1200, reader.SampleCount);
            }
            // Two wav files are expected afterwards, the joined recording and one other, so the
            // merged fragments must not remain next to it.
            Assert.Equal(2, Directory.GetFiles(folder, "*.wav").Length);
            Settings.Default.Reload();
        }

        [Fact]
        public void FragmentsThatCannotBeJoinedAreKept()
        {
            string folder = Path.Combine(AppDataFixture.AppData, "mixedrecords") + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(folder);
            string callid = "abcdefghijklmnopqrstuvwxyz0123";
            string[] fragments = { folder + callid + "_1001_1002_2024-3-7_9-5-3.wav", folder + callid + "_1001_1002_2024-3-7_9-5-9.wav" };
            WriteFragment(fragments[0], 800);
            // The second fragment is written at 16000 Hz, so the two formats differ and the
            // samples cannot be appended into one stream.
            WriteFragment(fragments[1], 400, 16000);
            Settings.Default.RecordLocation = folder;

            new RecordFixer().ReadFiles("line1", callid);

            Assert.All(fragments, fragment => Assert.True(File.Exists(fragment), fragment));
            Settings.Default.Reload();
        }
    }
}
