using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Infragistics.Shared;
using AppStyling = Infragistics.Win.AppStyling;
using Infragistics.Win;




namespace Infragistics.Win.UltraWinSpellChecker
{
	/// <summary>
	/// Provides a base class for customized main dialogs used when 
	/// <see cref="UltraSpellChecker.SpellCheckBehavior"/> is <b>Dialog</b>.
	/// </summary>
	/// <seealso cref="UltraSpellChecker.SpellCheckBehavior"/>
	/// <seealso cref="UltraSpellChecker.SpellCheckDialog"/>
	/// <seealso cref="UltraSpellChecker.SpellCheckDialogFactory"/>
	public abstract class SpellCheckDialogBase : System.Windows.Forms.Form, IOwnedForm
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the SpellCheck form.
		/// </summary>
		/// <param name="spellCheckTarget">The target of the spell check.</param>
		/// <param name="spellChecker">The spell checker component.</param>
		protected SpellCheckDialogBase( object spellCheckTarget, UltraSpellChecker spellChecker )
		{
			// The spell checker must be assigned first, because the target wrapper is resolved
			// lazily through it on the next line.
			this.spellChecker = spellChecker;
			this.spellCheckTarget = spellCheckTarget;
			// Snapshot of the target's text at construction. ReplaceError and ReevaluateText keep
			// it in step afterwards.
			this.spellCheckedText = this.SpellCheckTargetImplementation.Text;
			this.undoContext = new SpellCheckDialogUndoContext();

			// Outside edits to the target must deactivate the dialog. Dispose removes this handler
			// so the target no longer calls into a disposed dialog.
			this.SpellCheckTargetImplementation.Control.TextChanged += new EventHandler( this.SpellCheckTarget_TextChanged );
		}
		
		#endregion

		#region Dispose

		/// <summary>
		/// Overridden. Releases the resources used by the dialog and unhooks from the spell check target.
		/// </summary>
		/// <param name="disposing">True if managed resources should be released.</param>
		protected override void Dispose( bool disposing )
		{
			// Only on explicit disposal. During finalization the target wrapper may already be
			// gone.
			if ( disposing )
				this.SpellCheckTargetImplementation.Control.TextChanged -= new EventHandler( this.SpellCheckTarget_TextChanged );

			base.Dispose( disposing );
		}

		#endregion // Dispose

		#region Properties

		/// <summary>
		/// Must be called before Errors or IgnoredErrors is read, or the Errors getter throws.
		/// </summary>
		internal void SetErrors( ErrorCollection errorsCollection )
		{
			this.errors = errorsCollection;
		}


		/// <summary>
		/// Gets the index of the current spelling error.
		/// </summary>
		protected int CurrentErrorIndex
		{
			get
			{
				return this.currentErrorIndex;
			}
		}


		/// <summary>
		/// Gets the collection of spelling errors found by the <see cref="UltraSpellChecker"/>.
		/// </summary>
		protected ErrorCollection Errors
		{
			get
			{
				if ( this.errors == null )
					throw new InvalidOperationException( SR.GetString("LE_InvalidOperationException_6") );

				return this.errors;
			}
		}


		/// <summary>
		/// Gets the collection of bools that represent whether the corresponding error is to be ignored.
		/// </summary>
		protected bool[] IgnoredErrors
		{
			get
			{
				// Sized from the error count on first use. It must stay parallel to Errors, which
				// is why ReevaluateText replaces it whenever Errors is replaced.
				if ( this.ignoredErrors == null )
					this.ignoredErrors = new bool[this.Errors.Count];

				return this.ignoredErrors;
			}
		}


		/// <summary>
		/// Gets whether the current state of the dialog is active.
		/// </summary>
		protected bool IsActive
		{
			get
			{
				return this.active;
			}
		}


		/// <summary>
		/// Gets the <see cref="ISpellCheckTarget"/> instance that wraps the object being spell-checked.
		/// </summary>
		/// <remarks>
		/// <p class="body">The target of the spell check operation is resolved when the <see cref="UltraSpellChecker.Check(object)"/> is called.</p>
		/// </remarks>
		protected internal ISpellCheckTarget SpellCheckTargetImplementation
		{
			get
			{
				// Resolved on first use and cached for the life of the dialog.
				if ( this.spellCheckTargetImplementation == null )
					this.spellCheckTargetImplementation = this.spellChecker.ResolveSpellCheckTargetImplementation( this.spellCheckTarget );

				return this.spellCheckTargetImplementation;
			}
		}
		

