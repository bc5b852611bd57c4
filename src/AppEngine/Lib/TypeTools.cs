/*
 * Parses strings into bool, int, long, float or double, falling back to a caller-supplied default
 * and optionally passing the exception to a callback. It also converts between int arrays and
 * their raw byte form through BitConverter. The type of the default argument picks the overload:
 * "5".Parse(0) returns an int and "5".Parse(0L) returns a long. ToIntArray(string) applies the int
 * overload to each separated part, and the byte-array pair are inverses of each other.
 */
using System;

namespace AppEngine.Lib
{
    public static class TypeTools
    {
        /// <summary>
        /// Receives the exception caught during a failed parse, so callers can log it while still
        /// getting the default value.
        /// </summary>
        public delegate void invokeOnError(Exception ex);

        /// <summary>
        /// Null or empty input returns the default without calling the callback. Any other parse
        /// failure calls the callback, if one was given, and then returns the default.
        /// </summary>
        public static bool Parse(this string value, bool defaultValue, invokeOnError invokeOnError = null)
        {
            if (string.IsNullOrEmpty(value)) { return defaultValue; }
            try
            {
                return bool.Parse(value);
            }
            catch (Exception ex) { if (invokeOnError != null) { invokeOnError(ex); } return defaultValue; }
        }

        public static int Parse(this string value, int defaultValue, invokeOnError invokeOnError = null)
        {
            if (string.IsNullOrEmpty(value)) { return defaultValue; }
            try
            {
                return int.Parse(value);
            }
            catch (Exception ex) { if (invokeOnError != null) { invokeOnError(ex); } return defaultValue; }
        }

        /// <summary>
        /// Uses the int overload with 0 as the default and no callback.
        /// </summary>
        public static int Parse(this string value)
        {
            return Parse(value, 0);
        }

        public static long Parse(this string value, long defaultValue, invokeOnError invokeOnError = null)
        {
            if (string.IsNullOrEmpty(value)) { return defaultValue; }
            try
            {
                return long.Parse(value);
            }
            catch (Exception ex) { if (invokeOnError != null) { invokeOnError(ex); } return defaultValue; }
        }

        public static float Parse(this string value, float defaultValue, invokeOnError invokeOnError = null)
        {
            if (string.IsNullOrEmpty(value)) { return defaultValue; }
            try
            {
                return float.Parse(value);
            }
            catch (Exception ex) { if (invokeOnError != null) { invokeOnError(ex); } return defaultValue; }
        }

        public static double Parse(this string value, double defaultValue, invokeOnError invokeOnError = null)
        {
            if (string.IsNullOrEmpty(value)) { return defaultValue; }
            try
            {
                return double.Parse(value);
            }
            catch (Exception ex) { if (invokeOnError != null) { invokeOnError(ex); } return defaultValue; }
        }

        /// <summary>
        /// Each part is parsed with the int overload, so bad or empty parts become 0 and each
        /// failure is reported to the callback.
        /// </summary>
        public static int[] ToIntArray(this string value, char separator, invokeOnError invokeOnError = null)
        {
            if (Text.IsNullOrEmpty(value)) { return new int[] { }; }
            string[] str_array = value.Split(new char[] { separator });
            int[] array = new int[str_array.Length];
            for (int i = 0; i < str_array.Length; i++)
            {
                array[i] = Parse(str_array[i], 0, invokeOnError);
            }
            return array;
        }

        /// <summary>
        /// Writes 4 bytes per int in the machine's BitConverter byte order. On a little-endian
        /// machine, [1] becomes 01 00 00 00.
        /// </summary>
        public static byte[] GetByteArray(int[] intArray)
        {
            byte[] result = new byte[intArray.Length * 4];
            for (int i = 0; i < intArray.Length; i++)
            {
                Array.Copy(BitConverter.GetBytes(intArray[i]), 0, result, (i) * 4, 4);
            }
            return result;
        }

        public static byte[] GetByteArray(string value)
        {
            return System.Text.Encoding.UTF8.GetBytes(value);
        }

        public static int[] ToIntArray(byte[] byteArray)
        {
            int length = byteArray.Length;
            // Only a whole number of 4-byte groups can be converted. Any other length returns null
            // rather than an array.
            if (length % 4 != 0) { return null; }
            int[] intArray = new int[length / 4];
            for (int i = 0; i < byteArray.Length; i += 4)
            {
                intArray[i / 4] = BitConverter.ToInt32(byteArray, i);
            }
            return intArray;
        }
    }
}
