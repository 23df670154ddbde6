/*
 * Holds the item menu's avatar equipment state and builds the images that preview it. For each
 * item category it keeps four layers of slots: wearing, basket, shop cart and fitting. It also
 * keeps per-character default equipment and mannequin textures. A category's shown item is
 * resolved by priority: fitting, then shop cart, then basket, then wearing, then the preferred
 * character's default. Asynchronous LocalItemDB callbacks fill the wearing and default slots and
 * raise loaded flags that callers poll before relying on them. Textures created along the way are
 * registered by weak reference and destroyed in OnDestroy, which must run when the menu is torn
 * down.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MJM;
using MJM.Item;
using MJM.Avatar;

namespace Menu.Item
{
    //--------------------------------------------------------------------------------------------------------------
    public class MyItemInfo
    {
        /// <summary>
        /// Maximum number of Character-category headers fetched in one query by
        /// requestDownloadDefaultItems_AllChangeableChara, which asks from index 0 up to this
        /// count.
        /// </summary>
        readonly int                        CHARA_SELECTOR_ITEM_MAX = 1000;

        /// <summary>
        /// The committed character; applyChangeNewCharacter copies the fitting type into it.
        /// </summary>
        protected CharacterType             m_current_chara_type;
        /// <summary>
        /// The character being previewed and returned by PreferredCharaType. fitNewCharacter
        /// changes only this, and undoChangeNewCharacter resets it to the committed type.
        /// </summary>
        protected CharacterType             m_fitting_chara_type;
        /// <summary>
        /// One entry per CharacterType whose dummy texture loaded; types that failed have no entry,
        /// so getMannequinTexture returns null for them.
        /// </summary>
        protected List<MannequinInfo>       m_mannequine_info;
        /// <summary>
        /// Starts with the current character and only grows, without duplicates, in
        /// OnReceiveHeader.
        /// </summary>
        protected List<CharacterType>       m_changeable_chara_list;
        /// <summary>
        /// Set when the changeable-character query starts and cleared only when its response
        /// carries headers; while true, isAllChangeableCharactersLoaded reports false.
        /// </summary>
        protected bool                      m_is_changeable_character_querying = false;
        /// <summary>
        /// At most one entry per CharacterType, because setupMyDefaultEquipInfo returns early for a
        /// type that already has one.
        /// </summary>
        protected List<MyDefaultCharaInfo>  m_default_chara_info;
        /// <summary>
        /// Each slot array below is indexed by (int)ItemCategory. Wearing mirrors the profile's
        /// equipment, basket holds closet choices, shop cart holds shop choices, and fitting holds
        /// what is being tried on now. Only slots with m_is_active take part in resolution.
        /// </summary>
        protected MyEquipInfo[]             m_wearing_equip;
        protected MyEquipInfo[]             m_in_basket_equip;
        protected MyEquipInfo[]             m_in_shop_cart_equip;
        protected MyEquipInfo[]             m_fitting_equip;
        /// <summary>
        /// Null until the callback from requestLocationList arrives, and null again after
        /// OnDestroy.
        /// </summary>
        protected ItemLocation[]            m_item_locations;
        /// <summary>
        /// Raised once every wearing slot that needs textures has them. Cleared only by
        /// retryDownloadEquipItems.
        /// </summary>
        protected bool                      m_is_equip_item_loaded;
        /// <summary>
        /// Set by setCurrentLocation. getCurrentLocation clamps only its returned copy of the id,
        /// not this stored value.
        /// </summary>
        protected LocationInMenu            m_current_location;
        protected uint                      m_current_location_id;
        public string                       ExchangeToken { get; set; }

        /// <summary>
        /// May be null; every method that notifies the window checks for null first.
        /// </summary>
        protected MyItemMainWindowBase      m_current_main_window;
        protected PropertyWindowBase        m_current_property_window;

        /// <summary>
        /// Weak references, so tracking a texture does not keep it reachable. OnDestroy destroys
        /// the ones still alive.
        /// </summary>
        List<WeakReference>                 m_all_texture_list = new List<WeakReference>();

        /// <summary>
        /// Reads the player profile once, so the committed and previewed character both start as
        /// the avatar's type. Default info is set up for Special first and then for the current
        /// character. If the current character is Special, the second call does nothing because of
        /// the duplicate check.
        /// </summary>
        public MyItemInfo()
        {
            PlayerProfileData profile_data;
            UserDataManager.GetData<PlayerProfileData>(UserDataType.PlayerProfile, out profile_data);

            m_current_chara_type    = profile_data.AvatarData.Type;
            m_fitting_chara_type    = m_current_chara_type;
            m_changeable_chara_list = new List<CharacterType>();
            m_changeable_chara_list.Add(CurrentCharaType);

            m_mannequine_info = new List<MannequinInfo>();
            // Walks every CharacterType value. A type whose dummy texture loads as null is skipped
            // before its textures are registered.
            foreach ( CharacterType type in System.Enum.GetValues(typeof(CharacterType))) {
                MannequinInfo info = new MannequinInfo();
                info.m_chara_type           = type;
                info.m_textures.Textures    = ItemDispUtil.loadDummyCharaTexture(type);
                if (info.m_textures.Textures == null) { continue; }
                entryCreatedTextureArray(info.m_textures.Textures);

                m_mannequine_info.Add(info);
            }

            m_default_chara_info = new List<MyDefaultCharaInfo>();
            // Special always gets default info, whatever the avatar's own type, as long as its
            // character textures load.
            setupMyDefaultEquipInfo(CharacterType.Special);
            setupMyDefaultEquipInfo(CurrentCharaType);

            // Every array is later indexed by (int)ItemCategory, so each category value must be
            // below this count.
            int item_category_num  = ItemDispUtil.getNumOfItemCategory();
            m_wearing_equip         = new MyEquipInfo[item_category_num];
            m_in_basket_equip       = new MyEquipInfo[item_category_num];
            m_in_shop_cart_equip    = new MyEquipInfo[item_category_num];
            m_fitting_equip         = new MyEquipInfo[item_category_num];
            for ( int i = 0; i < item_category_num; i++) {
                m_wearing_equip[i]      = new MyEquipInfo();
                m_in_basket_equip[i]    = new MyEquipInfo();
                m_in_shop_cart_equip[i] = new MyEquipInfo();
                m_fitting_equip[i]      = new MyEquipInfo();
            }

            // Wearing slots stay inactive until requestDownloadEquipItems and its callbacks fill
            // them.
            m_is_equip_item_loaded   = false;
        }

        //--------------------------------------------------------------------------------------------------------------
        public CharacterType CurrentCharaType {
            get { return m_current_chara_type; }
        }

        public CharacterType PreferredCharaType {
            get { return m_fitting_chara_type; }
        }

        /// <summary>
        /// Linear search that returns the first matching mannequin's texture holder, or null when
        /// the type has none.
        /// </summary>
        MyTexture2D_Array getMannequinTexture(CharacterType in_chara_type)
        {
            if (m_mannequine_info == null) { return null; }

            foreach( MannequinInfo info in m_mannequine_info) {
                if (info == null) { continue; }

                if (info.m_chara_type == in_chara_type) {
                    return info.m_textures;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the list object itself, not a copy, so a caller that changes it changes this
        /// state.
        /// </summary>
        public List<CharacterType> ChangeableCharaList {
            get { return m_changeable_chara_list; }
        }

        //--------------------------------------------------------------------------------------------------------------
        public void entryCreatedTexture( Texture2D in_texture)
        {
            if (in_texture == null) { return; }

            WeakReference wr = new WeakReference( in_texture);
            m_all_texture_list.Add(wr);
        }

        /// <summary>
        /// Registers each non-null element; null array entries are skipped rather than failing.
        /// </summary>
        public void entryCreatedTextureArray( Texture2D[] in_texture)
        {
            if (in_texture == null) { return; }
            
            foreach( Texture2D texture in in_texture) {
                if (texture == null) { continue; }
            
                WeakReference wr = new WeakReference( texture);
                m_all_texture_list.Add(wr);
            }
        }

        //--------------------------------------------------------------------------------------------------------------
        void setupMyDefaultEquipInfo(CharacterType in_chara_type)
        {
            if (getMyDefaultCharaInfo(in_chara_type) != null) { return; }

            MyDefaultCharaInfo info = new MyDefaultCharaInfo(in_chara_type, this);
            Texture2D[] textures = info.loadCharaTextures();
            if (textures != null) {
                entryCreatedTextureArray( textures);
                m_default_chara_info.Add( info);
            }
        }

        /// <summary>
        /// Has three outcomes. It returns null only if the list itself is missing. It returns a
        /// fresh inactive slot with id 0 when the type has no info. Otherwise it returns the type's
        /// own default slot, so copying from it shares that slot's texture array.
        /// </summary>
        MyEquipInfo getMyDefaultEquipInfo(CharacterType in_chara_type, ItemCategory in_category)
        {
            if (m_default_chara_info == null) { return null; }

            MyDefaultCharaInfo info = getMyDefaultCharaInfo(in_chara_type);
            if (info == null) { return new MyEquipInfo(); }     // Empty

            return info.m_default_equip[(int)in_category];
        }

        /// <summary>
        /// Linear search; returns the first non-null entry of the type, or null.
        /// </summary>
        public MyDefaultCharaInfo getMyDefaultCharaInfo(CharacterType in_chara_type)
        {
            if (m_default_chara_info == null) { return null; }

            foreach( MyDefaultCharaInfo info in m_default_chara_info) {
                if (info == null) { continue; }

                if (info.m_chara_type == in_chara_type) {
                    return info;
                }
            }

            return null;
        }

        //--------------------------------------------------------------------------------------------------------------
        public void OnDestroy()
        {
            ItemDispUtil.endNowLoadingEffect();

            foreach( MyEquipInfo info in m_wearing_equip) {
                info.clear();
            }

            foreach( MyEquipInfo info in m_in_basket_equip) {
                info.clear();
            }

            foreach( MyEquipInfo info in m_in_shop_cart_equip) {
                info.clear();
            }

            foreach( MyEquipInfo info in m_fitting_equip) {
                info.clear();
            }

            // Drops the location list; getLocationList returns null after this until it is
            // requested again.
            m_item_locations = null;

            if (m_mannequine_info != null) {
                foreach( MannequinInfo info in m_mannequine_info) {
                    if (info != null) { info.OnDispose(); }
                }
            }

            if (m_default_chara_info != null) {
                foreach( MyDefaultCharaInfo info in m_default_chara_info) {
                    info.OnDispose();
                }
            }

            foreach( WeakReference wr in m_all_texture_list) {
                if (wr != null) {
                    Texture2D texture = wr.Target as Texture2D;
                    if (texture == null) { continue; }

                    Texture2D.Destroy(texture);
                }
            }

            // Empties the registry, so a second call destroys nothing more.
            m_all_texture_list.Clear();
        }

        //--------------------------------------------------------------------------------------------------------------
        public bool isEquipItemLoaded()
        {
            if (!m_is_equip_item_loaded) { return false; }

            return true;
        }

        /// <summary>
        /// Checks the previewed character's defaults, not the committed one's. It is false when
        /// that character has no default info at all.
        /// </summary>
        public bool isDefaultItemLoaded()
        {
            MyDefaultCharaInfo info = getMyDefaultCharaInfo(PreferredCharaType);
            if (info == null || !info.m_is_default_item_loaded) { return false; }

            return true;
        }

        /// <summary>
        /// True only when the wearing items and the previewed character's default items have both
        /// finished loading.
        /// </summary>
        public bool isEquipAndDefaultItemLoaded()
        {
            if (!isEquipItemLoaded()) { return false; }
            if (!isDefaultItemLoaded()) { return false; }

            return true;
        }

        /// <summary>
        /// True only when the list is non-empty, no query is pending, and every listed character
        /// that has default info has finished loading its default items.
        /// </summary>
        public bool isAllChangeableCharactersLoaded()
        {
            if (m_changeable_chara_list == null) { return false; }
            if (m_changeable_chara_list.Count < 1) { return false; }
            if (m_is_changeable_character_querying) { return false; }

            foreach( var type in m_changeable_chara_list) {
                MyDefaultCharaInfo info = getMyDefaultCharaInfo(type);
                if (info != null && !info.m_is_default_item_loaded) { return false; }
            }

            return true;
        }

        //--------------------------------------------------------------------------------------------------------------
        public void requestLocationList()
        {
            LocalItemDB.RequestItemLocationList( OnMyItemLocationsReceived);
        }

        void OnMyItemLocationsReceived( ItemLocation[] in_locations)
        {
            m_item_locations = in_locations;
        }

        public ItemLocation[] getLocationList()
        {
            return m_item_locations;
        }

        /// <summary>
        /// Replaces the stored list directly, the same way a received response would.
        /// </summary>
        public void OverwriteLocationList( ItemLocation[] in_locations)
        {
            OnMyItemLocationsReceived(in_locations);
        }

        //--------------------------------------------------------------------------------------------------------------
        public void requestDownloadEquipItems()
        {
            if (m_is_equip_item_loaded) { return; }

            PlayerProfileData profile_data;
            UserDataManager.GetData<PlayerProfileData>(UserDataType.PlayerProfile, out profile_data);

            foreach (ItemCategory category in Enum.GetValues(typeof(ItemCategory))) {
                m_wearing_equip[(int)category].clear();
            }

            foreach (ItemCategory category in Enum.GetValues(typeof(ItemCategory))) {
                uint item_id = 0;
                switch (category) {
                case ItemCategory.Waku:      item_id = profile_data.AvatarData.FrameItemID; break;
                case ItemCategory.BG:        item_id = profile_data.AvatarData.BGItemID; break;
                case ItemCategory.Head:      item_id = profile_data.AvatarData.HeadItemID; break;
                case ItemCategory.Acce:      item_id = profile_data.AvatarData.AcceItemID; break;
                case ItemCategory.Face:      item_id = profile_data.AvatarData.FaceItemID; break;
                case ItemCategory.Deco:      item_id = profile_data.AvatarData.DecoItemID; break;
                case ItemCategory.Outer:     item_id = profile_data.AvatarData.OuterItemID; break;
                case ItemCategory.Inner:     item_id = profile_data.AvatarData.InnerItemID; break;
                case ItemCategory.Surface:   item_id = profile_data.AvatarData.SurfaceItemID; break;
                case ItemCategory.Character: item_id = profile_data.AvatarData.CharacterItemID; break;
                case ItemCategory.Voice:     item_id = profile_data.AvatarData.VoiceItemID; break;
                default: continue;
                }

                if (item_id == m_wearing_equip[(int)category].m_item_id) {
                } else {
                    m_wearing_equip[(int)category].m_item_id = item_id;
                }
            }

            // This loading-effect increment is matched by the decrement at the top of
            // onReceiveEquipList.
            ItemDispUtil.addNowLoadingEffect(1);
            LocalItemDB.RequestEquipItemList( onReceiveEquipList);
        }

        /// <summary>
        /// Acts only when loading already finished. Clearing the flag lets
        /// requestDownloadEquipItems pass its guard; while a load is still pending this does
        /// nothing.
        /// </summary>
        public void retryDownloadEquipItems()
        {
            if (m_is_equip_item_loaded) {
                m_is_equip_item_loaded = false;

                requestDownloadEquipItems();
            }
        }

        /// <summary>
        /// Decrements the loading effect even when headers are null, which keeps the counter
        /// balanced. Each header is stored into its category's slot. Items the given character
        /// cannot equip are cleared. Every remaining slot other than Character and Voice then gets
        /// a texture request, each adding one to the loading effect.
        /// </summary>
        void onReceiveEquipList(CharacterType characterType, ItemHeader[] headers)
        {
            ItemDispUtil.decNowLoadingEffect(1);
                    
            if (headers == null) { return; }

            for ( int i = 0; i < m_wearing_equip.Length; i++) {
                m_wearing_equip[i].m_item_id = 0;
            }

            foreach (var header in headers) {
                int category = (int)header.Category;
                // Headers with a negative category are skipped. Two headers in the same category
                // leave the later one in the slot.
                if (category < 0) { continue; }

                // Sets only the header and id, not m_is_active. The slot is therefore ignored by
                // getPreferredEquipInfo until its item data arrives in onReceiveEquipItemData.
                m_wearing_equip[category].m_equip.set( header, ItemDispUtil.createEmptyMyItemLocation(LocationInMenu.NONE), default( MedalExchangeShopPrice));
                m_wearing_equip[category].m_item_id = header.ID;
            }

            for ( int i = 0; i < m_wearing_equip.Length; i++) {
                if (m_wearing_equip[i].m_item_id == 0) { continue; }

                // Compatibility is judged against the character type delivered with the list.
                if (    m_wearing_equip[i].m_equip.Header.CanEquip(characterType)
                    &&  (m_wearing_equip[i].m_equip.Header.Category >= 0)) {
                } else {
                    m_wearing_equip[i].clear();
                }
            }

            bool requested = false;
            for ( int i = 0; i < m_wearing_equip.Length; i++) {
                if (m_wearing_equip[i].m_item_id == 0) { continue; }

                // Character and Voice slots become active with a header but no textures. The
                // completion check in onReceiveEquipItemData skips them too.
                if (    ((int)ItemCategory.Character == i)
                   ||   ((int)ItemCategory.Voice == i)) {

                    m_wearing_equip[i].m_is_active = true;  // Do not download

                } else {

                    ItemDispUtil.addNowLoadingEffect(1);
                    requested = true;
                    // Texture data is requested for the committed character, and each response
                    // goes to onReceiveEquipItemData.
                    LocalItemDB.Request( CurrentCharaType, m_wearing_equip[i].m_equip.Header, onReceiveEquipItemData);
                }
            }

            // For example, if only Character and Voice remain, no request is made and loading
            // completes at once. Otherwise the last data callback sets the flag.
            if (!requested) {
                m_is_equip_item_loaded = true;
            }
        }

        /// <summary>
        /// Stores textures for one worn item and marks loading complete once no non-empty texture
        /// category is still inactive. An empty or missing archive clears that category before
        /// the completion check.
        /// </summary>
        void onReceiveEquipItemData( CharacterType type, ItemHeader header, Prj.Tar.TarFile tarFile)
        {
            // Matches one increment made before the matching LocalItemDB.Request call.
            ItemDispUtil.decNowLoadingEffect(1);

            var category = header.Category;
            if (tarFile != null && tarFile.Count > 0) {
                Texture2D[] textures = ItemDispUtil.createTexturesFromTarFile(tarFile);
                // set marks the slot active, which is what the completion loop below looks for.
                // The new textures are registered for destruction in OnDestroy.
                m_wearing_equip[(int)category].set( header.ID, ItemDispUtil.createEmptyMyItemLocation(LocationInMenu.NONE), header, default( MedalExchangeShopPrice), textures);
                entryCreatedTextureArray( textures);
            } else {
                m_wearing_equip[(int)category].clear();
            }

            // For example, Head and Outer are requested. When Head arrives, Outer still has a
            // nonzero id and is inactive, so loadedAll stays false. When Outer arrives, the loop
            // passes. If Outer's archive were empty, its slot is cleared to id 0 and skipped
            // instead.
            bool loadedAll = true;
            for ( int i = 0; i < m_wearing_equip.Length; i++) {
                if (    (m_wearing_equip[i].m_item_id == 0)
                    ||  ((int)ItemCategory.Character == i)
                    ||  ((int)ItemCategory.Voice == i)
                    ||  m_wearing_equip[i].m_is_active) {  // Already Downloaded
                    continue;
                }

                loadedAll = false;
                break;
            }

            if (loadedAll) {
                m_is_equip_item_loaded = true;
            }
        }

        //--------------------------------------------------------------------------------------------------------------
        public void requestDownloadDefaultItems(CharacterType in_chara_type)
        {
            MyDefaultCharaInfo info = getMyDefaultCharaInfo(in_chara_type);
            if (info == null || info.m_is_default_item_loaded) { return; }

            info.requestDownloadDefaultItems();
        }

        /// <summary>
        /// Acts only on a character whose defaults finished loading; it clears the flag so the
        /// request guard lets a new download through.
        /// </summary>
        public void retryDownloadDefaultItems(CharacterType in_chara_type)
        {
            MyDefaultCharaInfo info = getMyDefaultCharaInfo(in_chara_type);
            if (info != null && info.m_is_default_item_loaded) {
                info.m_is_default_item_loaded = false;

                requestDownloadDefaultItems(in_chara_type);
            }
        }

        /// <summary>
        /// Asks for up to CHARA_SELECTOR_ITEM_MAX Character-category items at the location, newest
        /// insert time first. OnReceiveHeader turns their character types into changeable
        /// characters.
        /// </summary>
        public void requestDownloadDefaultItems_AllChangeableChara(ItemLocation in_location)
        {
            ItemDispUtil.addNowLoadingEffect(1);
            m_is_changeable_character_querying = true;

            LocalItemDB.RequestItemList(CurrentCharaType, ItemCategory.Character, in_location,
                                        0, CHARA_SELECTOR_ITEM_MAX, ItemSort.InsertTimeDesc, OnReceiveHeader);
        }

        /// <summary>
        /// Adds each header's character type once, keeping first-seen order after the current
        /// character. It then makes sure every listed type has default info and requests its
        /// defaults. Already loaded types are skipped by the guard. Types whose textures failed
        /// have no info, so their request is a no-op. With null headers the querying flag stays set
        /// and nothing is downloaded.
        /// </summary>
        void OnReceiveHeader(CharacterType in_chara_type, ItemCategory in_category, int in_index, int in_count, ItemSort itemSort, int totalItemCount, ItemHeader[] in_headers)
        {
            ItemDispUtil.decNowLoadingEffect(1);

            if (in_headers != null) {
                foreach( var header in in_headers) {
                    CharacterType type = header.CharacterType;
                    if (m_changeable_chara_list.Contains(type)) { continue; }

                    m_changeable_chara_list.Add(type);
                }

                m_is_changeable_character_querying = false;

                foreach(var type in m_changeable_chara_list) {
                    setupMyDefaultEquipInfo(type);
                    requestDownloadDefaultItems(type);
                }
            }
        }

        /// <summary>
        /// Filters the previewed character's loaded default items down to LoadedItemInfo entries of
        /// the category. It returns an empty array, never null, when there are none or no default
        /// info exists.
        /// </summary>
        public LoadedItemInfo[] getDefaultItemInfoArray(ItemCategory in_category)
        {
            List<LoadedItemInfo> item_list = new List<LoadedItemInfo>();

            MyDefaultCharaInfo info = getMyDefaultCharaInfo(PreferredCharaType);
            List<ILoadedItem> all_list = (info != null) ? info.getLoadedItemList() : null;
            if (all_list != null) {
                foreach( var iitem in all_list) {
                    var linfo = iitem as LoadedItemInfo;
                    if (linfo == null) { continue; }
                    if (linfo.m_header.Category != in_category) { continue; }

                    item_list.Add(linfo);
                }
            }

            return item_list.ToArray();
        }

        /// <summary>
        /// Returns the first default item's header, or a default header whose ID is 0 when the
        /// category has none.
        /// </summary>
        public ItemHeader getDefaultItemHeader(ItemCategory in_category)
        {
            var arr = getDefaultItemInfoArray(in_category);
            if (arr.Length > 0) {
                return arr[0].m_header;
            }

            return default(ItemHeader); // Empty
        }

        /// <summary>
        /// Looks only at the wearing slot and then the default list, ignoring fitting, basket and
        /// cart choices.
        /// </summary>
        public ItemHeader getAppliedEquipItemHeader(ItemCategory in_category)
        {
            if (m_wearing_equip[(int)in_category].m_is_active) {
                return m_wearing_equip[(int)in_category].m_equip.Header;
            }

            return getDefaultItemHeader(in_category);
        }

        /// <summary>
        /// Main resolution used by display and apply code. For example, with fitting and cart
        /// inactive but an active basket slot, the basket item is shown. m_default_chara_info is
        /// set in the constructor and never reset to null, so the fallback returns a slot. Callers
        /// therefore dereference the result without a null check.
        /// </summary>
        MyEquipInfo getPreferredEquipInfo(ItemCategory itemCategory)
        {
            int index = (int)itemCategory;

            if (m_fitting_equip[index].m_is_active) {
                return m_fitting_equip[index];
            }

            if (m_in_shop_cart_equip[index].m_is_active) {
                return m_in_shop_cart_equip[index];
            }

            if (m_in_basket_equip[index].m_is_active) {
                return m_in_basket_equip[index];
            }

            if (m_wearing_equip[index].m_is_active) {
                return m_wearing_equip[index];
            }

            return getMyDefaultEquipInfo(PreferredCharaType, itemCategory);
        }

        /// <summary>
        /// Closet view of a category: the basket choice, otherwise the worn item, otherwise the
        /// default, ignoring both shop layers.
        /// </summary>
        MyEquipInfo getPreferredClosetEquipInfo(ItemCategory itemCategory)
        {
            int index = (int)itemCategory;

            if (m_in_basket_equip[index].m_is_active) {
                return m_in_basket_equip[index];
            }

            if (m_wearing_equip[index].m_is_active) {
                return m_wearing_equip[index];
            }

            return getMyDefaultEquipInfo(PreferredCharaType, itemCategory);
        }

        /// <summary>
        /// Returns null when neither the fitting nor the cart slot is active. The fitting slot
        /// counts here even when it was filled from the closet.
        /// </summary>
        MyEquipInfo getPreferredShopEquipInfo(ItemCategory itemCategory)
        {
            int index = (int)itemCategory;

            if (m_fitting_equip[index].m_is_active) {
                return m_fitting_equip[index];
            }

            if (m_in_shop_cart_equip[index].m_is_active) {
                return m_in_shop_cart_equip[index];
            }

            return null;
        }

        /// <summary>
        /// Returns only choices not yet applied to the wearing slots; null means the category shows
        /// the worn or default item.
        /// </summary>
        MyEquipInfo getPreferredUndecidedEquipInfo(ItemCategory itemCategory)
        {
            int index = (int)itemCategory;

            if (m_fitting_equip[index].m_is_active) {
                return m_fitting_equip[index];
            }

            if (m_in_shop_cart_equip[index].m_is_active) {
                return m_in_shop_cart_equip[index];
            }

            if (m_in_basket_equip[index].m_is_active) {
                return m_in_basket_equip[index];
            }

            return null;
        }

        /// <summary>
        /// BG and Waku are changed only when a resolved item has an ID and textures, so otherwise
        /// the window keeps what it showed before. Surface is always set, with a null pair clearing
        /// it. The avatar image is rebuilt last and registered for destruction.
        /// </summary>
        public void applyPreferredEquipItemTexture( PlayerInfoWindow in_player_window)
        {
            MyEquipInfo bg = getPreferredEquipInfo(ItemCategory.BG);
            if (bg.m_is_active) {
                if (bg.m_equip.Header.ID != 0) {
                    if (bg.m_mytex2d_array != null) {
                        if (bg.m_mytex2d_array.Textures != null) {
                            in_player_window.ChangeBGTexture(ItemDispUtil.getItemTextureForAvatar(bg.m_mytex2d_array.Textures),
                                                             ItemDispUtil.getItemTextureForNamePlate(bg.m_mytex2d_array.Textures));
                        }
                    }
                }
            }

            MyEquipInfo waku = getPreferredEquipInfo(ItemCategory.Waku);
            if (waku.m_is_active) {
                if (waku.m_equip.Header.ID != 0) {
                    if (waku.m_mytex2d_array != null) {
                        if (waku.m_mytex2d_array.Textures != null) {
                            in_player_window.ChangeWakuTexture(ItemDispUtil.getItemTextureForAvatar(waku.m_mytex2d_array.Textures),
                                                               ItemDispUtil.getItemTextureForNamePlate(waku.m_mytex2d_array.Textures));
                        }
                    }
                }
            }

            MyEquipInfo surface = getPreferredEquipInfo(ItemCategory.Surface);
            if (surface.m_is_active) {
                if (surface.m_equip.Header.ID != 0) {
                    if (surface.m_mytex2d_array != null) {
                        if (surface.m_mytex2d_array.Textures != null) {
                            in_player_window.ChangeSurfaceTexture(ItemDispUtil.getItemTextureForAvatar(surface.m_mytex2d_array.Textures),
                                                                  ItemDispUtil.getItemTextureForNamePlate(surface.m_mytex2d_array.Textures));
                        } else {
                            in_player_window.ChangeSurfaceTexture( null, null);
                        }
                    } else {
                        in_player_window.ChangeSurfaceTexture( null, null);
                    }
                } else {
                    in_player_window.ChangeSurfaceTexture( null, null);
                }
            } else {
                in_player_window.ChangeSurfaceTexture(null, null);
            }

            in_player_window.ChangeAvatarTexture(createCombinedAvatarImage(), getAvatarImageForNamePlate());
        }

        public MyEquipInfo getCurrentEquipInfo(ItemCategory itemCategory)
        {
            return getPreferredEquipInfo(itemCategory);
        }

        /// <summary>
        /// Id of the resolved slot; 0 when nothing is equipped in the category.
        /// </summary>
        public uint getCurrentEquipItemID(ItemCategory itemCategory)
        {
            MyEquipInfo info = getPreferredEquipInfo(itemCategory);
            return info.m_item_id;
        }

        /// <summary>
        /// Returns 0 unless the resolved slot is active, has a nonzero id and sits in a shop
        /// location.
        /// </summary>
        public uint getCurrentEquipShopItemID(ItemCategory itemCategory)
        {
            MyEquipInfo info = getPreferredEquipInfo(itemCategory);
            if (!info.m_is_active) { return 0; }

            if (!info.isShopItem()) { return 0; }

            return info.m_item_id;
        }

        /// <summary>
        /// Same checks as getCurrentEquipShopItemID, but returns the header's UItemUID.
        /// </summary>
        public ulong getCurrentEquipShopItemUItemUID(ItemCategory itemCategory)
        {
            MyEquipInfo info = getPreferredEquipInfo(itemCategory);
            if (!info.m_is_active) { return 0; }

            if (!info.isShopItem()) { return 0; }

            if (info.m_equip == null) { return 0; }

            return info.m_equip.Header.UItemUID;
        }

        /// <summary>
        /// With nothing equipped this is the cleared header of the resolved slot, whose ID is 0.
        /// </summary>
        public ItemHeader getCurrentEquipItemHeader(ItemCategory itemCategory)
        {
            MyEquipInfo info = getPreferredEquipInfo(itemCategory);

            return info.m_equip.Header;
        }

        /// <summary>
        /// Fitting is cleared before the comparison, so the new item is checked against the cart,
        /// basket, worn or default item. Trying on the item already shown leaves fitting empty and
        /// lets the display fall back. Otherwise any cart entry is dropped, because after
        /// applyFittingNewEquipItem_Closet moves fitting into the basket, a cart entry would
        /// outrank it.
        /// </summary>
        public void fitNewEquipItem_Closet(ItemCategory itemCategory, ItemHeader in_header, Texture2D[] in_textures = null)
        {
            m_fitting_equip[(int)itemCategory].clear();

            if (getCurrentEquipItemID(itemCategory) != in_header.ID) {
                m_fitting_equip[(int)itemCategory].set( in_header.ID, ItemDispUtil.createEmptyMyItemLocation(LocationInMenu.NONE), in_header, default( MedalExchangeShopPrice), in_textures);

                if (m_in_shop_cart_equip[(int)itemCategory].m_is_active) {
                    m_in_shop_cart_equip[(int)itemCategory].clear();
                }
            }
        }

        /// <summary>
        /// Overwrites fitting without comparing against the current item. It carries the shop
        /// location and medal price, so the slot counts as a shop item and, if priced, a shop
        /// article.
        /// </summary>
        public void fitNewEquipItem_Shop(ItemCategory itemCategory, ShopLocation in_shop, ItemHeader in_header, MedalExchangeShopPrice in_price_on_medal, Texture2D[] in_textures)
        {
            int index = (int)itemCategory;

            m_fitting_equip[index].set( in_header.ID, in_shop, in_header, in_price_on_medal, in_textures);
        }

        /// <summary>
        /// Without any default item, a blank header with ID 0 is fitted. If the current item is
        /// nonzero, the category then resolves to an active empty slot and shows nothing.
        /// </summary>
        public void fitDefaultEquipItem_Closet(ItemCategory itemCategory)
        {
            var arr = getDefaultItemInfoArray(itemCategory);
            if (arr != null && arr.Length > 0) {
                fitNewEquipItem_Closet(itemCategory, arr[0].m_header, arr[0].m_item_textures);
            } else {
                fitNewEquipItem_Closet(itemCategory, default( ItemHeader), null);
            }
        }

        /// <summary>
        /// Like the closet variant, except it leaves the shop cart untouched. The comparison runs
        /// against the resolution with fitting already cleared.
        /// </summary>
        public void fitDefaultEquipItem_Shop(ItemCategory itemCategory)
        {
            m_fitting_equip[(int)itemCategory].clear();

            Texture2D[] out_textures = null;

            var arr = getDefaultItemInfoArray(itemCategory);
            if (arr != null && arr.Length > 0) {
                out_textures = arr[0].m_item_textures;
            }

            ItemHeader first_header = getDefaultItemHeader(itemCategory);

            if (getCurrentEquipItemID(itemCategory) != first_header.ID) {
                m_fitting_equip[(int)itemCategory].set( first_header.ID, ItemDispUtil.createEmptyMyItemLocation(LocationInMenu.NONE), first_header, default( MedalExchangeShopPrice), out_textures);
            }
        }

        /// <summary>
        /// Only an active fitting slot moves; moveTo copies it into the basket and clears fitting.
        /// </summary>
        public void applyFittingNewEquipItem_Closet(ItemCategory itemCategory)
        {
            int index = (int)itemCategory;
            if (!m_fitting_equip[index].m_is_active) { return; }

            m_fitting_equip[index].moveTo(m_in_basket_equip[index]);
        }

        /// <summary>
        /// Only an active fitting slot moves; moveTo copies it into the shop cart and clears
        /// fitting.
        /// </summary>
        public void applyFittingNewEquipItem_Shop(ItemCategory itemCategory)
        {
            int index = (int)itemCategory;
            if (!m_fitting_equip[index].m_is_active) { return; }

            m_fitting_equip[index].moveTo(m_in_shop_cart_equip[index]);
        }

        /// <summary>
        /// Fits unconditionally, even when the item equals what is already shown, and leaves the
        /// other layers alone.
        /// </summary>
        public void fitNewEquipItem_Character(ItemCategory itemCategory, ItemHeader in_header, Texture2D[] in_textures = null)
        {
            m_fitting_equip[(int)itemCategory].clear();
            m_fitting_equip[(int)itemCategory].set( in_header.ID, ItemDispUtil.createEmptyMyItemLocation(LocationInMenu.NONE), in_header, default( MedalExchangeShopPrice), in_textures);
        }

        /// <summary>
        /// Changes only the previewed character; nothing else moves until applyChangeNewCharacter.
        /// </summary>
        public void fitNewCharacter( CharacterType in_chara_type)
        {
            m_fitting_chara_type = in_chara_type;
        }

        /// <summary>
        /// Commits the previewed character as the current one.
        /// </summary>
        public void applyChangeNewCharacter()
        {
            m_current_chara_type = m_fitting_chara_type;
        }

        /// <summary>
        /// Drops the preview by resetting it to the committed character.
        /// </summary>
        public void undoChangeNewCharacter()
        {
            m_fitting_chara_type = m_current_chara_type;
        }

        public void undoEquipChanges_Closet(ItemCategory itemCategory, uint currentWindowItemID)
        {
            undoEquipChangesInner(itemCategory, currentWindowItemID, false);
        }

        public void undoEquipChanges_Shop(ItemCategory itemCategory, uint currentWindowItemID)
        {
            undoEquipChangesInner(itemCategory, currentWindowItemID, true);
        }

        /// <summary>
        /// With an active fitting slot, the basket or cart entry with the same id is removed and
        /// fitting is cleared, so the display falls back. Without one, a shop undo clears the cart.
        /// A closet undo refits the worn item, or the default item. For example, with worn Head 50,
        /// default 10 and window item 50, the default 10 is fitted.
        /// </summary>
        void undoEquipChangesInner(ItemCategory itemCategory, uint currentWindowItemID, bool is_shop)
        {
            int index = (int)itemCategory;

            if (m_fitting_equip[index].m_is_active) {
                if (is_shop) {
                    if (m_in_shop_cart_equip[index].m_is_active && m_in_shop_cart_equip[index].m_item_id == m_fitting_equip[index].m_item_id) {
                        m_in_shop_cart_equip[index].clear();
                    }
                } else {
                    if (m_in_basket_equip[index].m_is_active && m_in_basket_equip[index].m_item_id == m_fitting_equip[index].m_item_id) {
                        m_in_basket_equip[index].clear();
                    }
                }
                m_fitting_equip[index].clear();
            } else {
                // Cannot be null here, because m_default_chara_info is created in the constructor;
                // a character without default info yields an inactive slot with id 0.
                MyEquipInfo defaultItem = getMyDefaultEquipInfo(PreferredCharaType, itemCategory);

                if (is_shop) {
                    m_in_shop_cart_equip[index].clear();
                } else {
                    if (m_wearing_equip[index].m_is_active && m_wearing_equip[index].m_item_id != defaultItem.m_item_id && m_wearing_equip[index].m_item_id != currentWindowItemID) {
                        m_wearing_equip[index].copyTo(m_fitting_equip[index]);
                    } else {
                        defaultItem.copyTo(m_fitting_equip[index]);
                    }
                }
            }

            // Undoing Outer drops a fitted Inner. Undoing Inner drops a fitted Outer. If the Inner
            // that now resolves cannot be worn with an Outer, the default Outer is fitted through
            // the shop or closet path that matches the undo.
            if (itemCategory == ItemCategory.Outer) {   // Special Decided Rule
                if (m_fitting_equip[(int)ItemCategory.Inner].m_is_active) {
                    m_fitting_equip[(int)ItemCategory.Inner].clear();
                }
            } else if (itemCategory == ItemCategory.Inner) {    // Special Decided Rule
                if (m_fitting_equip[(int)ItemCategory.Outer].m_is_active) {
                    m_fitting_equip[(int)ItemCategory.Outer].clear();
                }

                MyEquipInfo result = getPreferredEquipInfo(itemCategory);
                if (result != null && result.m_equip != null) {
                    if ( !result.m_equip.Header.CanEquipWith(ItemCategory.Outer)) {
                        if (is_shop) {
                            fitDefaultEquipItem_Shop(ItemCategory.Outer);
                        } else {
                            fitDefaultEquipItem_Closet(ItemCategory.Outer);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Drops every pending choice in all three upper layers; the wearing and default slots are
        /// untouched.
        /// </summary>
        public void resetEquipChanges()
        {
            for ( int i = 0; i < m_in_basket_equip.Length; i++) {
                m_in_basket_equip[i].clear();
                m_in_shop_cart_equip[i].clear();
                m_fitting_equip[i].clear();
            }
        }

        /// <summary>
        /// Drops only shop-side choices and fitting; basket choices survive.
        /// </summary>
        public void resetEquipChanges_Shop()
        {
            int ic_max = ItemDispUtil.getNumOfItemCategory();
            for ( int i = 0; i < ic_max; i++) {
                m_in_shop_cart_equip[i].clear();
                m_fitting_equip[i].clear();
            }
        }

        /// <summary>
        /// Zeroes the price only when the resolved item is this header's priced shop item.
        /// Afterwards it is still a shop item because its location is kept, but no longer a shop
        /// article.
        /// </summary>
        public void clearShopPriceOfFitting(ItemHeader in_header)
        {
            MyEquipInfo info = getPreferredEquipInfo(in_header.Category);
            if (!info.m_is_active) { return; }

            if (info.isShopArticle() && (info.m_item_id == in_header.ID)) {
                info.m_equip.clearShopPrice();
            }
        }

        /// <summary>
        /// Zeroes the price of every resolved shop article, in all categories.
        /// </summary>
        public void clearShopPricesOfPreferredEquips()
        {
            int ic_max = ItemDispUtil.getNumOfItemCategory();
            for ( int i = 0; i < ic_max; i++) {
                MyEquipInfo info = getPreferredEquipInfo((ItemCategory)i);
                if (!info.m_is_active) { continue; }

                if (info.isShopArticle()) {
                    info.m_equip.clearShopPrice();
                }
            }
        }

        /// <summary>
        /// Per category, the resolved item is copied into wearing only if its id differs. For
        /// example, an inactive wearing slot with id 0 and a default id of 10 receives the default
        /// and becomes active. Shop location and price are then stripped from every wearing slot
        /// and all upper layers are emptied. Finally the property window is asked to close and the
        /// main window recalculates.
        /// </summary>
        public void applyEquipChanges()
        {
            int ic_max = ItemDispUtil.getNumOfItemCategory();
            for ( int i = 0; i < ic_max; i++) {
                MyEquipInfo info = getPreferredEquipInfo((ItemCategory)i);

                if (info.m_item_id != m_wearing_equip[i].m_item_id) {
                    // copyTo keeps the source, so a default item stays in the default character's
                    // slot; the other sources are cleared below.
                    info.copyTo(m_wearing_equip[i]);
                }

                // Runs even when nothing was copied, so a worn item never keeps a shop location or
                // price.
                m_wearing_equip[i].m_equip.clearShopAttribute();

                m_fitting_equip[i].clear();
                m_in_basket_equip[i].clear();
                m_in_shop_cart_equip[i].clear();
            }

            requestCloseCurrentPropertyWindow();
            requestUpdateCurrentMainWindowStatus();
        }

        /// <summary>
        /// Indices at or beyond the slot count are ignored. moveTo already clears fitting, and
        /// basket and cart are then emptied so that the wearing slot is what resolves.
        /// </summary>
        public void applyFittingItem( ItemCategory itemCategory)
        {
            int index = (int)itemCategory;

            if( index >= m_fitting_equip.Length ) {
                return;
            }

            if (!m_fitting_equip[index].m_is_active) { return; }

            m_fitting_equip[index].moveTo(m_wearing_equip[index]);
            m_wearing_equip[index].m_equip.clearShopAttribute();
             
            m_fitting_equip[index].clear();
            m_in_basket_equip[index].clear();
            m_in_shop_cart_equip[index].clear();
        }

        /// <summary>
        /// Compares each category's resolved id with the worn id, or with the previewed character's
        /// default id when nothing is worn. Any difference counts as a change, including an undone
        /// choice that now shows something else.
        /// </summary>
        public bool isEquipChangesExist()
        {
            int ic_max = ItemDispUtil.getNumOfItemCategory();
            for ( int i = 0; i < ic_max; i++) {
                MyEquipInfo info = getPreferredEquipInfo((ItemCategory)i);

                if (m_wearing_equip[i].m_is_active) {
                    if (info.m_item_id != m_wearing_equip[i].m_item_id) { return true; }
                } else {
                    MyEquipInfo infoDefault = getMyDefaultEquipInfo(PreferredCharaType, (ItemCategory)i);
                    if (info.m_item_id != infoDefault.m_item_id) { return true; }
                }
            }

            return false;
        }

        /// <summary>
        /// Only categories with a fitting or cart item count. A priced shop article is always a
        /// change. Otherwise the shop-side id is compared with the closet resolution; for example,
        /// fitting Head 20 while wearing Head 20 is no change.
        /// </summary>
        public bool isShopEquipChangesExist()
        {
            int ic_max = ItemDispUtil.getNumOfItemCategory();
            for ( int i = 0; i < ic_max; i++) {
                MyEquipInfo info_shop = getPreferredShopEquipInfo((ItemCategory)i);
                if (info_shop == null) { continue; }
                if (info_shop.isShopArticle()) { return true; }

                MyEquipInfo info_closet = getPreferredClosetEquipInfo((ItemCategory)i);
                if (info_shop.m_item_id != info_closet.m_item_id) { return true; }
            }

            return false;
        }

        /// <summary>
        /// True only when fitting is active and holds the same id as the previewed character's
        /// default slot; out-of-range categories give false.
        /// </summary>
        public bool isFittingDefaultEquip(ItemCategory in_category)
        {
            int idx = (int)in_category;
            if( idx >= m_fitting_equip.Length ) {
                return false;
            }

            if (!m_fitting_equip[(int)in_category].m_is_active) { return false; }

            MyEquipInfo info_default = getMyDefaultEquipInfo(PreferredCharaType, in_category);
            if (m_fitting_equip[idx].m_item_id != info_default.m_item_id) { return false; }

            return true;
        }

        /// <summary>
        /// True when any category resolves to a shop item with a positive price in at least one
        /// medal kind.
        /// </summary>
        public bool isShopArticleEquipping()
        {
            int ic_max = ItemDispUtil.getNumOfItemCategory();
            for ( int i = 0; i < ic_max; i++) {
                MyEquipInfo info = getPreferredEquipInfo((ItemCategory)i);
                if (info.isShopArticle()) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Like isShopArticleEquipping, but counts a shop-located item even when its price is zero.
        /// </summary>
        public bool isShopItemEquipping()
        {
            int ic_max = ItemDispUtil.getNumOfItemCategory();
            for (int i = 0; i < ic_max; i++) {
                MyEquipInfo info = getPreferredEquipInfo((ItemCategory)i);
                if (info.isShopItem()) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Any active fitting slot counts, including one fitted from the closet, not only cart
        /// entries.
        /// </summary>
        public bool isShopItemExist()
        {
            int ic_max = ItemDispUtil.getNumOfItemCategory();
            for ( int i = 0; i < ic_max; i++) {
                if (m_fitting_equip[i].m_is_active) { return true; }
                if (m_in_shop_cart_equip[i].m_is_active) { return true; }
            }

            return false;
        }

        /// <summary>
        /// Categories holding a not-yet-applied choice become the fitting side of the conflict
        /// check, and all others the wearing side.
        /// </summary>
        public List<ItemHeader> GetCopyrightConflictListForWarningDisp()
        {
            List<ItemCategory> my_category = new List<ItemCategory>();

            int ic_max = ItemDispUtil.getNumOfItemCategory();
            for ( int i = 0; i < ic_max; i++) {
                var cate = (ItemCategory)i;
                var info = getPreferredUndecidedEquipInfo(cate);
                if (info != null) {
                    my_category.Add(cate);
                }
            }

            return GetCopyrightConflictList(my_category);
        }

        public List<ItemHeader> GetCopyrightConflictList(List<ItemCategory> in_my_category = null)
        {
            List<ItemHeader> fitting_list           = new List<ItemHeader>();
            List<ItemHeader> wearing_list           = new List<ItemHeader>();
            List<uint>      fitting_id_list         = new List<uint>();
            List<uint>      wearing_id_list         = new List<uint>();
            List<uint>      collided_group_id_list  = new List<uint>();

            int ic_max = ItemDispUtil.getNumOfItemCategory();
            for ( int i = 0; i < ic_max; i++) {
                var cate = (ItemCategory)i;
                
                ItemHeader header = getCurrentEquipItemHeader(cate);
                if (header.ID == 0) { continue; }

                uint group_id = header.CopyrightGroupID;
                if (group_id == 0) { continue; }

                if (in_my_category != null && in_my_category.Contains(header.Category)) {
                    fitting_list.Add(header);
                    if (!fitting_id_list.Contains(group_id)) {
                        fitting_id_list.Add(group_id);
                    }
                } else {
                    wearing_list.Add(header);
                    if (!wearing_id_list.Contains(group_id)) {
                        wearing_id_list.Add(group_id);
                    }
                }

                if (!collided_group_id_list.Contains(group_id)) {
                    collided_group_id_list.Add(group_id);
                }
            }

            if (collided_group_id_list.Count < 2) {
                return new List<ItemHeader>();
            }

            List<ItemHeader> dst_list = new List<ItemHeader>();

            if (wearing_id_list.Count == 1)   // fitting_list is illegal, and erase types not illegal.
            {
                dst_list.AddRange(fitting_list.FindAll( x => x.CopyrightGroupID != wearing_id_list[0]));
                dst_list.AddRange(wearing_list);
            } else if (fitting_id_list.Count == 1) //wearing_list is illegal, and erase types not illegal.
            {
                dst_list.AddRange(fitting_list);
                dst_list.AddRange( wearing_list.FindAll( x => x.CopyrightGroupID != fitting_id_list[0]));
            } else {
                dst_list.AddRange(fitting_list);
                dst_list.AddRange(wearing_list);
            }

            return dst_list;
        }

        public enum IllegalEquipmentCheckStatus
        {
            OK,
            NG_COPYRIGHT,
            NG_MISSING_EQUIP,
            NG_CANT_EQUIP_WITH,
        }

        public IllegalEquipmentCheckStatus checkIllegalEquipment()
        {
            List<ItemHeader> illegal_list = GetCopyrightConflictList();
            if (illegal_list.Count > 0) {
                return IllegalEquipmentCheckStatus.NG_COPYRIGHT;
            }

            int item_cate_num = ItemDispUtil.getNumOfItemCategory();
            for ( int target_i = 0; target_i < item_cate_num; target_i++) {
                var target_cate = (ItemCategory)target_i;
                ItemHeader target_header = getCurrentEquipItemHeader(target_cate);

                // Missing Check
                CharacterType chara_type = PreferredCharaType;
                // The Special character needs an active resolved Character item whose header is
                // itself Special, plus a nonzero Waku and BG item.
                if (chara_type == CharacterType.Special) {
                    if (target_cate == ItemCategory.Character) {
                        MyEquipInfo info = getPreferredEquipInfo(target_cate);
                        if (    target_header.ID != 0 
                            &&  info != null
                            &&  info.m_is_active
                            &&  info.m_equip != null
                            &&  info.m_equip.Header.CharacterType == CharacterType.Special) {
                        } else {
                            return IllegalEquipmentCheckStatus.NG_MISSING_EQUIP;
                        }
                    } else if (target_cate == ItemCategory.Waku || target_cate == ItemCategory.BG) {
                        if (target_header.ID == 0) {
                            return IllegalEquipmentCheckStatus.NG_MISSING_EQUIP;
                        }
                    }
                } else {
                    // 男女共通 ItemCategoryは、デフォルトを使用する。
                    if (target_header.ID == 0) {
                        // ただし、IonerとHead は各キャラクター専用なので、不在はNG
                        if (target_cate == ItemCategory.Inner || target_cate == ItemCategory.Head) {
                            return IllegalEquipmentCheckStatus.NG_MISSING_EQUIP;
                        }

                        // An empty category also fails when the previewed character's loaded
                        // default list has an item for it; only categories with no default may
                        // stay empty.
                        ItemHeader default_header = getDefaultItemHeader(target_cate);
                        if (default_header.ID != 0) {
                            return IllegalEquipmentCheckStatus.NG_MISSING_EQUIP;
                        }
                    }
                }

                if (target_header.ID == 0) { continue; }

                // Example: Outer resolves to an item that reports CanEquipWith(Inner) as false
                // while Inner is nonzero, so the result is NG_CANT_EQUIP_WITH.
                for ( int collide_i = 0; collide_i < item_cate_num; collide_i++) {
                    if (target_i == collide_i) { continue; }

                    var collide_cate = (ItemCategory)collide_i;
                    ItemHeader collide_header = getCurrentEquipItemHeader(collide_cate);
                    if (collide_header.ID == 0) { continue; }
                    if (!target_header.CanEquipWith(collide_cate)) {
                        return IllegalEquipmentCheckStatus.NG_CANT_EQUIP_WITH;
                    }
                }
            }

            return IllegalEquipmentCheckStatus.OK;
        }

        /// <summary>
        /// Returns the resolved MyEquipItem objects themselves, one per category holding a priced
        /// shop article.
        /// </summary>
        public List<MyEquipItem> getPreferredShopArticleList()
        {
            List<MyEquipItem> article_list = new List<MyEquipItem>();

            int ic_max = ItemDispUtil.getNumOfItemCategory();
            for ( int i = 0; i < ic_max; i++) {
                MyEquipInfo info = getPreferredEquipInfo((ItemCategory)i);
                if (!info.isShopArticle()) { continue; }

                article_list.Add(info.m_equip);
            }

            return article_list;
        }

        /// <summary>
        /// Sums each medal kind over the list; an empty list gives a zero price. The constructor
        /// takes the totals in bronze, silver, gold order.
        /// </summary>
        public MedalExchangeShopPrice getTotalMedalExchangePrice(List<MyEquipItem> in_list)
        {
            int gold   = 0;
            int silver = 0;
            int bronze = 0;

            foreach( MyEquipItem item in in_list) {
                bronze += item.PriceOnMedal[MedalKind.Bronze];
                silver += item.PriceOnMedal[MedalKind.Silver];
                gold   += item.PriceOnMedal[MedalKind.Gold];
            }

            MedalExchangeShopPrice total = new MedalExchangeShopPrice(bronze, silver, gold);

            return total;
        }

        /// <summary>
        /// The item must suit the previewed character. For each category whose resolved id is
        /// nonzero, compatibility must hold in both directions. The header's own category is
        /// included unless both it and the compared category are tops, in which case the pair is
        /// skipped.
        /// </summary>
        public bool isEquipEnable(ItemHeader in_header)
        {
            if (!in_header.CanEquip(PreferredCharaType)) { return false; }

            int ic_max = ItemDispUtil.getNumOfItemCategory();
            for ( int i = 0; i < ic_max; i++) {
                var cate = (ItemCategory)i;
                if (ItemDispUtil.isTops(cate) && ItemDispUtil.isTops(in_header.Category)) { continue; }

                MyEquipInfo info = getPreferredEquipInfo(cate);
                if (info.m_item_id != 0) {
                    if (!in_header.CanEquipWith(cate)) { return false; }
                    if (!info.m_equip.Header.CanEquipWith(in_header.Category)) { return false; }
                }
            }

            return true;
        }

        /// <summary>
        /// Owns an array of textures. Dispose destroys them but keeps the array, so Textures still
        /// returns the destroyed objects afterwards.
        /// </summary>
        [Serializable]
        public class MyTexture2D_Array
        {
            Texture2D[] m_textures;

            //------------------------------------------------------
            public MyTexture2D_Array()
            {
            }

            //------------------------------------------------------
            public Texture2D[] Textures { 
                get { return m_textures; }
                set { m_textures = value; }
            }

            //------------------------------------------------------
            public void Dispose()
            {
                if (m_textures == null) { return; }

                foreach( Texture2D texture in m_textures) {
                    if (texture != null) {
                        Texture2D.Destroy(texture);
                    }
                }
            }
        }
        
        //------------------------------------------------------------------------------------------------------------------
        public class MyEquipItem
        {
            protected ItemHeader        m_header;
            protected ILocation         m_location_interface;
            protected MedalExchangeShopPrice     m_price_on_medal;

            //--------------------------------------------------
            public MyEquipItem()
            {
                clear();
            }

            //--------------------------------------------------
            public MyEquipItem(ItemHeader in_header, ILocation in_location_interface, MedalExchangeShopPrice in_price_on_medal)
            {
                set( in_header, in_location_interface, in_price_on_medal);
            }

            //--------------------------------------------------
            public ItemHeader Header {
                get { return m_header; }
            }

            public ILocation LocationInterface {
                get { return m_location_interface; }
            }

            public MedalExchangeShopPrice PriceOnMedal {
                get { return m_price_on_medal; }
            }

            //--------------------------------------------------
            public void clear()
            {
                // After a clear the item has a default header with ID 0, a non-shop location and
                // zero price.
                m_header             = default( ItemHeader);
                m_location_interface = ItemDispUtil.createEmptyMyItemLocation(LocationInMenu.NONE);
                m_price_on_medal     = default( MedalExchangeShopPrice);
            }

            public void set( ItemHeader in_header, ILocation in_location_interface, MedalExchangeShopPrice in_price_on_medal)
            {
                m_header             = in_header;
                m_location_interface = in_location_interface;
                m_price_on_medal     = in_price_on_medal;
            }

            //--------------------------------------------------
            public bool isShopArticle()
            {
                // Checks gold, silver and bronze in turn; any positive price is enough.
                if (isShopItem()) {
                    if (m_price_on_medal[MedalKind.Gold] > 0) { return true; }
                    if (m_price_on_medal[MedalKind.Silver] > 0) { return true; }
                    if (m_price_on_medal[MedalKind.Bronze] > 0) { return true; }
                }

                return false;
            }

            public bool isShopItem()
            {
                // Only the boolean from getShopData is used; the ShopData value is discarded.
                ShopData shop_data;
                shop_data = new ShopData();
                return getShopData(out shop_data);
            }

            //--------------------------------------------------
            public void clearShopPrice()
            {
                m_price_on_medal = default( MedalExchangeShopPrice);
            }

            public void clearShopAttribute()
            {
                // Swapping in a non-shop location makes isShopItem false, and zeroing the price
                // makes isShopArticle false.
                m_location_interface = ItemDispUtil.createEmptyMyItemLocation(LocationInMenu.NONE);
                clearShopPrice();
            }

            public bool getShopData(out ShopData dst)
            {
                // Any location that is not a ShopLocation, including the empty menu location,
                // yields false and an empty ShopData.
                var shopLoc = m_location_interface as ShopLocation;
                if (shopLoc == null) {
                    dst = new ShopData();
                    return false;
                }

                dst = shopLoc.m_shop;
                return true;
            }

            //--------------------------------------------------
            public void copyTo( MyEquipItem dst)
            {
                // Assigns all three fields to dst, so dst shares this item's location object.
                dst.m_header            = m_header;
                dst.m_location_interface = m_location_interface;
                dst.m_price_on_medal    = m_price_on_medal;
            }
        }

        //------------------------------------------------------------------------------------------------------------------
        public class MyEquipInfo
        {
            /// <summary>
            /// Active with a nonzero id means a real item; active with id 0 means the category is
            /// deliberately empty. Inactive means the slot is skipped during resolution.
            /// </summary>
            public bool                     m_is_active;
            public uint                     m_item_id;
            public MyEquipItem              m_equip;
            public MyTexture2D_Array        m_mytex2d_array;

            //--------------------------------------------------
            public MyEquipInfo()
            {
                m_is_active      = false;
                m_item_id        = 0;
                m_equip          = new MyEquipItem();
                m_mytex2d_array  = new MyTexture2D_Array();
            }

            //--------------------------------------------------
            public void clear()
            {
                m_is_active      = false;
                m_item_id        = 0;
                m_equip.clear();
                m_mytex2d_array.Textures = null;
            }

            /// <summary>
            /// Marks the slot active. The texture array is stored as given, not copied, so
            /// destroying it elsewhere affects this slot.
            /// </summary>
            public void set( uint in_item_id, ILocation in_location_interface, ItemHeader in_header, MedalExchangeShopPrice in_price_on_medal, Texture2D[] in_textures)
            {
                m_is_active      = true;
                m_item_id        = in_item_id;
                m_equip.set( in_header, in_location_interface, in_price_on_medal);
                m_mytex2d_array.Textures = in_textures;
            }

            /// <summary>
            /// Keeps the header and location, replacing only the medal price.
            /// </summary>
            public void setPriceOnMedal( MedalExchangeShopPrice in_price_on_medal)
            {
                m_equip.set( m_equip.Header, m_equip.LocationInterface, in_price_on_medal);
            }

            /// <summary>
            /// An active empty slot: it wins resolution and shows nothing. Default slots use it so
            /// that a category without a default still counts as loaded.
            /// </summary>
            public void setUnequipped()
            {
                m_is_active      = true;
                m_item_id        = 0;
                m_equip.clear();
                m_mytex2d_array.Textures = null;
            }

            //--------------------------------------------------
            public void copyTo( MyEquipInfo dst)
            {
                // dst becomes active even when this slot is inactive. Both slots then reference
                // the same texture array.
                dst.m_is_active          = true;
                dst.m_item_id            = m_item_id;
                m_equip.copyTo( dst.m_equip);
                dst.m_mytex2d_array.Textures = m_mytex2d_array.Textures;
            }

            /// <summary>
            /// clear only drops this slot's references, so dst keeps the textures.
            /// </summary>
            public void moveTo(MyEquipInfo dst)
            {
                copyTo(dst);
                clear();
            }

            //--------------------------------------------------
            public bool isShopArticle()
            {
                // Inactive or empty slots are never shop articles, whatever their item holds.
                if (!m_is_active) { return false; }
                if (m_item_id == 0) { return false; }

                return m_equip.isShopArticle();
            }

            public bool isShopItem()
            {
                // Inactive or empty slots are never shop items, whatever their item holds.
                if (!m_is_active) { return false; }
                if (m_item_id == 0) { return false; }

                return m_equip.isShopItem();
            }
        }

        //------------------------------------------------------------------------------------------------------------------
        public class MyDefaultCharaInfo
        {
            public CharacterType            m_chara_type;
            public MyEquipInfo[]            m_default_equip;
            public MyTexture2D_Array        m_chara_textures;
            private ItemListLoader          m_default_equip_loader;
            public bool                     m_is_default_item_loaded;

            //--------------------------------------------------
            private MyDefaultCharaInfo()
            {
            }

            /// <summary>
            /// Every slot starts inactive and the loaded flag false until the loader's headers and
            /// item callbacks arrive.
            /// </summary>
            public MyDefaultCharaInfo(CharacterType in_chara_type, MyItemInfo in_my_item_info)
            {
                m_chara_type         = in_chara_type;

                int item_category_num   = ItemDispUtil.getNumOfItemCategory();
                m_default_equip         = new MyEquipInfo[item_category_num];
                for ( int i = 0; i < item_category_num; i++) {
                    m_default_equip[i] = new MyEquipInfo();
                }

                m_chara_textures         = new MyTexture2D_Array();
                m_default_equip_loader  = new ItemListLoader( in_my_item_info, ItemDispUtil.createEmptyMyItemLocation(LocationInMenu.NONE));
                m_is_default_item_loaded = false;
            }

            /// <summary>
            /// Destroys the character textures. The default slots' textures are only dropped here;
            /// MyItemInfo.OnDestroy destroys the registered ones.
            /// </summary>
            public void OnDispose()
            {
                foreach( MyEquipInfo info in m_default_equip) {
                    info.clear();
                }

                m_chara_textures.Dispose();

                m_default_equip_loader.OnDispose();
                m_is_default_item_loaded = false;
            }

            /// <summary>
            /// Cached: the character textures load once and later calls return the same array.
            /// </summary>
            public Texture2D[] loadCharaTextures()
            {
                if (m_chara_textures.Textures != null) {
                    return m_chara_textures.Textures;
                }

                m_chara_textures.Textures = ItemDispUtil.loadCharaTexture(m_chara_type);

                return m_chara_textures.Textures;
            }

            /// <summary>
            /// Skipped once loaded; the response arrives in OnReceiveDefaultItemHeader.
            /// </summary>
            public void requestDownloadDefaultItems()
            {
                if (m_is_default_item_loaded) { return; }

                m_default_equip_loader.requestLoadDefaultItem( m_chara_type, OnReceiveDefaultItemHeader);
            }

            /// <summary>
            /// Every slot is first set active and empty. The category of each received header is
            /// then cleared to inactive until its item loads. For example, headers for Head and
            /// Inner leave those two slots pending, and the flag rises when the second load fires.
            /// With no headers no load callback runs, so nothing sets the flag.
            /// </summary>
            void OnReceiveDefaultItemHeader( ItemHeader[] in_headers, int in_top_id, int in_total_item_count, out List<LoadedItemInfo> out_item_list)
            {
                out_item_list = new List<LoadedItemInfo>();

                {
                    for ( int i = 0; i < m_default_equip.Length; i++) {
                        m_default_equip[i].setUnequipped();
                    }
                }

                if (in_headers != null) {
                    foreach( ItemHeader header in in_headers) {
                        LoadedItemInfo linfo = new LoadedItemInfo( header, HoldingAttribute.MY_ITEM, default( MedalExchangeShopPrice));
                        m_default_equip[(int)linfo.m_header.Category].clear();
                        linfo.OnItemLoaded += () => {
                            m_default_equip[(int)linfo.m_header.Category].set(  linfo.m_header.ID, ItemDispUtil.createEmptyMyItemLocation(LocationInMenu.NONE)
                                                                              , linfo.m_header, default( MedalExchangeShopPrice), linfo.m_item_textures);

                            if (isAllDefaultEquipLoaded()) {
                                m_is_default_item_loaded = true;
                            }
                        };
                        out_item_list.Add( linfo);
                    }
                }
            }

            /// <summary>
            /// True when every category slot is active, whether it holds an item or is deliberately
            /// empty.
            /// </summary>
            private bool isAllDefaultEquipLoaded()
            {
                for ( int i = 0; i < m_default_equip.Length; i++) {
                    if (!m_default_equip[i].m_is_active) { return false; }
                }

                return true;
            }

            /// <summary>
            /// Items come from the loader, whose entries are the LoadedItemInfo objects built in
            /// OnReceiveDefaultItemHeader.
            /// </summary>
            public List<ILoadedItem> getLoadedItemList()
            {
                return m_default_equip_loader.getLoadedItemList();
            }

            /// <summary>
            /// Returns the slot's header ID, which is 0 for an empty or not yet loaded default.
            /// </summary>
            public uint getEquipItemID(ItemCategory in_category)
            {
                var equip = m_default_equip[(int)in_category].m_equip;
                if (equip == null) { return 0; }

                return equip.Header.ID;
            }

            /// <summary>
            /// Returns the slot's header UItemUID under the same rules as getEquipItemID.
            /// </summary>
            public ulong getEquipItemUID(ItemCategory in_category)
            {
                var equip = m_default_equip[(int)in_category].m_equip;
                if (equip == null) { return 0; }

                return equip.Header.UItemUID;
            }
        }

        //------------------------------------------------------------------------------------------------------------------
        protected class MannequinInfo
        {
            public CharacterType            m_chara_type;
            public MyTexture2D_Array        m_textures = new MyTexture2D_Array();

            public MannequinInfo()
            {
            }

            public void OnDispose()
            {
                if (m_textures != null) {
                    m_textures.Dispose();
                }
            }
        }

        //--------------------------------------------------------------------------------------------------------------
        public void setCurrentLocation( LocationInMenu in_location, uint in_id)
        {
            m_current_location          = in_location;
            m_current_location_id       = in_id;
        }

        /// <summary>
        /// The id is clamped to 1 through 99 before building the string. For example, a stored 0 is
        /// returned as 1 and 150 as 99.
        /// </summary>
        public void getCurrentLocation( out LocationInMenu out_location, out uint out_id, out string out_string_jp)
        {
            out_location       = m_current_location;
            out_id             = m_current_location_id;

            if (out_id < 1) { out_id = 1; }
            if (out_id > 99) { out_id = 99; }

            out_string_jp      = ItemDispUtil.getItemLocationStringJP( m_current_location, out_id);
        }

        //--------------------------------------------------------------------------------------------------------------
        public void setCurrentMainWindow( MyItemMainWindowBase in_window)
        {
            m_current_main_window = in_window;
        }

        public void clearCurrentMainWindow()
        {
            m_current_main_window = null;
        }

        /// <summary>
        /// Asks the registered main window to recalculate its status; does nothing when none is
        /// set.
        /// </summary>
        public void requestUpdateCurrentMainWindowStatus()
        {
            if (m_current_main_window == null) { return; }

            m_current_main_window.recalcStatus();
        }

        /// <summary>
        /// Sets the page-refresh request and runs it immediately on the registered main window.
        /// </summary>
        public void refleshCurrentMainWindow()
        {
            if (m_current_main_window == null) { return; }

            m_current_main_window.RequestPageReflesh = true;
            m_current_main_window.execRefleshPageIfRequested();
        }

        //--------------------------------------------------------------------------------------------------------------
        public void setCurrentPropertyWindow( PropertyWindowBase in_window)
        {
            m_current_property_window = in_window;
        }

        public void clearCurrentPropertyWindow()
        {
            m_current_property_window = null;
        }

        public void requestUpdateCurrentPropertyWindowStatus()
        {
            if (m_current_property_window == null) { return; }

            m_current_property_window.recalcStatus();
        }

        /// <summary>
        /// Only reserves the close on the property window; the reference stays set until
        /// clearCurrentPropertyWindow.
        /// </summary>
        public void requestCloseCurrentPropertyWindow()
        {
            if (m_current_property_window == null) { return; }

            m_current_property_window.reserveClose();
        }

        //--------------------------------------------------------------------------------------------------------------
        public Texture2D createCombinedAvatarImage()
        {
            return createCombinedAvatarImage(PreferredCharaType);
        }

        /// <summary>
        /// The rendered texture is registered, so OnDestroy destroys it.
        /// </summary>
        public Texture2D createCombinedAvatarImage(CharacterType in_chara_type)
        {
            Texture2D texture = createCombinedAvatarImage_Inner(in_chara_type);
            entryCreatedTexture(texture);

            return texture;
        }

        // InnerでセットしたガベージコレクタTextureを管理対象にしないバージョン
        public Texture2D createCombinedAvatarImage_External()
        {
            // The texture is not registered, so OnDestroy will not destroy it.
            Texture2D texture = createCombinedAvatarImage_Inner(PreferredCharaType);

            return texture;
        }

        /// <summary>
        /// The base layer is the resolved Character item's avatar texture for Special, or the
        /// character's default textures otherwise. Then categories are layered in index order,
        /// skipping Character, BG and Voice. Only active slots with a nonzero id and textures add a
        /// layer.
        /// </summary>
        private Texture2D createCombinedAvatarImage_Inner(CharacterType in_chara_type)
        {
            List<AvatarRendererLayer> layers = new List<AvatarRendererLayer>();

            if (in_chara_type == CharacterType.Special) {
                MyEquipInfo chara = getPreferredEquipInfo(ItemCategory.Character);
                if (    chara.m_is_active
                    &&  chara.m_mytex2d_array != null
                    &&  chara.m_mytex2d_array.Textures != null) {
                    Texture2D[] textures = new Texture2D[1];
                    textures[0] = ItemDispUtil.getItemTextureForAvatar(chara.m_mytex2d_array.Textures);
                    ItemDispUtil.addTexturesToAvatarRenderLayer(layers, textures);
                }
            } else {
                MyDefaultCharaInfo default_chara = getMyDefaultCharaInfo(in_chara_type);
                if (default_chara != null) {
                    ItemDispUtil.addTexturesToAvatarRenderLayer(layers, default_chara.m_chara_textures.Textures);
                }
            }

            for ( int i = 0; i < ItemDispUtil.getNumOfItemCategory(); i++) {
                if (((int)ItemCategory.Character == i) || ((int)ItemCategory.BG == i) || ((int)ItemCategory.Voice == i)) { continue; }

                Texture2D[] textures = null;
                uint item_id = 0;

                MyEquipInfo info = getPreferredEquipInfo((ItemCategory)i);
                if (info.m_is_active) {
                    textures = info.m_mytex2d_array.Textures;
                    item_id = info.m_item_id;
                }

                if (item_id != 0 && textures != null) {
                    ItemDispUtil.addTexturesToAvatarRenderLayer(layers, textures);
                }
            }

            Texture2D img_preview = AvatarRenderer.Render(layers.ToArray());

            return img_preview;
        }

        /// <summary>
        /// Only the Special character has a name-plate image, taken from the resolved Character
        /// item; otherwise the result is null.
        /// </summary>
        public Texture2D getAvatarImageForNamePlate()
        {
            if (PreferredCharaType != CharacterType.Special) { return null; }

            MyEquipInfo chara = getPreferredEquipInfo(ItemCategory.Character);
            if (!chara.m_is_active) { return null; }

            Texture2D texture = ItemDispUtil.getItemTextureForNamePlate(chara.m_mytex2d_array.Textures);

            return texture;
        }

        /// <summary>
        /// Layers depend on the category. BG uses only its own textures, and Character or Voice
        /// likewise use only the item's textures. Surface and every other category lay the item
        /// over the mannequin, with Surface using its own layering call. The result is not
        /// registered for destruction.
        /// </summary>
        public Texture2D createItemSampleImage(CharacterType in_chara_type, ItemCategory in_category, Texture2D[] in_textures)
        {
            MyTexture2D_Array mannequin = getMannequinTexture(in_chara_type);

            List<AvatarRendererLayer> layers = new List<AvatarRendererLayer>();
            
            bool isCompleted = false;

            if (in_category == ItemCategory.BG) {
                if (in_textures != null) {
                    ItemDispUtil.addBGTexturesToAvatarRenderLayer(layers, in_textures);
                    isCompleted = true;
                }
            } else if (in_category == ItemCategory.Character || in_category == ItemCategory.Voice) {
                if (in_textures != null) {
                    ItemDispUtil.addTexturesToAvatarRenderLayer(layers, in_textures);
                    isCompleted = true;
                }
            } else if (in_category == ItemCategory.Surface) {
                if (mannequin != null) {
                    ItemDispUtil.addTexturesToAvatarRenderLayer(layers, mannequin.Textures);
                    isCompleted = true;
                }

                if (in_textures != null) {
                    ItemDispUtil.addSurfaceTexturesToAvatarRenderLayer(layers, in_textures);
                    isCompleted = true;
                }
            } else {
                if (mannequin != null) {
                    ItemDispUtil.addTexturesToAvatarRenderLayer(layers, mannequin.Textures);
                    isCompleted = true;
                }

                if (in_textures != null) {
                    ItemDispUtil.addTexturesToAvatarRenderLayer(layers, in_textures);
                    isCompleted = true;
                }
            }

            if (isCompleted) {
                Texture2D img_preview = AvatarRenderer.Render(layers.ToArray());

                // The name records the first item texture's name when textures were given.
                string name = "item_sample:";
                if (in_textures != null) {
                    name += in_textures[0].name;
                }
                img_preview.name = name;
                return img_preview;
            }
            
            // Fallback when no layer was added: a transparent one-pixel texture, named so a failed
            // load can be recognised.
            Texture2D zero = new Texture2D(1, 1);
            zero.name = "item_sample(load failed)";
            zero.SetPixel(0, 0, Color.clear);
            zero.Apply();

            return zero;
        }

        /// <summary>
        /// Returns null when the character has no default info. Otherwise it layers the character
        /// textures and that character's default slots with the same skips as the combined avatar
        /// image. The result is registered for destruction.
        /// </summary>
        public Texture2D createDefaultAvatarImage( CharacterType in_chara_type)
        {
            List<AvatarRendererLayer> layers = new List<AvatarRendererLayer>();

            MyDefaultCharaInfo default_chara = getMyDefaultCharaInfo(in_chara_type);
            if (default_chara == null) { return null; }
            ItemDispUtil.addTexturesToAvatarRenderLayer(layers, default_chara.m_chara_textures.Textures);

            for ( int i = 0; i < ItemDispUtil.getNumOfItemCategory(); i++) {
                if (((int)ItemCategory.Character == i) || ((int)ItemCategory.BG == i) || ((int)ItemCategory.Voice == i)) { continue; }

                Texture2D[] textures = null;
                uint item_id = 0;

                MyEquipInfo info = getMyDefaultEquipInfo(in_chara_type, (ItemCategory)i);
                if (info.m_is_active) {
                    textures = info.m_mytex2d_array.Textures;
                    item_id = info.m_item_id;
                }

                if (item_id != 0 && textures != null) {
                    ItemDispUtil.addTexturesToAvatarRenderLayer(layers, textures);
                }
            }

            Texture2D img_preview = AvatarRenderer.Render(layers.ToArray());
            entryCreatedTexture(img_preview);

            return img_preview;
        }
    }
}