		/// <summary>
		/// Gets the text that is being spell-checked.
		/// </summary>
		protected string SpellCheckedText
		{
			get
			{
				return this.spellCheckedText;
			}
		}

        /// <summary>
        /// Gets the undo context for this dialog.
        /// </summary>
		protected SpellCheckDialogUndoContext UndoContext
		{
			get
			{
				return undoContext;
			}
		}


		/// <summary>
		/// Gets the <see cref="UltraSpellChecker"/> component used by this dialog.
		/// </summary>
		public UltraSpellChecker SpellChecker
		{
			get
			{
				return this.spellChecker;
			}
		}


		/// <summary>
		/// Returns the object being spell checked.
		/// </summary>
		public object SpellCheckTarget
		{
			get
			{
				return this.spellCheckTarget;
			}
		}

        /// <summary>
        /// Returns or sets the name of the <see cref="Infragistics.Win.AppStyling.StyleSet"/> used to resolve AppStyling the Spell Check dialog's controls. Applies only when <see cref="UseAppStyling"/> is True.
        /// </summary>
        [LocalizedCategory("LC_Appearance")]
        [LocalizedDescription("LD_SpellCheckForm_P_StyleSetName")]
        [DefaultValue(null)]
		public virtual string StyleSetName
		{
			get { return this.styleSetName; }
			set
			{
				// Before load the settings are only stored. OnLoad applies them once, and only
				// later changes are pushed to the children here.
				if (this.styleSetName != value)
				{
					this.styleSetName = value;

					if (this.loaded)
					{
						Infragistics.Win.AppStyling.StyleUtilities.SynchronizeComponentRoleSettingsOnChildren(this, this.useAppStyling, this.styleSetName, true);
					}
				}
			}
		}

        /// <summary>
        /// Returns or sets a value indicating whether to use Windows Forms Application Styling (AppStyling) to resolve how the Control will look and behave.
        /// </summary>
        /// <value>True by default.</value>
        [LocalizedDescription("LD_SpellCheckForm_P_UseAppStyling")]
        [LocalizedCategory("LC_Appearance")]
        [DefaultValue(true)]
		public virtual bool UseAppStyling
		{
			get { return this.useAppStyling; }
			set
			{
				// Same rule as StyleSetName: children are resynchronized only after OnLoad has
				// done the first pass.
				if (this.useAppStyling != value)
				{
					this.useAppStyling = value;

					if (this.loaded)
					{
						Infragistics.Win.AppStyling.StyleUtilities.SynchronizeComponentRoleSettingsOnChildren(this, this.useAppStyling, this.styleSetName, true);
					}
				}
			}
		}

		#endregion // Properties

		#region Methods

		#region AddTemporaryIgnoredWord

		private void AddTemporaryIgnoredWord( string ignoredWord )
		{
			try
			{
				// Add returns false for a word already present, and then no undo action is
				// recorded. An ArgumentException from the add is swallowed so the calling dialog
				// action still completes.
				if ( this.temporaryIgnoredWords.Add( ignoredWord ) )
					this.undoContext.AddAction( new WordAddedToIgnoreList( ignoredWord, this.temporaryIgnoredWords, this ) );
			}
			catch ( ArgumentException ) { }
		}

		#endregion // AddTemporaryIgnoredWord

		#region ApplyTempInfo

