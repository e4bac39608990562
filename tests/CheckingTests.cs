/*
 * Checks the text-checking API without showing any dialog: checking whole texts, checking only
 * changed words, the user dictionary, the ignore-all list, and turning events on and off through
 * the event manager. NewSpellChecker, which every test class uses, builds a checker on the
 * tiny.dic dictionary beside the test binaries and a new temporary user dictionary file. The
 * assembly attribute turns off parallel runs, so the tests of all four classes run one after
 * another.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinSpellChecker;
using Xunit;

[ assembly: CollectionBehavior( DisableTestParallelization = true ) ]

public class CheckingTests
{
	internal static UltraSpellChecker NewSpellChecker( )
	{
		// Path.GetTempFileName creates a new empty file on each call, so each checker starts with
		// an empty user dictionary that no other test shares.
		UltraSpellChecker spellChecker = new UltraSpellChecker( );
		spellChecker.DictionaryFile = Path.Combine( AppDomain.CurrentDomain.BaseDirectory, "tiny.dic" );
		spellChecker.UserDictionaryFile = Path.GetTempFileName( );
		return spellChecker;
	}

	[ Fact ]
	public void CheckTextReportsMisspelledWordsInTextOrder( )
	{
		UltraSpellChecker spellChecker = NewSpellChecker( );
		ErrorCollection errors = spellChecker.CheckText( "This is a tset of the speling" );
		Assert.Equal( 2, errors.Count );
		Assert.Equal( "tset", errors[ 0 ].CheckedWord );
		// "tset" spans 10..13, so EndIndex is the index of the last character, not one past it.
		Assert.Equal( 10, errors[ 0 ].StartIndex );
		Assert.Equal( 13, errors[ 0 ].EndIndex );
		Assert.Equal( "speling", errors[ 1 ].CheckedWord );
		Assert.Equal( 22, errors[ 1 ].StartIndex );
		// Punctuation and the number 42 are expected to produce no errors.
		Assert.Empty( spellChecker.CheckText( "This is a test, 42 of the spelling." ) );
	}

	[ Fact ]
	public void TheUserDictionaryIsKeptInItsFile( )
	{
		UltraSpellChecker spellChecker = NewSpellChecker( );
		// Adding returns true the first time and false for a word already present.
		Assert.True( spellChecker.AddWordToUserDictionary( "tset" ) );
		Assert.False( spellChecker.AddWordToUserDictionary( "tset" ) );
		Assert.Empty( spellChecker.CheckText( "a tset" ) );

		// A second checker on the same files sees the added word, so the addition is written to
		// the user dictionary file.
		UltraSpellChecker reader = new UltraSpellChecker( );
		reader.DictionaryFile = spellChecker.DictionaryFile;
		reader.UserDictionaryFile = spellChecker.UserDictionaryFile;
		Assert.Empty( reader.CheckText( "a tset" ) );

		spellChecker.RemoveWordFromUserDictionary( "tset" );
		Assert.Single( spellChecker.CheckText( "a tset" ) );
		// Assigning the file again is expected to make the reader load it anew and see the
		// removal.
		reader.UserDictionaryFile = spellChecker.UserDictionaryFile;
		Assert.Single( reader.CheckText( "a tset" ) );
		// A word with a space is rejected with ArgumentException.
		Assert.Throws<ArgumentException>( ( ) => spellChecker.AddWordToUserDictionary( "two words" ) );
	}

	[ Fact ]
	public void IgnoreAllAcceptsTheWordUntilUndone( )
	{
		UltraSpellChecker spellChecker = NewSpellChecker( );
		// IgnoreAll reports true only when the word is new to the list; an empty word throws.
		Assert.True( spellChecker.IgnoreAll( "tset" ) );
		Assert.False( spellChecker.IgnoreAll( "tset" ) );
		Assert.Empty( spellChecker.CheckText( "a tset" ) );
		spellChecker.UndoIgnoreAll( "tset" );
		Assert.Single( spellChecker.CheckText( "a tset" ) );
		Assert.Throws<ArgumentException>( ( ) => spellChecker.IgnoreAll( "" ) );
	}

	[ Fact ]
	public void CheckNewTextChecksTheChangedWordsOnly( )
	{
		UltraSpellChecker spellChecker = NewSpellChecker( );
		// In "tset tset tset" the change 6..7 lies inside the middle word, which starts at 5; only
		// that word is checked, so one error is returned although all three words are misspelled.
		ErrorCollection errors = spellChecker.CheckNewText( "tset tset tset", new TextChangeInfo( 6, 7, 0 ), null );
		Assert.Equal( 5, errors.Cast<Error>( ).Single( ).StartIndex );
	}

	[ Fact ]
	public void TheEventManagerTurnsEventsOnAndOff( )
	{
		UltraSpellChecker spellChecker = NewSpellChecker( );
		int fired = 0;
		bool inProgress = false;
		spellChecker.NoErrorsFound += ( sender, e ) =>
		{
			fired++;
			inProgress = spellChecker.EventManager.InProgress( SpellCheckerEventIds.NoErrorsFound );
		};
		TextBox textBox = new TextBox( );
		textBox.Text = "a test";

		spellChecker.Check( textBox );
		Assert.Equal( 1, fired );
		Assert.True( inProgress );
		Assert.False( spellChecker.EventManager.InProgress( SpellCheckerEventIds.NoErrorsFound ) );

		// While the event is disabled this Check must not fire it.
		spellChecker.EventManager.SetEnabled( SpellCheckerEventIds.NoErrorsFound, false );
		spellChecker.Check( textBox );
		spellChecker.EventManager.SetEnabled( SpellCheckerEventIds.NoErrorsFound, true );
		// With the AllEvents group disabled the event stays off even though its own flag was
		// turned on again, so fired is still 1 after two suppressed checks.
		spellChecker.EventManager.SetEnabled( SpellCheckerEventGroups.AllEvents, false );
		Assert.False( spellChecker.EventManager.IsEnabled( SpellCheckerEventIds.NoErrorsFound ) );
		spellChecker.Check( textBox );
		Assert.Equal( 1, fired );

		spellChecker.EventManager.SetEnabled( SpellCheckerEventGroups.AllEvents, true );
		spellChecker.Check( textBox );
		Assert.Equal( 2, fired );
	}
}
