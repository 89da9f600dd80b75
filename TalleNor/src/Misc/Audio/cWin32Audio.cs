/*
 * Reads basic facts about WAV files and asks the Windows multimedia API (winmm) about wave
 * devices. CalculateWavLen gets a duration in seconds from the header that GetWaveFileHeader reads
 * field by field in file order. The device methods first get a device count from winmm, then fill
 * one capabilities struct per device index. All members are static and share no state.
 */
using System.IO;
using System.Runtime.InteropServices;

namespace TalleNor.Misc.Audio
{
    public class cWin32Audio
    {
        /// <summary>
        /// Laid out in the same order as the native output capabilities record; szPname is an
        /// inline buffer of 32 characters whose character width follows CharSet.Auto.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct WAVEOUTCAPS
        {
            public ushort wMid;
            public ushort wPid;
            public uint vDriverVersion;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string szPname;
            public uint dwFormats;
            public ushort wChannels;
            public ushort wReserved1;
            public uint dwSupport;
        }

        /// <summary>
        /// Input counterpart, packed on 4-byte boundaries; it has no dwSupport field, so its size
        /// differs from WAVEOUTCAPS and is measured on its own.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct WaveInCaps
        {
            public short wMid;
            public short wPid;
            public int vDriverVersion;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string szPname;
            public uint dwFormats;
            public short wChannels;
            public short wReserved1;
        };

        /// <summary>
        /// Holds the header fields in the order GetWaveFileHeader reads them; each id and format
        /// field is the 4-byte array read from the file.
        /// </summary>
        public struct wavfilestructure
        {
            // riff chunk
            public byte[] chunkid; //riff
            public int chunksize;
            public byte[] format;

            //fmt subchunk
            public byte[] subchunk1id;
            public int subchunk1size;
            public short audioformat;
            public short numchannels;
            public int samplerate;
            public int byterate;
            public short blockalign;
            public short bitspersample;

            //data subchunk
            public byte[] subchunk2id;
            public int subchunk2size;
        }


        [DllImport("winmm.dll", SetLastError = true)]
        private static extern int waveOutGetVolume(int hDev, ref int Vol);

        [DllImport("winmm.dll", SetLastError = true)]
        private static extern int waveInGetVolume(int hDev, ref int Vol);

        [DllImport("winmm.dll", SetLastError = true)]
        private static extern int waveOutGetNumDevs();

        [DllImport("winmm.dll", SetLastError = true)]
        private static extern int waveInGetNumDevs();

        [DllImport("winmm.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern int waveOutGetDevCaps(int hwo, ref WAVEOUTCAPS pwoc, int cbwoc);

        /// <summary>
        /// WaveInCaps declares no CharSet, so its name field is marshalled as ANSI characters.
        /// </summary>
        [DllImport("winmm.dll", EntryPoint = "waveInGetDevCaps")]
        static extern int waveInGetDevCapsA(int uDeviceID, ref WaveInCaps lpCaps, int uSize);


        /// <summary>
        /// Returns a duration in seconds, or -1 when the file is missing, 0 when a needed header
        /// field is zero, and -2 when reading or the arithmetic throws.
        /// </summary>
        public static float CalculateWavLen(string file)
        {
            if (!File.Exists(file)) return -1;
            try
            {
                wavfilestructure filedata = GetWaveFileHeader(file);
                // Any of these fields being zero gives 0 instead of dividing by zero below.
                if ((filedata.subchunk2size == 0) || (filedata.samplerate == 0) || (filedata.numchannels == 0) || (filedata.bitspersample == 0))
                    return 0;
                // Data bytes divided by bytes per second per channel: 176400 bytes at 44100 Hz, 16
                // bits (2 bytes) and 2 channels gives 176400 / 88200 / 2 = 1 second. Dividing by
                // 8f keeps bit depths that are not multiples of 8 fractional.
                return filedata.subchunk2size / (filedata.samplerate * (filedata.bitspersample / 8f)) / filedata.numchannels;
            }
            catch { return -2; }
        }

        /// <summary>
        /// Reads the first 44 bytes as a fixed sequence (RIFF header, then fmt fields) and takes
        /// the next 8 bytes as the data subchunk id and size. Throws FileNotFoundException when the
        /// file is missing; read errors are rethrown to the caller.
        /// </summary>
        public static wavfilestructure GetWaveFileHeader(string file)
        {
            if (!File.Exists(file)) throw new System.IO.FileNotFoundException();
            try
            {
                wavfilestructure wavdata;
                FileStream fs = File.OpenRead(file);
                BinaryReader br = new BinaryReader(fs);
                wavdata.chunkid = br.ReadBytes(4);
                wavdata.chunksize = br.ReadInt32();
                wavdata.format = br.ReadBytes(4);
                wavdata.subchunk1id = br.ReadBytes(4);
                wavdata.subchunk1size = br.ReadInt32();
                wavdata.audioformat = br.ReadInt16();
                wavdata.numchannels = br.ReadInt16();
                wavdata.samplerate = br.ReadInt32();
                wavdata.byterate = br.ReadInt32();
                wavdata.blockalign = br.ReadInt16();
                wavdata.bitspersample = br.ReadInt16();
                wavdata.subchunk2id = br.ReadBytes(4);
                wavdata.subchunk2size = br.ReadInt32();
                br.Close();
                fs.Close();
                return wavdata;
            }
            catch { throw; }
        }

        /// <summary>
        /// Returns the raw value winmm writes for the device; the result code is not checked, so
        /// the caller gets 0 if nothing was written.
        /// </summary>
        public static int GetSpeakerVolume(int device)
        {
            int RetVal = 0;
            waveOutGetVolume(device, ref RetVal);
            return RetVal;
        }

        //All attached output devices
        public static WAVEOUTCAPS[] GetOutputDevices()
        {
            int deviceCount;
            deviceCount = waveOutGetNumDevs();

            // One slot per device index; zero devices gives an empty array. No call's result code
            // is checked.
            WAVEOUTCAPS[] cap = new WAVEOUTCAPS[deviceCount];

            for (int i = 0; i < deviceCount; i++)
            {
                // Passing the managed size of the struct tells winmm how many bytes it may fill.
                waveOutGetDevCaps(i, ref cap[i], Marshal.SizeOf(typeof(WAVEOUTCAPS)));
            }
            return cap;
        }

        //All attached input devices
        public static WaveInCaps[] GetInputDevices()
        {
            int deviceCount;
            deviceCount = waveInGetNumDevs();

            // Same pattern as GetOutputDevices, using the input device count and struct.
            WaveInCaps[] cap = new WaveInCaps[deviceCount];

            for (int i = 0; i < deviceCount; i++)
            {
                waveInGetDevCapsA(i, ref cap[i], Marshal.SizeOf(typeof(WaveInCaps)));
            }
            return cap;
        }
    }
}
