/*
 * Extension methods for rotating the bits of a 64-bit value and reading a ulong from a byte array.
 */
using System;

    public static class IntHelpers
    {

        public static ulong RotateLeft(this ulong original, int bits)
        {
            // C# masks ulong shift counts to six bits, so with bits 0 the shift by 64 acts as 0
            // and the value comes back unchanged.
            return (original << bits) | (original >> (64 - bits));
        }

        public static ulong RotateRight(this ulong original, int bits)
        {
            return (original >> bits) | (original << (64 - bits));
        }

        public static ulong GetUInt64(this byte[] bb, int pos)
        {

            // Reads the eight bytes starting at pos in the machine's byte order.
            return BitConverter.ToUInt64(bb, pos);
        }
    }
