/*
 * Wraps an Android label and progress bar, mapping fractional progress onto the bar's integer
 * scale.
 */
using System.Drawing;
using Android.Widget;

namespace PriroDor.Common.View.Sync
{
	public class ProgressIndicator
	{
		public ProgressIndicator(TextView label, ProgressBar progressBar)
		{
			_label = label;
			_progressBar = progressBar;
		}

		public Color SuccessColor { get; set; }
		public Color FailColor { get; set; }
		public Color ProgressBackColor { get; set; }
		public Color ProgressForeColor { get; set; }

		TextView _label;
		readonly ProgressBar _progressBar;

		/// <summary>
		/// Reads true only when the bar is at its maximum; setting false or null changes nothing.
		/// </summary>
		public bool? Success
		{
			get { return _progressBar.Progress == _progressBar.Max; }
			set
			{
				if (value == true)
				{
					_progressBar.Progress = _progressBar.Max;
				}
			}
		}

		/// <summary>
		/// Stored as the fraction times 100, rounded to an int, so 0.42 sets 42 and reads back as
		/// 0.42.
		/// </summary>
		public float Percent
		{
			get { return _progressBar.Progress / 100F; }
			set { _progressBar.Progress = System.Convert.ToInt32(value * 100); }
		}

		public float Slice;

		public void Reset()
		{
			_progressBar.Progress = 0;
		}
	}
}
