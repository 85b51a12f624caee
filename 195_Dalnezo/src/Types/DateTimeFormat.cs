/*
 * Lists the date and time formats, selectable by name.
 */
namespace Dalnezo.Types {
	public enum DateTimeFormat {
		W3_dateTime,
		W3_date,
		W3_time,
		W3_gYear,
		W3_gYearMonth,
		W3_gMonth,
		W3_gMonthDay,
		W3_gDay,
		S_DateTime,
		S_Seconds,
		S_Days
	}
}
