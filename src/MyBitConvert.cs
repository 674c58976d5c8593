/*
 * Writes int, float, double, long and bool values into a caller's byte array at a given offset
 * through BitConverter, which uses the machine's byte order. Each method returns the number of
 * bytes written, or 0 with nothing written when the array is too short, so callers can advance
 * their offset by the return value.
 */
using System;
using System.Collections.Generic;
using System.Text;


namespace SOLVEZA
{
    // 网络传输转化类
    public static class MyBitConvert
    {
        // 将32位整数转换为字节
        public static int Int32InBytes(int value, byte[] bytes, int startIndex)
        {
            // Checks the space against the array's byte length. Example: a 10-byte array with
            // startIndex 7 needs 11 bytes, so the method returns 0.
            if (Buffer.ByteLength(bytes) < startIndex + sizeof(Int32))
                return 0;
            int length = sizeof(Int32);//4
            byte[] dstBytes = new byte[length];
            // GetBytes builds a new 4-byte array and CopyTo places it at startIndex in the
            // caller's buffer.
            BitConverter.GetBytes(value).CopyTo(bytes, startIndex);
            return length;
        }

        // 将单精度浮点数转换为字节
        public static int SingleInBytes(float value, byte[] bytes, int startIndex)
        {
            if (Buffer.ByteLength(bytes) < startIndex + sizeof(float))
                return 0;
            int length = sizeof(float);
            byte[] dstBytes = new byte[length];
            BitConverter.GetBytes(value).CopyTo(bytes, startIndex);
            return length;
        }

        // 将双精度浮点数转换为字节
        public static int DoubleInBytes(double value, byte[] bytes, int startIndex)
        {
            // A double needs 8 bytes, so startIndex may be at most Length - 8.
            if (Buffer.ByteLength(bytes) < startIndex + sizeof(double))
                return 0;
            int length = sizeof(double);
            byte[] dstBytes = new byte[length];
            BitConverter.GetBytes(value).CopyTo(bytes, startIndex);
            return length;
        }

        // 将64位整数转换为字节
        public static int LongInBytes(long value, byte[] bytes, int startIndex)
        {
            if (Buffer.ByteLength(bytes) < startIndex + sizeof(long))
                return 0;
            int length = sizeof(long);//8
            byte[] dstBytes = new byte[length];
            BitConverter.GetBytes(value).CopyTo(bytes, startIndex);

            return length;
        }

        // 将bool转换为字节
        public static int BooleanInBytes(bool value, byte[] bytes, int startIndex)
        {
            // sizeof(bool) is 1, and BitConverter writes a single byte: 1 for true and 0 for
            // false.
            if (Buffer.ByteLength(bytes) < startIndex + sizeof(bool))
                return 0;
            int length = sizeof(bool);//1
            byte[] dstBytes = new byte[length];
            BitConverter.GetBytes(value).CopyTo(bytes, startIndex);
            return length;
        }
    }
}
