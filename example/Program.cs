// Plays Revit's part: presses the add-in's button on a new document.
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using ElleNix.FenleTia;

var document = new Document();
string message = "";
var data = new ExternalCommandData(new UIApplication(new UIDocument(document)));
Console.WriteLine($"{new CalbenixArchitectCommand().Execute(data, ref message, new ElementSet())} {message}");
foreach (Element element in new FilteredElementCollector(document))
    Console.WriteLine($"{element.GetType().Name}: {element.Name}");
