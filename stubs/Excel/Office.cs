// Stand-in for Office's ribbon types (office.dll, Microsoft.Office.Core) that a ribbon add-in implements and receives.
namespace Microsoft.Office.Core
{
    /// <summary>What Office asks a ribbon add-in for: the ribbon's XML.</summary>
    public interface IRibbonExtensibility
    {
        string GetCustomUI(string RibbonID);
    }

    /// <summary>The ribbon control handed to a callback.</summary>
    public interface IRibbonControl
    {
        string Id { get; }
        object Context { get; }
        string Tag { get; }
    }
}