		/// <summary>
		/// Carries ignore flags and position across a recheck by character position, because error
		/// indices from the old check mean nothing in the new collection. Both loops stop early
		/// once StartIndex passes the target, which relies on Errors being ordered by StartIndex.
		/// For example, an ignored error that started at 12 re-marks the new error starting at 12.
		/// If no new error starts at 12, nothing is marked.
		/// </summary>
		private void ApplyTempInfo( ReevaluateTempInfo tempInfo )
		{
			// ignore useless errors
			foreach ( int ignoredErrorCharIndex in tempInfo.bypassErrorCharIndices )
			{
				for ( int i = 0; i < this.Errors.Count; i++ )
				{
					Error error = this.Errors[i];

					if ( error.StartIndex == ignoredErrorCharIndex )
					{
						this.IgnoredErrors[i] = true;
						break;
					}
					else if ( error.StartIndex > ignoredErrorCharIndex )
						break;
				}
			}

			this.SetCurrentErrorOnOrAfterCharIndex( tempInfo.oldCharIndexOfCurrentError );

			foreach ( Error error in this.Errors )
			{
				// If an error still starts exactly where the current one did, it stays current and
				// is not passed over, even if it is still misspelled.
				if ( error.StartIndex == tempInfo.oldCharIndexOfCurrentError )
				{
					this.OnCurrentErrorIndexChanged();
					return;
				}
				else if ( error.StartIndex > tempInfo.oldCharIndexOfCurrentError )
					break;
			}

			// A negative index here means the recheck found no errors, since
			// SetCurrentErrorOnOrAfterCharIndex leaves -1 only for an empty collection. NextError
			// then ends the dialog with OK.
			if ( this.currentErrorIndex < 0 )
			{
				this.currentErrorIndex = this.Errors.Count - 1;
				this.NextError();
			}
			else
				this.OnCurrentErrorIndexChanged();
		}

		#endregion // ApplyTempInfo

		#region GetTempInfo

		/// <summary>
		/// Precondition: currentErrorIndex points at a valid error. Positions are recorded instead
		/// of indices because the recheck renumbers the errors.
		/// </summary>
		private ReevaluateTempInfo GetTempInfo()
		{
			ReevaluateTempInfo tempInfo = new ReevaluateTempInfo();
			
			tempInfo.oldCharIndexOfCurrentError = this.Errors[this.currentErrorIndex].StartIndex;
			tempInfo.bypassErrorCharIndices = new ArrayList();

			for ( int i = 0; i < this.IgnoredErrors.Length; i++ )
			{
				if ( this.IgnoredErrors[i] )
					tempInfo.bypassErrorCharIndices.Add( this.Errors[i].StartIndex );
			}

			return tempInfo;
		}

		#endregion // GetTempInfo

		#region IgnoreOnce

		private void IgnoreOnce( int errorIndex )
		{
			// The undo action is recorded only when the flag actually flips, so undoing never
			// clears an ignore that was set before this operation.
			if ( this.undoContext.IsOpen && !this.IgnoredErrors[errorIndex] )
				this.undoContext.AddAction( new SetIgnoreErrorValueTrue( errorIndex, this ) );

			this.IgnoredErrors[errorIndex] = true;
		}
		#endregion // IgnoreOnce

		#region NextError

		/// <summary>
		/// Advances cyclically from the current error and returns to it last, so the caller must
		/// already have changed or ignored that error. As it passes, it marks as ignored any error
		/// whose word was put in the temporary ignore list.
		/// </summary>
		private void NextError()
		{
			if ( this.Errors.Count > 0 )
			{
				int oldErrorIndex = this.currentErrorIndex;

				while ( true )
				{
					if ( ++this.currentErrorIndex == this.Errors.Count )
						this.currentErrorIndex = 0;

					// looped back to the start
					if ( this.currentErrorIndex == oldErrorIndex )
					{
						// Every other error is ignored: -1 signals that nothing is left to show.
						this.currentErrorIndex = -1;
						break;
					}
					
					if ( !this.IgnoredErrors[this.currentErrorIndex] )
					{
						if ( this.temporaryIgnoredWords.Contains( this.Errors[this.currentErrorIndex].CheckedWord ) )
							this.IgnoreOnce( this.currentErrorIndex );
						else
							break;
					}
				}
				
				if ( this.currentErrorIndex >= 0 )
				{
					if ( this.undoContext.IsOpen )
						this.undoContext.AddAction( new ChangedCurrentErrorIndex( oldErrorIndex, this ) );

					this.OnCurrentErrorIndexChanged();
					return;
				}
			}			

			// Setting DialogResult closes a modal form in Windows Forms. A modeless form has to be
			// closed explicitly.
			this.DialogResult = DialogResult.OK;

			if ( !this.Modal )
				this.Close();
		}

		#endregion // NextError

		#region ReevaluateText

