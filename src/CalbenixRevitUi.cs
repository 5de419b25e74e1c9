/*
 * Fetches models, their revisions and per-storey building data as JSON from a web API into the
 * classes below. It shows them in a modal form and imports the chosen revision. Each storey
 * becomes one extruded DirectShape, and all storeys are created in a single transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Newtonsoft.Json;

namespace ElleNix.FenleTia;

internal sealed class ModelItem
{
    public string? Id { get; set; }
    public string? Title { get; set; }
    public List<UpdateItem> Updates { get; set; } = [];
}

internal sealed class UpdateItem
{
    public string? Id { get; set; }
    public string? Label { get; set; }
}

internal sealed class BuildingItem
{
    public List<StoreyItem> Storeys { get; set; } = [];
}

/// <summary>Lengths are in feet, Revit's internal unit.</summary>
internal sealed class StoreyItem
{
    public string Name { get; set; } = "";
    public double Elevation { get; set; }
    public double Height { get; set; }
    public string Material { get; set; } = "";
    /// <summary>
    /// Each point is read as [x, y] from indexes 0 and 1. Consecutive points form edges, and the
    /// last point joins back to the first. Repeating the first point at the end would produce a
    /// zero-length edge.
    /// </summary>
    public List<double[]> Outline { get; set; } = [];
}

internal sealed class CalbenixRevitDialog : System.Windows.Forms.Form
{
    private readonly ListBox _models = new() { DisplayMember = "Title", Dock = DockStyle.Fill };
    private readonly ListBox _updates = new() { DisplayMember = "Label", Dock = DockStyle.Right };
    private readonly Button _import = new() { Text = "Import", Dock = DockStyle.Bottom };
    private readonly Label _status = new() { Dock = DockStyle.Bottom, Height = 40 };

    public CalbenixRevitDialog(Document document)
    {
        Text = "CALBENIX Architect 3D Sync";
        Controls.AddRange([_models, _updates, _import, _status]);
        // Choosing a model rebinds the revision list to that model's Updates.
        _models.SelectedIndexChanged += (_, _) => _updates.DataSource = (_models.SelectedItem as ModelItem)?.Updates;
        _import.Click += (_, _) => Import(document);
        try
        {
            // The list loads synchronously while the form is built; on failure it stays empty and
            // the status label shows why.
            _models.DataSource = Get<List<ModelItem>>("models");
        }
        catch (Exception ex)
        {
            _status.Text = "The models could not be loaded: " + ex.Message;
        }
    }

    private void Import(Document document)
    {
        if (_models.SelectedItem is not ModelItem model || _updates.SelectedItem is not UpdateItem update)
        {
            _status.Text = "Choose a revision to import.";
            return;
        }

        try
        {
            // The download happens before the transaction starts, so a network or parse error
            // leaves the document untouched.
            var building = Get<BuildingItem>($"buildings/{model.Id}/{update.Id}");
            using var transaction = new Transaction(document, "CALBENIX import");
            transaction.Start();
            // An exception in this loop skips Commit. Disposing a started, uncommitted transaction
            // rolls it back, so no partial set of storeys remains.
            foreach (StoreyItem storey in building.Storeys)
            {
                List<XYZ> points = storey.Outline.Select(p => new XYZ(p[0], p[1], storey.Elevation)).ToList();
                var loop = new CurveLoop();
                // The modulo closes the loop: with 4 points, i = 3 joins points[3] back to
                // points[0].
                for (int i = 0; i < points.Count; i++)
                    loop.Append(Line.CreateBound(points[i], points[(i + 1) % points.Count]));

                // An existing material is reused only on an exact name match; otherwise a new one
                // with that name is created.
                ElementId material = new FilteredElementCollector(document).OfClass(typeof(Material))
                    .FirstOrDefault(m => m.Name == storey.Material)?.Id ?? Material.Create(document, storey.Material);
                var options = new SolidOptions(material, ElementId.InvalidElementId);
                DirectShape shape = DirectShape.CreateElement(document, new ElementId(BuiltInCategory.OST_GenericModel));
                // The solid extrudes upward from the storey's elevation, so elevation 10 with
                // height 12 spans z 10 to 22.
                shape.SetShape([GeometryCreationUtilities.CreateExtrusionGeometry([loop], new XYZ(0, 0, 1), storey.Height, options)]);
                shape.Name = storey.Name;
            }

            transaction.Commit();
            _status.Text = $"Imported {building.Storeys.Count} storeys of {model.Title}, {update.Label}.";
        }
        catch (Exception ex)
        {
            _status.Text = "Import failed: " + ex.Message;
        }
    }

    /// <summary>
    /// The base URL comes from CALBENIX_ARCHITECT_URL when set, otherwise the default; the request
    /// goes to {base}/api/{path}. The call runs synchronously on the UI thread, and HTTP or JSON
    /// errors propagate to the caller.
    /// </summary>
    private static T Get<T>(string path)
    {
        string url = Environment.GetEnvironmentVariable("CALBENIX_ARCHITECT_URL") ?? "https://architect.example";
        using var client = new WebClient { Encoding = System.Text.Encoding.UTF8 };
        return JsonConvert.DeserializeObject<T>(client.DownloadString($"{url}/api/{path}"))!;
    }
}
