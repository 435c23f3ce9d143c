/*
 * Declares an empty class with only a parameterless constructor and no state.
 */
namespace Microsoft.HomeServer.HomeServerConsoleTab.ArcHound.HomeServerSDK
{
    class GstWhsExtension
    {
        public GstWhsExtension()
        {
        }
    }
}
