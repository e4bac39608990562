using System;
using System.Globalization;
using System.ComponentModel;
using Infragistics.Shared;
using System.Reflection;
using System.ComponentModel.Design.Serialization;
using System.Diagnostics;

namespace Infragistics.Win.UltraWinSpellChecker
{
	/// <summary>
	/// Provides a collection of properties that control how the Infragistics Spell Checker functions.
	/// </summary>
	[ TypeConverter( typeof( SpellCheckerSettingsConverter ) ),
      DebuggerDisplay( "{ToString(),nq}" ) ]
	public class SpellCheckerSettings : SubObjectBase
	{		
		private const bool DEFAULT_enabled = false;

		[ DebuggerBrowsable( DebuggerBrowsableState.Never ) ]
        private bool enabled;	

		/// <summary>
		/// Null when created through a public constructor. Enabled changes then notify no one.
		/// </summary>
		internal UltraSpellChecker spellChecker;

        #region Constructors

        /// <summary>
		/// Initializes a new instance of the <see cref="SpellCheckerSettings"/> class
		/// with the enabled set to false.
		/// </summary>
		public SpellCheckerSettings( ) : this( false )
		{
		}

		internal SpellCheckerSettings( UltraSpellChecker spellChecker )
			: this( false, spellChecker )
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SpellCheckerSettings"/> class
		/// with the ability to set Enabled.
		/// </summary>
		/// <param name="enabled">Indicates whether the spell checker should be Enabled.</param>
		public SpellCheckerSettings( bool enabled )
		{
			this.enabled = enabled;
		}

		internal SpellCheckerSettings( bool enabled, UltraSpellChecker spellChecker )
			: this( enabled )
		{
			this.spellChecker = spellChecker;
		}

		#endregion // Constructors
		
		#region SubObjectBase Members

		/// <summary>
		/// Overridden. Returns a string that can be used to identify the property in a
		/// PropertyGrid control.
		/// </summary>
		/// <returns>A categorized string used to identify this object.</returns>
        public override string ToString()
        {
            // Shows the enabled value as the object's summary text in a PropertyGrid.
            return SR.GetString("SpellCheckerSettingsToStringLiteral", this.enabled);
        }

        #endregion
		
        #region Public Methods

        #region ShouldSerialize

		/// <summary>
		/// Returns whether any values have been changed from 
		/// their defaults and hence require serialization.
		/// </summary>
		/// <returns>Returns whether any values have been changed from 
		/// their defaults and hence require serialization.</returns>
		public bool ShouldSerialize()
		{
			// Enabled defaults to false, so only true is worth serializing.
			return this.Enabled;
		}

        #endregion

        #region Reset

		/// <summary>
		/// Reinitializes the object back to its default properties.
		/// </summary>
		public void Reset()
		{
			// Goes through the property so the owning spell checker is notified of the change.
			Enabled = false;
		}


		#endregion

        #endregion

        #region Properties

        #region Enabled

		/// <summary>
		/// Indicates whether the spell checker is enabled.
		/// </summary>
        /// <remarks>By default, this property is false.</remarks>
        /// <seealso cref="UltraSpellChecker.SpellCheckBehavior"/>
		[ LocalizedDescription("LD_SpellCheckerSettings_P_Enabled") ]
		[ DefaultValue( false )]
		[ LocalizedCategory("LC_Behavior")]
		public bool Enabled
		{
			get { return this.enabled; }
			set	
			{
				// Notifies only on an actual change. Setting the same value does nothing.
				if ( this.enabled != value )
				{
					this.enabled = value;
					if ( null != this.spellChecker )
						this.spellChecker.NotifyEnabledChanged( this );
				}
			}
		}

		#endregion

        #endregion

    }

    #region SpellCheckerSettingsConverter

	/// <summary>
	/// Converts the <see cref="SpellCheckerSettings"/> specification to and from a string.
	/// </summary>
	public sealed class SpellCheckerSettingsConverter : ExpandableObjectConverter 
	{
		/// <summary>
		/// Returns whether values can be converted to the specified type.
		/// </summary>
		/// <param name="context">An <see cref="ITypeDescriptorContext"/> that supplies contextual information.</param>
		/// <param name="destinationType">The destination type to be converted to.</param>
		/// <returns>True if the destinationType is <see cref="InstanceDescriptor"/>.</returns>
		public override bool CanConvertTo( ITypeDescriptorContext context, Type destinationType )
		{
			if ( destinationType == typeof(InstanceDescriptor) )
				return true;

			return base.CanConvertTo (context, destinationType);
		}

		/// <summary>
		/// Converts a <see cref="SpellCheckerSettings"/> into the specified type.
		/// </summary>
		/// <param name="context">An <see cref="ITypeDescriptorContext"/> that supplies contextual information.</param>
		/// <param name="culture">A <see cref="CultureInfo"/>.</param>
		/// <param name="value">The <see cref="SpellCheckerSettings"/> specification to be converted.</param>
		/// <param name="destinationType">The type to be converted to.</param>
		/// <returns>If the destinationType is<see cref="InstanceDescriptor"/> an <see cref="InstanceDescriptor"/> instance is returned;
		/// otherwise the default implementation is called and the value is returned.</returns>
        public override object ConvertTo( ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType )
        {
			SpellCheckerSettings spellcheckSettings = value as SpellCheckerSettings;

			// The designer rebuilds the settings through the public (bool) constructor, so only
			// Enabled is serialized and the link to a spell checker is not.
			if ( spellcheckSettings != null && destinationType == typeof(InstanceDescriptor) )
			{
				Type objectType = spellcheckSettings.GetType();
				// GetType() rather than typeof: a derived settings type must also expose a public
				// constructor taking a single bool.
				ConstructorInfo ci = objectType.GetConstructor( new Type [] { typeof(bool) } );
				object[] args = new object[ 1 ] { spellcheckSettings.Enabled };

				// True marks the constructor call as a complete description, so no further
				// property assignments are generated.
				return new InstanceDescriptor( ci, args, true );
			}

			return base.ConvertTo( context, culture, value, destinationType );
        }
    }

    #endregion // SpellCheckerSettingsConverter
}
