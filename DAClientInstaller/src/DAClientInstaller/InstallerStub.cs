/*
 * Holds an empty stub class with only a default constructor.
 */
namespace DAClientInstaller
{
	public class InstallerStub
	{
		public InstallerStub()
		{
		}
	}
}
