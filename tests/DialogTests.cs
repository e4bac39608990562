/*
 * Drives the spell check dialog through its buttons. xUnit makes a new instance for each test, so
 * each gets a fresh text box holding Text and a checker in Dialog behavior. Check shows the form
 * and starts a Windows Forms timer that polls until the dialog is visible, then runs the test's
 * action on the UI thread while the checker's Check call waits. A failure in the action closes the
 * dialog so Check can return and is thrown again afterwards. Helpers find buttons by their exact
 * text and text boxes by their order among the dialog's controls.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinSpellChecker;
using Xunit;

public class DialogTests
{
	/// <summary>
	/// Four errors: "Ths" at 0, "tset" at 9, "Ths" at 15 and "speling" at 22.
	/// </summary>
	const string Text = "Ths is a tset. Ths is speling.";

	TextBox textBox = new TextBox( );
	UltraSpellChecker spellChecker = CheckingTests.NewSpellChecker( );

	public DialogTests( )
	{
		this.spellChecker.SpellCheckBehavior = SpellCheckBehavior.Dialog;
		this.textBox.Text = Text;
	}

	/// <summary>
	/// Checks the text box and, once the dialog shows, acts on it; returns the result that
	/// SpellCheckDialogClosed reports, or None if it did not fire.
	/// </summary>
	DialogResult Check( Action<SpellCheckDialogBase> act )
	{
		// Stays None when SpellCheckDialogClosed never fires, as when no dialog is shown.
		DialogResult result = DialogResult.None;
		Exception failure = null;
		this.spellChecker.SpellCheckDialogClosed += ( sender, e ) => result = e.DialogResult;
		using ( Form form = AsYouTypeTests.ShowForm( this.textBox ) )
		using ( Timer timer = new Timer( ) )
		{
			timer.Tick += delegate
			{
				// The timer ticks until the dialog exists and is visible; stopping it first means
				// the action runs only once.
				SpellCheckDialogBase dialog = this.spellChecker.SpellCheckDialog;
				if ( dialog == null || !dialog.Visible )
					return;

				timer.Stop( );
				try
				{
					act( dialog );
				}
				catch ( Exception e )
				{
					failure = e;
					// Closing the dialog lets Check return; the failure is thrown again only after
					// the using blocks have disposed the form and timer.
					dialog.Close( );
				}
			};
			timer.Start( );
			// Expected to show the dialog and return only after it closes.
			this.spellChecker.Check( this.textBox );
		}

		if ( failure != null )
			throw new Exception( "The action on the dialog failed.", failure );

		return result;
	}

	static void Click( SpellCheckDialogBase dialog, string button )
	{
		// Matches the exact text, including the & mnemonic marker; Single throws unless exactly
		// one button matches.
		dialog.Controls.OfType<Button>( ).Single( b => b.Text == button ).PerformClick( );
	}

	static string NotInDictionary( SpellCheckDialogBase dialog )
	{
		// Relies on the first TextBox in the dialog's Controls showing the word not found and the
		// last being the change-to box.
		return dialog.Controls.OfType<TextBox>( ).First( ).Text;
	}

	static void ChangeTo( SpellCheckDialogBase dialog, string word )
	{
		dialog.Controls.OfType<TextBox>( ).Last( ).Text = word;
	}

	[ Fact ]
	public void ChangeAllIgnoreAndAddToDictionaryEndWithOk( )
	{
		DialogResult result = this.Check( dialog =>
		{
			Assert.Equal( "Ths", NotInDictionary( dialog ) );
			Assert.Contains( "This", dialog.Controls.OfType<ListBox>( ).Single( ).Items.Cast<string>( ) );
			ChangeTo( dialog, "This" );
			// Change All replaces both "Ths", so the next error is "tset"; after Ignore, "speling"
			// is added to the user dictionary file and the dialog ends with OK.
			Click( dialog, "Change A&ll" );
			Assert.Equal( "tset", NotInDictionary( dialog ) );
			Click( dialog, "&Ignore" );
			Assert.Equal( "speling", NotInDictionary( dialog ) );
			Click( dialog, "&Add to Dictionary" );
		} );

		Assert.Equal( DialogResult.OK, result );
		Assert.Equal( "This is a tset. This is speling.", this.textBox.Text );
		Assert.Contains( "speling", File.ReadAllLines( this.spellChecker.UserDictionaryFile ) );
	}

	[ Fact ]
	public void UndoPutsTheOldWordBack( )
	{
		this.Check( dialog =>
		{
			Click( dialog, "&Ignore" );
			ChangeTo( dialog, "test" );
			Click( dialog, "&Change" );
			Assert.Equal( "Ths is a test. Ths is speling.", this.textBox.Text );
			// The first Undo reverts the change and returns to "tset"; the second undoes the
			// Ignore and returns to "Ths", after which nothing is left to undo and the button is
			// disabled.
			Click( dialog, "&Undo" );
			Assert.Equal( Text, this.textBox.Text );
			Assert.Equal( "tset", NotInDictionary( dialog ) );
			Click( dialog, "&Undo" );
			Assert.Equal( "Ths", NotInDictionary( dialog ) );
			Assert.False( dialog.Controls.OfType<Button>( ).Single( b => b.Text == "&Undo" ).Enabled );
			Click( dialog, "Close" );
		} );
	}

	[ Fact ]
	public void ChangeToATypedMisspeltWordFindsItAgain( )
	{
		this.Check( dialog =>
		{
			ChangeTo( dialog, "Thsi" );
			// The replacement is checked again, so a misspelled replacement is reported at once;
			// Close keeps the change in the text.
			Click( dialog, "&Change" );
			Assert.Equal( "Thsi", NotInDictionary( dialog ) );
			Click( dialog, "Close" );
		} );
		Assert.Equal( "Thsi is a tset. Ths is speling.", this.textBox.Text );
	}

	[ Fact ]
	public void IgnoreAllSkipsTheWordAndCloseCancels( )
	{
		DialogResult result = this.Check( dialog =>
		{
			// Ignore All on "Ths" also skips the second "Ths"; Close yields Cancel and leaves the
			// text unchanged.
			Click( dialog, "I&gnore All" );
			Assert.Equal( "tset", NotInDictionary( dialog ) );
			Click( dialog, "&Ignore" );
			Assert.Equal( "speling", NotInDictionary( dialog ) );
			Click( dialog, "Close" );
		} );

		Assert.Equal( DialogResult.Cancel, result );
		Assert.Equal( Text, this.textBox.Text );
		// the ignore-all list outlives the dialog
		Assert.Equal( 2, this.spellChecker.CheckText( Text ).Count );
	}

	[ Fact ]
	public void AnOutsideEditIsPickedUpOnTheNextButtonPress( )
	{
		this.Check( dialog =>
		{
			// The first "Ths" is fixed outside the dialog; after the next Ignore the dialog moves
			// on from "tset" to the "Ths" at 15, not back to the fixed word.
			this.textBox.Text = "This is a tset. Ths is speling.";
			Click( dialog, "&Ignore" );
			Assert.Equal( "tset", NotInDictionary( dialog ) );
			Click( dialog, "&Ignore" );
			Assert.Equal( "Ths", NotInDictionary( dialog ) );
			Click( dialog, "Close" );
		} );
	}

	[ Theory ]
	[ InlineData( "" ) ]
	[ InlineData( "This is a test." ) ]
	public void CorrectTextFiresNoErrorsFoundAndShowsNoDialog( string text )
	{
		this.textBox.Text = text;
		bool noErrorsFound = false;
		this.spellChecker.NoErrorsFound += ( sender, e ) => noErrorsFound = e.SpellCheckTarget == this.textBox;
		// With no errors the dialog must not show, so the action fails the test if it runs, and
		// Check reports None.
		Assert.Equal( DialogResult.None, this.Check( dialog => Assert.Fail( "shown" ) ) );
		Assert.True( noErrorsFound );
	}

	class CustomDialog : SpellCheckDialogBase
	{
		public CustomDialog( object target, UltraSpellChecker spellChecker ) : base( target, spellChecker )
		{
		}

		protected override void OnCurrentErrorIndexChanged( )
		{
			// The title is built from the error list and the current index each time the index
			// changes; the test reads it for the first error.
			this.Text = this.Errors[ this.CurrentErrorIndex ].CheckedWord + " of " + this.Errors.Count;
		}
	}

	class CustomFactory : SpellCheckDialogFactory
	{
		public override SpellCheckDialogBase CreateSpellCheckDialog( object spellCheckTarget, UltraSpellChecker spellChecker )
		{
			return new CustomDialog( spellCheckTarget, spellChecker );
		}
	}

	[ Fact ]
	public void ACallersFactoryShowsItsOwnDialogWithTheErrors( )
	{
		this.spellChecker.SpellCheckDialogFactory = new CustomFactory( );
		string title = null;
		DialogResult result = this.Check( dialog =>
		{
			title = dialog.Text;
			// Setting DialogResult on a modal form closes it, and the closed event reports Abort.
			dialog.DialogResult = DialogResult.Abort;
		} );
		Assert.Equal( "Ths of 4", title );
		Assert.Equal( DialogResult.Abort, result );
	}
}
