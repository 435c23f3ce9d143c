// Stand-in for the Windows Home Server console's settings page interface: a tab whose changes the console commits.
namespace Microsoft.HomeServer.Extensibility
{
    public interface ISettingsTab : IConsoleTab
    {
        bool Commit();
    }
}
