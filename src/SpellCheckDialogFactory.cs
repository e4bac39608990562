using System.Windows.Forms;

namespace Infragistics.Win.UltraWinSpellChecker
{
	/// <summary>
	/// Creates and shows the spell-check dialog. Derive from it and override
	/// <see cref="CreateSpellCheckDialog"/> to show a dialog of your own.
	/// </summary>
	public class SpellCheckDialogFactory
	{
		/// <summary>
		/// Creates the dialog. By default a <see cref="SpellCheckForm"/>.
		/// </summary>
		/// <param name="spellCheckTarget">The target of the spell check.</param>
		/// <param name="spellChecker">The spell checker component.</param>
		public virtual SpellCheckDialogBase CreateSpellCheckDialog( object spellCheckTarget, UltraSpellChecker spellChecker )
		{
			return new SpellCheckForm( spellCheckTarget, spellChecker );
		}

		/// <summary>
		/// Creates the dialog, hands it the spelling errors of the target and shows it modally.
		/// </summary>
		/// <param name="owner">The form that owns the dialog.</param>
		/// <param name="spellChecker">The spell checker component.</param>
		/// <param name="spellCheckTarget">The target of the spell check.</param>
		/// <returns>The result of the dialog.</returns>
		public DialogResult ShowDlg( Form owner, UltraSpellChecker spellChecker, object spellCheckTarget )
		{
			SpellCheckDialogBase dialog = this.CreateSpellCheckDialog( spellCheckTarget, spellChecker );
			dialog.SetErrors( spellChecker.CheckText( dialog.SpellCheckTargetImplementation.Text ) );
			spellChecker.spellCheckDialog = dialog;
			return dialog.ShowDialog( owner );
		}
	}
}
