// Stand-in for the outside library's EventManagerBase: per-event enabled flags, an all-events flag
// and in-progress counters.
namespace Infragistics.Shared
{
	/// <summary>
	/// Keeps, for a fixed count of events, whether each is enabled and how many times it is in progress.
	/// </summary>
	public abstract class EventManagerBase
	{
		private bool[] disabled;
		private int[] inProgress;
		private bool allEventsEnabled = true;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="count">The count of events.</param>
		protected EventManagerBase( int count )
		{
			this.disabled = new bool[ count ];
			this.inProgress = new int[ count ];
		}

		/// <summary>
		/// Gets or sets whether events are enabled at all. An event fires only while this and its own flag are true.
		/// </summary>
		public bool AllEventsEnabled
		{
			get { return this.allEventsEnabled; }
			set { this.allEventsEnabled = value; }
		}

		/// <summary>
		/// Returns whether the event's handlers are running.
		/// </summary>
		protected bool InProgress( int eventId )
		{
			return this.inProgress[ eventId ] > 0;
		}

		/// <summary>
		/// Returns whether the event is enabled.
		/// </summary>
		protected bool IsEnabled( int eventId )
		{
			return this.allEventsEnabled && !this.disabled[ eventId ];
		}

		/// <summary>
		/// Enables or disables the event.
		/// </summary>
		protected void SetEnabled( int eventId, bool enabled )
		{
			this.disabled[ eventId ] = !enabled;
		}

		/// <summary>
		/// Counts the event as in progress once more.
		/// </summary>
		protected void IncrementInProgress( int eventId )
		{
			this.inProgress[ eventId ]++;
		}

		/// <summary>
		/// Counts the event as in progress once less.
		/// </summary>
		protected void DecrementInProgress( int eventId )
		{
			this.inProgress[ eventId ]--;
		}
	}
}
