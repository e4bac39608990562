using System;
using System.IO;
using System.Windows.Forms;
using Infragistics.Win.UltraWinSpellChecker;

// A form with a TextBox checked by the spell checker: as you type, or through the dialog.
static class Program
{
	[ STAThread ]
	static void Main( string[] args )
	{
		Form form = new Form( );
		form.Text = "Spell checker example";
		form.ClientSize = new System.Drawing.Size( 480, 300 );

		TextBox textBox = new TextBox( );
		textBox.Multiline = true;
		textBox.SetBounds( 10, 10, 460, 240 );

		CheckBox asYouType = new CheckBox( );
		asYouType.Text = "Check as you type";
		asYouType.Checked = true;
		asYouType.SetBounds( 10, 262, 200, 26 );

		Button spelling = new Button( );
		spelling.Text = "Spelling...";
		spelling.SetBounds( 370, 262, 100, 26 );

		UltraSpellChecker spellChecker = new UltraSpellChecker( );
		spellChecker.ContainingControl = form;
		spellChecker.DictionaryFile = args.Length > 0 ? args[ 0 ] : "/usr/share/hunspell/en_US.dic";
		spellChecker.UserDictionaryFile = Path.Combine( AppDomain.CurrentDomain.BaseDirectory, "user.dic" );
		// once the text box has its window, which the as-you-type check posts its work to
		form.Load += delegate { spellChecker.SetSpellCheckerSettings( textBox, new SpellCheckerSettings( true ) ); };
		spellChecker.NoErrorsFound += delegate { MessageBox.Show( form, "No spelling errors were found.", form.Text ); };

		asYouType.CheckedChanged += delegate
		{
			spellChecker.SpellCheckBehavior = asYouType.Checked ? SpellCheckBehavior.AsYouType : SpellCheckBehavior.Dialog;
		};
		spelling.Click += delegate { spellChecker.Check( textBox ); };

		form.Controls.AddRange( new Control[] { textBox, asYouType, spelling } );
		Application.Run( form );
	}
}
