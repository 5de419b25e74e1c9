/*
 * Runs CalbenixArchitectCommand on a stub document and drives its dialog from an Application.Idle
 * handler, then checks the returned Result, the collected status texts and the elements left in
 * the document.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Xunit;

namespace ElleNix.FenleTia.Tests;

public class CommandTests
{
    private const string Url = "CALBENIX_ARCHITECT_URL";
    private string _statuses = "";

    // Runs the command; each import in its dialog selects a model and a revision, then Import.
    private Result Execute(Document? document, params (int, int)[] imports)
    {
        void OnIdle(object? sender, EventArgs e)
        {
            // Unsubscribes first so the handler runs only once; it takes the first open form as
            // the dialog, with controls 0 to 3 as model list, revision list, import button and
            // status text.
            Application.Idle -= OnIdle;
            Form dialog = Application.OpenForms[0];
            _statuses = dialog.Controls[3].Text;
            foreach (var (model, update) in imports)
            {
                ((ListBox)dialog.Controls[0]).SelectedIndex = model;
                ((ListBox)dialog.Controls[1]).SelectedIndex = update;
                ((Button)dialog.Controls[2]).PerformClick();
                _statuses += "|" + dialog.Controls[3].Text;
            }
            dialog.Close();
        }

        Application.Idle += OnIdle;
        string message = "";
        var data = new ExternalCommandData(new UIApplication(document == null ? null : new UIDocument(document)));
        Result result = new CalbenixArchitectCommand().Execute(data, ref message, new ElementSet());
        // Removes the handler again in case the command returned without opening the dialog, so it
        // cannot fire during a later test.
        Application.Idle -= OnIdle;
        return result;
    }

    [Fact]
    public void NoOpenDocumentIsCancelled() => Assert.Equal(Result.Cancelled, Execute(null));

    [Fact]
    public void ImportsEachRevisionAsOneDirectShapePerStoreyReusingMaterials()
    {
        var document = new Document();
        Assert.Equal(Result.Succeeded, Execute(document, (1, -1), (0, 0), (0, 1)));
        Assert.Equal(
            "|Choose a revision to import.|Imported 2 storeys of Tower, Revision 1.|Imported 2 storeys of Tower, Revision 2.",
            _statuses);
        // Ids come from the stub's counter: Concrete 1 and Glass 3 are created for revision 1,
        // revision 2 reuses Concrete and adds only Timber 6, and the revision -1 import adds
        // nothing.
        Assert.Equal(
            ["1 Concrete", "2 Ground floor 1", "3 Glass", "4 First floor 3", "5 Ground floor 1", "6 Timber", "7 Upper floor 6"],
            new FilteredElementCollector(document).Select(e =>
                $"{e.Id.IntegerValue} {e.Name} {((e as DirectShape)?.Shape.Single() as Solid)?.MaterialId.IntegerValue}".Trim()));
    }

    [Fact]
    public void UnreachableServiceLeavesTheDialogOpenWithItsMessage()
    {
        string? url = Environment.GetEnvironmentVariable(Url);
        // Pointing the service variable at a loopback address makes loading the models fail; with
        // no imports, _statuses then holds only the dialog's first message.
        Environment.SetEnvironmentVariable(Url, "http://127.0.0.1:9");
        Execute(new Document());
        Environment.SetEnvironmentVariable(Url, url);
        Assert.StartsWith("The models could not be loaded: ", _statuses);
    }
}
