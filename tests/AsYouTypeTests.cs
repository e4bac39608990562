/*
 * Tests the as-you-type path on real, shown forms. Enabling a text box's settings makes the spell
 * checker create an AsYouTypeManager, stored in managersByTarget, which is expected to find errors
 * once messages are pumped. The manager is expected to keep its underlines ordered by start index,
 * shift them when text is inserted, and paint red squiggles that the tests detect by reading
 * screen pixels. ShowForm and Pump are shared with DialogTests. Further tests cover how
 * SpellCheckBehavior and Dispose act only on managers the component created, and how the designer
 * rebuilds and serializes SpellCheckerSettings.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Infragistics.Win.UltraWinSpellChecker;
using Xunit;

public class AsYouTypeTests
{
	/// <summary>
	/// Puts the text box in a visible form and waits until the form reports Visible, so that
	/// character positions and screen captures refer to painted content; the caller owns and
	/// disposes the form.
	/// </summary>
	internal static Form ShowForm( TextBoxBase textBox )
	{
		Form form = new Form( );
		form.ClientSize = new Size( 400, 200 );
		textBox.Multiline = true;
		textBox.Bounds = new Rectangle( 10, 10, 380, 180 );
		form.Controls.Add( textBox );
		form.Show( );
		Pump( ( ) => form.Visible );
		return form;
	}

	internal static void Pump( Func<bool> condition )
	{
		// Runs the message loop at most 100 times with 20 ms sleeps, about 2 s, and stops early
		// once the condition holds; Pump( ( ) => false ) therefore always waits the full time.
		for ( int i = 0; i < 100 && !condition( ); i++ )
		{
			Application.DoEvents( );
			Thread.Sleep( 20 );
		}
		// This last DoEvents runs even when the condition held at once, so pending messages are
		// handled at least once.
		Application.DoEvents( );
	}

	static int RedPixelsUnder( TextBoxBase textBox, int start, int end )
	{
		// The strip starts at the screen point of character start and is as wide as the x distance
		// to character end, so end must lie to the right of start on the same line or the bitmap
		// width is not positive.
		Point left = textBox.PointToScreen( textBox.GetPositionFromCharIndex( start ) );
		Point right = textBox.PointToScreen( textBox.GetPositionFromCharIndex( end ) );
		// Font.Height + 4 rows leaves room below the glyphs where the squiggle is drawn.
		using ( Bitmap bitmap = new Bitmap( right.X - left.X, textBox.Font.Height + 4 ) )
		{
			using ( Graphics graphics = Graphics.FromImage( bitmap ) )
				graphics.CopyFromScreen( left, Point.Empty, bitmap.Size );

			int count = 0;
			for ( int x = 0; x < bitmap.Width; x++ )
				for ( int y = 0; y < bitmap.Height; y++ )
				{
					Color color = bitmap.GetPixel( x, y );
					// Counts only strongly red pixels, such as those of Pens.Red, and not black
					// text or a white background.
					if ( color.R > 200 && color.G < 80 && color.B < 80 )
						count++;
				}
			return count;
		}
	}

	[ Theory ]
	[ InlineData( typeof( TextBox ) ) ]
	[ InlineData( typeof( RichTextBox ) ) ]
	public void MisspelledWordsAreUnderlinedAndFollowEdits( Type textBoxType )
	{
		TextBoxBase textBox = (TextBoxBase)Activator.CreateInstance( textBoxType );
		using ( Form form = ShowForm( textBox ) )
		using ( UltraSpellChecker spellChecker = CheckingTests.NewSpellChecker( ) )
		{
			spellChecker.SetSpellCheckerSettings( textBox, new SpellCheckerSettings( true ) );
			textBox.Text = "This is a tset of the speling";
			AsYouTypeManager manager = (AsYouTypeManager)spellChecker.managersByTarget[ textBox ];
			// In "This is a tset of the speling", "tset" starts at 10 and "speling" at 22.
			Pump( ( ) => manager.UnderlinedErrors.Count == 2 );
			Assert.Equal( new[] { 10, 22 }, manager.UnderlinedErrors.Cast<UnderlinedError>( ).Select( u => u.Error.StartIndex ) );

			// red squiggles under exactly the misspelled words
			Assert.True( RedPixelsUnder( textBox, 10, 14 ) > 5 );
			Assert.True( RedPixelsUnder( textBox, 22, 28 ) > 5 );
			// The ranges 0..10 and 15..22 cover "This is a " and "of the ", which hold no errors.
			Assert.Equal( 0, RedPixelsUnder( textBox, 0, 10 ) + RedPixelsUnder( textBox, 15, 22 ) );

			// Prepending four characters is expected to move both underlines by 4, 10 to 14 and 22
			// to 26, without any pumping.
			textBox.Text = "Oh. " + textBox.Text;
			Assert.Equal( new[] { 14, 26 }, manager.UnderlinedErrors.Cast<UnderlinedError>( ).Select( u => u.Error.StartIndex ) );
			// Character 16 lies inside "tset" (14..17); the point is nudged by (1, 3) to land
			// inside that character.
			Point insideTset = textBox.GetPositionFromCharIndex( 16 );
			Assert.Equal( "tset", manager.GetErrorAtPoint( new Point( insideTset.X + 1, insideTset.Y + 3 ) ).Error.CheckedWord );

			// Disabling the settings is expected to clear the underlines at once; after Refresh
			// and a full pump no red remains under "tset".
			spellChecker.GetSpellCheckerSettings( textBox ).Enabled = false;
			Assert.Empty( manager.UnderlinedErrors );
			manager.Refresh( );
			Pump( ( ) => false );
			Assert.Equal( 0, RedPixelsUnder( textBox, 14, 18 ) );

			// a wheel turn whose form closes before the scroll's delayed repaint
			spellChecker.GetSpellCheckerSettings( textBox ).Enabled = true;
			// OnMouseWheel is protected, so reflection calls it; a delta of -120 is one notch
			// down.
			typeof( Control ).GetMethod( "OnMouseWheel", BindingFlags.NonPublic | BindingFlags.Instance ).Invoke( textBox, new object[] { new MouseEventArgs( MouseButtons.None, 0, 1, 1, -120 ) } );
			form.Close( );
			// No assertion follows: the wheel turn, the close, the sleep and the disposes at the
			// end of the using blocks must all finish without throwing.
			Thread.Sleep( 400 );
		}
	}

	[ Fact ]
	public void SpellErrorHandlerReplacesTheWordInsteadOfUnderliningIt( )
	{
		TextBox textBox = new TextBox( );
		using ( Form form = ShowForm( textBox ) )
		using ( UltraSpellChecker spellChecker = CheckingTests.NewSpellChecker( ) )
		{
			// The handler replaces only "tset" and leaves "speling" to be underlined.
			spellChecker.SpellError += ( sender, e ) =>
			{
				if ( e.Error.CheckedWord == "tset" )
				{
					e.Action = SpellErrorAction.Replace;
					e.ReplaceWord = "test";
				}
			};
			// Enabling through the settings object that GetSpellCheckerSettings returns is
			// expected to create the manager, as SetSpellCheckerSettings did in the previous test.
			spellChecker.GetSpellCheckerSettings( textBox ).Enabled = true;
			textBox.Text = "This is a tset of the speling";
			AsYouTypeManager manager = (AsYouTypeManager)spellChecker.managersByTarget[ textBox ];
			Pump( ( ) => manager.UnderlinedErrors.Count > 0 );
			// The first pump waits for any underline; this one waits the full time so the
			// replacement can reach the text.
			Pump( ( ) => false );
			Assert.Equal( "This is a test of the speling", textBox.Text );
			// "tset" and "test" have the same length, so "speling" still starts at 22.
			Assert.Equal( 22, manager.UnderlinedErrors.Cast<UnderlinedError>( ).Single( ).Error.StartIndex );
		}
	}

	[ Fact ]
	public void BehaviorAndDisposeSwitchOnlyTheManagersTheComponentCreated( )
	{
		TextBox textBox = new TextBox( ), other = new TextBox( );
		using ( Form form = ShowForm( textBox ) )
		{
			UltraSpellChecker spellChecker = CheckingTests.NewSpellChecker( );
			spellChecker.SpellCheckBehavior = SpellCheckBehavior.Dialog;
			spellChecker.GetSpellCheckerSettings( textBox ).Enabled = true;
			// With Dialog behavior no manager is created even though the settings are enabled.
			Assert.Empty( spellChecker.managersByTarget );

			spellChecker.SpellCheckBehavior = SpellCheckBehavior.AsYouType;
			AsYouTypeManager manager = (AsYouTypeManager)spellChecker.managersByTarget[ textBox ];
			Assert.True( manager.Enabled );
			spellChecker.SpellCheckBehavior = SpellCheckBehavior.Dialog;
			Assert.False( manager.Enabled );

			AsYouTypeManager callers = new AsYouTypeManager( spellChecker, other );
			spellChecker.Dispose( );
			Assert.True( manager.IsDipsosed );
			Assert.False( callers.IsDipsosed );
		}
	}

	[ Fact ]
	public void DesignerRebuildsSettingsAndReadsTheirTextFromResources( )
	{
		SpellCheckerSettings settings = new SpellCheckerSettings( true );
		// Converting to an InstanceDescriptor is what designer code generation uses; invoking it
		// rebuilds an equal object.
		InstanceDescriptor descriptor = (InstanceDescriptor)TypeDescriptor.GetConverter( settings ).ConvertTo( settings, typeof( InstanceDescriptor ) );
		SpellCheckerSettings rebuilt = (SpellCheckerSettings)descriptor.Invoke( );
		Assert.True( rebuilt.Enabled );
		Assert.Equal( "Enabled = True", rebuilt.ToString( ) );
		PropertyDescriptor enabled = TypeDescriptor.GetProperties( rebuilt )[ "Enabled" ];
		// Category and description are expected to come from resources as these exact strings.
		Assert.Equal( "Behavior", enabled.Category );
		Assert.Equal( "Indicates whether the spell checker is enabled.", enabled.Description );

		// the extender property as designer code sets, serializes and resets it
		TextBox textBox = new TextBox( );
		using ( Form form = ShowForm( textBox ) )
		using ( UltraSpellChecker spellChecker = CheckingTests.NewSpellChecker( ) )
		{
			spellChecker.SetSpellCheckerSettings( textBox, rebuilt );
			Assert.True( spellChecker.ShouldSerializeSpellCheckerSettings( textBox ) );
			// Reset returns the settings to their default, which is not serialized and leaves the
			// manager disabled.
			spellChecker.ResetSpellCheckerSettings( textBox );
			Assert.False( spellChecker.ShouldSerializeSpellCheckerSettings( textBox ) );
			Assert.False( ( (AsYouTypeManager)spellChecker.managersByTarget[ textBox ] ).Enabled );
		}
	}
}
