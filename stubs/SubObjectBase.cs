// Stand-in for the outside library's SubObjectBase: only the base class that the settings derive
// from.
namespace Infragistics.Shared
{
	/// <summary>
	/// Base class of objects that are properties of a component.
	/// </summary>
	public abstract class SubObjectBase
	{
	}
}
