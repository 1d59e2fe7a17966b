using System;
using System.Runtime.InteropServices;

internal class Module1 {
    // Allocates size bytes of unmanaged memory. The caller owns the block and frees it with
    // Marshal.FreeHGlobal.
    unsafe public static void* Allocate(ulong size) {
        return (void*)Marshal.AllocHGlobal(new IntPtr((long)size));
    }
}
