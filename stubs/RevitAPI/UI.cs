// Stand-in for Revit's UI API: see RevitAPI.cs.
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI;

public enum Result { Succeeded, Failed, Cancelled }
public enum ContextualHelpType { Url }
public class ContextualHelp(ContextualHelpType helpType, string helpPath);

public interface IExternalApplication
{
    Result OnStartup(UIControlledApplication application);
}

public interface IExternalCommand
{
    Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
}

public class UIControlledApplication
{
    public List<RibbonPanel> GetRibbonPanels() => [];
    public RibbonPanel CreateRibbonPanel(string panelName) => new(panelName);
}

public class RibbonPanel(string name)
{
    public string Name => name;
    public PushButton AddItem(PushButtonData itemData) => new();
}

public class PushButton
{
    public void SetContextualHelp(ContextualHelp contextualHelp) { }
}

public class PushButtonData(string name, string text, string assemblyName, string className)
{
    public string? ToolTip, LongDescription;
    public object? LargeImage, Image, ToolTipImage;
    public void SetContextualHelp(ContextualHelp contextualHelp) { }
}

public static class TaskDialog
{
    /// <summary>
    /// Writes to the console here instead of showing Revit's modal dialog.
    /// </summary>
    public static void Show(string title, string mainInstruction) => Console.WriteLine($"{title}: {mainInstruction}");
}

public class ExternalCommandData(UIApplication application)
{
    public UIApplication Application => application;
}

public class UIApplication(UIDocument? activeUIDocument)
{
    public UIDocument? ActiveUIDocument => activeUIDocument;
}

public class UIDocument(Document document)
{
    public Document Document => document;
}
