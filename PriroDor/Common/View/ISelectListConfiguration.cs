namespace Cybelor.PriroDor.Mobile.Common.View
{
	using System;
	using System.Collections;

	/// <summary>
	/// Settings for a select-list screen: the title, the items from DataSource, and what to run on
	/// submit or cancel. This interface checks nothing itself, so any property may be null, empty
	/// or unset. Any defaults or rules belong to the implementing class. State is an untyped object
	/// carried with the settings, and SubmitDelegate receives two untyped arguments.
	/// </summary>
	public interface ISelectListConfiguration
	{
		/// <summary>
		/// Title Setter/Getter.
		/// </summary>
		/// <value>The screen title.</value>
		string ScreenTitle { get; set; }

		/// <summary>
		/// Notification Name Setter/Getter.
		/// </summary>
		/// <value>The name of the notification.</value>
		string SubmitNotificationName { get; set; }

		/// <summary>
		/// Submit Action Setter/Getter.
		/// </summary>
		/// <value>The submit delegate.</value>
		Action<object, object> SubmitDelegate { get; set; }

		/// <summary>
		/// Cancel Delegate  Setter/Getter.
		/// </summary>
		/// <value>The cancel delegate.</value>
		Action CancelDelegate { get; set; }

		/// <summary>
		/// Data Source Setter/Getter.
		/// </summary>
		/// <value>The data source.</value>
		IEnumerable DataSource { get; set; }

		/// <summary>
		/// State Setter/Getter.
		/// </summary>
		/// <value>The state.</value>
		object State { get; set; }

		/// <summary>
		/// Remove Self setter/getter.
		/// </summary>
		/// <value><c>true</c> if remove self; otherwise, <c>false</c>.</value>
		bool RemoveSelf { get; set; }

		/// <summary>
		/// Show Dialog Box setter/getter.
		/// </summary>
		/// <value><c>true</c> if show confirmation dialog; otherwise, <c>false</c>.</value>
		bool ShowConfirmationDialog { get; set; }

		/// <summary>
		/// Gets or sets the confirmation dialog message.
		/// </summary>
		/// <value>The confirmation dialog message.</value>
		string ConfirmationDialogMessage { get; set; }

		/// <summary>
		/// Hide back button.
		/// </summary>
		/// <value><c>true</c> if hide back button; otherwise, <c>false</c>.</value>
		bool HideBackButton { get; set; }

		/// <summary>
		/// Determines whether or not to disable 'Compute Ideal Width'.
		/// </summary>
		bool DisableAutoComputeWidth { get; set; }

		/// <summary>
		/// Mediator Name setter getter.
		/// </summary>
		/// <value>The name of the mediator.</value>
		string MediatorName { get; set; }
	}
}
