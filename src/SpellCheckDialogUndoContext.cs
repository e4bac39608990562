using System;
using System.Collections;
using Infragistics.Win.UltraWinSpellChecker;

namespace Infragistics.Win.UltraWinSpellChecker
{
    /// <summary>
    /// Provides Undo capabilities for a custom SpellCheckDialog.
    /// </summary>
    /// <remarks>
    /// <p class="body">
    /// The following actions are undoable:
    /// <ul>
    /// <li>Change</li>
    /// <li>Change All</li>
    /// <li>Add To Dictionary</li>
    /// <li>Ignore</li>
    /// <li>Ignore All</li>
    /// </ul>
    /// </p>
    /// <seealso cref="SpellCheckDialogUndoContext.Undo"/>
    /// <seealso cref="SpellCheckDialogUndoContext.CanUndo"/>
    /// </remarks>
	public class SpellCheckDialogUndoContext
	{
        /// <summary>
        /// Constructs a new instance of <see cref="SpellCheckDialogUndoContext"/>.
        /// </summary>
		public SpellCheckDialogUndoContext()
		{
			this.undoStack = new Stack();
			this.undoActions = new Stack();
		}

		/// <summary>
		/// Actions added while the context is closed stay pending until the next Open clears them
		/// or the next Close pushes them.
		/// </summary>
		internal void AddAction( SpellCheckDialogBase.UndoAction action )
		{
			this.undoActions.Push( action );
		}

		internal void Close()
		{
			this.isOpen = false;

			// An operation that recorded nothing pushes no group, so it does not consume an Undo.
			// The completion event is still raised.
			if ( this.undoActions.Count > 0 )
				this.undoStack.Push( this.undoActions );

			// start a new Stack for the next set of actions
			this.undoActions = new Stack();

			if ( null != this.UndoActionCompleted )
				this.UndoActionCompleted( this, EventArgs.Empty );
		}

		internal void Open()
		{
			// Discards leftover actions so that each Open–Close pair forms exactly one undo group.
			this.undoActions.Clear();
			this.isOpen = true;
		}

		/// <summary>
		/// Undoes the previous undo-able operation.
		/// </summary>
		/// <seealso cref="SpellCheckDialogUndoContext.CanUndo"/>
		public void Undo()
		{
			// pop the last stack and undo all the actions in the stack
			Stack changeAction = (Stack)this.undoStack.Pop();

			while ( changeAction.Count > 0 )
			{
				// Actions come off in reverse order of recording, which undoes the last change
				// first.
				SpellCheckDialogBase.UndoAction action = (SpellCheckDialogBase.UndoAction)changeAction.Pop();
				action.Undo();
			}

			if ( null != this.Undone )
				this.Undone( this, EventArgs.Empty );
		}

		/// <summary>
		/// Indicates whether an undo-able operation has occurred.
		/// </summary>
		public bool CanUndo
		{
			get
			{
				return this.undoStack.Count > 0; 
			}
		}

		internal bool IsOpen
		{
			get 
			{
				return this.isOpen; 
			}
		}
			
		/// <summary>
		/// Occurs after an undoable action has been applied to the <see cref="SpellCheckDialogBase"/>.
		/// </summary>
        /// <seealso cref="SpellCheckDialogUndoContext.Undone"/>
		public event EventHandler UndoActionCompleted;

		/// <summary>
		/// Occurs after an undo operation has been undone.
		/// </summary>
		/// <seealso cref="SpellCheckDialogUndoContext.Undo"/>
        /// <seealso cref="SpellCheckDialogUndoContext.CanUndo"/>
		public event EventHandler Undone;

		/// <summary>
		/// undoStack holds one Stack of actions per completed operation. undoActions collects the
		/// group in progress.
		/// </summary>
		private Stack undoStack, undoActions;				
		private bool isOpen;
	}
}
