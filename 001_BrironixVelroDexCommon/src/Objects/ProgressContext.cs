using Brironix.VelroDex.Common.Interfaces;
using Brironix.VelroDex.Common.Objects.Enumerations;
using System;
using System.ComponentModel;

namespace Brironix.VelroDex.Common.Objects
{
	public class ProgressContext : INotifyPropertyChanged, IProgressSink
	{
		#region Public Events

		/// <summary>
		/// Raised when the total progress changes
		/// </summary>
		public event EventHandler<decimal> ProgressChanged;

		/// <summary>
		/// Standard implementation of INotifyPropertyChanged
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Can be raised if the progress context supports cancelling this
		/// </summary>
		public event EventHandler Cancel;

		/// <summary>
		/// Raised when process is finished (value equals maximum)
		/// </summary>
		public event EventHandler ProcessFinished;

		#endregion Public Events

		#region Constructors

		/// <summary>
		/// Standard constructor specifying the Title of the progress and the Maximum value.
		/// </summary>
		/// <param name="title">Title of the progress</param>
		/// <param name="MaxValue">Maximum value</param>
		public ProgressContext( string title, int MaxValue )
		{
			// Maximum is assigned after Title, so PropertyChanged and ProgressChanged can already
			// fire during construction.
			Title = title;
			Maximum = MaxValue;
		}

		#endregion Constructors

		#region Public Properties

		/// <summary>
		/// Title of the progress
		/// </summary>
		public string Title { get; set; }

		/// <summary>
		/// Current progress value (value / maximum)
		/// </summary>
		public decimal Progress
		{
			// Reading Progress also sets Status, so Status is only current after Progress has been
			// read. Once Aborted, Status is never changed here again.
			get
			{
				try
				{
					// Maximum is converted to decimal so the division is not whole-number
					// division: Value 25 and Maximum 200 give 0.125.
					progress = ( decimal )Value / ( decimal )Maximum;
				}
				catch ( DivideByZeroException )
				{
					// A Maximum of 0 gives progress 0 instead of throwing.
					progress = 0M;
				}

				if ( progress == 0M && Status != ProgressStatus.Aborted )
				{
					Status = ProgressStatus.NotStarted;
				}
				else if ( progress > 0 && progress < 1 && Status != ProgressStatus.Aborted )
				{
					Status = ProgressStatus.Running;
				}
				else if ( Status != ProgressStatus.Aborted )
				{
					// A ratio of 1 or more counts as Finished.
					Status = ProgressStatus.Finished;
				}
				return progress;
			}
		}

		/// <summary>
		/// Status of the progress
		/// </summary>
		public ProgressStatus Status { get; private set; }

		/// <summary>
		/// Detailed progress description
		/// </summary>
		public string Details
		{
			get
			{
				return details;
			}
			set
			{
				if ( details != value )
				{
					details = value;
					OnPropertyChanged( nameof ( Details ) );
					// Progress is announced as well so that bound views re-read it and Status with
					// it.
					OnPropertyChanged( nameof ( Progress ) );
					ProgressChanged?.Invoke( this, Progress );
				}
			}
		}

		#endregion Public Properties

		#region Public Methods

		/// <summary>
		/// Abort current progress and raise Cancel event
		/// </summary>
		public void Abort()
		{
			// Cancel handlers run before Status becomes Aborted, so they still see the earlier
			// status.
			Cancel?.Invoke( this, null );
			Status = ProgressStatus.Aborted;
		}

		#endregion Public Methods

		#region Private Fields

		private string details;

		/// <summary>
		/// Stored as decimal for the Progress division; the Maximum property exposes it as int.
		/// </summary>
		private decimal maximum;

		private int val;

		private decimal progress;

		#endregion Private Fields

		#region Public Properties

		/// <summary>
		/// Maximum value
		/// </summary>
		public int Maximum
		{
			get
			{
				return ( int )maximum;
			}
			set
			{
				if ( maximum != value )
				{
					maximum = value;
					OnPropertyChanged( nameof ( Maximum ) );
					OnPropertyChanged( nameof ( Progress ) );
					ProgressChanged?.Invoke( this,Progress );
				}
			}
		}

		/// <summary>
		/// Current progress value
		/// </summary>
		public int Value
		{
			get
			{
				return val;
			}
			set
			{
				if ( val != value )
				{
					val = value;
					OnPropertyChanged( nameof ( Value ) );
					OnPropertyChanged( nameof ( Progress ) );
					ProgressChanged?.Invoke( this, Progress );
					// This fires only when Value changes to equal Maximum. Raising or lowering
					// Maximum to meet Value does not fire it.
					if ( value == Maximum )
					{
						ProcessFinished?.Invoke( this, EventArgs.Empty );
					}
				}
			}
		}

		#endregion Public Properties

		#region Private Methods

		private void OnPropertyChanged( string propertyName )
		{
			PropertyChanged?.Invoke( this, new PropertyChangedEventArgs( propertyName ) );
		}

		#endregion Private Methods
	}
}
