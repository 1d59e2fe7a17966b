using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

internal class CManHash : IDisposable {
    public CManHash() {
        return;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    unsafe public bool ComputeSHA512(byte* in_pBuffer, int in_pBufferSize, byte** out_ppBuffer, int* out_pBufferSize) {
        IntPtr intPtr;
        bool bl;
        byte[] numArray = null;
        bool flag = false;
        // A null input returns false and leaves both outputs untouched. out_ppBuffer is written
        // without a null check.
        if (in_pBuffer != null) {
            intPtr = new IntPtr((void*)in_pBuffer);
            numArray = new byte[in_pBufferSize];
            Marshal.Copy(intPtr, numArray, 0, in_pBufferSize);
        }
        if (numArray != null) {
            // A SHA-512 digest is always 64 bytes, so length below is 64. A size of 0 still hashes
            // and succeeds.
            byte[] numArray1 = (new SHA512Managed()).ComputeHash(numArray, 0, in_pBufferSize);
            bl = false;
            if (numArray1 != null) {
                int length = (int)numArray1.Length;
                void* pointer = Module1.kp((ulong)length);
                out_ppBuffer[0] = (byte*)pointer;
                Marshal.Copy(numArray1, 0, (IntPtr)pointer, length);
                // When out_pBufferSize is null this returns false, yet out_ppBuffer already holds
                // the filled block.
                if (out_pBufferSize != null) {
                    out_pBufferSize[0] = length;
                    bl = true;
                }
            }
            flag = bl;
        }
        return flag;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    unsafe private bool CopyByteArrayFromManagedToUnManaged(byte[] in_byteArray, byte** out_ppBuffer, int* out_pBufferSize) {
        bool flag = false;
        if (in_byteArray != null) {
            int length = (int)in_byteArray.Length;
            void* pointer = Module1.kp((ulong)length);
            out_ppBuffer[0] = (byte*)pointer;
            Marshal.Copy(in_byteArray, 0, (IntPtr)pointer, length);
            // A null out_pBufferSize gives false after out_ppBuffer is set.
            if (out_pBufferSize != null) {
                out_pBufferSize[0] = length;
                flag = true;
            }
        }
        return flag;
    }

    unsafe private byte[] CopyByteArrayFromUnManagedToManaged(byte* in_pBuffer, int in_nBufferLen) {
        byte[] numArray = null;
        // A null pointer yields null. A negative length throws on allocation.
        if (in_pBuffer != null) {
            IntPtr intPtr = new IntPtr((void*)in_pBuffer);
            numArray = new byte[in_nBufferLen];
            Marshal.Copy(intPtr, numArray, 0, in_nBufferLen);
        }
        return numArray;
    }

    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
    }

    public void Dispose() {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }
}
