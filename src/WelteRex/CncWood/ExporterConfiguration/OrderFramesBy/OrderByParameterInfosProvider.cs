using Autodesk.Revit.DB;
using WelteRex.BimCore.Models.Parameters;
using WelteRex.ElementExtentions;
using WelteRex.Revit.FramingExtensions4D.Classes.CNC.MarkingConfig;

namespace WelteRex.CncWood.ExporterConfiguration.OrderFramesBy;

/// <summary>
/// The parameters the frames or the members of the document can be ordered by.
/// </summary>
public class OrderByParameterInfosProvider
{
    private readonly DocumentContainer _docH;

    public OrderByParameterInfosProvider(DocumentContainer docH, MarkingUiCategory category)
    {
        _docH = docH;
        Category = category;
    }

    public MarkingUiCategory Category { get; }

    public List<ParameterDescriptor> Provide()
    {
        return ParameterDescriptor.Collect(_docH.Doc, Category == MarkingUiCategory.Frame ? typeof(HostObject) : typeof(FamilyInstance));
    }
}
