namespace Infragistics.Win.UltraWinSpellChecker
{
	/// <summary>
	/// Manages whether or not events are fired.
	/// </summary>
	public class SpellCheckerEventManager	: Infragistics.Shared.EventManagerBase
	{
		private UltraSpellChecker ultraSpellChecker;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="ultraSpellChecker">The spell checker.</param>
		public SpellCheckerEventManager(UltraSpellChecker ultraSpellChecker)
			: base( 8 ) // count of events
		{
			this.ultraSpellChecker = ultraSpellChecker;
		}

		internal UltraSpellChecker SpellChecker 
		{
			get { return this.ultraSpellChecker; }
		}

		/// <summary>
		/// Returns whether event is being fired or not.
		/// </summary>
		/// <param name="eventid">Identifier used to determine which event is being queried.</param>
		/// <returns>Whether the specified event is being fired or not.</returns>
		public bool InProgress( SpellCheckerEventIds eventid )
		{
			// True while the event's handlers are running, as tracked by IncrementInProgress and
			// DecrementInProgress.
			return base.InProgress( (int)eventid );
		}

		/// <summary>
		/// Returns whether or not a particular event(s) are enabled.  If any events are enabled then
		/// the result will be <c>true</c>.
		/// </summary>
		/// <param name="eventid">Identifier used to determine which event(s) are being queried.</param>
		/// <returns>Whether or not a particular event(s) are enabled.</returns>
		public bool IsEnabled( SpellCheckerEventIds eventid )
		{
			return base.IsEnabled( (int)eventid );
		}

		/// <summary>
		/// Enables or disables a particlar event.
		/// </summary>
		/// <param name="eventid">Identifier used to determine which events to be enabled or disabled.</param>
		/// <param name="enabled"><c>true</c> if the event should be enabled and <c>false</c> to disable it.</param>
		public void SetEnabled( SpellCheckerEventIds eventid, bool enabled )
		{
			base.SetEnabled( (int)eventid, enabled );
		}

		/// <summary>
		/// Returns whether or not a group's events are enabled.
		/// </summary>
		/// <param name="group">The group of events to query.</param>
		/// <returns>True if all events for the specified group are enabled.</returns>
		public bool IsEnabled( SpellCheckerEventGroups group )
		{
			// Only AllEvents is recognized. Every other group reports false.
			switch (group)
			{
				case SpellCheckerEventGroups.AllEvents:
					return base.AllEventsEnabled;
				default:
					return false;
			}
		}

		/// <summary>
		/// Sets whether or not a group's events are enabled.
		/// </summary>
		/// <param name="group">The group of events to query.</param>
		/// <param name="enabled">Indicates whether the event should be enabled.</param>
		public void SetEnabled( SpellCheckerEventGroups group, bool enabled )
		{
			// Groups other than AllEvents are silently ignored.
			switch (group)
			{
				case SpellCheckerEventGroups.AllEvents:
					base.AllEventsEnabled = enabled;
					break;
			}
		}

		/// <summary>
		/// Increments the inProgress counter.
		/// </summary>
		/// <param name="eventid">Identifier used in determining which event is being fired.</param>
		internal void IncrementInProgress( SpellCheckerEventIds eventid )
		{
			// Each call must be paired with DecrementInProgress, even when a handler throws, or
			// InProgress stays true.
			base.IncrementInProgress( (int)eventid );
		}

		/// <summary>
		/// Decrements the inProgress counter.
		/// </summary>
		/// <param name="eventid">Identifier used in determining which event has been fired.</param>
		internal void DecrementInProgress( SpellCheckerEventIds eventid )
		{
			base.DecrementInProgress( (int)eventid );
		}

		internal bool CanFireEvent( SpellCheckerEventIds eventid )
		{
			// Depends only on the enabled flag. An event already in progress may still fire again.
			return this.IsEnabled( eventid );
		}
	}
}
