using System;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinSpellChecker
{
	/// <summary>
	/// An object whose text the spell checker checks and underlines.
	/// </summary>
	public interface ISpellCheckTarget
	{
		/// <summary>
		/// Gets the control that shows the text.
		/// </summary>
		Control Control { get; }

		/// <summary>
		/// Gets the text.
		/// </summary>
		string Text { get; }

		/// <summary>
		/// Gets the size of the area where the text is drawn.
		/// </summary>
		Size Size { get; }

		/// <summary>
		/// Gets the index of the caret.
		/// </summary>
		int SelectionStart { get; }

		/// <summary>
		/// Gets whether the replacements are being batched between <see cref="BeginUpdate"/> and <see cref="EndUpdate"/>.
		/// </summary>
		bool IsUpdating { get; }

		/// <summary>
		/// Gets whether there is a replacement to undo.
		/// </summary>
		bool CanUndo { get; }

		/// <summary>
		/// Occurs when the text changes.
		/// </summary>
		event EventHandler TextChanged;

		/// <summary>
		/// Occurs after the control has painted itself.
		/// </summary>
		event EventHandler ControlPaint;

		/// <summary>
		/// Occurs when the control scrolls.
		/// </summary>
		event ScrolledEventHandler Scrolled;

		/// <summary>
		/// Returns the index of the character at the point.
		/// </summary>
		int GetCharIndexFromPoint( Point point );

		/// <summary>
		/// Returns the index of the first character that is visible.
		/// </summary>
		int GetFirstVisibleCharIndex( );

		/// <summary>
		/// Returns the top left point of the character at the index.
		/// </summary>
		Point GetPointFromCharIndex( int index );

		/// <summary>
		/// Returns the distance from the top of the character at the index to its baseline.
		/// </summary>
		int GetBaselineOffsetAtCharIndex( int index );

		/// <summary>
		/// Returns the width of the character at the index.
		/// </summary>
		int GetCharWidth( int index );

		/// <summary>
		/// Replaces length characters from start with the text.
		/// </summary>
		void Replace( int start, int length, string text );

		/// <summary>
		/// Starts a batch of replacements that <see cref="Undo"/> reverts as one.
		/// </summary>
		void BeginUpdate( );

		/// <summary>
		/// Ends the batch of replacements.
		/// </summary>
		void EndUpdate( );

		/// <summary>
		/// Reverts the last replacement, or the last batch of them.
		/// </summary>
		void Undo( );
	}
}
