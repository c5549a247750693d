/*
 * Builds the main store page, a tabbed scrolling menu whose tabs are filled from a JSON store
 * configuration. The configuration is read from settings under STORE_CONFIGURATION, falling back
 * to a bundled text asset. Each configured item string becomes a StoreItemDisplay through a
 * wrapper chosen by keyword, ItemType name or product SKU, and category headers are inserted ahead
 * of the items they label. Purchasable products arrive asynchronously from PurchaseManager into a
 * static array, so the StoreProducts tab is built later than the others. Static helpers expose the
 * ItemTypes listed on the Items tab, cached per settings update, for counting newly affordable
 * items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MenuPageScrollStore : MenuPageScrollableTabbed
{
    public StoreItemDisplay _storeItemDisplayPrefab;
    public JoinMailingListManager _joinMailingListManagerPrefab;
    public TextAsset _defaultStoreConfiguration;
    public HintArrow _hintArrowPrefab;
    /// <summary>
    /// Gives the static helpers access to a page instance so they can read its default
    /// configuration asset.
    /// </summary>
    private static InactiveSingletonMonoBehaviorManager.InstanceReference<MenuPageScrollStore> _instanceReference = new InactiveSingletonMonoBehaviorManager.InstanceReference<MenuPageScrollStore>();
    /// <summary>
    /// Shared cache of parsed ItemTypes, reused while the settings update id below still matches.
    /// </summary>
    private static List<ItemType> _availableStoreItemTypes;
    private string _settingsUpdateIdOnLastAvailableStoreItemTypesCheck;
    /// <summary>
    /// Starts empty, so PopulateTab skips StoreProducts until LoadProducts has delivered products.
    /// </summary>
    private static StoreProduct[] _storeProducts = new StoreProduct[0];
    private Hashtable _storeConfiguration;
    private HintArrow _hintArrowInstance;
    private bool _hadAHintItemAtShow;
    
    protected override void Initialize()
    {
        StoreItemDisplay.OnItemsResized += StoreItemDisplay_OnItemsResized;
        StoreItemDisplay.OnHintArrowHidden += StoreItemDisplay_OnHintArrowHidden;
        // PopulateTab(tab) reads _storeConfiguration, so the field is set just before
        // base.Initialize and cleared straight after. Outside that window it is null, which is why
        // ChangeTab parses the settings again.
        var jsonString = SettingsManager.GetString("STORE_CONFIGURATION", _defaultStoreConfiguration.text);
        _storeConfiguration = MiniJsonExtensions.hashtableFromJson(jsonString);
        base.Initialize();
        _storeConfiguration = null;
        // The mailing list manager is created once per Initialize and parented under this page.
        var joinMailingListManager = (JoinMailingListManager)Instantiate(_joinMailingListManagerPrefab);
        joinMailingListManager.transform.parent = transform;
    }
    
    protected override void OnBeforeShow(MenuPageStackDirection direction)
    {
        base.OnBeforeShow(direction);
        // Stays disabled for as long as the store is showing and is re-enabled in OnBeforeHide.
        MenuPageCurrencyBalance.ButtonEnabled = false;
        // Opening with an ItemType context forces the Items tab, because TryScrollToItem only acts
        // when Items is the current tab.
        if (Context is ItemType && CurrentTab._name != "Items")
        {
            var tabConfig = GetTabConfiguration("Items");
            if (tabConfig != null)
            {
                ShowTabImmediate(tabConfig, true);
            }
        }
    }
    
    protected override void OnBeforeHide(MenuPageStackDirection direction)
    {
        base.OnBeforeHide(direction);
        MenuPageCurrencyBalance.ButtonEnabled = true;
        // The arrow is destroyed on hide and the field cleared, so
        // StoreItemDisplay_OnHintArrowHidden can create a new one on a later show.
        if (_hintArrowInstance != null)
        {
            _hintArrowInstance.HideAndDestroy();
            _hintArrowInstance = null;
        }
    }
    
    public override void ChangeTab(string tabName)
    {
        // Purchase packs come from the store at runtime, so the StoreProducts tab is filled lazily
        // on its first open, even when TryShowAtStoreProductsTab has loaded the products already.
        if (tabName == "StoreProducts")
        {
            var tabConfig = GetTabConfiguration("StoreProducts");
            if (tabConfig.Elements.Count == 0)
            {
                Debug.Log(" ChangeTab StoreProducts LoadProducts");
                // The tab switch happens only inside the success callback, after the tab is
                // populated, resized, repositioned and given drag colliders. The return below
                // skips the immediate switch.
                SingletonMonoBehaviour<PurchaseManager>.instance.LoadProducts((StoreProduct[] storeProducts) =>
                {
                    Debug.Log(" ChangeTab StoreProducts LoadProducts success");
                    _storeProducts = storeProducts;
                    // _storeConfiguration was cleared after Initialize, so the configuration is
                    // parsed again here.
                    var contents = SettingsManager.GetString("STORE_CONFIGURATION", _defaultStoreConfiguration.text);
                    var storeConfig = MiniJsonExtensions.hashtableFromJson(contents);
                    PopulateTab(tabConfig, storeConfig);
                    tabConfig.RecalculateHeight(this);
                    RepositionTabElements(tabConfig);
                    SetupCollidersToDragContents();
                    base.ChangeTab(tabName);
                }, null);
                return;
            }
        }
        base.ChangeTab(tabName);
    }
    
    protected override void PopulateTab(TabConfiguration tab)
    {
        // StoreProducts is skipped while no products are loaded and is built later by ChangeTab.
        // Every other tab is built from _storeConfiguration.
        if (tab._name != "StoreProducts" || _storeProducts.Length > 0)
        {
            PopulateTab(tab, _storeConfiguration);
        }
    }
    
    private void PopulateTab(TabConfiguration tab, Hashtable storeConfiguration)
    {
        // objectKey holds the key being read when an exception occurs, so the log can name it.
        // Each key is assigned inside the argument, before its read runs.
        string objectKey = null;
        try
        {
            var tabs = storeConfiguration.GetValueAsHashtable(objectKey = "Tabs");
            var tabData = tabs.GetValueAsHashtable(objectKey = tab._name);
            var categories = tabData.GetValueAsArrayList(objectKey = "Categories");
            foreach (Hashtable category in categories)
            {
                int itemCount = 0;
                // Items that TryInstantiateItem rejects are skipped and not counted, so itemCount
                // is the number of displays this category actually added.
                foreach (string item in category.GetValueAsArrayList(objectKey = "Items"))
                {
                    var storeItemDisplay = TryInstantiateItem(tab, item);
                    if (storeItemDisplay == null)
                    {
                        continue;
                    }
                    itemCount++;
                    tab.Elements.Add(storeItemDisplay);
                }
                // A missing or non-string Header gives null. A category with no shown items gets
                // no header.
                string headerText = category[objectKey = "Header"] as string;
                if (string.IsNullOrEmpty(headerText) || itemCount <= 0)
                {
                    continue;
                }
                var scrollableMenuCategoryHeader = InstantiateHeader(tab, headerText);
                // Inserting at Count - itemCount puts the header before this category's items.
                // With 4 elements before and 3 items added, Count is 7 and the header goes in at
                // index 4.
                tab.Elements.Insert(tab.Elements.Count - itemCount, scrollableMenuCategoryHeader);
            }
        }
        catch (Exception exception)
        {
            // A parse failure stops the rest of this tab but keeps the displays already added.
            if (objectKey != null)
            {
                Log.Error(this, "Error parsing store configuration json for tab {0} on key '{1}':\n{2}", tab._name, objectKey, exception);
            }
            else
            {
                Log.Error(this, "Error parsing store configuration json for tab {0}\n{1}", tab._name, exception);
            }
        }
    }
    
    private bool TryGetStoreProductBySKU(string SKU, out StoreProduct storeProduct, out IconType storeProductIconType)
    {
        // An item may carry an icon name after a comma. For "abc,Xyz" the SKU becomes "abc", and
        // Xyz is parsed case-insensitively as an IconType if it names one; otherwise the icon
        // stays None.
        int separatorIndex = SKU.IndexOf(',');
        storeProductIconType = IconType.None;
        if (separatorIndex > -1)
        {
            string value = SKU.Substring(separatorIndex + 1);
            SKU = SKU.Substring(0, separatorIndex);
            if (EnumUtil.IsDefinedCaseInsensitive(typeof(IconType), value))
            {
                storeProductIconType = (IconType)Enum.Parse(typeof(IconType), value, true);
            }
        }
        // The first product whose SKU matches case-insensitively wins. With no products loaded,
        // nothing matches.
        storeProduct = _storeProducts.Where((StoreProduct item) => string.Compare(item.SKU, SKU, ignoreCase: true) == 0).FirstOrDefault();
        return storeProduct != null;
    }
    
    private StoreItemDisplay TryInstantiateItem(TabConfiguration tab, string item)
    {
        StoreItemWrapper storeItemWrapper = null;
        StoreProduct storeProduct = null;
        var storeProductIconType = IconType.None;

        // Keywords are checked before ItemType names, and ItemType names before SKUs, so a string
        // matching more than one kind resolves to the earliest.
        if (item == "LikeFacebookApplicationPage")
        {
            // Keyword items return null when they should not appear: the page is already liked,
            // the mailing list button is disabled, or there is no video advertising system.
            if (FacebookSkynetManager.HasLikedApplicationPage)
            {
                return null;
            }
            storeItemWrapper = new StoreItemWrapperLikeFacebookApplicationPage();
        }
        else if (item == "JoinMailingList")
        {
            if (!SettingsManager.ButtonJoinMailingListEnabled)
            {
                return null;
            }
            storeItemWrapper = new StoreItemWrapperJoinMailingList();
        }
        else if (item == "WatchVideo")
        {
            if (SettingsManager.AdvertisingSystemVideo == AdvertisingSystem.None)
            {
                return null;
            }
            storeItemWrapper = new StoreItemWrapperWatchVideo();
        }
        else if (item == "RestorePurchases")
        {
            storeItemWrapper = new StoreItemWrapperRestorePurchases();
        }
        else if (EnumUtil.IsDefinedCaseInsensitive(typeof(ItemType), item))
        {
            storeItemWrapper = new StoreItemWrapperItemType((ItemType)Enum.Parse(typeof(ItemType), item, true));
        }
        else if (TryGetStoreProductBySKU(item, out storeProduct, out storeProductIconType))
        {
            storeItemWrapper = new StoreItemWrapperStoreProduct(storeProduct, storeProductIconType);
        }
        else
        {
            // Unknown strings are logged and skipped. This includes SKUs whose products have not
            // been loaded.
            Log.Error(this, "Unable to find store item display match for item {0}", item);
            return null;
        }
        var storeItemDisplay = (StoreItemDisplay)Instantiate(_storeItemDisplayPrefab);
        storeItemDisplay.transform.parent = tab._content.transform;
        storeItemDisplay.transform.localScale = _storeItemDisplayPrefab.transform.localScale;
        // Unity appends a clone suffix to instantiated objects' names; copying the prefab's name
        // removes it.
        storeItemDisplay.name = _storeItemDisplayPrefab.name;
        storeItemDisplay.gameObject.SetActive(true);
        storeItemDisplay.Initialize(storeItemWrapper);
        return storeItemDisplay;
    }
    
    protected override AbstractGoTween GetMenuShowTween(MenuPageStackDirection direction)
    {
        if (Context is ItemType)
        {
            // Runs before the base call, so any change to SCROLL_FOOTER_VISIBLE_OFFSET is already
            // made when base.GetMenuShowTween runs.
            TryScrollToItem((ItemType)Context);
        }
        return base.GetMenuShowTween(direction);
    }
    
    private void TryScrollToItem(ItemType itemTypeToSelect)
    {
        if (CurrentTab._name != "Items")
        {
            return;
        }
        // offset starts at minus one padding and adds Height plus padding for each element before
        // the target. Two 100-high elements with padding 10 give -10 + 110 + 110 = 210.
        float offset = -_itemPaddingItem;
        bool found = false;
        foreach (IScrollableMenuElement element in CurrentTab.Elements)
        {
            if (element is StoreItemDisplay && ((StoreItemDisplay)element).StoreItemWrapper is StoreItemWrapperItemType && ((StoreItemWrapperItemType)((StoreItemDisplay)element).StoreItemWrapper).ItemType == itemTypeToSelect)
            {
                found = true;
                break;
            }
            offset += element.Height + _itemPaddingItem;
        }
        if (!found)
        {
            return;
        }
        if (SingletonMonoBehaviour<MissionManager>.instance.HasAnIncompleteVisitStoreTask)
        {
            // An incomplete visit-store task moves the target by a further 60.
            offset -= 60f;
        }
        // The new value is clamped between 1 and the current magnitude. With y = -2 and
        // activeHeight 640: remaining = 1280 - 210 = 1070, and 1070 / 640 ≈ 1.67, which lies
        // within 1..2, so y becomes -1.67.
        float maxOffset = Mathf.Abs(SCROLL_FOOTER_VISIBLE_OFFSET.y);
        float footerOffset = Mathf.Abs(SCROLL_FOOTER_VISIBLE_OFFSET.y * UIRoot.activeHeight);
        float remainingOffset = footerOffset - offset;
        SCROLL_FOOTER_VISIBLE_OFFSET.y = -Mathf.Clamp(remainingOffset / UIRoot.activeHeight, 1f, maxOffset);
    }
    
    private void StoreItemDisplay_OnHintArrowHidden(StoreItemDisplay item)
    {
        // Only one arrow exists at a time, and only while the page is showing. It is placed at the
        // tab back button.
        if (!IsShowing || _hintArrowInstance != null)
        {
            return;
        }
        _hintArrowInstance = _hintArrowPrefab.ShowModal(_tabBackButton.transform, Vector3.zero);
    }
    
    private void StoreItemDisplay_OnItemsResized(StoreItemDisplay item)
    {
        if (IsShowing)
        {
            RepositionTabElements(CurrentTab);
        }
    }
    
    private void ItemButton_Click(object context)
    {
        // Contexts that are not an Action are ignored.
        if (context is Action)
        {
            var action = (Action)context;
            action();
        }
    }
    
    public static void TryShowAtStoreProductsTab()
    {
        // Products go into the shared static array first, and the Store menu opens on its
        // StoreProducts tab only from the success callback.
        SingletonMonoBehaviour<PurchaseManager>.instance.LoadProducts((StoreProduct[] storeProducts) =>
        {
            _storeProducts = storeProducts;
            MenuPageManager.ShowMenu("Store", true, "StoreProducts");
        }, null);
    }
    
    public static int GetCurrentlyAffordableItemsNotifierNumber()
    {
        // Returns 0 when the mission tags turn notifier numbers off. Otherwise it counts the
        // Items-tab types that have newly become affordable.
        if (SingletonMonoBehaviour<MissionManager>.instance.MissionTags.Contains(MissionTag.ItemNotifierNumbersOff))
        {
            return 0;
        }
        AffordableItemTracker affordableItemTracker = new AffordableItemTracker(GetAvailableStoreItemTypes(), true);
        affordableItemTracker.CheckForNewlyAffordableItems();
        return affordableItemTracker.NewlyAffordableItems.Count;
    }
    
    public static List<ItemType> GetAvailableStoreItemTypes()
    {
        // Without a page instance the default configuration asset cannot be reached, so an empty
        // list is returned.
        if (!_instanceReference.HasInstance)
        {
            Log.Error(string.Empty, "No instance of {0} exists, unable to get available store item types.", typeof(MenuPageScrollStore).Name);
            return new List<ItemType>(0);
        }
        return _instanceReference.Instance.GetAvailableStoreItemTypesInternal();
    }
    
    private List<ItemType> GetAvailableStoreItemTypesInternal()
    {
        // The cache is reused while the settings update id is unchanged. The id is stored before
        // parsing, so a failed parse keeps its partial list until settings change.
        if (_availableStoreItemTypes != null && _settingsUpdateIdOnLastAvailableStoreItemTypesCheck == SettingsManager.SettingUpdateId)
        {
            return _availableStoreItemTypes;
        }
        _settingsUpdateIdOnLastAvailableStoreItemTypesCheck = SettingsManager.SettingUpdateId;
        var jsonString = SettingsManager.GetString("STORE_CONFIGURATION", _defaultStoreConfiguration.text);
        var hashtable = MiniJsonExtensions.hashtableFromJson(jsonString);
        _availableStoreItemTypes = new List<ItemType>();
        string objectKey = null;
        try
        {
            var tabs = hashtable.GetValueAsHashtable(objectKey = "Tabs");
            var tabData = tabs.GetValueAsHashtable(objectKey = "Items");
            var categories = tabData.GetValueAsArrayList(objectKey = "Categories");
            foreach (Hashtable category in categories)
            {
                foreach (string item in category.GetValueAsArrayList(objectKey = "Items"))
                {
                    // Only entries naming an ItemType are kept; keywords and SKUs are ignored.
                    if (EnumUtil.IsDefinedCaseInsensitive(typeof(ItemType), item))
                    {
                        _availableStoreItemTypes.Add((ItemType)Enum.Parse(typeof(ItemType), item, ignoreCase: true));
                    }
                }
            }
        }
        catch (Exception exception)
        {
            if (objectKey != null)
            {
                Log.Error(this, "Error parsing available store item type configuration json for tab Items on key '{0}':\n{1}", objectKey, exception);
            }
            else
            {
                Log.Error(this, "Error parsing available store item type configuration json for tab Items\n{0}", exception);
            }
        }
        Log.Debug(this, "Found {0} available store item types", _availableStoreItemTypes.Count);
        return _availableStoreItemTypes;
    }
}
