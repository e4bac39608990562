using System.Collections;
using System.Drawing;

namespace Infragistics.Win.UltraWinSpellChecker
{
	#region UnderlinedError

	/// <summary>
	/// A spelling error that the <see cref="AsYouTypeManager"/> underlines with a red squiggle.
	/// </summary>
	public class UnderlinedError
	{
		private Error error;

		/// <summary>
		/// Creates the underline of an error.
		/// </summary>
		/// <param name="spellChecker">The spell checker component.</param>
		/// <param name="error">The spelling error.</param>
		/// <param name="manager">The manager that draws the underline.</param>
		public UnderlinedError( UltraSpellChecker spellChecker, Error error, AsYouTypeManager manager )
		{
			this.error = error;
		}

		/// <summary>
		/// Gets the underlined spelling error.
		/// </summary>
		public Error Error
		{
			get { return this.error; }
		}

		/// <summary>
		/// Draws a squiggly line from start to end.
		/// </summary>
		/// <param name="graphics">Where the line is drawn.</param>
		/// <param name="start">The left end of the line.</param>
		/// <param name="end">The right end of the line.</param>
		public void Paint( Graphics graphics, Point start, Point end )
		{
			// a zigzag with two pixels between its peaks
			Point[] points = new Point[ System.Math.Max( 2, ( end.X - start.X ) / 2 + 1 ) ];
			for ( int i = 0; i < points.Length; i++ )
				points[ i ] = new Point( start.X + i * 2, start.Y + ( i % 2 ) * 2 );

			graphics.DrawLines( Pens.Red, points );
		}
	}

	#endregion // UnderlinedError

	#region UnderlinedErrorCollection

	/// <summary>
	/// Underlined errors ordered by their start index.
	/// </summary>
	public class UnderlinedErrorCollection : CollectionBase
	{
		/// <summary>
		/// Gets the underlined error at the index.
		/// </summary>
		public UnderlinedError this[ int index ]
		{
			get { return (UnderlinedError)this.InnerList[ index ]; }
		}

		/// <summary>
		/// Adds the underlined error in its place by start index.
		/// </summary>
		public void Add( UnderlinedError underlinedError )
		{
			int index = this.GetUnderlinedErrorStartingAt( underlinedError.Error.StartIndex );
			this.InnerList.Insert( index < 0 ? ~index : index, underlinedError );
		}

		/// <summary>
		/// Removes the underlined error. Returns false if it was not in the collection.
		/// </summary>
		public bool Remove( UnderlinedError underlinedError )
		{
			int index = this.InnerList.IndexOf( underlinedError );
			if ( index < 0 )
				return false;

			this.InnerList.RemoveAt( index );
			return true;
		}

		/// <summary>
		/// Returns the index of the underlined error that starts at the character index, or, if
		/// none does, the bitwise complement of the index where such an error would be inserted.
		/// </summary>
		public int GetUnderlinedErrorStartingAt( int charIndex )
		{
			int low = 0;
			int high = this.Count - 1;
			while ( low <= high )
			{
				int middle = ( low + high ) / 2;
				int startIndex = this[ middle ].Error.StartIndex;
				if ( startIndex == charIndex )
					return middle;

				if ( startIndex < charIndex )
					low = middle + 1;
				else
					high = middle - 1;
			}

			return ~low;
		}
	}

	#endregion // UnderlinedErrorCollection
}
