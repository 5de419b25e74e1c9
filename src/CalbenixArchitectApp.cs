/*
 * Adds a push button to a Revit ribbon panel at startup; pressing it runs CalbenixArchitectCommand
 * from this assembly. The panel is found by name or created. Icons and the help page are looked up
 * beside the assembly first, then in its parent folder. A missing icon file falls back to an
 * embedded resource, and a missing help file falls back to a web address. Any exception during
 * setup is shown in a dialog and startup returns Failed.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Media.Imaging;
using Autodesk.Revit.UI;

namespace ElleNix.FenleTia;

public class CalbenixArchitectApp : IExternalApplication
{
    public Result OnStartup(UIControlledApplication application)
    {
        try
        {
            string assemblyPath = Assembly.GetExecutingAssembly().Location;
            string helpPath = ResolveBundleFile("Help", "index.html");
            RibbonPanel? panel = null;
            // The name is matched case-insensitively, so an existing panel with that name is
            // reused rather than a second one being created.
            foreach (RibbonPanel p in application.GetRibbonPanels())
            {
                if (string.Equals(p.Name, "CALBENIX Architect", StringComparison.OrdinalIgnoreCase))
                {
                    panel = p;
                    break;
                }
            }

            panel ??= application.CreateRibbonPanel("CALBENIX Architect");

            // Revit loads assemblyPath and instantiates the class named here each time the button
            // is pressed.
            var buttonData = new PushButtonData(
                "CalbenixArchitect3DSyncBtn",
                "CALBENIX 3D\nSync",
                assemblyPath,
                typeof(CalbenixArchitectCommand).FullName);

            buttonData.ToolTip =
                "Import AI-generated multi-storey 3D buildings from CALBENIX Architect into Autodesk® Revit® as DirectShape BIM elements.";
            buttonData.LongDescription =
                "Connects Autodesk® Revit® to CALBENIX Architect (architect.example) to import multi-storey 3D architectural buildings, materials, and revisions. Press F1 for Help documentation.";

            string largePng = ResolveBundleFile("Resources", "icon_32x32.png");
            string smallPng = ResolveBundleFile("Resources", "icon_16x16.png");
            string tooltipPng = ResolveBundleFile("Resources", "icon_80x80.png");

            // Each image is optional: a null result just leaves that button image unset, so
            // startup does not fail over a missing icon.
            BitmapImage? large = LoadBitmapImage(largePng, "ElleNix.Resources.icon_32x32.png");
            BitmapImage? small = LoadBitmapImage(smallPng, "ElleNix.Resources.icon_16x16.png");
            BitmapImage? tooltip = LoadBitmapImage(tooltipPng, "ElleNix.Resources.icon_80x80.png");
            if (large != null)
                buttonData.LargeImage = large;
            if (small != null)
                buttonData.Image = small;
            if (tooltip != null)
                buttonData.ToolTipImage = tooltip;

            // AbsoluteUri turns a local path into a file URI, so a bundled page can be opened like
            // any other help URL.
            ContextualHelp help = File.Exists(helpPath)
                ? new ContextualHelp(ContextualHelpType.Url, new Uri(helpPath).AbsoluteUri)
                : new ContextualHelp(ContextualHelpType.Url, "https://architect.example");

            buttonData.SetContextualHelp(help);

            // The cast yields null if AddItem returns something other than a PushButton, and the
            // null-conditional call then skips it.
            PushButton? button = panel.AddItem(buttonData) as PushButton;
            button?.SetContextualHelp(help);

            return Result.Succeeded;
        }
        catch (Exception ex)
        {
            TaskDialog.Show(
                "CALBENIX Architect 3D Sync for Autodesk® Revit®",
                "Initialization error: " + ex.Message);
            return Result.Failed;
        }
    }

    public Result OnShutdown(UIControlledApplication application)
    {
        return Result.Succeeded;
    }

    /// <summary>
    /// ResolveBundleFile looks in the assembly's folder first and only then in its parent folder.
    /// For an assembly in C:\Addin\bin and ("Help", "index.html"), it tries
    /// C:\Addin\bin\Help\index.html and otherwise returns C:\Addin\Help\index.html. The fallback
    /// path is not checked, so callers test File.Exists themselves.
    /// </summary>
    internal static string ResolveBundleFile(params string[] relativeSegments)
    {
        string dir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) ?? "";
        string relative = Path.Combine(relativeSegments);

        string inBundle = Path.Combine(dir, relative);
        if (File.Exists(inBundle))
            return inBundle;

        string? parent = Directory.GetParent(dir)?.FullName;
        return Path.Combine(parent ?? dir, relative);
    }

    /// <summary>
    /// A file on disk takes precedence over the embedded resource. OnLoad reads the whole image
    /// during EndInit, so the file is not held open and the stream can be disposed on return.
    /// Freeze makes the bitmap immutable. Any failure, including a missing resource, returns null.
    /// </summary>
    private static BitmapImage? LoadBitmapImage(string filePath, string embeddedName)
    {
        try
        {
            if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath))
            {
                var fileBi = new BitmapImage();
                fileBi.BeginInit();
                fileBi.UriSource = new Uri(filePath, UriKind.Absolute);
                fileBi.CacheOption = BitmapCacheOption.OnLoad;
                fileBi.EndInit();
                fileBi.Freeze();
                return fileBi;
            }

            using Stream? stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(embeddedName);
            if (stream == null)
                return null;

            var embeddedBi = new BitmapImage();
            embeddedBi.BeginInit();
            embeddedBi.StreamSource = stream;
            embeddedBi.CacheOption = BitmapCacheOption.OnLoad;
            embeddedBi.EndInit();
            embeddedBi.Freeze();
            return embeddedBi;
        }
        catch
        {
            return null;
        }
    }
}
