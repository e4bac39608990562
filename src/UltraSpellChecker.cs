using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using WeCantSpell.Hunspell;

namespace Infragistics.Win.UltraWinSpellChecker
{
	#region SpellCheckBehavior

	/// <summary>
	/// How the spell checker shows the spelling errors it finds.
	/// </summary>
	public enum SpellCheckBehavior
	{
		/// <summary>Misspelled words are underlined while the user types.</summary>
		AsYouType,
		/// <summary>The spell-check dialog leads through the misspelled words.</summary>
		Dialog
	}

	#endregion // SpellCheckBehavior

	/// <summary>
	/// A component that checks the spelling of text against a Hunspell dictionary, as the user
	/// types in a TextBox or RichTextBox or through the spell-check dialog.
	/// </summary>
	[ ProvideProperty( "SpellCheckerSettings", typeof( Control ) ) ]
	public class UltraSpellChecker : Component, IExtenderProvider
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="UltraSpellChecker"/> class.
		/// </summary>
		public UltraSpellChecker( )
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="UltraSpellChecker"/> class in a container.
		/// </summary>
		/// <param name="container">The container that disposes the component.</param>
		public UltraSpellChecker( IContainer container )
		{
			container.Add( this );
		}

		#endregion // Constructors

		#region Properties

		/// <summary>
		/// Gets or sets the path of the Hunspell dictionary (.dic) file. Its affix (.aff) file lies beside it.
		/// </summary>
		[ DefaultValue( null ) ]
		public string DictionaryFile
		{
			get { return this.dictionaryFile; }
			set
			{
				this.dictionaryFile = value;
				this.wordList = null;
			}
		}