		/// <summary>
		/// For internal use only.
		/// </summary>
		private void ReevaluateText()
		{
			ReevaluateTempInfo tempInfo = this.GetTempInfo();

			// Order matters. TextReevaluated captures the current errors, ignore flags and index
			// in its constructor, so both actions must be recorded before the fields are
			// reassigned below.
			if ( this.UndoContext.IsOpen )
			{				
				this.undoContext.AddAction( new TextReevaluated( this ) );
				this.undoContext.AddAction( new ChangedSpellCheckText( this.SpellCheckedText, this ) );
			}

			this.spellCheckedText = this.SpellCheckTargetImplementation.Text;
			this.errors = this.SpellChecker.CheckText( this.SpellCheckTargetImplementation.Text );			
			// A new array rather than a cleared one, so the array held by TextReevaluated keeps
			// its old flags for undo.
			this.ignoredErrors = new bool[this.Errors.Count];

			this.ApplyTempInfo( tempInfo );
		}

		#endregion // ReevaluateText
		
		#region ReplaceError

		private void ReplaceError( int errorIndex, string correctedWord )
		{
			// Suppresses the deactivation that our own Replace would otherwise trigger through
			// TextChanged.
			this.isChangingTargetText = true;

			Error oldError = this.Errors[errorIndex];

			if ( this.undoContext.IsOpen )
			{
				this.undoContext.AddAction( new ChangedSpellCheckText( this.spellCheckedText, this ) );
				this.undoContext.AddAction( new ErrorCorrected( errorIndex, correctedWord, this ) );
				
				// While the target is inside BeginUpdate, ChangeAllMatchingCurrentError records
				// one target undo for the whole batch instead of one per replacement.
				if ( !this.SpellCheckTargetImplementation.IsUpdating )
					this.undoContext.AddAction( new ReplacedTextOnTarget( this ) );
			}
			
			this.SpellCheckTargetImplementation.Replace( oldError.StartIndex, oldError.CheckedWord.Length, correctedWord );			
			// The same StartIndex is valid for both the target and spellCheckedText because the
			// two are kept in step.
			this.spellCheckedText = ReplaceErrorInText( this.spellCheckedText, oldError, correctedWord );

			// update the offset for the remaining errors
			for ( int i = errorIndex + 1; i < this.Errors.Count; i++ )
				this.Errors[i].StartIndex += correctedWord.Length - oldError.CheckedWord.Length;

			this.OnWordCorrected( new WordCorrectedEventArgs( oldError.CheckedWord, correctedWord, WordCorrectionSource.SpellCheckDialog, this.SpellCheckTarget ) );

			this.isChangingTargetText = false;
		}

		#endregion // ReplaceError

		#region ReplaceErrorInText

		/// <summary>
		/// EndIndex is the index of the word's last character. For example, in "a teh b" the error
		/// runs from 2 to 4, and "the" gives "a " + "the" + " b".
		/// </summary>
		private static string ReplaceErrorInText( string text, Error error, string correctedWord )
		{
			string replacement = text.Substring( 0, error.StartIndex ) + correctedWord;

			if ( text.Length > error.EndIndex + 1 )
				replacement += text.Substring( error.EndIndex + 1 );

			return replacement;
		}

		#endregion // ReplaceErrorInText

		#region SetCurrentErrorOnOrAfterCharIndex

		/// <summary>
		/// Picks the first error that starts at or after index, or that contains it. If every error
		/// ends before index, it wraps to the first error. For example, with errors at 3–5 and
		/// 10–13, index 11 selects the second and index 20 selects the first.
		/// </summary>
		private void SetCurrentErrorOnOrAfterCharIndex( int index )
		{
			if ( this.Errors.Count == 0 )
			{
				this.currentErrorIndex = -1;
				return;
			}

			this.currentErrorIndex = 0;

			for ( int i = 0; i < this.Errors.Count; i++ )
			{
				Error error = this.Errors[i];

				if ( error.StartIndex >= index || error.EndIndex >= index )
				{
					this.currentErrorIndex = i;
					break;
				}
			}

			this.OnCurrentErrorIndexChanged();
		}

		#endregion // SetCurrentErrorOnOrAfterCharIndex

		#endregion // Methods

        #region AddCurrentErrorToUserDictionary

