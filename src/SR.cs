using System.Globalization;
using System.Resources;

namespace Infragistics.Win.UltraWinSpellChecker
{
	/// <summary>
	/// Looks up the component's strings in its Strings resources.
	/// </summary>
	internal static class SR
	{
		private static ResourceManager resources = new ResourceManager( "Infragistics.Win.UltraWinSpellChecker.Strings", typeof( SR ).Assembly );

		/// <summary>
		/// Returns the string with the given name, formatted with the arguments.
		/// </summary>
		public static string GetString( string name, params object[] args )
		{
			return string.Format( CultureInfo.CurrentCulture, resources.GetString( name, CultureInfo.CurrentUICulture ), args );
		}
	}

	/// <summary>
	/// A description looked up in the component's resources.
	/// </summary>
	internal sealed class LocalizedDescriptionAttribute : System.ComponentModel.DescriptionAttribute
	{
		public LocalizedDescriptionAttribute( string resourceKey ) : base( SR.GetString( resourceKey ) )
		{
		}
	}

	/// <summary>
	/// A category looked up in the component's resources.
	/// </summary>
	internal sealed class LocalizedCategoryAttribute : System.ComponentModel.CategoryAttribute
	{
		public LocalizedCategoryAttribute( string resourceKey ) : base( SR.GetString( resourceKey ) )
		{
		}
	}
}