		/// <summary>
		/// Gets or sets the path of the user dictionary, a file with one word on each line. Words
		/// added to the user dictionary are written to it.
		/// </summary>
		[ DefaultValue( null ) ]
		public string UserDictionaryFile
		{
			get { return this.userDictionaryFile; }
			set
			{
				this.userDictionaryFile = value;
				this.userDictionary = new IgnoredWordsCollection( );
				if ( File.Exists( value ) )
				{
					foreach ( string line in File.ReadAllLines( value ) )
					{
						string word = line.Trim( );
						if ( word.Length > 0 )
							this.userDictionary.Add( word );
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets whether misspelled words are underlined as the user types or shown in the spell-check dialog.
		/// </summary>
		[ DefaultValue( SpellCheckBehavior.AsYouType ) ]
		public SpellCheckBehavior SpellCheckBehavior
		{
			get { return this.spellCheckBehavior; }
			set
			{
				this.spellCheckBehavior = value;
				foreach ( SpellCheckerSettings settings in this.settingsByTarget.Values )
					this.NotifyEnabledChanged( settings );
			}
		}

		/// <summary>
		/// Gets or sets the factory that creates and shows the spell-check dialog.
		/// </summary>
		[ Browsable( false ), DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden ) ]
		public SpellCheckDialogFactory SpellCheckDialogFactory
		{
			get { return this.spellCheckDialogFactory; }
			set { this.spellCheckDialogFactory = value; }
		}

		/// <summary>
		/// Gets the spell-check dialog while it is shown.
		/// </summary>
		[ Browsable( false ) ]
		public SpellCheckDialogBase SpellCheckDialog
		{
			get { return this.spellCheckDialog; }
		}

		/// <summary>
		/// Gets or sets the control that contains the component.
		/// </summary>
		[ Browsable( false ) ]
		public Control ContainingControl
		{
			get { return this.containingControl; }
			set { this.containingControl = value; }
		}

		/// <summary>
		/// Gets the object that enables and disables the events of the component.
		/// </summary>
		[ Browsable( false ) ]
		public SpellCheckerEventManager EventManager
		{
			get
			{
				if ( this.eventManager == null )
					this.eventManager = new SpellCheckerEventManager( this );

				return this.eventManager;
			}
		}

		internal TextBoundary TextBoundary
		{
			get { return this.textBoundary; }
		}

		private WordList WordList
		{
			get
			{
				if ( this.wordList == null )
					this.wordList = WordList.CreateFromFiles( this.dictionaryFile );

				return this.wordList;
			}
		}

		#endregion // Properties

		#region Checking

		/// <summary>
		/// Checks the spelling of the target's text. With no errors, fires <see cref="NoErrorsFound"/>;
		/// otherwise shows the spell-check dialog, or underlines the errors again, as
		/// <see cref="SpellCheckBehavior"/> says.
		/// </summary>
		/// <param name="spellCheckTarget">A TextBox, RichTextBox or <see cref="ISpellCheckTarget"/>.</param>
		public void Check( object spellCheckTarget )
		{
			ISpellCheckTarget target = this.ResolveSpellCheckTargetImplementation( spellCheckTarget );
			if ( this.CheckText( target.Text ).Count == 0 )
			{
				this.FireEvent( SpellCheckerEventIds.NoErrorsFound, new NoErrorsFoundEventArgs( spellCheckTarget ) );
			}
			else if ( this.spellCheckBehavior == SpellCheckBehavior.Dialog )
			{
				DialogResult result = this.spellCheckDialogFactory.ShowDlg( target.Control.FindForm( ), this, spellCheckTarget );
				try
				{
					this.FireEvent( SpellCheckerEventIds.SpellCheckDialogClosed, new SpellCheckDialogClosedEventArgs( result, this.spellCheckDialog, spellCheckTarget ) );
				}
				finally
				{
					this.spellCheckDialog.Dispose( );
					this.spellCheckDialog = null;
				}
			}
			else if ( this.managersByTarget.Contains( spellCheckTarget ) )
			{
				( (AsYouTypeManager)this.managersByTarget[ spellCheckTarget ] ).RecheckAllText( );
			}
		}

		/// <summary>
		/// Returns the misspelled words of the text, in text order: the words that neither the
		/// dictionary, the ignore-all list nor the user dictionary holds.
		/// </summary>
		/// <param name="text">The text to check.</param>
		public ErrorCollection CheckText( string text )
		{
			return this.CheckNewText( text, new TextChangeInfo( 0, text.Length - 1, text.Length ), null );
		}

		/// <summary>
		/// Returns the misspelled words in the changed range of the text, with their indices into the whole text.
		/// </summary>
		internal ErrorCollection CheckNewText( string text, TextChangeInfo changeInfo, object spellCheckTarget )
		{
			ErrorCollection errors = new ErrorCollection( );
			this.textBoundary.SetText( text );
			for ( int index = this.textBoundary.GetWordStart( changeInfo.StartChangeIndex ); index <= changeInfo.EndChangeIndex; index++ )
			{
				if ( !this.textBoundary.IsWordChar( index ) )
					continue;

				int wordEnd = this.textBoundary.GetWordEnd( index );
				string word = text.Substring( index, wordEnd - index + 1 );
				if ( !this.IsCorrect( word ) )
					errors.Add( new Error( word, index ) );
				index = wordEnd;
			}

			return errors;
		}

		private bool IsCorrect( string word )
		{
			// numbers are not words of the dictionary
			return word.Any( char.IsDigit ) || this.ignoreAllList.Contains( word ) || this.userDictionary.Contains( word ) || this.WordList.Check( word );
		}

		/// <summary>
		/// Returns the dictionary's suggestions for a misspelled word.
		/// </summary>
		public string[] GetSuggestions( string word )
		{
			return this.WordList.Suggest( word ).ToArray( );
		}

		#endregion // Checking

		#region Word Lists

		/// <summary>
		/// Adds a word to the user dictionary and its file. Returns false if it is there already.
		/// </summary>
		public bool AddWordToUserDictionary( string word )
		{
			if ( !this.userDictionary.Add( word ) )
				return false;

			this.SaveUserDictionary( );
			return true;
		}

		/// <summary>
		/// Removes a word from the user dictionary and its file.
		/// </summary>
		public void RemoveWordFromUserDictionary( string word )
		{
			this.userDictionary.Remove( word );
			this.SaveUserDictionary( );
		}

		private void SaveUserDictionary( )
		{
			if ( this.userDictionaryFile != null )
				File.WriteAllLines( this.userDictionaryFile, this.userDictionary.Cast<string>( ) );
		}

		/// <summary>
		/// Accepts the word wherever it stands until <see cref="UndoIgnoreAll"/>. Returns false if it is accepted already.
		/// </summary>
		public bool IgnoreAll( string word )
		{
			return this.ignoreAllList.Add( word );
		}

		/// <summary>
		/// Stops accepting a word given to <see cref="IgnoreAll"/>.
		/// </summary>
		public void UndoIgnoreAll( string word )
		{
			this.ignoreAllList.Remove( word );
		}

		#endregion // Word Lists

		#region Targets

		internal ISpellCheckTarget ResolveSpellCheckTargetImplementation( object spellCheckTarget )
		{
			if ( spellCheckTarget is ISpellCheckTarget )
				return (ISpellCheckTarget)spellCheckTarget;

			if ( !( spellCheckTarget is TextBoxBase ) )
				throw new ArgumentException( "The spell check target must be a TextBoxBase or an ISpellCheckTarget.", "spellCheckTarget" );

			// one per target, so the dialog and the as-you-type manager share its undo
			if ( !this.targetImplementations.Contains( spellCheckTarget ) )
				this.targetImplementations[ spellCheckTarget ] = new TextBoxSpellCheckTarget( (TextBoxBase)spellCheckTarget );

			return (ISpellCheckTarget)this.targetImplementations[ spellCheckTarget ];
		}

		/// <summary>
		/// Returns whether the component provides its settings to the object: a TextBox or RichTextBox.
		/// </summary>
		public bool CanExtend( object extendee )
		{
			return extendee is TextBoxBase;
		}

		/// <summary>
		/// Gets the spell checker settings of the control.
		/// </summary>
		[ LocalizedCategory( "LC_Behavior" ) ]
		public SpellCheckerSettings GetSpellCheckerSettings( Control control )
		{
			if ( !this.settingsByTarget.Contains( control ) )
				this.settingsByTarget[ control ] = new SpellCheckerSettings( this );

			return (SpellCheckerSettings)this.settingsByTarget[ control ];
		}

		/// <summary>
		/// Sets the spell checker settings of the control and applies them.
		/// </summary>
		public void SetSpellCheckerSettings( Control control, SpellCheckerSettings settings )
		{
			settings.spellChecker = this;
			this.settingsByTarget[ control ] = settings;
			this.NotifyEnabledChanged( settings );
		}

		/// <summary>
		/// Returns whether the control's settings differ from their defaults.
		/// </summary>
		public bool ShouldSerializeSpellCheckerSettings( Control control )
		{
			return this.GetSpellCheckerSettings( control ).ShouldSerialize( );
		}

		/// <summary>
		/// Resets the control's settings to their defaults.
		/// </summary>
		public void ResetSpellCheckerSettings( Control control )
		{
			this.GetSpellCheckerSettings( control ).Reset( );
		}

		/// <summary>
		/// Underlines the errors of the settings' control as the user types while the settings are
		/// enabled and the behavior is AsYouType, and stops otherwise.
		/// </summary>
		internal void NotifyEnabledChanged( SpellCheckerSettings settings )
		{
			bool asYouType = settings.Enabled && this.spellCheckBehavior == SpellCheckBehavior.AsYouType;
			foreach ( DictionaryEntry entry in this.settingsByTarget )
			{
				if ( entry.Value != settings )
					continue;

				if ( asYouType && !this.managersByTarget.Contains( entry.Key ) )
					this.managersByTarget[ entry.Key ] = new AsYouTypeManager( this, entry.Key, true );

				if ( this.managersByTarget.Contains( entry.Key ) )
					( (AsYouTypeManager)this.managersByTarget[ entry.Key ] ).Enabled = asYouType;
			}
		}

		/// <summary>
		/// Releases the as-you-type managers that the component created.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				foreach ( AsYouTypeManager manager in this.managersByTarget.Values )
				{
					if ( manager.CreatedInternally )
						manager.Dispose( );
				}
				this.managersByTarget.Clear( );
			}

			base.Dispose( disposing );
		}

		#endregion // Targets

		#region Events

		/// <summary>
		/// Occurs when a word is found misspelled as the user types. A handler may replace the word.
		/// </summary>
		public event SpellErrorEventHandler SpellError;

		/// <summary>
		/// Occurs when <see cref="Check(object)"/> finds no spelling errors.
		/// </summary>
		public event EventHandler<NoErrorsFoundEventArgs> NoErrorsFound;

		/// <summary>
		/// Occurs when the spell-check dialog has closed.
		/// </summary>
		public event EventHandler<SpellCheckDialogClosedEventArgs> SpellCheckDialogClosed;

		/// <summary>
		/// Fires the event if the <see cref="EventManager"/> allows it, counting it in progress while its handlers run.
		/// </summary>
		internal void FireEvent( SpellCheckerEventIds eventId, EventArgs e )
		{
			if ( !this.EventManager.CanFireEvent( eventId ) )
				return;

			this.EventManager.IncrementInProgress( eventId );
			try
			{
				switch ( eventId )
				{
					case SpellCheckerEventIds.SpellError:
						if ( this.SpellError != null )
							this.SpellError( this, (SpellErrorEventArgs)e );
						break;
					case SpellCheckerEventIds.NoErrorsFound:
						if ( this.NoErrorsFound != null )
							this.NoErrorsFound( this, (NoErrorsFoundEventArgs)e );
						break;
					case SpellCheckerEventIds.SpellCheckDialogClosed:
						if ( this.SpellCheckDialogClosed != null )
							this.SpellCheckDialogClosed( this, (SpellCheckDialogClosedEventArgs)e );
						break;
				}
			}
			finally
			{
				this.EventManager.DecrementInProgress( eventId );
			}
		}

		#endregion // Events

		#region Data

		private string dictionaryFile;
		private string userDictionaryFile;
		private WordList wordList;
		private IgnoredWordsCollection userDictionary = new IgnoredWordsCollection( );
		private IgnoredWordsCollection ignoreAllList = new IgnoredWordsCollection( );
		private TextBoundary textBoundary = new TextBoundary( );
		private SpellCheckBehavior spellCheckBehavior = SpellCheckBehavior.AsYouType;
		private SpellCheckDialogFactory spellCheckDialogFactory = new SpellCheckDialogFactory( );
		internal SpellCheckDialogBase spellCheckDialog;
		private Control containingControl;
		private SpellCheckerEventManager eventManager;
		private Hashtable targetImplementations = new Hashtable( );
		private Hashtable settingsByTarget = new Hashtable( );
		internal Hashtable managersByTarget = new Hashtable( );

		#endregion // Data
	}
}
