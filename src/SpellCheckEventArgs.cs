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

	#region SpellErrorEventArgs

	/// <summary>
	/// What to do with a spelling error found while the user types.
	/// </summary>
	public enum SpellErrorAction
	{
		/// <summary>The error is underlined.</summary>
		None,
		/// <summary>The misspelled word is replaced with <see cref="SpellErrorEventArgs.ReplaceWord"/>.</summary>
		Replace
	}

	/// <summary>
	/// Handles the <see cref="UltraSpellChecker.SpellError"/> event.
	/// </summary>
	public delegate void SpellErrorEventHandler( object sender, SpellErrorEventArgs e );

	/// <summary>
	/// The event arguments used in the <see cref="UltraSpellChecker.SpellError"/> event.
	/// </summary>
	public class SpellErrorEventArgs : SpellCheckTargetEventArgs
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public SpellErrorEventArgs( Error error, SpellErrorAction action, object spellCheckTarget )
			: base( spellCheckTarget )
		{
			this.error = error;
			this.action = action;
		}

		/// <summary>
		/// Gets the spelling error.
		/// </summary>
		public Error Error
		{
			get { return this.error; }
		}

		/// <summary>
		/// Gets or sets what is done with the error.
		/// </summary>
		public SpellErrorAction Action
		{
			get { return this.action; }
			set { this.action = value; }
		}

		/// <summary>
		/// Gets or sets the word that replaces the misspelled one when <see cref="Action"/> is Replace.
		/// </summary>
		public string ReplaceWord
		{
			get { return this.replaceWord; }
			set { this.replaceWord = value; }
		}

		[ DebuggerBrowsable( DebuggerBrowsableState.Never ) ]
		private Error error;
		[ DebuggerBrowsable( DebuggerBrowsableState.Never ) ]
		private SpellErrorAction action;
		[ DebuggerBrowsable( DebuggerBrowsableState.Never ) ]
		private string replaceWord;
	}

	#endregion // SpellErrorEventArgs

	#region WordCorrectedEventArgs

	/// <summary>
	/// Where a word was corrected.
	/// </summary>
	public enum WordCorrectionSource
	{
		/// <summary>In the spell-check dialog.</summary>
		SpellCheckDialog
	}

	/// <summary>
	/// Handles the <see cref="SpellCheckDialogBase.WordCorrected"/> event.
	/// </summary>
	public delegate void WordCorrectedEventHandler( object sender, WordCorrectedEventArgs e );

	/// <summary>
	/// The event arguments used in the <see cref="SpellCheckDialogBase.WordCorrected"/> event.
	/// </summary>
	public class WordCorrectedEventArgs : SpellCheckTargetEventArgs
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public WordCorrectedEventArgs( string oldWord, string newWord, WordCorrectionSource source, object spellCheckTarget )
			: base( spellCheckTarget )
		{
			this.oldWord = oldWord;
			this.newWord = newWord;
			this.source = source;
		}

		/// <summary>
		/// Gets the misspelled word.
		/// </summary>
		public string OldWord
		{
			get { return this.oldWord; }
		}

		/// <summary>
		/// Gets the word that replaced it.
		/// </summary>
		public string NewWord
		{
			get { return this.newWord; }
		}

		/// <summary>
		/// Gets where the word was corrected.
		/// </summary>
		public WordCorrectionSource Source
		{
			get { return this.source; }
		}

		[ DebuggerBrowsable( DebuggerBrowsableState.Never ) ]
		private string oldWord, newWord;
		[ DebuggerBrowsable( DebuggerBrowsableState.Never ) ]
		private WordCorrectionSource source;
	}

	#endregion // WordCorrectedEventArgs

	#region ScrolledEventArgs

	/// <summary>
	/// Handles the <see cref="ISpellCheckTarget.Scrolled"/> event.
	/// </summary>
	public delegate void ScrolledEventHandler( object sender, ScrolledEventArgs e );

	/// <summary>
	/// The event arguments used when a spell check target scrolls.
	/// </summary>
	public class ScrolledEventArgs : EventArgs
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public ScrolledEventArgs( Orientation orientation, bool isScrollEnd )
		{
			this.orientation = orientation;
			this.isScrollEnd = isScrollEnd;
		}

		/// <summary>
		/// Gets the direction of the scroll.
		/// </summary>
		public Orientation Orientation
		{
			get { return this.orientation; }
		}

		/// <summary>
		/// Gets whether the scroll has ended.
		/// </summary>
		public bool IsScrollEnd
		{
			get { return this.isScrollEnd; }
		}

		[ DebuggerBrowsable( DebuggerBrowsableState.Never ) ]
		private Orientation orientation;
		[ DebuggerBrowsable( DebuggerBrowsableState.Never ) ]
		private bool isScrollEnd;
	}

	#endregion // ScrolledEventArgs

	#region SpellCheckerEventIds

	/// <summary>
	/// Identifies the events of the <see cref="UltraSpellChecker"/>.
	/// </summary>
	public enum SpellCheckerEventIds
	{
		/// <summary>The <see cref="UltraSpellChecker.SpellError"/> event.</summary>
		SpellError,
		/// <summary>The <see cref="UltraSpellChecker.NoErrorsFound"/> event.</summary>
		NoErrorsFound,
		/// <summary>The <see cref="UltraSpellChecker.SpellCheckDialogClosed"/> event.</summary>
		SpellCheckDialogClosed
	}

	/// <summary>
	/// Groups of the events of the <see cref="UltraSpellChecker"/>.
	/// </summary>
	public enum SpellCheckerEventGroups
	{
		/// <summary>All events.</summary>
		AllEvents
	}

	#endregion // SpellCheckerEventIds
}
