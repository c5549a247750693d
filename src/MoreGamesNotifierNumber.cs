/*
 * Decides whether a "more games" notifier number may show. It may show once at least
 * MoreGamesNotifierNumberMinHideDays whole days have passed since it was last hidden, and the hide
 * time is stored in settings as UTC seconds.
 */
using UnityEngine;
using System;

public static class MoreGamesNotifierNumber
{
#region Logic Properties
	static bool _hasCheckedSettings = false;
	static bool _canShowNotifierNumber = true;
	public static bool CanShowNotifierNumber
	{
		get
		{
			// Computed on the first read and cached for the rest of the run.
			if (!_hasCheckedSettings)
			{
				_canShowNotifierNumber = GetDaysSinceLastShow() >= SettingsManager.MoreGamesNotifierNumberMinHideDays;
				_hasCheckedSettings = true;
			}
			return _canShowNotifierNumber;
		}
	}
	#endregion

#region Logic Methods

	static int GetDaysSinceLastShow()
	{
		DateTime lastHideDate = GetLastHideDate();
		TimeSpan passedTime = DateTime.UtcNow.Subtract(lastHideDate);

		// The cast truncates, so 1.9 days counts as 1.
		return (int)passedTime.TotalDays;
	}

	static DateTime GetLastHideDate()
	{
		int lastHideDateSecondsUTC = SettingsManager.GetInt("NOTIFIER_NUMBER_LAST_HIDE_DATE", -1);
		
		// If the number was never hidden, the date falls back to DateTime.MinValue, so the days
		// passed are huge and the number shows.
		if (lastHideDateSecondsUTC == -1)
			return DateTime.MinValue;

		DateTime lastHideDateUTC = EvlanixMath.UTCSecondsToDateTime(lastHideDateSecondsUTC);

		return lastHideDateUTC;
	}

	static void SetLastHideDate()
	{
		SettingsManager.SetInt("NOTIFIER_NUMBER_LAST_HIDE_DATE", EvlanixMath.GetUTCNowSeconds());
	}

	public static void HideNotifierNumber()
	{
		SetLastHideDate();

		// Hides the number immediately instead of waiting for the cached check.
		_canShowNotifierNumber = false;
	}
	#endregion
}
