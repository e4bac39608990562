using System;
using System.Windows.Forms;
using System.Diagnostics;
using Infragistics.Shared;
using Infragistics.Win.UltraWinSpellChecker;

namespace Infragistics.Win.UltraWinSpellChecker
{
    #region SpellCheckTargetEventArgs

    /// <summary>
    /// The event arguments used in the <see cref="UltraSpellChecker.SpellingErrorsFound"/> event.
    /// </summary>
	public abstract class SpellCheckTargetEventArgs : EventArgs
	{
        /// <summary>
        /// Constructor
        /// </summary>
		protected SpellCheckTargetEventArgs( object spellCheckTarget )
		{
			// The target is fixed at construction and exposed read-only to every derived argument
			// type.
			this.spellCheckTarget = spellCheckTarget;
		}

        /// <summary>
        /// The object that the spell check operation is being performed on.
        /// </summary>
		public object SpellCheckTarget
		{
			get { return this.spellCheckTarget; }
		}

		[ DebuggerBrowsable( DebuggerBrowsableState.Never ) ]
		private object spellCheckTarget;
	}

    #endregion // SpellCheckTargetEventArgs

    #region NoErrorsFoundEventArgs

    /// <summary>
    /// The event arguments used in the <see cref="UltraSpellChecker.NoErrorsFound"/> event.
    /// </summary>
	public class NoErrorsFoundEventArgs : SpellCheckTargetEventArgs
	{
        /// <summary>
        /// Constructor
        /// </summary>
		public NoErrorsFoundEventArgs( object spellCheckTarget )
			: base(spellCheckTarget)
		{
		}
	}

    #endregion // NoErrorsFoundEventArgs

    #region SpellCheckDialogClosedEventArgs

    /// <summary>
    /// Passed into the <see cref="UltraSpellChecker.SpellCheckDialogClosed"/> event of the spell checker.
    /// </summary>
	public class SpellCheckDialogClosedEventArgs : SpellCheckTargetEventArgs
	{
        /// <summary>
        /// Constructor
        /// </summary>
		public SpellCheckDialogClosedEventArgs( DialogResult dialogResult, SpellCheckDialogBase spellCheckDialog, object spellCheckTarget)
			: base(spellCheckTarget)
		{
			// Both values are fixed when the dialog closes. Handlers can read them but not change
			// them.
			this.dialogResult = dialogResult;
			this.spellCheckDialog = spellCheckDialog;
		}

        /// <summary>
        /// Gets the result of the spell-check dialog.
        /// </summary>
		public DialogResult DialogResult
		{
			get { return this.dialogResult; }
		}

        /// <summary>
        /// Gets the spell-check dialog that is closing.
        /// </summary>
		public SpellCheckDialogBase SpellCheckDialog
		{
			get { return this.spellCheckDialog; }
		}

		[ DebuggerBrowsable( DebuggerBrowsableState.Never ) ]
		private DialogResult dialogResult;
		[ DebuggerBrowsable( DebuggerBrowsableState.Never ) ]
		private SpellCheckDialogBase spellCheckDialog;
	}

	#endregion // SpellCheckDialogClosedEventArgs
}