        /// <summary>
        /// Adds the word represented by the current error to the user dictionary.
        /// </summary>
		protected void AddCurrentErrorToUserDictionary()
		{
			try
			{
				// Everything this method does forms one undo step. Close runs in finally, so a
				// partial step is still committed if an exception occurs.
				this.undoContext.Open();
				string currentCheckedWord = this.Errors[this.currentErrorIndex].CheckedWord;

				// Only record an undoable operation when the word was actually
				// added; it may already be in the user dictionary.
				//
				try
				{
					if ( this.SpellChecker.AddWordToUserDictionary( currentCheckedWord ) )
						this.undoContext.AddAction( new WordAddedToUserDictionary( currentCheckedWord, this ) );
				}
				catch ( ArgumentException ) { }
				
				// The temporary list makes NextError skip later occurrences of this word in the
				// current pass.
				this.AddTemporaryIgnoredWord( currentCheckedWord );

				this.IgnoreOnce( this.currentErrorIndex );
				this.NextError();
			}
			finally
			{
				this.undoContext.Close();
			}
		}

		#endregion // AddCurrentErrorToUserDictionary

        #region ChangeAllMatchingCurrentError

        /// <summary>
        /// Changes all the errors that match the current error.
        /// </summary>
        /// <param name="changedWord">The corrected word.</param>
        /// <param name="isNewWordKnownToBeCorrect">True if the corrected word is known to be spelled correctly.</param>
		protected void ChangeAllMatchingCurrentError( string changedWord, bool isNewWordKnownToBeCorrect )
		{
			bool targetWasChanged = false;

			try
			{
				this.undoContext.Open();
				// Batches the target edits. EndUpdate runs after the undo step is closed.
				this.SpellCheckTargetImplementation.BeginUpdate();

				string oldCheckedWord = this.Errors[this.currentErrorIndex].CheckedWord;
				// The do/while starts at the current error and wraps, visiting every index exactly
				// once. Ignored errors are never changed.
				int stopAt = this.currentErrorIndex;
				int errorIndex = this.currentErrorIndex;

				do
				{
					if ( !this.IgnoredErrors[errorIndex] && oldCheckedWord == this.Errors[errorIndex].CheckedWord )
					{
						this.ReplaceError( errorIndex, changedWord );

						if ( isNewWordKnownToBeCorrect )
							this.IgnoreOnce( errorIndex );

						targetWasChanged = true;
					}

					if ( ++errorIndex >= this.Errors.Count )
						errorIndex = 0;
				}
                while ( errorIndex != stopAt );

                // A replacement not known to be correct may itself be misspelled, so the whole
                // text is checked again. Otherwise the replaced errors were just marked ignored
                // and NextError skips them.
                if ( !isNewWordKnownToBeCorrect )
                    this.ReevaluateText();
				else
					this.NextError();
			}
			finally
			{
				if ( targetWasChanged )
					this.undoContext.AddAction( new ReplacedTextOnTarget( this ) );

				this.undoContext.Close();
				this.SpellCheckTargetImplementation.EndUpdate();
			}
		}

		#endregion // ChangeAllMatchingCurrentError

		#region ChangeCurrentError

		/// <summary>
		/// Changes the error represented by the <see cref="CurrentErrorIndex"/> value.
		/// </summary>
		/// <param name="changedWord">The corrected word.</param>
		/// <param name="isNewWordKnownToBeCorrect">True if the corrected word is known to be spelled correctly.</param>
		protected void ChangeCurrentError( string changedWord, bool isNewWordKnownToBeCorrect )
		{
			try
			{
				this.undoContext.Open();

				this.ReplaceError( this.currentErrorIndex, changedWord );

				// Same rule as Change All: an unverified replacement triggers a full recheck. A
				// verified one is ignored so it is not offered again.
				if ( !isNewWordKnownToBeCorrect )
					this.ReevaluateText();
				else
				{
					this.IgnoreOnce( this.currentErrorIndex );
					this.NextError();
				}
			}
			finally
			{
				this.undoContext.Close();
			}
		}

		#endregion // ChangeCurrentError

		#region EnterActiveState

		/// <summary>
		/// Performs custom processing when making the dialog active. By design the dialog goes from an inactive state upon
		/// invoking the <see cref="SpellCheckDialogFactory.ShowDlg(Form, UltraSpellChecker, object)"/> and returning to an inactive
		/// state when the <see cref="Visible"/> is first set to true.
		/// </summary>
		/// <remarks>
		/// <p class="body">When the <see cref="SpellCheckTargetImplementation"/> causes the spell-check dialog to be deactivated, the dialog must
		/// reevaluate the <see cref="SpellCheckTargetImplementation"/> text. If this text had been changed while the dialog was inactive, the user
		/// may want to continue the spell check with the current state of the <see cref="SpellCheckTargetImplementation"/>, but a full spell check of
		/// the <see cref="SpellCheckTargetImplementation"/> is required.</p>
		/// </remarks>
		protected virtual void EnterActiveState()
		{
			this.active = true;

			// Do this after we set the active flag since these methods
			// could change the value of the flag.
			//
			this.ReevaluateText();
			this.SetCurrentErrorOnOrAfterCharIndex( this.SpellCheckTargetImplementation.SelectionStart );
            // Replaces the undo history. Its actions refer to text and positions from before the
            // outside edit. Anyone holding the old UndoContext instance no longer sees this
            // dialog's history.
            this.undoContext = new SpellCheckDialogUndoContext();
		}

