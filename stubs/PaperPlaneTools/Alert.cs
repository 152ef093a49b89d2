// Stand-in for the alert plugin (PaperPlaneTools): the alert type that IAlertPlatformAdapter names.
namespace PaperPlaneTools
{
    public class Alert { }
}
