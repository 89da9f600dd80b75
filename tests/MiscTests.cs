/*
 * Checks assorted helpers against known values: the MD5 digest, WAV header parsing and length,
 * linux time conversion, angles in degrees, and the depth equations. WriteWav builds the test
 * files on disk, and the test that uses them deletes them in finally.
 */
using System;
using System.IO;
using System.Text;
using TalleNor.Extension.Geometry;
using TalleNor.Extension.Time;
using TalleNor.Misc;
using TalleNor.Misc.Audio;
using TalleNor.UI._3D;
using Xunit;
using Point = System.Windows.Point;

namespace Tests
{
    public class MiscTests
    {
        [Fact]
        public void MD5HashesWhatWasAddedAndDigestResets()
        {
            TalleNor.Misc.Security.MD5 md5 = new TalleNor.Misc.Security.MD5();
            md5.Add("a");
            md5.Add(Encoding.UTF8.GetBytes("bc"));
            // Bytes added as a string and as an array hash as one stream. The second HexDigest,
            // with nothing added in between, checks that the digest starts over.
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", md5.HexDigest());
            Assert.Equal("d41d8cd98f00b204e9800998ecf8427e", md5.HexDigest());
        }

        /// <summary>
        /// Writes a 44-byte PCM header for 16-bit stereo, so the byte rate is sampleRate times 4,
        /// followed by dataBytes of silence.
        /// </summary>
        private static string WriteWav(int sampleRate, int dataBytes)
        {
            string path = Path.GetTempFileName();
            using (BinaryWriter w = new BinaryWriter(File.Create(path)))
            {
                w.Write(Encoding.ASCII.GetBytes("RIFF"));
                // The RIFF size counts everything after this field: the 36 header bytes left plus
                // the data.
                w.Write(36 + dataBytes);
                w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
                w.Write(16);
                w.Write((short)1);
                w.Write((short)2);
                w.Write(sampleRate);
                w.Write(sampleRate * 4);
                w.Write((short)4);
                w.Write((short)16);
                w.Write(Encoding.ASCII.GetBytes("data"));
                w.Write(dataBytes);
                w.Write(new byte[dataBytes]);
            }
            return path;
        }

        [Fact]
        public void WavLengthAndHeaderComeFromTheFile()
        {
            // 176400 bytes at a byte rate of 44100 times 4 is exactly one second.
            string wav = WriteWav(44100, 176400);
            string silentRate = WriteWav(0, 4);
            string tooShort = Path.GetTempFileName();
            File.WriteAllBytes(tooShort, Encoding.ASCII.GetBytes("RIFF"));
            try
            {
                Assert.Equal(1f, cWin32Audio.CalculateWavLen(wav));
                cWin32Audio.wavfilestructure header = cWin32Audio.GetWaveFileHeader(wav);
                Assert.Equal("RIFF", Encoding.ASCII.GetString(header.chunkid));
                Assert.Equal("data", Encoding.ASCII.GetString(header.subchunk2id));
                Assert.Equal(2, header.numchannels);
                Assert.Equal(44100, header.samplerate);
                Assert.Equal(16, header.bitspersample);
                Assert.Equal(176400, header.subchunk2size);

                // The results are -1 for a missing file, 0 for a zero sample rate and -2 for a
                // file too short for a header.
                Assert.Equal(-1f, cWin32Audio.CalculateWavLen(wav + ".missing"));
                Assert.Equal(0f, cWin32Audio.CalculateWavLen(silentRate));
                Assert.Equal(-2f, cWin32Audio.CalculateWavLen(tooShort));
            }
            finally
            {
                File.Delete(wav);
                File.Delete(silentRate);
                File.Delete(tooShort);
            }
        }

        [Fact]
        public void LinuxTimeConvertsBothWays()
        {
            DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            DateTime later = new DateTime(2001, 9, 9, 1, 46, 40, 500, DateTimeKind.Utc);
            Assert.Equal(epoch, 0d.LinuxTimeToDateTime());
            Assert.Equal(DateTimeKind.Utc, 0d.LinuxTimeToDateTime().Kind);
            // The half second survives in both directions, and a local time gives the same linux
            // time as its UTC form.
            Assert.Equal(later, 1000000000.5.LinuxTimeToDateTime());
            Assert.Equal(0d, epoch.ToLinuxTime());
            Assert.Equal(1000000000.5, later.ToLinuxTime());
            Assert.Equal(1000000000.5, later.ToLocalTime().ToLinuxTime());
        }

        [Fact]
        public void AngleCoversTheQuadrantsAndAxes()
        {
            // Angles are in degrees counterclockwise from the positive x axis, so the point (1,0)
            // gives 0 rather than 360.
            Assert.Equal(45, Math_Misc.Angle(0, 0, 1, 1), 9);
            Assert.Equal(135, Math_Misc.Angle(0, 0, -1, 1), 9);
            Assert.Equal(225, Math_Misc.Angle(0, 0, -1, -1), 9);
            Assert.Equal(315, Math_Misc.Angle(0, 0, 1, -1), 9);
            Assert.Equal(0, Math_Misc.Angle(0, 0, 1, 0), 9);
            Assert.Equal(90, Math_Misc.Angle(0, 0, 0, 1), 9);
            Assert.Equal(180, Math_Misc.Angle(0, 0, -1, 0), 9);
            Assert.Equal(270, Math_Misc.Angle(0, 0, 0, -1), 9);
            // AngleBetween measures from the point it is called on to the argument: from (1,1) to
            // the origin is 225 degrees.
            Assert.Equal(225, new Point(1, 1).AngleBetween(new Point(0, 0)), 9);
            Assert.Equal(Math.PI, Math_Misc.DegreesToRad(180), 9);
            Assert.Equal(90, Math_Misc.RadToDegrees(Math.PI / 2), 9);
        }

        [Fact]
        public void DepthEquations()
        {
            Assert.Equal(2, new CurvedDepthEquation().DepthAtPoint(new Point(0.25, 0.25)), 9);
            RandomDepthEquation random = new RandomDepthEquation();
            random.MaxDepth = 3;
            // Over 100 draws, the random depth stays at or above 0 and below MaxDepth, never equal
            // to it.
            for (int i = 0; i < 100; i++)
            {
                double depth = random.DepthAtPoint(new Point(0, 0));
                Assert.InRange(depth, 0, 3);
                Assert.NotEqual(3, depth);
            }
        }
    }
}
