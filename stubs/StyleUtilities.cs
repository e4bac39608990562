// Stand-in for the outside library's StyleUtilities: the entry of an application styling engine
// that is not rebuilt here; the settings reach it and change nothing on screen.
using System.Windows.Forms;

namespace Infragistics.Win.AppStyling
{
	/// <summary>
	/// Applies application styling settings to controls.
	/// </summary>
	public static class StyleUtilities
	{
		/// <summary>
		/// Applies the styling settings of a control to its child controls. Without a styling engine the controls keep their look.
		/// </summary>
		public static void SynchronizeComponentRoleSettingsOnChildren( Control control, bool useAppStyling, string styleSetName, bool recursive )
		{
		}
	}
}
