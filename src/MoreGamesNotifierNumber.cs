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
		DateTime lastAvaliableDate = GetLastHideDate();
		TimeSpan passedTime = DateTime.UtcNow.Subtract(lastAvaliableDate);

		return (int)passedTime.TotalDays;
	}

	static DateTime GetLastHideDate()
	{
		int lastAvaliableDateSecondsUTC = SettingsManager.GetInt("NOTIFIER_NUMBER_LAST_HIDE_DATE", -1);
		
		if (lastAvaliableDateSecondsUTC == -1)
			return DateTime.MinValue;

		DateTime lastAvaliableDateUTC = EvlanixMath.UTCSecondsToDateTime(lastAvaliableDateSecondsUTC);

		return lastAvaliableDateUTC;
	}

	static void SetLastHideDate()
	{
		SettingsManager.SetInt("NOTIFIER_NUMBER_LAST_HIDE_DATE", EvlanixMath.GetUTCNowSeconds());
	}

	public static void HideNotifierNumber()
	{
		SetLastHideDate();

		_canShowNotifierNumber = false;
	}
	#endregion
}
