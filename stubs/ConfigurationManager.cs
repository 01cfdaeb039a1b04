// Stand-in for the host's configuration type that it hands to Init; the plug-in reads its own appSettings.json instead.
namespace Sympraxis.Common
{
    public class ConfigurationManager
    {
    }
}