		#endregion // EnterActiveState

		#region EnterDeactiveState

		/// <summary>
		/// Performs processing when making the dialog inactive. By design the dialog goes from an inactive state upon
		/// invoking the <see cref="SpellCheckDialogFactory.ShowDlg(Form, UltraSpellChecker, object)"/> and returning to an inactive
		/// state when the <see cref="Visible"/> is first set to true.
		/// </summary>
		protected virtual void EnterDeactiveState()
		{
            // Only clears the flag. Rechecking waits until EnterActiveState.
            this.active = false;
		}

		#endregion // EnterDeactiveState
		
		#region IgnoreAllMatchingCurrentError

		/// <summary>
		/// Ignores all errors that match the current error.
		/// </summary>
		protected void IgnoreAllMatchingCurrentError()
		{
			try
			{
				this.undoContext.Open();

				string currentCheckedWord = this.Errors[this.currentErrorIndex].CheckedWord;

				// Only record an undoable operation when the word was actually
				// added; it may already be in the ignore all list.
				//
				try
				{
					if ( this.SpellChecker.IgnoreAll( currentCheckedWord ) )
						this.undoContext.AddAction( new WordAddedToIgnoreAllList( currentCheckedWord, this ) );
				}
				catch ( ArgumentException ) { }

				this.AddTemporaryIgnoredWord( currentCheckedWord );

				this.IgnoreOnce( this.currentErrorIndex );
				this.NextError();
			}
			finally
			{
				this.undoContext.Close();
			}
		}

		#endregion // IgnoreAllMatchingCurrentError

		#region IgnoreCurrentError

        /// <summary>
        /// Ignores the error represented by the <see cref="CurrentErrorIndex"/> value.
        /// </summary>
		protected void IgnoreCurrentError()
		{
			try
			{
				this.undoContext.Open();

				this.IgnoreOnce( this.currentErrorIndex );
				this.NextError();
			}
			finally
			{
				this.undoContext.Close();
			}
		}

		#endregion // IgnoreCurrentError

		#region OnCurrentErrorIndexChanged

		/// <summary>
		/// Called when the <see cref="CurrentErrorIndex"/> has been changed.
		/// </summary>
		protected abstract void OnCurrentErrorIndexChanged();

		#endregion // OnCurrentErrorIndexChanged
		
		#region OnWordCorrected

		/// <summary>
		/// Called when the word was corrected. Raises the <see cref="SpellCheckDialogBase.WordCorrected"/> event.
		/// </summary>
		/// <param name="e">Event arguments to be passed into the delegated routine.</param>
		protected virtual void OnWordCorrected( WordCorrectedEventArgs e )
		{
			if ( null != this.WordCorrected )
				this.WordCorrected( this, e );
		}

		#endregion // OnWordCorrected

		#region Events

		/// <summary>
		/// Occurs when a word has been corrected through the dialog.
		/// </summary>
		public event WordCorrectedEventHandler WordCorrected;

		#endregion // Events

        #region Event Handlers

        #region SpellCheckTarget_TextChanged

		private void SpellCheckTarget_TextChanged(object sender, EventArgs e)
		{
			// Edits made by the dialog itself or by its undo set isChangingTargetText and must not
			// deactivate it.
			if ( !this.isChangingTargetText && this.active == true )
				this.EnterDeactiveState();
		}

        #endregion // SpellCheckTarget_TextChanged

        #region OnLoad

