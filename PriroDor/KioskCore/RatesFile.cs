/*
 * Lists the ways rates can be ordered: by time, by amount, or in predefined order.
 */
using System.Xml.Serialization;

namespace KioskCore
{
	public enum RateSortType
	{
		MaxTime,
		MinAmount,
		MinTime,
		Predefined
	}
}
