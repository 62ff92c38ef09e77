namespace Cybelor.PriroDor.Mobile.Common.View.Sync
{
	/// <summary>
	/// Internal class that manages the progress of a single module
	/// </summary>
	public class ModuleProgress
	{
		public float Slice { get; set; }

		public void SetSteps(int value)
		{
			// With zero steps, Slice stays 0, so increments add nothing and there is no division
			// by zero.
			if (value == 0)
			{
				Slice = 0f;
				return;
			}

			// Spreads the remaining fraction evenly across the steps. For example, with 0.4 done
			// and 3 steps, each step adds 0.2.
			Slice = (1.0f - PercentCompleted) / value;
		}

		/// <summary>
		/// This is a running count of the amount of progress that has been completed
		/// </summary>
		public float PercentCompleted { get; set; }

		/// <summary>
		/// This is a flag that represents whether or not the sync was successful.  It is initialized to null, which indicates that there's no definitive status.  true==success, false==failure
		/// </summary>
		public bool? Success { get; set; }

		#region functions

		public void UpdateProgress(int increment)
		{
			PercentCompleted += increment*Slice;
		}

		public void UpdateProgress(float percent)
		{
			PercentCompleted = percent;
		}

		public void Reset()
		{
			Slice = 0.0f;
			PercentCompleted = 0.0f;
			Success = null;
		}
		#endregion
	}
}
