/*
 * Computes a SHA-512 digest of a native byte buffer and returns it through native out-pointers.
 * ComputeSHA512 copies the input into a managed array, hashes it, copies the digest into memory
 * from Module1.Allocate, and reports its pointer and length; the private helpers perform the same
 * copies in either direction.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

internal class CManHash : IDisposable {
    public CManHash() {
    }

    [return: MarshalAs(UnmanagedType.U1)]
    unsafe public bool ComputeSHA512(byte* in_pBuffer, int in_pBufferSize, byte** out_ppBuffer, int* out_pBufferSize) {
        IntPtr intPtr;
        byte[] inputArray = null;
        bool flag = false;
        // A null input pointer leaves inputArray null, so the method returns false without
        // touching the outputs.
        if (in_pBuffer != null) {
            intPtr = new IntPtr(in_pBuffer);
            inputArray = new byte[in_pBufferSize];
            Marshal.Copy(intPtr, inputArray, 0, in_pBufferSize);
        }
        if (inputArray != null) {
            byte[] hashArray = new SHA512Managed().ComputeHash(inputArray, 0, in_pBufferSize);
            if (hashArray != null) {
                int length = hashArray.Length;
                // SHA-512 digests are 64 bytes, so length is 64 here.
                void* pointer = Module1.Allocate((ulong)length);
                // The buffer pointer is stored before out_pBufferSize is checked; if that is null,
                // the caller still receives the buffer but the method returns false.
                out_ppBuffer[0] = (byte*)pointer;
                Marshal.Copy(hashArray, 0, (IntPtr)pointer, length);
                if (out_pBufferSize != null) {
                    out_pBufferSize[0] = length;
                    flag = true;
                }
            }
        }
        return flag;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    unsafe private bool CopyByteArrayFromManagedToUnManaged(byte[] in_byteArray, byte** out_ppBuffer, int* out_pBufferSize) {
        bool flag = false;
        // A null array returns false and writes nothing.
        if (in_byteArray != null) {
            int length = in_byteArray.Length;
            void* pointer = Module1.Allocate((ulong)length);
            out_ppBuffer[0] = (byte*)pointer;
            Marshal.Copy(in_byteArray, 0, (IntPtr)pointer, length);
            if (out_pBufferSize != null) {
                out_pBufferSize[0] = length;
                flag = true;
            }
        }
        return flag;
    }

    unsafe private byte[] CopyByteArrayFromUnManagedToManaged(byte* in_pBuffer, int in_nBufferLen) {
        byte[] byteArray = null;
        // A null pointer yields null rather than an empty array.
        if (in_pBuffer != null) {
            IntPtr intPtr = new IntPtr(in_pBuffer);
            byteArray = new byte[in_nBufferLen];
            Marshal.Copy(intPtr, byteArray, 0, in_nBufferLen);
        }
        return byteArray;
    }

    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
    }

    /// <summary>
    /// Runs the virtual overload, then suppresses finalization.
    /// </summary>
    public void Dispose() {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }
}
