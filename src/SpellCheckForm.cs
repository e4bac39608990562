using System;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinSpellChecker
{
	/// <summary>
	/// The default spell-check dialog: shows each misspelled word with the dictionary's suggestions.
	/// </summary>
	public class SpellCheckForm : SpellCheckDialogBase
	{
		#region Controls

		private TextBox notInDictionary = new TextBox( );
		private TextBox changeTo = new TextBox( );
		private ListBox suggestions = new ListBox( );
		private Button undoButton;

		#endregion // Controls

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the dialog.
		/// </summary>
		/// <param name="spellCheckTarget">The target of the spell check.</param>
		/// <param name="spellChecker">The spell checker component.</param>
		public SpellCheckForm( object spellCheckTarget, UltraSpellChecker spellChecker )
			: base( spellCheckTarget, spellChecker )
		{
			this.Text = "Spelling";
			this.ClientSize = new Size( 420, 260 );
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MinimizeBox = this.MaximizeBox = this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;

			this.AddControl( new Label( ), "Not in dictionary:", 10, 10, 260, 18 );
			this.AddControl( this.notInDictionary, null, 10, 30, 260, 22 );
			this.notInDictionary.ReadOnly = true;
			this.AddControl( new Label( ), "Change to:", 10, 60, 260, 18 );
			this.AddControl( this.changeTo, null, 10, 80, 260, 22 );
			this.AddControl( new Label( ), "Suggestions:", 10, 110, 260, 18 );
			this.AddControl( this.suggestions, null, 10, 130, 260, 120 );
			this.suggestions.SelectedIndexChanged += new EventHandler( this.suggestions_SelectedIndexChanged );

			this.AddButton( "&Ignore", 10, new EventHandler( this.ignore_Click ) );
			this.AddButton( "I&gnore All", 40, new EventHandler( this.ignoreAll_Click ) );
			this.AddButton( "&Add to Dictionary", 70, new EventHandler( this.add_Click ) );
			this.AddButton( "&Change", 110, new EventHandler( this.change_Click ) );
			this.AddButton( "Change A&ll", 140, new EventHandler( this.changeAll_Click ) );
			this.undoButton = this.AddButton( "&Undo", 180, new EventHandler( this.undo_Click ) );
			this.CancelButton = this.AddButton( "Close", 220, null );
			( (Button)this.CancelButton ).DialogResult = DialogResult.Cancel;

			this.HookUndoContext( );
		}

		#endregion // Constructor

		#region Methods

		/// <summary>
		/// Applies the AppStyling settings of the dialog to its child controls.
		/// </summary>
		/// <param name="control">The dialog.</param>
		/// <param name="useAppStyling">Whether AppStyling resolves the look of the controls.</param>
		/// <param name="styleSetName">The name of the style set.</param>
		public static void SynchAppStyleSettingsOnChildControls( Control control, bool useAppStyling, string styleSetName )
		{
			Infragistics.Win.AppStyling.StyleUtilities.SynchronizeComponentRoleSettingsOnChildren( control, useAppStyling, styleSetName, true );
		}

		private void AddControl( Control control, string text, int x, int y, int width, int height )
		{
			control.Text = text;
			control.Bounds = new Rectangle( x, y, width, height );
			this.Controls.Add( control );
		}

		private Button AddButton( string text, int y, EventHandler click )
		{
			Button button = new Button( );
			this.AddControl( button, text, 285, y, 125, 26 );
			if ( click != null )
				button.Click += click;
			return button;
		}

		/// <summary>
		/// Keeps the Undo button enabled while the undo context can undo.
		/// </summary>
		private void HookUndoContext( )
		{
			this.UndoContext.UndoActionCompleted += new EventHandler( this.UndoContext_Changed );
			this.UndoContext.Undone += new EventHandler( this.UndoContext_Changed );
			this.undoButton.Enabled = this.UndoContext.CanUndo;
		}

		/// <summary>
		/// Overridden. Follows the new undo context that the dialog starts on resuming.
		/// </summary>
		protected override void EnterActiveState( )
		{
			base.EnterActiveState( );
			this.HookUndoContext( );
		}

		/// <summary>
		/// Overridden. Shows the current error and the dictionary's suggestions for it.
		/// </summary>
		protected override void OnCurrentErrorIndexChanged( )
		{
			string word = this.Errors[ this.CurrentErrorIndex ].CheckedWord;
			this.notInDictionary.Text = word;
			this.suggestions.Items.Clear( );
			this.suggestions.Items.AddRange( this.SpellChecker.GetSuggestions( word ) );
			this.changeTo.Text = this.suggestions.Items.Count > 0 ? (string)this.suggestions.Items[ 0 ] : word;
		}

		/// <summary>
		/// Resumes the dialog if an outside edit made it inactive. Returns whether it was active.
		/// </summary>
		private bool ResumeIfInactive( )
		{
			if ( this.IsActive )
				return true;

			this.EnterActiveState( );
			return false;
		}

		#endregion // Methods

		#region Event Handlers

		private void ignore_Click( object sender, EventArgs e )
		{
			if ( this.ResumeIfInactive( ) )
				this.IgnoreCurrentError( );
		}

		private void ignoreAll_Click( object sender, EventArgs e )
		{
			if ( this.ResumeIfInactive( ) )
				this.IgnoreAllMatchingCurrentError( );
		}

		private void add_Click( object sender, EventArgs e )
		{
			if ( this.ResumeIfInactive( ) )
				this.AddCurrentErrorToUserDictionary( );
		}

		private void change_Click( object sender, EventArgs e )
		{
			// a suggestion of the dictionary is known to be correct, a typed word is checked again
			if ( this.ResumeIfInactive( ) )
				this.ChangeCurrentError( this.changeTo.Text, this.suggestions.Items.Contains( this.changeTo.Text ) );
		}

		private void changeAll_Click( object sender, EventArgs e )
		{
			if ( this.ResumeIfInactive( ) )
				this.ChangeAllMatchingCurrentError( this.changeTo.Text, this.suggestions.Items.Contains( this.changeTo.Text ) );
		}

		private void undo_Click( object sender, EventArgs e )
		{
			if ( this.ResumeIfInactive( ) )
				this.UndoContext.Undo( );
		}

		private void suggestions_SelectedIndexChanged( object sender, EventArgs e )
		{
			if ( this.suggestions.SelectedItem != null )
				this.changeTo.Text = (string)this.suggestions.SelectedItem;
		}

		private void UndoContext_Changed( object sender, EventArgs e )
		{
			this.undoButton.Enabled = this.UndoContext.CanUndo;
		}

		#endregion // Event Handlers
	}
}
