/*
 * Unit tests of TextChangeInfo, which finds the changed range between two texts and widens a range
 * to whole words, and of UnderlinedErrorCollection, which keeps underlines sorted by start index
 * and finds them by binary search.
 */
using System.Linq;
using Infragistics.Win.UltraWinSpellChecker;
using Xunit;

public class RulesTests
{
	[ Theory ]
	[ InlineData( "Oh. This is", "This is", 0, 3, 4 ) ]	// insertion
	[ InlineData( "This s", "This is", 5, 5, -1 ) ]	// pure deletion: start and end meet
	[ InlineData( "This was", "This is", 5, 6, 1 ) ]	// replacement
	[ InlineData( "aaa", "aa", 2, 2, 1 ) ]	// repeated characters
	public void GetChangeFindsTheChangedRange( string newText, string oldText, int start, int end, int magnitude )
	{
		// "Oh. This is" against "This is" is a four-character insertion at 0, so the range is 0..3
		// and the magnitude, the length difference, is 4.
		TextChangeInfo change = TextChangeInfo.GetChange( newText, oldText );
		Assert.Equal( new[] { start, end, magnitude }, new[] { change.StartChangeIndex, change.EndChangeIndex, change.Magnitude } );
	}

	[ Theory ]
	[ InlineData( "a tset of", 4, 4, 2, 5 ) ]	// inside a word
	[ InlineData( "a tset of", 6, 6, 2, 8 ) ]	// a space between two words touches both
	[ InlineData( "a tset", 6, 6, 2, 5 ) ]	// a deletion at the end
	[ InlineData( "don't go", 2, 2, 0, 4 ) ]	// an apostrophe inside a word
	public void AdjustForWordBoundariesWidensToWholeWords( string text, int start, int end, int expectedStart, int expectedEnd )
	{
		// At index 6 of "a tset of" the space is widened to 2..8, covering both "tset" and "of";
		// an apostrophe stays inside "don't".
		TextBoundary boundary = new TextBoundary( );
		boundary.SetText( text );
		TextChangeInfo change = new TextChangeInfo( start, end, 0 );
		change.AdjustForWordBoundaries( boundary, text.Length );
		Assert.Equal( new[] { expectedStart, expectedEnd }, new[] { change.StartChangeIndex, change.EndChangeIndex } );
	}

	[ Fact ]
	public void UnderlinedErrorsStayOrderedAndAreLookedUpByStart( )
	{
		// Null spell checker and manager are accepted, since the UnderlinedError constructor keeps
		// only the error.
		UnderlinedErrorCollection underlines = new UnderlinedErrorCollection( );
		foreach ( int start in new[] { 20, 5, 12 } )
			underlines.Add( new UnderlinedError( null, new Error( "word", start ), null ) );

		Assert.Equal( new[] { 5, 12, 20 }, underlines.Cast<UnderlinedError>( ).Select( u => u.Error.StartIndex ) );
		Assert.Equal( 1, underlines.GetUnderlinedErrorStartingAt( 12 ) );
		// 13 is missing; it would go between 12 and 20, at index 2, so ~2 is returned.
		Assert.Equal( ~2, underlines.GetUnderlinedErrorStartingAt( 13 ) );
		Assert.Equal( ~0, underlines.GetUnderlinedErrorStartingAt( 0 ) );
		Assert.True( underlines.Remove( underlines[ 0 ] ) );
		// After the underline at 5 is removed, 5 is not found and would be inserted at 0.
		Assert.Equal( ~0, underlines.GetUnderlinedErrorStartingAt( 5 ) );
	}
}
