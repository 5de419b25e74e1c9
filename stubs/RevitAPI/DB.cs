// Stand-in for Revit's DB API: see RevitAPI.cs.
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB;

public enum BuiltInCategory { OST_GenericModel }
public class ElementSet;
public class XYZ(double x, double y, double z);
public class GeometryObject;
public class Curve : GeometryObject;

public class ElementId(int id)
{
    public static readonly ElementId InvalidElementId = new(-1);
    public ElementId(BuiltInCategory category) : this((int)category) { }
    public int IntegerValue => id;
}

public class Element
{
    public ElementId Id { get; internal set; } = ElementId.InvalidElementId;
    public string Name { get; set; } = "";
}

public class Document
{
    internal readonly List<Element> Elements = [];

    internal T Add<T>(T element) where T : Element
    {
        element.Id = new ElementId(Elements.Count + 1);
        Elements.Add(element);
        return element;
    }
}

public class Transaction(Document document, string name) : IDisposable
{
    /// <summary>
    /// Start and Commit do nothing here, and Document.Add accepts changes with no open transaction,
    /// whereas Revit throws when a document is modified outside one.
    /// </summary>
    public void Start() { }
    public void Commit() { }
    public void Dispose() { }
}

public class FilteredElementCollector(Document document) : List<Element>(document.Elements)
{
    public FilteredElementCollector OfClass(Type type)
    {
        RemoveAll(e => !type.IsInstanceOfType(e));
        return this;
    }
}

public class Material : Element
{
    public static ElementId Create(Document document, string name) => document.Add(new Material { Name = name }).Id;
}

public class DirectShape : Element
{
    public IList<GeometryObject> Shape { get; private set; } = [];
    public static DirectShape CreateElement(Document document, ElementId categoryId) => document.Add(new DirectShape());
    public void SetShape(IList<GeometryObject> shape) => Shape = shape;
}

public class Line : Curve
{
    public static Line CreateBound(XYZ endpoint1, XYZ endpoint2) => new();
}

public class CurveLoop : List<Curve>
{
    public void Append(Curve curve) => Add(curve);
}

public class SolidOptions(ElementId materialId, ElementId graphicsStyleId)
{
    public ElementId MaterialId => materialId;
}

public class Solid(ElementId materialId) : GeometryObject
{
    public ElementId MaterialId => materialId;
}

public static class GeometryCreationUtilities
{
    /// <summary>
    /// Profile loops, direction and distance are ignored here, unlike Revit, which builds the
    /// extruded geometry from them.
    /// </summary>
    public static Solid CreateExtrusionGeometry(IList<CurveLoop> profileLoops, XYZ extrusionDir, double extrusionDist, SolidOptions options) =>
        new(options.MaterialId);
}