        /// <summary>
        /// Overridden. Sets the current error based on the selection of the spell check target and applies the AppStyling settings.
        /// </summary>
        /// <param name="e">Event arguments to be called into <see cref="System.Windows.Forms.Form.OnLoad(EventArgs)"/>.</param>
		protected override void OnLoad( EventArgs e )
		{		
			base.OnLoad( e );

			// set the current error based on the current selection - find the first error after
			// the start of the selection or the first error that contains the selection start
			//
			this.SetCurrentErrorOnOrAfterCharIndex( this.SpellCheckTargetImplementation.SelectionStart );

            SpellCheckForm.SynchAppStyleSettingsOnChildControls(this, useAppStyling, styleSetName);

            // Set last, so the style setters only resynchronize after this first synchronization.
            this.loaded = true;
		}

        #endregion // OnLoad

        #endregion // Event Handlers

		#region ReevaluateTempInfo

		/// <summary>
		/// Character positions that survive a recheck, unlike error indices.
		/// </summary>
		private class ReevaluateTempInfo
		{
			public int oldCharIndexOfCurrentError;
			public ArrayList bypassErrorCharIndices;
		}

		#endregion // ReevaluateTempInfo

        #region Undo Actions
        #region UndoAction

        /// <summary>
        /// One reversible step within an undo group. A group's actions are undone in reverse order
        /// of recording.
        /// </summary>
        internal abstract class UndoAction
        {
            protected UndoAction(SpellCheckDialogBase owner)
            {
                this.owner = owner;
            }

            protected SpellCheckDialogBase Owner
            {
                get
                {
                    return this.owner;
                }
            }

            private SpellCheckDialogBase owner;

            public abstract void Undo();
        }

        #endregion // UndoAction

        #region ChangedCurrentErrorIndex

        private class ChangedCurrentErrorIndex : UndoAction
        {
            public ChangedCurrentErrorIndex( int oldErrorIndex, SpellCheckDialogBase owner )
                : base( owner )
            {
                this.oldErrorIndex = oldErrorIndex;
            }

            public override void Undo()
            {
                this.Owner.currentErrorIndex = this.oldErrorIndex;
                this.Owner.OnCurrentErrorIndexChanged();
            }

            private int oldErrorIndex;
        }

        #endregion // ChangedCurrentErrorIndex
        #region ChangedSpellCheckText

        private class ChangedSpellCheckText : UndoAction
        {
            public ChangedSpellCheckText( string originalText, SpellCheckDialogBase owner )
                : base( owner )
            {
                this.originalText = originalText;
            }

            public override void Undo()
            {
                this.Owner.spellCheckedText = this.originalText;
            }

            private string originalText;
        }

        #endregion // ChangedSpellCheckText
        #region ErrorCorrected

        private class ErrorCorrected : UndoAction
        {
            public ErrorCorrected( int errorIndex, string correctedWord, SpellCheckDialogBase owner )
                : base( owner )
            {
                this.correctedWord = correctedWord;
                this.errorIndex = errorIndex;
            }

            /// <summary>
            /// Reverses ReplaceError's shift. The Error keeps its original CheckedWord, so the
            /// difference is the same as when the shift was applied. By the time this runs, any
            /// later TextReevaluated has already put the old Errors collection back.
            /// </summary>
            public override void Undo()
            {
                Error currentError = this.Owner.Errors[this.errorIndex];
                
                // update the offset for the remaining errors
                for ( int i = this.errorIndex + 1; i < this.Owner.Errors.Count; i++ )
                    this.Owner.Errors[i].StartIndex -= this.correctedWord.Length - currentError.CheckedWord.Length;
            }

            private string correctedWord;
            private int    errorIndex;
        }

        #endregion // ErrorCorrected
        #region ReplacedTextOnTarget

        private class ReplacedTextOnTarget : UndoAction
        {
            public ReplacedTextOnTarget( SpellCheckDialogBase owner )
                : base( owner )
            {
            }

            public override void Undo()
            {
                // The target's own undo raises TextChanged, and the flag stops that from
                // deactivating the dialog.
                this.Owner.isChangingTargetText = true;

                // Relies on the target's single undo reverting the last edit or update batch.
                if ( this.Owner.SpellCheckTargetImplementation.CanUndo )
                    this.Owner.SpellCheckTargetImplementation.Undo();

                this.Owner.isChangingTargetText = false;
            }
        }

        #endregion // ReplacedTextOnTarget
        #region SetIgnoreErrorValueTrue

        private class SetIgnoreErrorValueTrue : UndoAction
        {
            public SetIgnoreErrorValueTrue( int errorIndex, SpellCheckDialogBase owner )
                : base( owner )
            {
                this.errorIndex = errorIndex;
            }

