/*
 * Converts numeric values between the host's byte order and big- or little-endian order for binary
 * data. Each public method checks BitConverter.IsLittleEndian and either returns the value
 * unchanged or reverses its bytes. The same call therefore both encodes and decodes, because
 * swapping twice gives back the original. Integer widths are swapped with shifts and masks, while
 * double and float go through a byte array that is reversed in place.
 */
using System;

namespace LuaFramework
{
    public class Converter
    {

        /// <summary>
        /// 获得字节对应的整数值大端在前
        /// </summary>
        public static int GetBigEndian(int value)
        {
            // On a little-endian host the bytes are reversed. For example, 0x12345678 becomes
            // 0x78563412.
            if (BitConverter.IsLittleEndian)
            {
                return swapByteOrder(value);
            }
            return value;
        }

        public static ushort GetBigEndian(ushort value)
        {
            if (BitConverter.IsLittleEndian)
            {
                return swapByteOrder(value);
            }
            return value;
        }

        public static uint GetBigEndian(uint value)
        {
            if (BitConverter.IsLittleEndian)
            {
                return swapByteOrder(value);
            }
            return value;
        }
        public static long GetBigEndian(long value)
        {
            if (BitConverter.IsLittleEndian)
            {
                return swapByteOrder(value);
            }
            return value;
        }

        public static double GetBigEndian(double value)
        {
            if (BitConverter.IsLittleEndian)
            {
                return swapByteOrder(value);
            }
            return value;
        }
        public static float GetBigEndian(float value)
        {
            if (BitConverter.IsLittleEndian)
            {
                // A float is swapped inline through its four bytes rather than through a
                // swapByteOrder overload.
                byte[] bytes = BitConverter.GetBytes(value);
                Array.Reverse(bytes, 0, bytes.Length);
                return BitConverter.ToSingle(bytes, 0);
            }
            return value;
        }
        /// <summary>
        /// 获得字节对应的整数值小端在前
        /// </summary>
        public static int GetLittleEndian(int value)
        {
            // Little-endian order already matches a little-endian host, so only a big-endian host
            // swaps.
            if (BitConverter.IsLittleEndian)
            {
                return value;
            }
            return swapByteOrder(value);
        }
        public static uint GetLittleEndian(uint value)
        {
            if (BitConverter.IsLittleEndian)
            {
                return value;
            }
            return swapByteOrder(value);
        }
        public static ushort GetLittleEndian(ushort value)
        {
            if (BitConverter.IsLittleEndian)
            {
                return value;
            }
            return swapByteOrder(value);
        }

        public static double GetLittleEndian(double value)
        {
            if (BitConverter.IsLittleEndian)
            {
                return value;
            }
            return swapByteOrder(value);
        }
        private static int swapByteOrder(int value)
        {
            // Each term moves one byte to its mirrored slot: the top byte shifts down 24 and is
            // masked to the low byte, the next one shifts down 8, and so on. The last term is
            // widened to long and masked to 32 bits before the cast back to int. For 0x12345678
            // the terms are 0x12, 0x3400, 0x560000 and 0x78000000, which OR to 0x78563412.
            return (int)(value >> 24 & 0xFF |
                   value >> 8 & 0xFF00 |
                   value << 8 & 0xFF0000 |
                   value << 24 & (long)0xffffffff);

        }

        private static long swapByteOrder(long value)
        {
            // Shifting the unsigned copy keeps the right shifts logical. The final term needs no
            // mask, because shifting left by 56 leaves only the low byte, now in the top slot.
            ulong bits = (ulong)value;
            return (long)(bits >> 56 & 0xFF |
                  bits >> 40 & 0xFF00 |
                  bits >> 24 & 0xFF0000 |
                  bits >> 8 & 0xFF000000 |
                  bits << 8 & ((ulong)0xFF << 32) |
                  bits << 24 & ((ulong)0xFF << 40) |
                  bits << 40 & ((ulong)0xFF << 48) |
                  bits << 56);

        }


        private static ushort swapByteOrder(ushort value)
        {
            return (ushort)(value >> 8 & 0xFF |
                    value << 8 & 0xFF00);

        }

        private static uint swapByteOrder(uint value)
        {
            // Uses the same shift-and-mask as the int overload and reinterprets the result as
            // uint.
            var val = (int)(value >> 24 & 0xFF |
                   value >> 8 & 0xFF00 |
                   value << 8 & 0xFF0000 |
                   value << 24 & (long)0xffffffff);
            return (uint)val;

        }

        private static double swapByteOrder(double value)
        {
            byte[] bytes = BitConverter.GetBytes(value);

            // Reversing all eight bytes turns a little-endian double into its big-endian layout
            // and back.
            Array.Reverse(bytes, 0, bytes.Length);
            return BitConverter.ToDouble(bytes, 0);
        }

    }
}
