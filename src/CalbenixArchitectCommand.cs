/*
 * Handles the ribbon button by opening the import dialog modally on the active document, after
 * checking that a document is open. When the dialog closes, the command reports success whatever
 * happened inside it. Exceptions are passed back to Revit through message with Failed.
 */
using System;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace ElleNix.FenleTia;

/// <summary>
/// Manual mode means the command opens no transaction itself; the dialog's import starts and
/// commits its own.
/// </summary>
[Transaction(TransactionMode.Manual)]
public class CalbenixArchitectCommand : IExternalCommand
{
    public Result Execute(
        ExternalCommandData commandData,
        ref string message,
        ElementSet elements)
    {
        try
        {
            UIDocument? uiDoc = commandData.Application.ActiveUIDocument;
            if (uiDoc == null || uiDoc.Document == null)
            {
                TaskDialog.Show(
                    "CALBENIX Architect 3D Sync",
                    "Please open a Revit project document before running CALBENIX Architect 3D Sync.");
                return Result.Cancelled;
            }

            // ShowDialog blocks until the form closes, and the using statement then disposes it.
            using var dialog = new CalbenixRevitDialog(uiDoc.Document);
            dialog.ShowDialog();

            return Result.Succeeded;
        }
        catch (Exception ex)
        {
            message = ex.Message;
            return Result.Failed;
        }
    }
}
