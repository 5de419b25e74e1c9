// Stand-in for Autodesk Revit's API, which only Revit ships: the members that the add-in calls, here and
// in UI.cs and DB.cs, written from those calls. A document keeps its elements; there is no geometry kernel.
namespace Autodesk.Revit.Attributes
{
    public enum TransactionMode { Manual }
    public class TransactionAttribute(TransactionMode mode) : System.Attribute;
}
