using System;
using System.Text.RegularExpressions;
using Cybelor.EvraRen.CustomUI.Controls;
using Cybelor.EvraRen.CustomUI.Events;
using Cybelor.EvraRen.FluidUI.Controls.Interfaces;

namespace Cybelor.PriroDor.Mobile.Common.View
{
	/// <summary>
	/// Settings for the single-line keyboard screen. Unlike IMultilineKeyInputConfiguration, it
	/// adds ShowSpaceButton and InputType, and it limits length through MaxLength rather than
	/// MaxChars. Input can be checked by ValidationRegex, by ValidationDelegate, or by both. The
	/// target, the notification name, the State object and the submit and cancel delegates work the
	/// same way in both interfaces.
	/// </summary>
	public interface IKeyInputConfiguration
	{

		/// <summary>
		/// Set to true to have a button labeled 'Space' on the keyboard for entering a space (otherwise it is hidden)
		/// </summary>
		
		bool ShowSpaceButton { get; set; }

		/// <summary>
		/// Input mode as detailed in InputType enumeration
		/// </summary>
		InputType InputType { get; set; }

		/// <summary>
		/// Control that should recieve the value from the keyboard when the user has completed input
		/// </summary>
		IKeyInputEnabled Target { get; set; }

		/// <summary>
		/// Max number of characters user can enter.
		/// </summary>
		int MaxLength { get; set; }

		/// <summary>
		/// Title of the keyboard
		/// </summary>
		string ScreenTitle { get; set; }

		/// <summary>
		/// Name of the notification to send when the value has been applied to the target
		/// </summary>
		string SubmitNotificationName { get; set; }

		/// <summary>
		/// Regex expression to use to validate the input
		/// </summary>
		Regex ValidationRegex { get; set; }

		/// <summary>
		/// Delegate to perform custom validation
		/// </summary>
		Action<object, ValidateEventArgs> ValidationDelegate { get; set; }

		/// <summary>
		/// Delegate to perform custom state when committing value
		/// </summary>
		Action<string, object> SubmitDelegate { get; set; }

		/// <summary>
		/// Delegate to perform custom state when cancelling editing
		/// </summary>
		Action CancelDelegate { get; set; }

		/// <summary>
		/// State object to pass around with notifications
		/// </summary>
		object State { get; set; }

		/// <summary>
		/// Set this field to true to automatically remove the keyboard when navigating forward or back
		/// </summary>
		bool RemoveSelf { get; set; }
	}
}
