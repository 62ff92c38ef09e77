/*
 * Paging contract for list views, plus an event about scroll-button visibility.
 */
using System;

namespace Cybelor.PriroDor.Mobile.Common.View
{
	public interface IPagingListView
	{
		void PageUp();
		void PageDown();
		event Action<object, bool> ShowScrollButtons;
	}
}
