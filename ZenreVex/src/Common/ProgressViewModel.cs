/*
 * A view model that copies progress state from an IProgressProvider into change-notifying
 * properties for binding. UpdateProgress reads the provider's details, description, percentage,
 * progressless flag and elapsed time, and formats the time as hours, minutes and seconds.
 * StartUpdating and StopUpdating set IsWorking and start or stop updateTimer. The provider and the
 * timer must both be assigned before these methods run, since both are dereferenced without
 * checks.
 */
using System.Windows.Threading;
using Common;

namespace ZenreVex.Common
{
	/// <summary>
	/// ViewModel that represents status of some progress.
	/// </summary>
	public partial class ProgressViewModel : ObservableObject
	{
		private IProgressProvider progressProvider;
		private DispatcherTimer updateTimer;

		private static int updateIntervalMs = 500;

		private string progressDetails;
		private string currentOperationDescription;
		private string elapsedTimeString;
		private double progressPercents;
		private bool performingProgresslessOperation;
		private bool isWorking;


		public IProgressProvider IProgressProvider
		{
			get => progressProvider;
			set => progressProvider = value;
		}


		public string ProgressDetails
		{
			get => progressDetails;
			set
			{
				progressDetails = value;
				RaisePropertyChanged(nameof(ProgressDetails));
			}
		}


		public string CurrentOperationDesctription
		{
			get => currentOperationDescription;
			set
			{
				currentOperationDescription = value;
				RaisePropertyChanged(nameof(CurrentOperationDesctription));
			}
		}


		public string ElapsedTimeString
		{
			get => elapsedTimeString;
			set
			{
				elapsedTimeString = value;
				RaisePropertyChanged(nameof(ElapsedTimeString));
			}
		}


		public double ProgressPercents
		{
			get => progressPercents;
			set
			{
				progressPercents = value;
				RaisePropertyChanged(nameof(ProgressPercents));
			}
		}


		public bool PerformingProgresslessOperation
		{
			get => performingProgresslessOperation;
			set
			{
				performingProgresslessOperation = value;
				RaisePropertyChanged(nameof(PerformingProgresslessOperation));
			}
		}


		public bool IsWorking
		{
			get => isWorking;
			set
			{
				isWorking = value;
				RaisePropertyChanged(nameof(IsWorking));
			}
		}


		private void UpdateProgress()
		{
			// Each assignment raises its own PropertyChanged, so one update notifies five
			// properties.
			ProgressDetails = IProgressProvider.ProgressDetails;
			CurrentOperationDesctription = IProgressProvider.CurrentOperationDescription;
			ProgressPercents = IProgressProvider.ProgressPercents;
			PerformingProgresslessOperation = IProgressProvider.PerformingProgresslessOperation;

			var elapsedTime = IProgressProvider.ElapsedTime;

			// The hh format shows only the hours part of the TimeSpan, so 1 day, 2 hours, 3
			// minutes and 4 seconds displays as 02:03:04.
			ElapsedTimeString = elapsedTime.ToString(@"hh\:mm\:ss");
		}


		private void StartUpdating( )
		{
			// IsWorking is raised before the timer starts, so bindings see the working state
			// before any update.
			IsWorking = true;
			updateTimer.Start();
		}


		private void StopUpdating( )
		{
			IsWorking = false;
			updateTimer.Stop();
		}
	}
}
