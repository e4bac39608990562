// Stand-in for the outside library's IOwnedForm: the interface of a form that names its owner
// control.
using System.Windows.Forms;

namespace Infragistics.Win
{
	/// <summary>
	/// A form that names the control that owns it.
	/// </summary>
	public interface IOwnedForm
	{
		/// <summary>
		/// The control that serves as the owner of the form.
		/// </summary>
		Control Owner { get; }
	}
}
