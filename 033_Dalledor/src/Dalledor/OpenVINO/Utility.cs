/*
 * Helpers for moving data between managed code and native OpenVINO C structures: C string length
 * and copies, conversion of dimension arrays in both directions, and freeing a config list.
 */
using System.Runtime.InteropServices;
using Dalledor.OpenVINO.Native;

namespace Dalledor.OpenVINO
{

    internal static unsafe class Utility
    {
        public static int GetLength(sbyte* @string)
        {
            int length = 0;
            while (@string[length] != 0)
                ++length;
            return length;
        }

        public static sbyte[] MakeManaged(sbyte* @string)
        {
            if (@string == null)
                return null;

            int length = GetLength(@string);
            // The extra element stays zero, so the copy is still null-terminated and can be reused
            // as a native string.
            sbyte[] result = new sbyte[length + 1];
            for (int i = 0; i < length; i++)
                result[i] = @string[i];
            return result;
        }

        public static string AsManagedString(sbyte* @string)
        {
            return @string == null ? null : new string(@string);
        }

        /// <summary>
        /// The native struct is read as a run of nint-sized slots. The first slot holds ranks and
        /// slot i + 1 holds dimension i, so ranks 4 with [1, 3, 416, 416] occupies slots 1 to 4.
        /// </summary>
        public static int[] GetDimensions(dimensions* dimensions)
        {
            int[] result = new int[(int)(*dimensions).ranks];
            for (int i = 0; i < result.Length; i++)
                result[i] = (int)((nint*)dimensions)[i + 1];
            return result;
        }

        public static dimensions GetDimensions(int[] dimensions)
        {
            dimensions result = new dimensions { ranks = (uint)dimensions.Length };
            for (int i = 0; i < dimensions.Length; i++)
                ((nint*)&result)[i + 1] = (nint)dimensions[i];

            return result;
        }

        /// <summary>
        /// Walks the linked list and frees the name, the value and then the node itself, so every
        /// part must have come from Marshal.AllocHGlobal. A null head does nothing.
        /// </summary>
        public static void FreeConfig(ie_config* config)
        {
            while (config != null)
            {
                if (config->name != null)
                    Marshal.FreeHGlobal((System.IntPtr)config->name);
                if (config->value != null)
                    Marshal.FreeHGlobal((System.IntPtr)config->value);

                ie_config* next = config->next;
                Marshal.FreeHGlobal((System.IntPtr)config);
                config = next;
            }
        }
    }
}
