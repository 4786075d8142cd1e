// Stand-in for the Dropbox SDK (Dropbox.Api.FileProperties): the property-group filter a listing may name.
namespace Dropbox.Api.FileProperties
{
    /// <summary>Which property groups a listing returns; local files carry none.</summary>
    public class TemplateFilterBase
    {
    }
}
