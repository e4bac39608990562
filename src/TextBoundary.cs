using System;

namespace Infragistics.Win.UltraWinSpellChecker
{
	#region TextBoundary

	/// <summary>
	/// Finds where the words of a text start and end. A word is a run of letters and digits, with
	/// apostrophes between letters.
	/// </summary>
	public class TextBoundary
	{
		private string text = string.Empty;

		/// <summary>
		/// Sets the text whose words are looked up.
		/// </summary>
		public void SetText( string text )
		{
			this.text = text;
		}

		/// <summary>
		/// Returns whether the character at the index belongs to a word.
		/// </summary>
		public bool IsWordChar( int index )
		{
			if ( index < 0 || index >= this.text.Length )
				return false;

			char c = this.text[ index ];
			return char.IsLetterOrDigit( c ) ||
				( c == '\'' && index > 0 && index + 1 < this.text.Length && char.IsLetter( this.text[ index - 1 ] ) && char.IsLetter( this.text[ index + 1 ] ) );
		}

		/// <summary>
		/// Returns the start of the word that ends just before the index or contains it; the index
		/// itself if the character before it is not in a word.
		/// </summary>
		public int GetWordStart( int index )
		{
			while ( this.IsWordChar( index - 1 ) )
				index--;

			return index;
		}

		/// <summary>
		/// Returns the index of the last character of the word that starts just after the index or
		/// contains it; the index itself if the character after it is not in a word.
		/// </summary>
		public int GetWordEnd( int index )
		{
			while ( this.IsWordChar( index + 1 ) )
				index++;

			return index;
		}
	}

	#endregion // TextBoundary

	#region TextChangeInfo

	/// <summary>
	/// The range of a text that an edit changed.
	/// </summary>
	public class TextChangeInfo
	{
		private int startChangeIndex;
		private int endChangeIndex;
		private int magnitude;

		/// <summary>
		/// Creates the change of the range from startChangeIndex to endChangeIndex, both inclusive,
		/// that made the text longer by magnitude characters.
		/// </summary>
		public TextChangeInfo( int startChangeIndex, int endChangeIndex, int magnitude )
		{
			this.startChangeIndex = startChangeIndex;
			this.endChangeIndex = endChangeIndex;
			this.magnitude = magnitude;
		}

		/// <summary>
		/// Returns the change that turns the old text into the new one: the range of the new text
		/// between the parts the two have in common at the start and at the end. A pure deletion
		/// leaves the start and the end at the index where the text was removed.
		/// </summary>
		public static TextChangeInfo GetChange( string newText, string oldText )
		{
			int start = 0;
			while ( start < newText.Length && start < oldText.Length && newText[ start ] == oldText[ start ] )
				start++;

			int sameAtEnd = 0;
			while ( sameAtEnd < Math.Min( newText.Length, oldText.Length ) - start &&
				newText[ newText.Length - 1 - sameAtEnd ] == oldText[ oldText.Length - 1 - sameAtEnd ] )
				sameAtEnd++;

			return new TextChangeInfo( start, Math.Max( start, newText.Length - sameAtEnd - 1 ), newText.Length - oldText.Length );
		}

		/// <summary>
		/// Gets the index of the first changed character.
		/// </summary>
		public int StartChangeIndex
		{
			get { return this.startChangeIndex; }
		}

		/// <summary>
		/// Gets the index of the last changed character.
		/// </summary>
		public int EndChangeIndex
		{
			get { return this.endChangeIndex; }
		}

		/// <summary>
		/// Gets how many characters longer the text became; negative if it became shorter.
		/// </summary>
		public int Magnitude
		{
			get { return this.magnitude; }
		}

		/// <summary>
		/// Widens the range to the whole words that it touches, within a text of the given length.
		/// </summary>
		public void AdjustForWordBoundaries( TextBoundary textBoundary, int textLength )
		{
			this.endChangeIndex = textBoundary.GetWordEnd( Math.Min( this.endChangeIndex, textLength - 1 ) );
			this.startChangeIndex = textBoundary.GetWordStart( Math.Min( this.startChangeIndex, this.endChangeIndex ) );
		}
	}

	#endregion // TextChangeInfo
}
