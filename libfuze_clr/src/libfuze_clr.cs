/*
 * Exposes a native library to .NET through P/Invoke. A static class declares the raw imports, and
 * two stateless wrapper classes call the same shared imports, one always passing true as the
 * leading flag and the other always false. The wrappers copy .NET strings into unmanaged ANSI
 * buffers, which are freed in finally blocks, and turn returned char pointers into managed
 * strings. Decrypting into memory takes two native calls: one to learn the size and one to fill a
 * buffer of that size.
 */
using System;
using System.Runtime.InteropServices;

namespace libfuze_clr
{
    public class libfuze
    {
        /// <summary>
        /// EntryPoint "#11" binds by export ordinal, not by name, so each declaration depends on
        /// the DLL's ordinal table and the managed method name is only a label. A bool is marshaled
        /// as a 4-byte Win32 BOOL by default.
        /// </summary>
        [DllImport(LibraryName, EntryPoint = "#11", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool fz_Create(bool bEncrypt);

        [DllImport(LibraryName, EntryPoint = "#10", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool fz_IsCreated(bool bEncrypt);

        [DllImport(LibraryName, EntryPoint = "#9", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool fz_Destory(bool bEncrypt);

        [DllImport(LibraryName, EntryPoint = "#8", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr fz_GetConnectionParameter(bool bEncrypt);

        [DllImport(LibraryName, EntryPoint = "#7", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool fz_Connect(bool bEncrypt, IntPtr lpszParameter);

        [DllImport(LibraryName, EntryPoint = "#6", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool fz_IsConnected(bool bEncrypt);

        [DllImport(LibraryName, EntryPoint = "#5", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool fz_EncryptFile(IntPtr lpszFileName);

        [DllImport(LibraryName, EntryPoint = "#4", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool fz_EncryptStreamToFile(Byte[] lpBuffer, UInt32 uBufferLength, IntPtr lpszTargetFileName);

        [DllImport(LibraryName, EntryPoint = "#3", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool fz_DecryptFile(IntPtr lpszFileName);

        /// <summary>
        /// The byte array is blittable, so it is pinned for the call and native writes land
        /// directly in it. uRealLength is passed by reference so the native side can report a
        /// length back.
        /// </summary>
        [DllImport(LibraryName, EntryPoint = "#2", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool fz_DecryptFileToStream(IntPtr lpszSourceFileName, Byte[] lpBuffer, UInt32 uBufferMaxLength, ref UInt32 uRealLength);

        [DllImport(LibraryName, EntryPoint = "#1", CallingConvention = CallingConvention.Cdecl)]
        public static extern void fz_Clear(bool bEncrypt);

        [DllImport(LibraryName, EntryPoint = "#12", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr fz_GetVersion();

        /// <summary>
        /// The DLL is resolved by the usual search path on the first call to any import. If the
        /// file is missing, that first call throws DllNotFoundException.
        /// </summary>
        private const string LibraryName = "libfuze.dll";
    }

    /// <summary>
    /// Encrypting side: every shared import here receives true as its flag.
    /// </summary>
    public class libfuzeEnc
    {
        public string GetVersion()
        {
            // PtrToStringAnsi copies the characters into a new managed string and yields null for
            // a null pointer. The native pointer itself is not released here.
            return Marshal.PtrToStringAnsi(
            libfuze.fz_GetVersion());
        }
        public bool Create()
        {
            return libfuze.fz_Create(true);
        }
        public bool IsCreated()
        {
            return libfuze.fz_IsCreated(true);
        }
        public bool Destory()
        {
            return libfuze.fz_Destory(true);
        }
        public string GetConnectionParameter()
        {
            return Marshal.PtrToStringAnsi(
                libfuze.fz_GetConnectionParameter(true));
        }
        public bool Connect(string strParameter)
        {
            // The unmanaged copy uses the system ANSI code page, so characters outside it are
            // replaced. The finally block frees it even if the native call throws.
            IntPtr lpszParameter = Marshal.StringToHGlobalAnsi(strParameter);
            try
            {
                return libfuze.fz_Connect(true, lpszParameter);
            }
            finally
            {
                Marshal.FreeHGlobal(lpszParameter);
            }
        }
        public bool IsConnected()
        {
            return libfuze.fz_IsConnected(true);
        }
        public bool EncryptFile(string strExistingFileName)
        {
            IntPtr lpszFileName = Marshal.StringToHGlobalAnsi(strExistingFileName);
            try
            {
                return libfuze.fz_EncryptFile(lpszFileName);
            }
            finally
            {
                Marshal.FreeHGlobal(lpszFileName);
            }
        }
        public bool EncryptStreamToFile(Byte[] lpInputBuffer, string strSaveFileName)
        {
            IntPtr lpszTargetFileName = Marshal.StringToHGlobalAnsi(strSaveFileName);
            try
            {
                // The Length is read inside the try, so a null array throws only after allocation
                // and the buffer is still freed. An empty array sends a length of 0.
                return libfuze.fz_EncryptStreamToFile(lpInputBuffer,
                    (UInt32)lpInputBuffer.Length,
                    lpszTargetFileName);
            }
            finally
            {
                Marshal.FreeHGlobal(lpszTargetFileName);
            }
        }
        public void Clear()
        {
            libfuze.fz_Clear(true);
        }
    }

    /// <summary>
    /// Decrypting side: mirrors libfuzeEnc but passes false as the flag.
    /// </summary>
    public class libfuzeDec
    {
        public string GetVersion()
        {
            return Marshal.PtrToStringAnsi(
            libfuze.fz_GetVersion());
        }
        public bool Create()
        {
            return libfuze.fz_Create(false);
        }
        public bool IsCreated()
        {
            return libfuze.fz_IsCreated(false);
        }
        public bool Destory()
        {
            return libfuze.fz_Destory(false);
        }
        public string GetConnectionParameter()
        {
            return Marshal.PtrToStringAnsi(
                libfuze.fz_GetConnectionParameter(false));
        }
        public bool Connect(string strParameter)
        {
            IntPtr lpszParameter = Marshal.StringToHGlobalAnsi(strParameter);
            try
            {
                return libfuze.fz_Connect(false, lpszParameter);
            }
            finally
            {
                Marshal.FreeHGlobal(lpszParameter);
            }
        }
        public bool IsConnected()
        {
            return libfuze.fz_IsConnected(false);
        }

        public bool DecryptFile(string strExistingFileName)
        {
            IntPtr lpszFileName = Marshal.StringToHGlobalAnsi(strExistingFileName);
            try
            {
                return libfuze.fz_DecryptFile(lpszFileName);
            }
            finally
            {
                Marshal.FreeHGlobal(lpszFileName);
            }
        }
        public bool DecryptFileToStream(string strExistingFileName, ref Byte[] lpOutputBuffer)
        {
            bool bResult = false;
            IntPtr lpszSourceFileName = Marshal.StringToHGlobalAnsi(strExistingFileName);
            try
            {
                UInt32 readBytes = 0;
                // Sizing pass with no buffer and a capacity of 0. Its return value is ignored;
                // only the length written into readBytes is used.
                libfuze.fz_DecryptFileToStream(lpszSourceFileName, null, 0, ref readBytes);
                // A reported length of zero returns false and leaves the caller's array unchanged.
                if (readBytes > 0)
                {
                    // If the first pass reports 4096, a 4096-byte array is passed with a maximum
                    // of 4096. The caller's reference is replaced before the second call, so the
                    // caller gets the new array even if that call fails. The array keeps the
                    // first-pass size whatever readBytes becomes afterwards.
                    lpOutputBuffer = new Byte[readBytes];
                    bResult = libfuze.fz_DecryptFileToStream(lpszSourceFileName,
                        lpOutputBuffer, (UInt32)lpOutputBuffer.Length, ref readBytes);
                    if (bResult)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            finally
            {
                // The same name buffer serves both passes and is freed only after both have run.
                Marshal.FreeHGlobal(lpszSourceFileName);
            }
        }
        public void Clear()
        {
            libfuze.fz_Clear(false);
        }
    }
}