            public override void Undo()
            {
                // Indexes the array that was current when the action was recorded.
                // TextReevaluated, undone earlier in reverse order, restores that array first when
                // a recheck happened after it.
                this.Owner.IgnoredErrors[this.errorIndex] = false;
            }

            private int errorIndex;
        }

        #endregion // SetIgnoreErrorValueTrue
        #region TextReevaluated

        /// <summary>
        /// Holds references, not copies. ReevaluateText assigns new collections rather than
        /// mutating these, so restoring the references brings back the earlier state exactly.
        /// </summary>
        private class TextReevaluated : UndoAction
        {
            public TextReevaluated( SpellCheckDialogBase owner )
                : base( owner )
            {
                this.currentErrorIndex = owner.currentErrorIndex;
                this.ignoredErrors = owner.ignoredErrors;
                this.errors = owner.Errors;
            }

            public override void Undo()
            {
                this.Owner.currentErrorIndex = this.currentErrorIndex;
                this.Owner.ignoredErrors = this.ignoredErrors;
                this.Owner.errors = this.errors;
                this.Owner.OnCurrentErrorIndexChanged();
            }

            private int currentErrorIndex;
            private ErrorCollection errors;
            private bool[] ignoredErrors;
        }

        #endregion // TextReevaluated
        #region WordAddedToIgnoreList

        private class WordAddedToIgnoreList : UndoAction
        {
            /// <summary>
            /// Keeps the set the word was added to, so the undo removes it from that same set.
            /// </summary>
            public WordAddedToIgnoreList( string word, IgnoredWordsCollection ignoreList, SpellCheckDialogBase owner )
                : base( owner )
            {
                this.word = word;
                this.ignoreList = ignoreList;
            }

            public override void Undo()
            {
                this.ignoreList.Remove( this.word );
            }

            private string word;
            private IgnoredWordsCollection ignoreList;
        }

        #endregion // WordAddedToIgnoreList
        #region WordAddedToIgnoreAllList

        private class WordAddedToIgnoreAllList : UndoAction
        {
            public WordAddedToIgnoreAllList( string word, SpellCheckDialogBase owner )
                : base( owner )
            {
                this.word = word;
            }

            public override void Undo()
            {
                this.Owner.SpellChecker.UndoIgnoreAll( this.word );
            }

            private string word;
        }

        #endregion // WordAddedToIgnoreAllList
        #region WordAddedToUserDictionary

        private class WordAddedToUserDictionary : UndoAction
        {
            public WordAddedToUserDictionary( string word, SpellCheckDialogBase owner )
                : base( owner )
            {
                this.word = word;
            }

            public override void Undo()
            {
                // Removing a word that is already absent may throw. Undo swallows the
                // ArgumentException so the rest of the group still runs.
                try
                {
                    this.Owner.SpellChecker.RemoveWordFromUserDictionary( this.word );
                }
                catch ( ArgumentException ) { }
            }
                    
            private string word;
        }
        
        #endregion // WordAddedToUserDictionary
        #endregion // Undo Actions
        #region Data

        private bool loaded;
		/// <summary>
		/// -1 means no current error. NextError and SetCurrentErrorOnOrAfterCharIndex set it.
		/// </summary>
		private int currentErrorIndex;
		private bool[] ignoredErrors;
		/// <summary>
		/// Starts true: the dialog is active from construction until an outside edit to the target.
		/// </summary>
		private bool active = true;
		private bool isChangingTargetText;
		
		// original text of the spell checked target
		private string spellCheckedText;

		// ignored words added through the Ignore Once option
		private IgnoredWordsCollection temporaryIgnoredWords = new IgnoredWordsCollection();
		
		private object spellCheckTarget;
		private ISpellCheckTarget spellCheckTargetImplementation;
		private UltraSpellChecker spellChecker;
		private ErrorCollection errors;
		private SpellCheckDialogUndoContext undoContext;
        private string styleSetName;

        private bool useAppStyling = true;

        #endregion // Data

        #region IOwnedForm implementation

		/// <summary>
		/// The control that serves as the owner of this dialog.
		/// </summary>
		Control IOwnedForm.Owner 
		{
			get
			{
				// for the spell check dialog provide the control that the spellchecker is associated with.
				return this.SpellChecker.ContainingControl;
			}
		} 

		#endregion IOwnedForm implementation
    }
}
