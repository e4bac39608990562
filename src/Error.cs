using System;
using System.Collections;

namespace Infragistics.Win.UltraWinSpellChecker
{
	#region Error

	/// <summary>
	/// A misspelled word found in the checked text.
	/// </summary>
	public class Error
	{
		private string checkedWord;
		private int startIndex;
		private int endIndex;

		internal Error( string checkedWord, int startIndex )
		{
			this.checkedWord = checkedWord;
			this.startIndex = startIndex;
			this.endIndex = startIndex + checkedWord.Length - 1;
		}

		/// <summary>
		/// Gets the misspelled word as it was checked.
		/// </summary>
		public string CheckedWord
		{
			get { return this.checkedWord; }
		}

		/// <summary>
		/// Gets or sets the index of the word's first character in the text. The end index moves with it.
		/// </summary>
		public int StartIndex
		{
			get { return this.startIndex; }
			set
			{
				this.endIndex += value - this.startIndex;
				this.startIndex = value;
			}
		}

		/// <summary>
		/// Gets the index of the word's last character in the text.
		/// </summary>
		public int EndIndex
		{
			get { return this.endIndex; }
		}

		/// <summary>
		/// Returns whether the character at the index lies within the word.
		/// </summary>
		/// <param name="index">An index into the text.</param>
		public bool ContainsIndex( int index )
		{
			return this.startIndex <= index && index <= this.endIndex;
		}

		internal void SetEndIndex( int endIndex )
		{
			this.endIndex = endIndex;
		}
	}

	#endregion // Error

	#region ErrorCollection

	/// <summary>
	/// The spelling errors of a text, ordered by their start index.
	/// </summary>
	public class ErrorCollection : ReadOnlyCollectionBase
	{
		/// <summary>
		/// Gets the error at the index.
		/// </summary>
		public Error this[ int index ]
		{
			get { return (Error)this.InnerList[ index ]; }
		}

		internal void Add( Error error )
		{
			this.InnerList.Add( error );
		}
	}

	#endregion // ErrorCollection

	#region IgnoredWordsCollection

	/// <summary>
	/// A set of words that the spell checker accepts.
	/// </summary>
	public class IgnoredWordsCollection : IEnumerable
	{
		private Hashtable words = new Hashtable( );

		/// <summary>
		/// Adds a word. Returns false if the word is already in the collection.
		/// </summary>
		/// <param name="word">A word without white space.</param>
		public bool Add( string word )
		{
			if ( word == null || word.Length == 0 || Array.Exists( word.ToCharArray( ), char.IsWhiteSpace ) )
				throw new ArgumentException( "Not a word: '" + word + "'.", "word" );

			if ( this.words.ContainsKey( word ) )
				return false;

			this.words.Add( word, word );
			return true;
		}

		/// <summary>
		/// Removes a word.
		/// </summary>
		public void Remove( string word )
		{
			this.words.Remove( word );
		}

		/// <summary>
		/// Returns whether the word is in the collection.
		/// </summary>
		public bool Contains( string word )
		{
			return this.words.ContainsKey( word );
		}

		/// <summary>
		/// Returns an enumerator over the words.
		/// </summary>
		public IEnumerator GetEnumerator( )
		{
			return this.words.Keys.GetEnumerator( );
		}
	}

	#endregion // IgnoredWordsCollection
}
