/*
 * Checks a CManHash SHA-512 call over a pinned buffer for both outcomes: on success the digest
 * comes back in a new block that the caller must free, and on null input the call returns false
 * and leaves both outputs untouched.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using Xunit;

namespace tests
{
    public class HashTests
    {
        [Fact]
        public unsafe void ComputeSHA512_hands_out_digest_in_new_block()
        {
            byte[] input = Encoding.ASCII.GetBytes("abc");
            byte* output;
            int size;
            bool ok;
            using (var hash = new CManHash())
            {
                // Only the input is pinned, and only for the call, while the test reads the result
                // block after the hash object is disposed.
                fixed (byte* p = input) { ok = hash.ComputeSHA512(p, input.Length, &output, &size); }
            }
            Assert.True(ok);
            Assert.Equal(64, size);
            byte[] digest = new byte[size];
            Marshal.Copy((IntPtr)output, digest, 0, size);
            // The test releases the block with FreeHGlobal, so the caller owns it.
            Marshal.FreeHGlobal((IntPtr)output);
            Assert.Equal("ddaf35a193617abacc417349ae20413112e6fa4e89a97ea20a9eeee64b55d39a2192992a274fc1a836ba3c23a3feebbd454d4423643ce80e2a9ac94fa54ca49f",
                BitConverter.ToString(digest).Replace("-", "").ToLowerInvariant());
        }

        [Fact]
        public unsafe void ComputeSHA512_of_null_fails_and_leaves_outputs()
        {
            // These sentinel values show whether a failed call wrote to either output.
            byte* output = (byte*)1;
            int size = -1;
            using (var hash = new CManHash())
            {
                Assert.False(hash.ComputeSHA512(null, 3, &output, &size));
            }
            Assert.True(output == (byte*)1);
            Assert.Equal(-1, size);
        }
    }
}
