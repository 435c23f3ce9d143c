// Stand-in for the services the Windows Home Server console hands to an add-in's tabs; the add-in keeps it and calls nothing on it.
namespace Microsoft.HomeServer.Extensibility
{
    public interface IConsoleServices
    {
    }
}
