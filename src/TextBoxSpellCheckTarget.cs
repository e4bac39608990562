/*
 * Adapts a TextBox or RichTextBox to ISpellCheckTarget. Most members pass straight through to the
 * control, while paint and scroll notifications come from subclassing its window handle. That
 * handle is attached on construction if it exists, and again on each HandleCreated, so the
 * subclass survives handle re-creation. Replace saves the whole text on a stack, once per
 * replacement or once per BeginUpdate/EndUpdate batch, and Undo restores the most recent saved
 * text.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinSpellChecker
{
	/// <summary>
	/// The <see cref="ISpellCheckTarget"/> of a TextBox or RichTextBox. Listens to the control's window
	/// messages to tell when it has painted and scrolled.
	/// </summary>
	internal class TextBoxSpellCheckTarget : NativeWindow, ISpellCheckTarget
	{
		private const int WM_PAINT = 0x000F;
		private const int WM_HSCROLL = 0x0114;
		private const int WM_VSCROLL = 0x0115;
		/// <summary>
		/// The low word of a scroll message's WParam is the scroll code; this code marks the end of
		/// a scroll.
		/// </summary>
		private const int SB_ENDSCROLL = 8;

		private TextBoxBase textBox;
		private bool isUpdating;

		/// <summary>
		/// The texts before each replacement, or batch of them, most recent on top.
		/// </summary>
		private Stack undoTexts = new Stack( );
		/// <summary>
		/// True once the current batch has pushed its text; EndUpdate clears it.
		/// </summary>
		private bool batchRecorded;

		public TextBoxSpellCheckTarget( TextBoxBase textBox )
		{
			this.textBox = textBox;
			this.textBox.HandleCreated += new EventHandler( this.textBox_HandleCreated );
			this.textBox.HandleDestroyed += new EventHandler( this.textBox_HandleDestroyed );
			if ( this.textBox.IsHandleCreated )
				this.AssignHandle( this.textBox.Handle );
		}

		public Control Control
		{
			get { return this.textBox; }
		}

		public string Text
		{
			get { return this.textBox.Text; }
		}

		public Size Size
		{
			get { return this.textBox.ClientSize; }
		}

		public int SelectionStart
		{
			get { return this.textBox.SelectionStart; }
		}

		public bool IsUpdating
		{
			get { return this.isUpdating; }
		}

		public bool CanUndo
		{
			get { return this.undoTexts.Count > 0; }
		}

		public event EventHandler TextChanged
		{
			add { this.textBox.TextChanged += value; }
			remove { this.textBox.TextChanged -= value; }
		}

		public event EventHandler ControlPaint;

		public event ScrolledEventHandler Scrolled;

		public int GetCharIndexFromPoint( Point point )
		{
			return this.textBox.GetCharIndexFromPosition( point );
		}

		public int GetFirstVisibleCharIndex( )
		{
			// Takes the line of the character at the client's top-left corner, then that line's
			// first character, so the result always begins a line.
			return this.textBox.GetFirstCharIndexFromLine( this.textBox.GetLineFromCharIndex( this.textBox.GetCharIndexFromPosition( Point.Empty ) ) );
		}

		public Point GetPointFromCharIndex( int index )
		{
			return this.textBox.GetPositionFromCharIndex( index );
		}

		public int GetBaselineOffsetAtCharIndex( int index )
		{
			// Uses the font height minus one for every index.
			return this.textBox.Font.Height - 1;
		}

		public int GetCharWidth( int index )
		{
			// The index must lie within the text, or Substring throws.
			return TextRenderer.MeasureText( this.textBox.Text.Substring( index, 1 ), this.textBox.Font, Size.Empty, TextFormatFlags.NoPadding ).Width;
		}

		public void Replace( int start, int length, string text )
		{
			// a batch is undone as a whole, so only its first replacement records the text
			if ( !this.batchRecorded )
				this.undoTexts.Push( this.textBox.Text );
			// Outside a batch this stays false, so every replacement pushes; inside one, only the
			// first does.
			this.batchRecorded = this.isUpdating;

			// the caret stays where it was in the text around the replaced word
			int selectionStart = this.textBox.SelectionStart;
			this.textBox.Select( start, length );
			this.textBox.SelectedText = text;
			if ( selectionStart > start )
				selectionStart = Math.Max( start + text.Length, selectionStart + text.Length - length );
			this.textBox.Select( selectionStart, 0 );
		}

		public void BeginUpdate( )
		{
			this.isUpdating = true;
		}

		public void EndUpdate( )
		{
			this.isUpdating = false;
			this.batchRecorded = false;
		}

		public void Undo( )
		{
			// Pop on an empty stack throws, so CanUndo must be true.
			this.textBox.Text = (string)this.undoTexts.Pop( );
		}

		protected override void WndProc( ref Message m )
		{
			// The control paints first, so ControlPaint handlers draw over its finished output.
			base.WndProc( ref m );

			if ( m.Msg == WM_PAINT && this.ControlPaint != null )
				this.ControlPaint( this, EventArgs.Empty );
			else if ( ( m.Msg == WM_VSCROLL || m.Msg == WM_HSCROLL ) && this.Scrolled != null )
				this.Scrolled( this, new ScrolledEventArgs( m.Msg == WM_VSCROLL ? Orientation.Vertical : Orientation.Horizontal, ( m.WParam.ToInt32( ) & 0xFFFF ) == SB_ENDSCROLL ) );
		}

		private void textBox_HandleCreated( object sender, EventArgs e )
		{
			this.AssignHandle( this.textBox.Handle );
		}

		private void textBox_HandleDestroyed( object sender, EventArgs e )
		{
			this.ReleaseHandle( );
		}
	}
}
