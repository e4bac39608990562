using System;
using System.IO;
using Infragistics.Win.UltraWinSpellChecker;
using Xunit;

[ assembly: CollectionBehavior( DisableTestParallelization = true ) ]

public class CheckingTests
{
	internal static UltraSpellChecker NewSpellChecker( )
	{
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
		Assert.Equal( 10, errors[ 0 ].StartIndex );
		Assert.Equal( 13, errors[ 0 ].EndIndex );
		Assert.Equal( "speling", errors[ 1 ].CheckedWord );
		Assert.Equal( 22, errors[ 1 ].StartIndex );
		Assert.Empty( spellChecker.CheckText( "This is a test, 42 of the spelling." ) );
	}
}
