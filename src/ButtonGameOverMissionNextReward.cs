/*
 * Shows the reward of the next mission and offers to buy it early, using data from MissionManager
 * where null means every mission is complete. While enabled, it listens for purchases and redraws
 * once the displayed item is owned.
 */
using UnityEngine;
using System;

public class ButtonGameOverMissionNextReward : ButtonGameOverBase
{
	/// <summary>
	/// Set by each Refresh and read by the click and purchase handlers; null while the completed
	/// state is shown.
	/// </summary>
	private MissionRewardData _nextMissionRewardData;

	private void OnEnable()
	{
		PurchaseManager.OnTryPurchase += PurchaseManager_OnTryPurchase;
	}
	
	private void OnDisable()
	{
		PurchaseManager.OnTryPurchase -= PurchaseManager_OnTryPurchase;
	}
	
	private void PurchaseManager_OnTryPurchase(object item, bool success)
	{
		Log.Error(this, "PurchaseManager_OnTryPurchase({0}, {1})", item, success);
		// Ignores failed purchases, items that are not ItemType, and the completed state.
		if(!success || !(item is ItemType) || _nextMissionRewardData == null) return;

		// Upgradable items count as bought only at the displayed level; other items only need to
		// be owned.
		bool isUpgradable = _nextMissionRewardData.RewardItem.GetIsUpgradable();
		if((isUpgradable && SingletonMonoBehaviour<PurchaseManager>.instance.GetIsPurchased(_nextMissionRewardData.RewardItem, _nextMissionRewardData.RewardItemLevel)) ||
			(!isUpgradable && SingletonMonoBehaviour<PurchaseManager>.instance.GetIsPurchased(_nextMissionRewardData.RewardItem)))
		{
			Refresh(true);
		}
	}
	
	public void Refresh(bool animate)
	{
		_nextMissionRewardData = SingletonMonoBehaviour<MissionManager>.instance.GetNextMissionRewardItem();
		SetNextUnlockItem(_nextMissionRewardData, animate);
	}
	
	private void Button_Click()
	{
		if(_nextMissionRewardData == null) return;
		SingletonMonoBehaviour<PurchaseManager>.instance.TryPurchaseOrPromptForCurrencyPack(
			_nextMissionRewardData.RewardItem, _nextMissionRewardData.RewardItem.GetIsUpgradable() ? _nextMissionRewardData.RewardItemLevel : 1);
	}
	
	private void SetNextUnlockItem(MissionRewardData missionRewardData, bool animate)
	{
		if(missionRewardData != null)
		{
			string headerTop = "MENU_GAME_OVER_NEXT_UNLOCK_HEADER";
			// The mission number is shown plus one, so a MissionNumber of 4 is displayed as 5.
			string subheaderTop = SingletonMonoBehaviour<LocalizationManager>.instance.GetEx("MENU_GAME_OVER_NEXT_UNLOCK_MISSION", false, missionRewardData.MissionNumber + 1).text;
			string headerBottom = missionRewardData.RewardItem.GetName();
			string subheaderBottom = missionRewardData.RewardItemLevel > 0
				? SingletonMonoBehaviour<LocalizationManager>.instance.GetEx("LABEL_REWARD_LEVEL", true, missionRewardData.RewardItemLevel).text : string.Empty;
			// Icon, currency and cost use one level below the reward level, clamped at 0: level 3
			// uses 2, and levels 1 and 0 both use 0.
			int nextRewardItemLevel = Mathf.Max(0, missionRewardData.RewardItemLevel - 1);
			IconType icon = missionRewardData.RewardItem.GetIcon(nextRewardItemLevel);
			// This reads the field, which Refresh assigns just before this call, so it holds the
			// same data as the parameter.
			string currencyString = "LABEL_CURRENCY_" + _nextMissionRewardData.RewardItem.GetCurrencyType(nextRewardItemLevel).ToString().ToUpper();
			string buttonText = SingletonMonoBehaviour<LocalizationManager>.instance.Get("MENU_GAME_OVER_NEXT_UNLOCK_BUTTON") + "\n" +
				SingletonMonoBehaviour<LocalizationManager>.instance.GetEx(currencyString, false, _nextMissionRewardData.RewardItem.GetCost(nextRewardItemLevel)).text;
			Refresh(headerTop, subheaderTop, headerBottom, subheaderBottom, buttonText, icon, animate);
		}
		else
		{
			// Null texts become empty strings in the base Refresh, so no button text is set for
			// the completed card.
			Refresh("MENU_GAME_OVER_NEXT_UNLOCK_HEADER_COMPLETE", null, "MENU_GAME_OVER_NEXT_UNLOCK_FOOTER_COMPLETE", null, null, IconType.ZombieHeadBloody, animate);
		}
	}
}
