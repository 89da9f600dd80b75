using System;
using System.Runtime.InteropServices;

namespace TalleNor.Misc.WIN32
{
    /// <summary>
    /// Passed by reference as lpSecurityAttributes, so it is a class with the Win32 layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal class SECURITY_ATTRIBUTES
    {
        public int nLength;
        public IntPtr lpSecurityDescriptor;
        public int bInheritHandle;

        private const uint SECURITY_DESCRIPTOR_REVISION = 1;
        /// <summary>
        /// Large enough for an absolute SECURITY_DESCRIPTOR in a 32- or a 64-bit process.
        /// </summary>
        private const int SECURITY_DESCRIPTOR_SIZE = 40;

        /// <summary>
        /// Created once and kept for the life of the process, since every pipe instance uses it.
        /// </summary>
        private static IntPtr _pNullDaclDescriptor = IntPtr.Zero;

        [DllImport("advapi32.dll", EntryPoint = "InitializeSecurityDescriptor", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool InitializeSecurityDescriptor(IntPtr pSecurityDescriptor, uint dwRevision);

        [DllImport("advapi32.dll", EntryPoint = "SetSecurityDescriptorDacl", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool SetSecurityDescriptorDacl(IntPtr pSecurityDescriptor,
            [MarshalAs(UnmanagedType.Bool)] bool bDaclPresent, IntPtr pDacl,
            [MarshalAs(UnmanagedType.Bool)] bool bDaclDefaulted);

        /// <summary>
        /// Attributes whose descriptor has a present but null DACL, which grants every user full
        /// access.
        /// </summary>
        internal static SECURITY_ATTRIBUTES GetNullDacl()
        {
            if (_pNullDaclDescriptor == IntPtr.Zero)
            {
                IntPtr pSD = Marshal.AllocHGlobal(SECURITY_DESCRIPTOR_SIZE);
                InitializeSecurityDescriptor(pSD, SECURITY_DESCRIPTOR_REVISION);
                SetSecurityDescriptorDacl(pSD, true, IntPtr.Zero, false);
                _pNullDaclDescriptor = pSD;
            }
            SECURITY_ATTRIBUTES sa = GetEmptyDacl();
            sa.lpSecurityDescriptor = _pNullDaclDescriptor;
            return sa;
        }

        /// <summary>
        /// Attributes without a descriptor, so the object gets the default security of the
        /// creating process.
        /// </summary>
        internal static SECURITY_ATTRIBUTES GetEmptyDacl()
        {
            SECURITY_ATTRIBUTES sa = new SECURITY_ATTRIBUTES();
            sa.nLength = Marshal.SizeOf(typeof(SECURITY_ATTRIBUTES));
            return sa;
        }
    }
}
