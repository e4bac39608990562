using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinSpellChecker
{
	/// <summary>
	/// Manages as-you-type spell checking for a spell check's target.
	/// </summary>
	public class AsYouTypeManager : IDisposable
	{
		#region private constants

		/// <summary>
		/// The number of ticks that should elapse before spell checking is started.
		/// </summary>
		private const int DelayTickCount = 250;

		#endregion

		#region private fields

		/// <summary>
		/// True if the manager is enabled for as-you-type spell checking.
		/// </summary>
		private bool enabled;
		
		/// <summary>
		/// True if an existing paint should result in repaints occurring within
		/// the spell checkee's Paint event.
		/// </summary>
		private bool repaintInPaint;
		
		/// <summary>
		/// Reference to the spell checker component.
		/// </summary>
		private UltraSpellChecker spellChecker;
		
		/// <summary>
		/// Object that the spell checker is checking.
		/// </summary>
		private object spellCheckTarget;
		
		/// <summary>
		/// Implementation of the spell check target.
		/// </summary>
		private ISpellCheckTarget spellCheckTargetImplementation;
		
		/// <summary>
		/// Holds the list of UnderlinedErrors.
		/// </summary>
		[ DebuggerBrowsable( DebuggerBrowsableState.Never ) ]
		private UnderlinedErrorCollection underlinedErrors;

		/// <summary>
		/// Image of the spell checkee canvas containing the squiggly underlines
		/// reflecting spelling errors in the text.
		/// </summary>
		private Bitmap underlinesImage;

		/// <summary>
		/// The last text that was checked for spelling errors.
		/// </summary>
		private string lastSpellCheckedText;
		
		/// <summary>
		/// The last text whose underlines were reevaluated.
		/// </summary>
		private string lastReevaluateText;
		
		/// <summary>
		/// True if the instance is disposed.
		/// </summary>
		[ DebuggerBrowsable( DebuggerBrowsableState.Never ) ]
		private bool isDisposed;
		
		/// <summary>
		/// True if the spell checkee is currently being scrolled.
		/// </summary>
		private bool inScroll;
		
		/// <summary>
		/// True during an update.
		/// </summary>
		private bool isUpdating;
		
		/// <summary>
		/// True if a drag scroll is in effect.
		/// </summary>
		private bool middleScroll;
		
		/// <summary>
		/// True if the instance was created by the derived spell checker component.
		/// </summary>
		[ DebuggerBrowsable( DebuggerBrowsableState.Never ) ]
		private bool createdInternally;
		
		/// <summary>
		/// True from the request that starts a polling thread until the spell checking delay ellapses.
		/// </summary>
		private bool pollingForSpellCheckingDelayEllapsed;

		/// <summary>
		/// The tick count when the last spell check request was made.
		/// </summary>
		private int lastPostTickCount;

		/// <summary>
		/// The error that is excluded from spell checking.
		/// </summary>
		private Error excludedError;

		/// <summary>
		/// Allows for synchronization of update polling.
		/// </summary>
		private object pollingSynchLock = new object();

		/// <summary>
		/// Allows for synchronization of underlines painting.
		/// </summary>
		private object paintUnderlinesSynchLock = new object();

		#endregion

		#region internal constructors

		/// <summary>
		/// Creates an instance of AsYouTypeManager and sets CreatedInternally.
		/// </summary>
		/// <param name="spellChecker">The associated spell checker component.</param>
		/// <param name="spellCheckTarget">Object to spell check.</param>
		/// <param name="createdInternally">True if created by the derived spell checker component.</param>
		internal AsYouTypeManager( UltraSpellChecker spellChecker, object spellCheckTarget, bool createdInternally )
			: this( spellChecker, spellCheckTarget )
		{
			this.createdInternally = createdInternally;
		}
		#endregion
		
		#region public constructors

		/// <summary>
		/// Creates an instance of AsYouTypeManager
		/// </summary>
		/// <param name="spellChecker">Spell checker component.</param>
		/// <param name="spellCheckTarget">Spell check target.</param>
		public AsYouTypeManager( UltraSpellChecker spellChecker, object spellCheckTarget )
		{
			if ( spellChecker == null )
			{
				throw new ArgumentNullException( "spellChecker" );
			}

			if ( spellCheckTarget == null )
			{
				throw new ArgumentNullException( "spellCheckTarget" );
			}
			
			// store passed in data
			this.spellChecker = spellChecker;
			this.spellCheckTarget = spellCheckTarget;
			// All control access goes through the implementation resolved here.
			this.spellCheckTargetImplementation = this.spellChecker.ResolveSpellCheckTargetImplementation( spellCheckTarget );

			// create data members
			this.underlinedErrors = new UnderlinedErrorCollection( );
		}
		#endregion

		#region public methods

		/// <summary>
		/// Adds the given error to the list of underlined errors and returns 
		/// the newly created underlined error.
		/// </summary>
		/// <param name="error">The spelling error to be underlined.</param>
		/// <returns>The newly created UnderlinedError.</returns>
		public virtual UnderlinedError AddUnderlinedError( Error error )
		{
			UnderlinedError underlinedError = new UnderlinedError( this.spellChecker, error, this );
			this.AddUnderlinedError( underlinedError );
			return underlinedError;
		}

		/// <summary>
		/// Adds the given underlined error to the list of underlined errors.
		/// </summary>
		/// <param name="underlinedError">Underlined error to be added to the collection.</param>
		public virtual void AddUnderlinedError( UnderlinedError underlinedError )
		{
			this.underlinedErrors.Add( underlinedError );
			// Each call repaints. Callers adding many underlines should wrap them in BeginUpdate
			// and EndUpdate.
			this.Refresh( );
		}

		/// <summary>
		/// Suppresses repainting of underlines until EndUpdate is called.
		/// </summary>
		public void BeginUpdate( )
		{
			this.isUpdating = true;
		}

		/// <summary>
		/// Removes all underlined errors from the manager
		/// </summary>
		public virtual void ClearUnderlinedErrors( )
		{
			this.underlinedErrors.Clear( );
			this.Refresh( );
		}

		/// <summary>
		/// Releases all resources used by the AsYouTypeManager
		/// </summary>
		public void Dispose( )
		{
			this.Dispose( true );
		}

		/// <summary>
		/// Allows repainting of underlines after BeginUpdate is called.
		/// </summary>
		public void EndUpdate( )
		{
			this.isUpdating = false;
			this.Refresh( );
		}

		/// <summary>
		/// Returns the UnderlinedError, if any, containing the character pointed 
		/// to by the specified index.
		/// </summary>
		/// <param name="index">The index into the target text.</param>
		/// <returns>The UnderlinedError containing the character pointed
		/// to by the specified index.  Returns null if none is found.</returns>
		public UnderlinedError GetErrorAtCharIndex( int index )
		{
			foreach ( UnderlinedError error in this.underlinedErrors )
			{
				// This early exit relies on the collection being ordered by StartIndex.
				if ( index < error.Error.StartIndex )
				{
					return null;
				}

				if ( error.Error.ContainsIndex( index ) )
				{
					return error;
				}
			}

			return null;
		}

		/// <summary>
		/// Returns the UnderlinedError, if any, containing the character at 
		/// the specified location.
		/// </summary>
		/// <param name="location">The location.</param>
		/// <returns>The UnderlinedError containing the character at
		/// the specified location.  Returns null if none is found.</returns>
		public UnderlinedError GetErrorAtPoint( Point location )
		{
			return this.GetErrorAtCharIndex( this.spellCheckTargetImplementation.GetCharIndexFromPoint( location ) );
		}

		/// <summary>
		/// Starts the process of spell checking new text once 250ms have
		/// passed without another request.  Does not start a new polling
		/// thread if one is already waiting.
		/// </summary>
		public void PostSpellCheckRequest( )
		{
			lock ( pollingSynchLock )
			{
				this.lastPostTickCount = Environment.TickCount;
				// While a polling thread is waiting, a new request only moves the deadline forward
				// by refreshing lastPostTickCount. The waiting thread picks up the new value on
				// its next 50 ms poll.
				if ( this.pollingForSpellCheckingDelayEllapsed )
				{
					return;
				}
				this.pollingForSpellCheckingDelayEllapsed = true;
			}
			// One polling thread serves a whole burst of requests.
			Thread pollingThread = new Thread( new ThreadStart( this.PollForSpellCheckingDelayEllapsed ) );
			pollingThread.Start( );
		}

		/// <summary>
		/// Forces a refresh of the spell check target.
		/// </summary>
		public virtual void Refresh( )
		{
			this.FullPaint( true );
		}

		/// <summary>
		/// Forces a spell check on the entire text of the spell check target.
		/// </summary>
		public void RecheckAllText( )
		{
			// Every underline added during the check calls Refresh. The update suppresses those
			// calls until the single repaint in EndUpdate.
			this.BeginUpdate( );

			string text = this.spellCheckTargetImplementation.Text;
			this.lastSpellCheckedText = this.lastReevaluateText = text;
			
			this.UnderlinedErrors.Clear( );
			// The whole text is checked, with an inclusive end index. Passing -1 rather than the
			// caret means the word at the caret is not held back.
			this.SpellCheckText( text, new TextChangeInfo( 0, text.Length - 1, text.Length ), -1 );
			
			this.EndUpdate( );
		}

		/// <summary>
		/// Removes the given underlined error from the manager.
		/// </summary>
		/// <param name="underlinedError">Underlined error to remove.</param>
		/// <returns>True if the underlined error was removed.</returns>
		public virtual bool RemoveUnderlinedError( UnderlinedError underlinedError )
		{
			bool returnValue = this.underlinedErrors.Remove( underlinedError );
			this.Refresh( );
			return returnValue;
		}
		#endregion

		#region protected methods

		/// <summary>
		/// Cleans, as necessary, up unmanaged and managed resources
		/// </summary>
		/// <param name="cleanManagedResources">true for unmanaged and managed resources</param>
		protected virtual void Dispose( bool cleanManagedResources )
		{
			// Dispose can be called more than once; only the first call does the cleanup.
			if ( !this.isDisposed )
			{
				this.isDisposed = true;

				if ( cleanManagedResources )
				{
					this.DisableWatching( );
				}
			}
		}

		/// <summary>
		/// Refreshes the canvas and repaints the underlines.
		/// </summary>
		/// <param name="refreshControl">Specifies whether or not the spell check target is refreshed.</param>
		protected virtual void FullPaint( bool refreshControl )
		{
			// suppress paint during update
			if ( this.isUpdating )
			{
				// Paints skipped during an update are caught up by the Refresh in EndUpdate.
				return;
			}
			
			// Full paints are serialized on the target implementation object.
			lock ( this.spellCheckTargetImplementation )
			{
				this.PrePaint( );

				// allow underline painting to occur in paint
				this.repaintInPaint = false;

				// refreshing causes underlines to paint where characters used to
				// paint
				if ( refreshControl )
				{
					// Refresh repaints synchronously. With repaintInPaint false, the paint handler
					// skips drawing meanwhile, so the underlines are drawn once, afterwards, from
					// the fresh bitmap.
					this.spellCheckTargetImplementation.Control.Refresh( );
				}

				// From here on, paints raised by the control itself draw the bitmap over the text.
				this.repaintInPaint = true;

				// paint into the spell check target
				this.DrawUnderlinesImageToControl( );
			}
		}

		/// <summary>
		/// Prepares region to paint.
		/// </summary>
		protected virtual void PrePaint( )
		{
			// ensure image is correct size
			this.EnsureUnderlinesImageIsCorrectSize( );
			
			// paint underlines onto bitmap
			this.PaintUnderlinesOnBitmap( );
		}

		#endregion
		
		#region private methods

		/// <summary>
		/// Checks if the user has left the excluded word, and if so
		/// adds an underlined error for it.
		/// </summary>
		private void AddExcludedErrorIfUserHasLeftIt( )
		{
			int selectionStart = this.spellCheckTargetImplementation.SelectionStart;
			// The excluded word is released when focus is lost, or when the caret is neither
			// inside it nor just after its last character. For example, with a word at 10..14, a
			// caret at 15 still counts as inside; a caret at 9 or 16 releases it.
			if ( this.excludedError != null && 
					( !this.spellCheckTargetImplementation.Control.Focused || 
					  ( !this.excludedError.ContainsIndex( this.spellCheckTargetImplementation.SelectionStart ) && 
						this.excludedError.EndIndex + 1 != selectionStart ) ) )
			{
				// check if spell check needs replacing
				SpellErrorEventArgs spellErrorArgs = new SpellErrorEventArgs( this.excludedError, SpellErrorAction.None, this.spellCheckTarget );
				this.spellChecker.FireEvent( SpellCheckerEventIds.SpellError, spellErrorArgs );

				// Text is replaced only if the handler's word differs; otherwise the word gets an
				// underline.
				if ( spellErrorArgs.Action == SpellErrorAction.Replace && 
					 this.excludedError.CheckedWord != spellErrorArgs.ReplaceWord )
				{
					// replace text
					this.spellCheckTargetImplementation.Replace( this.excludedError.StartIndex, this.excludedError.CheckedWord.Length, spellErrorArgs.ReplaceWord );
				}
				else
				{
					// add the excluded error
					this.AddUnderlinedError( new UnderlinedError( this.spellChecker, this.excludedError, this ) );
				}

				// clear the excluded word
				this.excludedError = null;
			}
		}

		/// <summary>
		/// Calls Scrolled event handler from a different thread so that
		/// the scroll does not complete before the event handler is called.
		/// </summary>
		private void DelayScroll( )
		{
			// sleep to allow scroll to complete
			Thread.Sleep( 200 );
			
			// marshal to main thread
			Control control = this.spellCheckTargetImplementation.Control;
			// spellCheckee_Scrolled paints the control, so the call is marshalled to the control's
			// UI thread, unless the control has lost its window during the sleep. It ends the scroll.
			if ( control.IsHandleCreated )
			{
				control.BeginInvoke( new ScrolledEventHandler( spellCheckee_Scrolled ), new object[] { this, new ScrolledEventArgs( Orientation.Vertical, true ) } );
			}
		}
		
		/// <summary>
		/// Draws the underlines image onto the spell check canvas.
		/// </summary>
		private void DrawUnderlinesImageToControl( )
		{
			if ( this.underlinesImage == null )
			{
				return;
			}
			
			// draw the image
			using ( Graphics graphics = this.spellCheckTargetImplementation.Control.CreateGraphics( ) )
			{
				graphics.DrawImageUnscaled( this.underlinesImage, 0, 0 );
			}
		}
		
		/// <summary>
		/// Attaches event handlers and initializes members in order to start spell checking.
		/// </summary>
		private void EnableWatching( )
		{
			// create the underlines image if canvas is not empty
			if ( this.spellCheckTargetImplementation.Size.Width > 0 && this.spellCheckTargetImplementation.Size.Height > 0 )
			{
				// A Bitmap needs positive dimensions, so none is created for a zero-sized canvas.
				this.underlinesImage = new Bitmap( this.spellCheckTargetImplementation.Size.Width, this.spellCheckTargetImplementation.Size.Height );
			}

			// attach event handlers
			this.spellCheckTargetImplementation.TextChanged += new EventHandler( this.spellCheckee_TextChanged );
			this.spellCheckTargetImplementation.Control.MouseDown += new MouseEventHandler( this.spellCheckee_MouseDown );
			this.spellCheckTargetImplementation.Control.MouseUp += new MouseEventHandler( this.spellCheckee_MouseUp );
			this.spellCheckTargetImplementation.ControlPaint += new EventHandler( this.spellCheckee_ControlPaint );
			this.spellCheckTargetImplementation.Scrolled += new ScrolledEventHandler( this.spellCheckee_Scrolled );
			this.spellCheckTargetImplementation.Control.MouseWheel += new MouseEventHandler( this.spellCheckee_MouseWheel );
			this.spellCheckTargetImplementation.Control.KeyDown += new KeyEventHandler( this.spellCheckee_KeyDown );
			this.spellCheckTargetImplementation.Control.KeyUp += new KeyEventHandler( this.spellCheckee_KeyUp );
			this.spellCheckTargetImplementation.Control.Leave += new EventHandler( this.spellCheckee_Leave );
			this.spellCheckTargetImplementation.Control.FontChanged += new EventHandler( this.spellCheckee_FormatChanged );
			this.spellCheckTargetImplementation.Control.Resize += new EventHandler( this.spellCheckee_Resize );
			this.spellCheckTargetImplementation.Control.HandleCreated += new EventHandler( this.spellCheckee_HandleCreated );

			// update stored text
			this.lastSpellCheckedText = string.Empty;
			this.lastReevaluateText = string.Empty;

			// clear excluded word
			this.excludedError = null;
			
			// update the underlines
			this.UpdateUnderlinesWithChanges( );
			
			// check for spelling errors
			this.PostSpellCheckRequest( );
		}

		/// <summary>
		/// Ensures underlines image is correct size.  If not, allocates a new image.
		/// </summary>
		private void EnsureUnderlinesImageIsCorrectSize( )
		{
			// if the target's size changes reallocate the bitmap
			Size currentSize = this.spellCheckTargetImplementation.Size;
			// The bitmap must match the canvas size, because it is drawn unscaled at 0,0 over the
			// whole control.
			if ( underlinesImage == null || // image is not allocated
				underlinesImage.Height != currentSize.Height || // image is not correct height
				underlinesImage.Width != currentSize.Width ) // image is not correct width
			{
				// deallocate image
				if ( underlinesImage != null )
				{
					underlinesImage.Dispose( );
				}

				// allocate a new image
				if ( currentSize.Width > 0 && currentSize.Height > 0 )
				{
					// A zero-sized target leaves the image null, which makes painting and drawing
					// return early.
					this.underlinesImage = new Bitmap( currentSize.Width, currentSize.Height );
				}
				else
				{
					this.underlinesImage = null;
				}
			}
		}
		
		/// <summary>
		/// Detaches event handlers and clears the underlines collection.
		/// </summary>
		private void DisableWatching( )
		{
			// deallocate resources
			if ( this.underlinesImage != null )
			{
				this.underlinesImage.Dispose( );
				this.underlinesImage = null;
			}

			this.underlinedErrors.Clear( );

			// detach event handlers
			this.spellCheckTargetImplementation.TextChanged -= new EventHandler( this.spellCheckee_TextChanged );
			this.spellCheckTargetImplementation.Control.MouseDown -= new MouseEventHandler( this.spellCheckee_MouseDown );
			this.spellCheckTargetImplementation.Control.MouseUp -= new MouseEventHandler( this.spellCheckee_MouseUp );
			this.spellCheckTargetImplementation.Control.MouseWheel -= new MouseEventHandler( this.spellCheckee_MouseWheel );
			this.spellCheckTargetImplementation.ControlPaint -= new EventHandler( this.spellCheckee_ControlPaint );
			this.spellCheckTargetImplementation.Scrolled -= new ScrolledEventHandler( this.spellCheckee_Scrolled );
			this.spellCheckTargetImplementation.Control.KeyDown -= new KeyEventHandler( this.spellCheckee_KeyDown );
			this.spellCheckTargetImplementation.Control.KeyUp -= new KeyEventHandler( this.spellCheckee_KeyUp );
			this.spellCheckTargetImplementation.Control.Leave -= new EventHandler( this.spellCheckee_Leave );
			this.spellCheckTargetImplementation.Control.FontChanged -= new EventHandler( this.spellCheckee_FormatChanged );
			this.spellCheckTargetImplementation.Control.Resize -= new EventHandler( this.spellCheckee_Resize );
			this.spellCheckTargetImplementation.Control.HandleCreated -= new EventHandler( this.spellCheckee_HandleCreated );
			
			// remove underlines
			this.spellCheckTargetImplementation.Control.Refresh( );
		}

		/// <summary>
		/// Figures out which underlined error is first visible in canvas
		/// </summary>
		/// <returns>Index of first visible underline in UnderlinesCollection.</returns>
		private int GetFirstVisibleUnderlineIndex( )
		{
			// get the index of the first visible character
			return this.GetUnderlinedErrorIndexOnOrAfterCharIndex( this.spellCheckTargetImplementation.GetFirstVisibleCharIndex( ) );
		}

		/// <summary>
		/// Returns the index of the first underlined error at or after the
		/// specified character index.
		/// </summary>
		/// <param name="charIndex">A character index.</param>
		/// <returns>Character index of first underlined error at or after the
		/// specified charIndex.</returns>
		private int GetUnderlinedErrorIndexOnOrAfterCharIndex( int charIndex )
		{
			// get the index of the underline
			int returnValue = this.underlinedErrors.GetUnderlinedErrorStartingAt( charIndex );

			// bitwise complement
			if ( returnValue < 0 )
			{
				// A negative result is the complement of the insertion point. For example, -3
				// means no underline starts at charIndex and the next one is at position 2.
				return ~returnValue;
			}

			return returnValue;
		}
		
		/// <summary>
		/// Returns true if a delete has occured in spell checkee by comparing
		/// lengths.
		/// </summary>
		private static bool HasDeleteOccurred( TextChangeInfo changeInfo, string newText, string oldText )
		{
			// A pure deletion leaves the start and end indices equal, so the shorter length is
			// what shows the change.
			return changeInfo.StartChangeIndex == changeInfo.EndChangeIndex &&
				newText.Length < oldText.Length;
		}

		/// <summary>
		/// Draws the squiggly underlines onto the canvas.
		/// </summary>
		private void PaintUnderlinesOnBitmap( )
		{
			if ( this.underlinesImage == null )
			{
				return;
			}
			
			lock ( this.paintUnderlinesSynchLock )
			{
				using ( Graphics canvas = Graphics.FromImage( this.underlinesImage ) )
				{
					// ensure canvas is clean
					canvas.Clear( Color.Transparent );

					// Iteration begins at the first underline at or after the first visible
					// character, again relying on StartIndex order.
					for ( int underlineIndex = this.GetFirstVisibleUnderlineIndex( ); underlineIndex < this.underlinedErrors.Count; underlineIndex++ )
					{
						UnderlinedError error = this.underlinedErrors[ underlineIndex ];

						// determine where the symbol should be drawn
						Point start = this.spellCheckTargetImplementation.GetPointFromCharIndex( error.Error.StartIndex );
						int baselineOffset = this.spellCheckTargetImplementation.GetBaselineOffsetAtCharIndex( error.Error.StartIndex );
				
						// check if it is time to stop drawing symbols
						if ( start.Y <= this.spellCheckTargetImplementation.Size.Height && start.Y >= -baselineOffset )
						{
							Point end = this.spellCheckTargetImplementation.GetPointFromCharIndex( error.Error.EndIndex );
							// The width of the last character is added so the underline spans that
							// character, not just its left edge.
							end.X += this.spellCheckTargetImplementation.GetCharWidth( error.Error.EndIndex );
							// For a word that wraps, the first segment runs up to the character
							// before the first wrapped one. The second segment starts at the first
							// character on the new row.
							if ( start.Y != end.Y )
							{
								Point endStart, lastEnd;
								endStart = lastEnd = end;

								// starts on a different line than it ends
								for ( int charIndex = error.Error.StartIndex; charIndex <= error.Error.EndIndex; charIndex++ )
								{
									endStart = this.spellCheckTargetImplementation.GetPointFromCharIndex( charIndex );
									if ( endStart.Y != start.Y )
									{
										// set the baselineOffset for the new line
										endStart.Y += this.spellCheckTargetImplementation.GetBaselineOffsetAtCharIndex( charIndex );
										if ( charIndex > error.Error.StartIndex )
										{
											lastEnd = this.spellCheckTargetImplementation.GetPointFromCharIndex( charIndex - 1 );
											lastEnd.Y += this.spellCheckTargetImplementation.GetBaselineOffsetAtCharIndex( charIndex - 1 );
										}

										// exit the loop
										break;
									}
								}

								// set the baselineOffset for the new line
								start.Y += baselineOffset;
								error.Paint( canvas, start, lastEnd );
								start = endStart;
							}
							else
							{
								start.Y += baselineOffset;
							}

							// Each segment is kept horizontal on the baseline of its starting
							// point.
							end.Y = start.Y;
							error.Paint( canvas, start, end );
						}
						else if ( start.Y <= this.spellCheckTargetImplementation.Size.Height )
						{
							// out of visible area
							// don't iterate anymore
							return;
						}
					}
				}
			}
		}

		/// <summary>
		/// Polls for the spell check delay to ellapse.
		/// </summary>
		private void PollForSpellCheckingDelayEllapsed()
		{
			while ( true )
			{
				lock ( this.pollingSynchLock )
				{
					// Tick counts are compared by subtraction, which stays correct when
					// Environment.TickCount wraps past Int32.MaxValue in an unchecked context. For
					// example, with a request posted at tick 1000, the loop exits on the first
					// poll at or after tick 1250. Each new post moves lastPostTickCount forward,
					// so the wait restarts.
					if ( Environment.TickCount - this.lastPostTickCount >= DelayTickCount )
					{
						this.pollingForSpellCheckingDelayEllapsed = false;
						break;
					}
				}
				Thread.Sleep( 50 );
			}

			// spell check delay ellapsed

			// need to switch back to ui thread before doing this
			if ( this.spellCheckTargetImplementation.Control.IsHandleCreated )
			{
				// The check runs on the UI thread because it reads and paints the control.
				// BeginInvoke does not block this worker thread. It needs the control's window,
				// so a control without one is checked once its window is created.
				this.spellCheckTargetImplementation.Control.BeginInvoke( new MethodInvoker( this.SpellCheckNewText ) );
			}
		}

		/// <summary>
		/// Removes the underlines in the region specified.
		/// </summary>
		/// <param name="startIndex">Index where change starts.</param>
		/// <param name="endIndex">Index where change ends.</param>
		private void RemoveUnderlinesInRegion( int startIndex, int endIndex )
		{
			// suppress repainting of underlines
			bool beginUpdateOccurred = !this.isUpdating;
			if ( beginUpdateOccurred )
			{
				this.BeginUpdate( );
			}

			 // remove affected underlines
			ArrayList errorsToBeRemoved = new ArrayList( );
			foreach ( UnderlinedError error in this.underlinedErrors )
			{
				// The break relies on StartIndex order. For example, with a change at 8..12, an
				// error at 5..9 overlaps and is removed, and an error at 13.. stops the loop.
				if ( endIndex < error.Error.StartIndex ) 
				{
					// no more underlines affected
					break;
				}
				// check if underlined error contains changes
				if ( ( error.Error.StartIndex <= startIndex && startIndex <= error.Error.EndIndex )  ||
					 ( startIndex <= error.Error.StartIndex && error.Error.EndIndex <= endIndex ) ||
					 ( error.Error.StartIndex <= endIndex && endIndex <= error.Error.EndIndex ) )
				{
					// recheck this text
					errorsToBeRemoved.Add( error );
				}
			}

			// remove each one
			foreach ( UnderlinedError error in errorsToBeRemoved )
			{
				// Removal happens after the loop so the collection is not modified while it is
				// being enumerated.
				this.underlinedErrors.Remove( error );
			}

			// re-allow repainting
			if ( beginUpdateOccurred )
			{
				this.EndUpdate( );
			}
		}

		/// <summary>
		/// Event handler for polling thread and spell checks new text.
		/// </summary>
		private void SpellCheckNewText( )
		{
			// The callback can arrive after the control was disposed, or after the manager was
			// disposed or disabled during the delay.
			if ( this.spellCheckTargetImplementation.Control.IsDisposed ||
				this.isDisposed ||
				!this.enabled )
			{
				return;
			}

			string newText = this.spellCheckTargetImplementation.Text;
			try
			{
				this.BeginUpdate( );

				// perform spell check on the whole thing if spell checkee
				// has no text
				if ( newText.Length == 0 )
				{
					// Returning here still runs the finally block, which records the empty text
					// and repaints without underlines.
					this.underlinedErrors.Clear( );
					return;
				}

				// get the new text boundary
				this.spellChecker.TextBoundary.SetText( newText );

				// get the indices that changed
				TextChangeInfo changeInfo = TextChangeInfo.GetChange( newText, this.lastSpellCheckedText );

				// check if the user is currently typing a word
				int caretIndex = this.spellCheckTargetImplementation.SelectionStart;
				UnderlinedError errorAtCaret = this.GetErrorAtCharIndex( caretIndex );
				if ( errorAtCaret == null )
				{
					// if the character left of the caret is also in an error
					// then the user just finished typing a word
					errorAtCaret = this.GetErrorAtCharIndex( caretIndex - 1 );
				}

				// extend the indices to encompass the words that were changed
				changeInfo.AdjustForWordBoundaries( this.spellChecker.TextBoundary, newText.Length );

				// check if the user has left the excluded word
				this.AddExcludedErrorIfUserHasLeftIt( );

				// remove changes
				this.RemoveUnderlinesInRegion( changeInfo.StartChangeIndex, changeInfo.EndChangeIndex );

				// if chars changed, recheck
				if ( changeInfo.StartChangeIndex < changeInfo.EndChangeIndex || 
					HasDeleteOccurred( changeInfo, newText, this.lastSpellCheckedText ) )
				{
					int indexInExcludedWord = -1;

					// if the caret's on a misspelling, don't exclude it
					// otherwise if the user is currently editing the
					// word exclude it until the user is finished editing
					if ( errorAtCaret == null && this.spellCheckTargetImplementation.Control.Focused )
					{
						indexInExcludedWord = caretIndex;
					}		

					// spell check the text between the underlines
					this.SpellCheckText( newText, 
						changeInfo,
						indexInExcludedWord );
				}
			}
			finally
			{
				// The text is recorded even on an early return or exception, so the next diff is
				// made against what the control actually held.
				this.lastSpellCheckedText = newText;
				this.EndUpdate( );
			}
		}

		/// <summary>
		/// Spell checks the text and generates the appropriate squiggles.
		/// </summary>
		private void SpellCheckText( string newText, TextChangeInfo changeInfo, int indexInExcludedWord )
		{
			ErrorCollection errors = this.spellChecker.CheckNewText( newText, 
				changeInfo, this.spellCheckTarget );

			int replacementLengthChange = 0;

			// display them
			foreach ( Error error in errors )
			{
				// replacementLengthChange is the net length change from earlier replacements in
				// this pass. For example, replacing a 4-character word with a 5-character one
				// shifts every following error by +1.
				error.StartIndex += replacementLengthChange;

				// don't gray out misspellings in words that are being typed
				if ( error.ContainsIndex( indexInExcludedWord + replacementLengthChange ) ||
					error.ContainsIndex( indexInExcludedWord + replacementLengthChange - 1 ) )
				{
					// Only the last matching error is kept as excluded.
					this.excludedError = error;
					continue;
				}

				// check if spell check needs replacing
				SpellErrorEventArgs spellErrorArgs = new SpellErrorEventArgs( error, SpellErrorAction.None, this.spellCheckTarget );
				this.spellChecker.FireEvent( SpellCheckerEventIds.SpellError, spellErrorArgs );

				// A handler that sets Replace with the same word is treated as leaving the
				// misspelling, so it is underlined.
				if ( spellErrorArgs.Action == SpellErrorAction.Replace &&
					 error.CheckedWord != spellErrorArgs.ReplaceWord )
				{
					// fix misspelling
					this.spellCheckTargetImplementation.Replace( error.StartIndex, error.CheckedWord.Length, spellErrorArgs.ReplaceWord );
					replacementLengthChange += spellErrorArgs.ReplaceWord.Length - error.CheckedWord.Length;
				}
				else
				{
					this.AddUnderlinedError( new UnderlinedError( this.spellChecker, error, this ) );
				}
			}
		}

		/// <summary>
		/// Helper method for updating individual errors and underlined errors
		/// with new positions.
		/// </summary>
		/// <param name="currentText">Latest text.</param>
		/// <param name="change">The change.</param>
		/// <param name="error">Error to be updated.</param>
		private static bool UpdateErrorWithChanges( string currentText, TextChangeInfo change, Error error )
		{
			// if the error starts after a change, move it over accordingly
			if ( change.StartChangeIndex < error.StartIndex )
			{
				// underlines changed index by magnitude of change
				error.StartIndex += change.Magnitude;
						
				// check if underline is not attached to a word
				if ( error.StartIndex < change.StartChangeIndex ||
					currentText.Length <= error.StartIndex )
				{
					return false;
				}
			}
			// if the start of a change occurs on the last char of error
			// the underline may need to be modified
			else if ( change.StartChangeIndex - 1 <= error.EndIndex )
			{
				// change underline end to accommodate for changes
				error.SetEndIndex( Math.Min( Math.Max( change.StartChangeIndex, error.EndIndex + change.Magnitude ), currentText.Length - 1 ) );
						
				// A range of one character or less is dropped.
				if ( error.EndIndex <= error.StartIndex )
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Updates the existing underlines with respect to changes in the spell 
		/// check target's text.
		/// </summary>
		private void UpdateUnderlinesWithChanges( )
		{
			string newText = this.spellCheckTargetImplementation.Text;
			TextChangeInfo change = TextChangeInfo.GetChange( newText, this.lastReevaluateText );

			// suppress repainting of underlines
			bool beginUpdateOccurred = !this.isUpdating;
			if ( beginUpdateOccurred )
			{
				this.BeginUpdate( );
			}

			// updated last reevaluated text
			this.lastReevaluateText = newText;

			// do index stuff
			for ( int i = 0; i < this.underlinedErrors.Count && i >= 0; i++ )
			{
				UnderlinedError error = this.underlinedErrors[ i ];

				// update underlined error, if it's not visible anymore get rid of it
				if ( false == UpdateErrorWithChanges( newText, change, error.Error ) ) 
				{
					// The index is stepped back after RemoveAt so that the item that moved into
					// slot i is not skipped.
					this.underlinedErrors.RemoveAt( i-- );
				}
			}

			// update excluded word if one exists
			if ( this.excludedError != null && 
				 false == UpdateErrorWithChanges( newText, change, excludedError ) )
			{
				this.excludedError = null;
			}

			// restore repainting of underlines
			if ( beginUpdateOccurred )
			{
				this.EndUpdate( );
			}
		}

		#region Event Handlers

		/// <summary>
		/// Paints underlines in spell checkee when it paints itself
		/// </summary>
		/// <param name="sender">Spell check target</param>
		/// <param name="e">Ignored</param>
		private void spellCheckee_ControlPaint( object sender, EventArgs e )
		{
			// don't mess with paint if drag scrolling
			if ( this.inScroll && !this.middleScroll )
				return;

			// repaint everything
			if ( middleScroll )
			{
				// During a middle-button scroll, the bitmap is rebuilt and drawn without calling
				// Control.Refresh from inside the control's own paint.
				this.FullPaint( false );
			}
			// draw the underlines after spellCheckee Paints itself
			else if ( this.repaintInPaint )
			{
				this.DrawUnderlinesImageToControl( );
			}
		}

		/// <summary>
		/// Paints underlines during font changes
		/// </summary>
		/// <param name="sender">Spell check target</param>
		/// <param name="e">Ignored</param>
		private void spellCheckee_FormatChanged( object sender, EventArgs e )
		{
			this.FullPaint( true );
		}

		/// <summary>
		/// Queues up a spell check of text set before the control had a window.
		/// </summary>
		/// <param name="sender">Spell check target</param>
		/// <param name="e">Ignored</param>
		private void spellCheckee_HandleCreated( object sender, EventArgs e )
		{
			this.PostSpellCheckRequest( );
		}

		/// <summary>
		/// Draws underlines and checks last word if left.
		/// </summary>
		/// <param name="sender">Spell check target</param>
		/// <param name="e">Ignored</param>
		private void spellCheckee_Leave( object sender, EventArgs e )
		{
			this.DrawUnderlinesImageToControl( );
			this.AddExcludedErrorIfUserHasLeftIt( );
		}

		/// <summary>
		/// Marks the spell checkee as scrolling when a navigation key is pressed.
		/// </summary>
		/// <param name="sender">Spell check target</param>
		/// <param name="e">Specifies which key is pressed.</param>
		private void spellCheckee_KeyDown( object sender, KeyEventArgs e )
		{
			
			// user is scrolling text use drag-scroll paint
			if ( e.KeyCode == Keys.Up || 
				e.KeyCode == Keys.Down ||
				e.KeyCode == Keys.Left || 
				e.KeyCode == Keys.Right ||
				e.KeyCode == Keys.Prior ||
				e.KeyCode == Keys.Next ||
				e.KeyCode == Keys.Return)
			{
				// These keys, including Return, suppress drawing in paint until KeyUp restores a
				// full paint.
				this.inScroll = true;
			}
			else // cause spell checkee to repaint non-blank when key is pressed
			{
				this.inScroll = false;
			}
		}

		/// <summary>
		/// Restores spell checkee to full painting when key is released.  Also
		/// checks if the caret has moved off of the misspelled word and checks
		/// the word if so.
		/// </summary>
		/// <param name="sender">Spell check target.</param>
		/// <param name="e">Ignored</param>
		private void spellCheckee_KeyUp( object sender, KeyEventArgs e )
		{
			if ( e.KeyCode == Keys.Up ||
				e.KeyCode == Keys.Down ||
				e.KeyCode == Keys.Left ||
				e.KeyCode == Keys.Right ||
				e.KeyCode == Keys.Prior ||
				e.KeyCode == Keys.Next ||
				e.KeyCode == Keys.End ||
				e.KeyCode == Keys.Home )
			{
				// Navigation keys can move the caret off the excluded word.
				this.AddExcludedErrorIfUserHasLeftIt( );
			}
			
			this.inScroll = false;
			this.FullPaint( true );
		}

		/// <summary>
		/// Toggles middle-drag-scroll on and off
		/// </summary>
		/// <param name="sender">Spell check target</param>
		/// <param name="e">Specifies which mouse button is pressed.</param>
		private void spellCheckee_MouseDown( object sender, MouseEventArgs e )
		{
			// toggle spellcheck control paint
			if ( sender == this.spellCheckTargetImplementation.Control &&
				e.Button == MouseButtons.Middle )
			{
				// Each middle click toggles scroll mode, so a second click ends it.
				this.middleScroll = !this.middleScroll;
			}
		}
		
		/// <summary>
		/// Sends final word left of caret off for spell checking if the user
		/// has moved off of it.  Also restores spell checker to paint mode directly
		/// on its surface.
		/// </summary>
		/// <param name="sender">Spell check target.</param>
		/// <param name="e">Specifies which mouse button was pressed.</param>
		private void spellCheckee_MouseUp( object sender, MouseEventArgs e )
		{
			this.AddExcludedErrorIfUserHasLeftIt( );

			// restore spellChecker to full paint mode
			if ( e.Button == MouseButtons.Left &&
				sender == this.spellCheckTargetImplementation.Control )
			{
				this.inScroll = false;
				this.FullPaint( true );
			}
		}

		/// <summary>
		/// Treats a mouse wheel turn as a scroll and repaints once the
		/// scroll has completed.
		/// </summary>
		/// <param name="sender">Spell check target.</param>
		/// <param name="e">Ignored</param>
		private void spellCheckee_MouseWheel( object sender, MouseEventArgs e )
		{
			// don't paint as the drag scroll is doing it
			this.spellCheckee_Scrolled( this, new ScrolledEventArgs( Orientation.Vertical, false ) );

			// spawn off a thread
			Thread scrollThread = new Thread( new ThreadStart( this.DelayScroll ) );
			// The wheel is handled as the start of a scroll. A worker thread repaints after a 200
			// ms sleep so the scroll has finished first.
			scrollThread.Start( );
		}

		/// <summary>
		/// Re-paints screen on resize.
		/// </summary>
		/// <param name="sender">Spell check target.</param>
		/// <param name="e">Ignored</param>
		private void spellCheckee_Resize( object sender, EventArgs e )
		{
			// see if amount of text has grown
			if ( this.spellCheckTargetImplementation.Text == this.lastReevaluateText )
			{
				// no, just reevaluate positions and repaint
				this.FullPaint( true );
			}
		}

		/// <summary>
		/// Keeps track of scroll.
		/// </summary>
		/// <param name="sender">Spell check target.</param>
		/// <param name="e">Specifies whether scroll is end of toggling off drag scroll.</param>
		private void spellCheckee_Scrolled( object sender, ScrolledEventArgs e )
		{
			// determine if the scrolling's over
			this.inScroll = !e.IsScrollEnd;
			this.FullPaint( true );
		}
		
		/// <summary>
		/// Updates the underlines and queues up a spell check.
		/// </summary>
		/// <param name="sender">Spell check target</param>
		/// <param name="e">Ignored</param>
		private void spellCheckee_TextChanged(object sender, EventArgs e)
		{
			// Positions are updated first so existing underlines follow the edit at once. A
			// spelling check is then scheduled after the typing pause.
			this.UpdateUnderlinesWithChanges( );
			this.PostSpellCheckRequest( );
		}
		#endregion

		#endregion

		#region internal properties

		/// <summary>
		/// True if the manager was created internally by the derived spell
		/// checker.
		/// </summary>
		internal bool CreatedInternally
		{
			get
			{
				return this.createdInternally;
			}
		}
		#endregion
		
		#region public properties

		/// <summary>
		/// Gets or sets whether the AsYouTypeManager is enabled.
		/// </summary>
		public bool Enabled
		{
			get
			{
				return this.enabled;
			}

			set
			{
				// Acting only on a change keeps handlers from being attached twice.
				if ( this.enabled != value )
				{
					this.enabled = value;
					if ( this.enabled )
					{
						this.EnableWatching( );
					}
					else
					{
						this.DisableWatching( );
					}
				}
			}
		}

		/// <summary>
		/// True if the manager has been disposed.
		/// </summary>
		public bool IsDipsosed
		{
			get
			{
				return this.isDisposed;
			}
		}

		/// <summary>
		/// Gets the underlines collection.
		/// </summary>
		public UnderlinedErrorCollection UnderlinedErrors
		{
			get
			{
				return this.underlinedErrors;
			}
		}
		#endregion
	}
}
