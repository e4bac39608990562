// Stand-in for Infragistics.Shared.SubObjectBase of an outside library that is not available
// here: only the base class that the settings derive from.
namespace Infragistics.Shared
{
	/// <summary>
	/// Base class of objects that are properties of a component.
	/// </summary>
	public abstract class SubObjectBase
	{
	}
}
