/*
 * Builds a compact store page whose Items tab is filled once, at Initialize, from the bundled
 * configuration asset alone. Its header and item GameObjects are then handed in order to a
 * fixed-position container instead of being laid out by scrolling. Items are resolved as on the
 * main store page: by keyword, then ItemType name, then product SKU looked up in this class's
 * static product array. The static helpers for available item types and affordable counts use the
 * same caching scheme. The affordable count reads the main store's item list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MenuPageScrollStoreMini : MenuPageScrollableTabbed
{
    public StoreItemDisplay _storeItemDisplayPrefab;
    public JoinMailingListManager _joinMailingListManagerPrefab;
    public TextAsset _defaultStoreConfiguration;
    public CommonFixedPositionContainer fixedPositionContainer;
    private static InactiveSingletonMonoBehaviorManager.InstanceReference<MenuPageScrollStoreMini> _instanceReference = new InactiveSingletonMonoBehaviorManager.InstanceReference<MenuPageScrollStoreMini>();
    private static List<ItemType> _availableStoreItemTypes;
    private string _settingsUpdateIdOnLastAvailableStoreItemTypesCheck;
    private static StoreProduct[] _storeProducts = new StoreProduct[0];
    private Hashtable _storeConfiguration;
    
    /// <summary>
    /// Header and item GameObjects in display order, handed to fixedPositionContainer.
    /// </summary>
    private List<GameObject> itemObjects;
    
    protected override void Initialize()
    {
        // Settings are not consulted here; only the bundled asset's JSON is parsed.
        string contents = _defaultStoreConfiguration.text;
        _storeConfiguration = MiniJsonExtensions.hashtableFromJson(contents);

        var tabConfiguration = GetTabConfiguration("Items");
        PopulateTab(tabConfiguration);

        // SetItems takes the list that PopulateTab has just filled, so the tab must be populated
        // first.
        fixedPositionContainer.SetItems(itemObjects);
        fixedPositionContainer.gameObject.SetActive(true);
    }

    public override bool HasFocus
    {
        // The page counts as focused whenever no modal dialog is showing.
        get { return !MenuPageModalDialog.IsDialogShowing; }
    }
    
    private void PopulateTab(TabConfiguration tab)
    {
        string objectKey = null;
        // A fresh list on each call, so populating again replaces, rather than extends, the
        // objects given to the container.
        itemObjects = new List<GameObject>();

        try
        {
            var tabs = _storeConfiguration.GetValueAsHashtable(objectKey = "Tabs");
            var tabData = tabs.GetValueAsHashtable(objectKey = "Items");
            var categories = tabData.GetValueAsArrayList(objectKey = "Categories");
            foreach (Hashtable category in categories)
            {
                int itemCount = 0;


                // itemCount is still 0 when the header is inserted, so the index equals Count and
                // the header goes before this category's items. Unlike the main store, the header
                // is kept even if none of the category's items is shown.
                string headerText = category[objectKey = "Header"] as string;

                if (!string.IsNullOrEmpty(headerText))
                {
                    var scrollableMenuCategoryHeader = InstantiateHeader(tab, headerText);
                    tab.Elements.Insert(tab.Elements.Count - itemCount, scrollableMenuCategoryHeader);
                    itemObjects.Add(scrollableMenuCategoryHeader.gameObject);
                }

                foreach (string item in category.GetValueAsArrayList(objectKey = "Items"))
                {
                    // A skipped item adds neither an element nor a GameObject.
                    var storeItemDisplay = TryInstantiateItem(tab, item);
                    if (storeItemDisplay == null)
                    {
                        continue;
                    }
                    itemCount++;
                    tab.Elements.Add(storeItemDisplay);
                    itemObjects.Add(storeItemDisplay.gameObject);

                }
            }
        }
        catch (Exception exception)
        {
            // A parse error ends population early. The container still receives whatever objects
            // were added before it.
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
        // Text after the first comma may name an IconType; for example, "abc,Xyz" looks up the SKU
        // "abc".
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
        // _storeProducts is this class's own static array, filled only by
        // TryShowAtStoreProductsTab.
        storeProduct = _storeProducts.Where((StoreProduct item) => string.Compare(item.SKU, SKU, ignoreCase: true) == 0).FirstOrDefault();
        return storeProduct != null;
    }
    
    private StoreItemDisplay TryInstantiateItem(TabConfiguration tab, string item)
    {
        StoreItemWrapper storeItemWrapper = null;
        StoreProduct storeProduct = null;
        var storeProductIconType = IconType.None;

        // The order of checks decides ties: keywords, then ItemType names, then SKUs. Unmatched
        // strings are logged and return null.
        if (item == "LikeFacebookApplicationPage")
        {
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
            Log.Error(this, "Unable to find store item display match for item {0}", item);
            return null;
        }
        var storeItemDisplay = (StoreItemDisplay)Instantiate(_storeItemDisplayPrefab);
        // The display is parented to the tab content, after which its prefab scale and name are
        // restored.
        storeItemDisplay.transform.parent = tab._content.transform;
        storeItemDisplay.transform.localScale = _storeItemDisplayPrefab.transform.localScale;
        storeItemDisplay.name = _storeItemDisplayPrefab.name;
        storeItemDisplay.gameObject.SetActive(true);
        storeItemDisplay.Initialize(storeItemWrapper);
        return storeItemDisplay;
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
        SingletonMonoBehaviour<PurchaseManager>.instance.LoadProducts((StoreProduct[] storeProducts) =>
        {
            // Stores the products in this class's static array, then opens the menu named Store on
            // its StoreProducts tab.
            _storeProducts = storeProducts;
            MenuPageManager.ShowMenu("Store", true, "StoreProducts");
        }, null);
    }
    
    private void TryScrollToItem(ItemType itemTypeToSelect)
    {
        if (CurrentTab._name != "Items")
        {
            return;
        }
        // Each element before the target adds Height plus padding, so two 100-high elements with
        // padding 10 give 210 before the optional 60 is taken off. The result is then clamped
        // between 1 and the current footer offset magnitude.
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
            offset -= 60f;
        }
        float maxOffset = Mathf.Abs(SCROLL_FOOTER_VISIBLE_OFFSET.y);
        float footerOffset = Mathf.Abs(SCROLL_FOOTER_VISIBLE_OFFSET.y * UIRoot.activeHeight);
        float remainingOffset = footerOffset - offset;
        SCROLL_FOOTER_VISIBLE_OFFSET.y = -Mathf.Clamp(remainingOffset / UIRoot.activeHeight, 1f, maxOffset);
    }
    
    public static int GetCurrentlyAffordableItemsNotifierNumber()
    {
        if (SingletonMonoBehaviour<MissionManager>.instance.MissionTags.Contains(MissionTag.ItemNotifierNumbersOff))
        {
            return 0;
        }
        // The item types come from the main store page's list, not from this class's.
        AffordableItemTracker affordableItemTracker = new AffordableItemTracker(MenuPageScrollStore.GetAvailableStoreItemTypes(), true);
        affordableItemTracker.CheckForNewlyAffordableItems();
        return affordableItemTracker.NewlyAffordableItems.Count;
    }
    
    public static List<ItemType> GetAvailableStoreItemTypes()
    {
        // Needs a live instance for its configuration asset; without one it returns an empty list.
        if (!_instanceReference.HasInstance)
        {
            Log.Error(string.Empty, "No instance of {0} exists, unable to get available store item types.", typeof(MenuPageScrollStore).Name);
            return new List<ItemType>(0);
        }
        return _instanceReference.Instance.GetAvailableStoreItemTypesInternal();
    }
    
    private List<ItemType> GetAvailableStoreItemTypesInternal()
    {
        // The list is reused until SettingsManager.SettingUpdateId changes. The id is recorded
        // before parsing, so a failed parse is not retried until then.
        if (_availableStoreItemTypes != null && _settingsUpdateIdOnLastAvailableStoreItemTypesCheck == SettingsManager.SettingUpdateId)
        {
            return _availableStoreItemTypes;
        }
        _settingsUpdateIdOnLastAvailableStoreItemTypesCheck = SettingsManager.SettingUpdateId;
        // Reads the STORE_CONFIGURATION setting first, unlike Initialize, which uses only the
        // asset.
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
