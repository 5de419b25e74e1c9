using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace ElleNix.FenleTia;

internal sealed class ModelItem
{
    public string? Id { get; set; }
    public string? Title { get; set; }
    /// <summary>
    /// Starts empty, so a model with no updates has an empty list rather than null.
    /// </summary>
    public List<UpdateItem> Updates { get; set; } = [];
}

internal sealed class UpdateItem
{
    public string? Id { get; set; }
    public string? Label { get; set; }
}
