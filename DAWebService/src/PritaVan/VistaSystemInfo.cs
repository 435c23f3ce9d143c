/*
 * Asks Windows for its installed product edition through GetProductInfo in Kernel32, passing fixed
 * version numbers. The call is made only when the running OS major version is at least 6.
 * Otherwise the result stays ProductType.Undefined.
 */
using System;
using System.Runtime.InteropServices;

namespace PritaVan
{
    /// <summary>
    ///     Retrieves information about the current system as it relates to Windows Vista.
    /// </summary>
    public class VistaSystemInfo
    {
        /// <summary>
        ///     Gets the type of product installed.
        /// </summary>
        /// <returns></returns>
        public static ProductType GetProductType()
        {
            // The public entry always passes 6, 0, 0, 0 as the OS and service pack version inputs.
            return GetProductType(6, 0, 0, 0);
        }

        /// <summary>
        ///     Gets the type of product installed.
        /// </summary>
        /// <param name="osMajorVersion">Version of the os major.</param>
        /// <param name="osMinorVersion">Version of the os minor.</param>
        /// <param name="spMajorVersion">Version of the sp major.</param>
        /// <param name="spMinorVersion">Version of the sp minor.</param>
        /// <returns></returns>
        private static ProductType GetProductType(int osMajorVersion, int osMinorVersion, int spMajorVersion, int spMinorVersion)
        {
            // Returned unchanged when the OS guard below fails.
            var productType = ProductType.Undefined;

            // GetProductInfo exists in Kernel32 only from major version 6 onward. Calling it on an
            // older system would fail to find the entry point.
            if (Environment.OSVersion.Version.Major >= 6)
            {
                // The bool result is ignored; the edition comes only through the out parameter.
                NativeMethods.GetProductInfo(osMajorVersion, osMinorVersion, spMajorVersion, spMinorVersion, out productType);
            }

            // Holds either the value written by the native call or Undefined.
            return productType;
        }

        /// <summary>
        ///     Local class for the native method accessing the Kernel32.
        /// </summary>
        public static class NativeMethods
        {
            /// <summary>
            ///     Retrieves the product type for the operating system on the local computer,
            ///     and maps the type to the product types supported by the system.
            /// </summary>
            /// <param name="osMajorVersion">Major version of the operating system.</param>
            /// <param name="osMinorVersion">Minor version of the operating system.</param>
            /// <param name="spMajorVersion">Major version of the operating system's current service pack.</param>
            /// <param name="spMinorVersion">Minor version of the operating system's current service pack.</param>
            /// <param name="edition">A pointer to a DWORD variable that receives information about the product type for the operating system.</param>
            /// <returns></returns>
            [DllImport("Kernel32.dll", EntryPoint = "GetProductInfo")]
            internal static extern bool GetProductInfo(
                 int osMajorVersion,
                 int osMinorVersion,
                 int spMajorVersion,
                 int spMinorVersion,
                 out ProductType edition);
        }

    }
}
