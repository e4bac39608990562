// Stand-in for Infragistics.Win.IOwnedForm of an outside library that is not available here.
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
