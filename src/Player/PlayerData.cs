/*
 * Save-game model written to XML. Plain properties carry the serialized values, and Initialize
 * wraps gold, music and sound settings in reactive properties that write every change back to
 * those values. After deserialization, Initialize must run before any RP property is used, because
 * they are null until then. It also initializes stats and each inventory item, adds a zero-count
 * entry for every booster the store sells, and resolves the selected character and background by
 * hash, falling back to defaults when either hash is 0.
 */
namespace Player
{
    using System;
    using System.Linq;
    using System.Xml.Serialization;
    using Inventory;
    using Store;
    using UniRx;
    using GameLogicController = Assets.Scripts.GameManager.GameLogicController;

    [XmlRoot]
    public class PlayerData
    {
        public PlayerData()
        {
            PlayerStats = new PlayerStats();
            Inventory = new PlayerInventory();
        }
        
        /// <summary>
        /// Backing caches for the selection getters, created on first read.
        /// </summary>
        [XmlIgnore] private ReactiveProperty<CharacterStoreItem> _selectedPlayer;
        [XmlIgnore] private ReactiveProperty<BackgroundStoreItem> _selectedBackground;
        
        [XmlAttribute]
        public string PlayerDataPath { get; set; }
        
        /// <summary>
        /// A new player starts with 1000 gold and all flags true; deserialization overwrites these
        /// with any saved values.
        /// </summary>
        private int _gold = 1000;
        private bool _musicEnabled = true;
        private bool _soundsEnabled = true;
        private bool _canRateGame = true;

        /// <summary>
        /// Количество игровой валюты
        /// </summary>
        [XmlAttribute(nameof(Gold))]
        public int Gold
        {
            get { return _gold; }
            set { _gold = value; }
        }
        
        [XmlIgnore]
        public IntReactiveProperty GoldRP { get; private set; }

        [XmlAttribute]
        public DateTime LastFreeCoinsTime { get; set; }
        
        /// <summary>
        /// Музыка.
        /// </summary>
        [XmlAttribute(nameof(MusicEnabled))]
        public bool MusicEnabled
        {
            get { return _musicEnabled; }
            set { _musicEnabled = value; }
        }
        [XmlIgnore]
        public BoolReactiveProperty MusicEnabledRP { get; private set; }

        /// <summary>
        /// Звуки
        /// </summary>
        [XmlAttribute(nameof(SoundsEnabled))]
        public bool SoundsEnabled
        {
            get { return _soundsEnabled; }
            set { _soundsEnabled = value; }
        }
        [XmlIgnore]
        public BoolReactiveProperty SoundsEnabledRP { get; private set; }

        [XmlElement]
        public PlayerInventory Inventory { get; set; }

        /// <summary>
        /// A value of 0 means no character was chosen; Initialize treats it as missing.
        /// </summary>
        [XmlAttribute]
        public int SelectedPlayerHash { get; set; }


        #region Character

        /// <summary>
        /// On every read with a nonzero hash, this getter looks up the store item and reassigns
        /// Value, so the hash is the real selection. Single throws if the hash matches no item or
        /// several.
        /// </summary>
        [XmlIgnore]
        public ReactiveProperty<CharacterStoreItem> SelectedPlayer
        {
            get
            {
                if (_selectedPlayer == null)
                {
                    _selectedPlayer = new ReactiveProperty<CharacterStoreItem>();
                }

                if (SelectedPlayerHash != 0)
                {
                    var storeManager = StoreManager.Instance;
                    var character = (CharacterStoreItem) storeManager
                        .GetCollectionOfType<CharacterStoreItem>()
                        .storeItems
                        .Single(i => i.hash == SelectedPlayerHash);

                    _selectedPlayer.Value = character;
                }

                return _selectedPlayer;
            }
            private set { _selectedPlayer = value; }
        }
        #endregion

        #region Background

        [XmlAttribute]
        public int SelectedBackgroundHash { get; set; }

        /// <summary>
        /// Same pattern as SelectedPlayer: SelectedBackgroundHash decides the value on each read.
        /// </summary>
        [XmlIgnore]
        public ReactiveProperty<BackgroundStoreItem> SelectedBackground
        {
            get
            {
                if (_selectedBackground == null)
                {
                    _selectedBackground = new ReactiveProperty<BackgroundStoreItem>();
                }

                if (SelectedBackgroundHash != 0)
                {
                    var storeManager = StoreManager.Instance;
                    var background = (BackgroundStoreItem) storeManager
                        .GetCollectionOfType<BackgroundStoreItem>()
                        .storeItems
                        .Single(i => i.hash == SelectedBackgroundHash);
                    
                    _selectedBackground.Value = background;
                }


                return _selectedBackground;
            }
            private set { _selectedBackground = value; }
        }
        #endregion

        [XmlElement] 
        public PlayerStats PlayerStats { get; set; }


        [XmlAttribute]
        public bool CanRateGame
        {
            get { return _canRateGame; }
            set { _canRateGame = value; }
        }

        /// <summary>
        /// Для инициализации данных после изменения
        /// </summary>
        public void Initialize()
        {
            // Starts from the deserialized Gold; the subscription copies each change back so the
            // next save includes it.
            GoldRP = new IntReactiveProperty(Gold);
            GoldRP.Subscribe(_ => Gold = GoldRP.Value);
            
            MusicEnabledRP = new BoolReactiveProperty(MusicEnabled);
            MusicEnabledRP.Subscribe(_ => MusicEnabled = MusicEnabledRP.Value);
            
            SoundsEnabledRP = new BoolReactiveProperty(SoundsEnabled);
            SoundsEnabledRP.Subscribe(_ => SoundsEnabled = SoundsEnabledRP.Value);

            PlayerStats.Initialize();
            // Rebuilds each item's Count from its saved _count.
            Inventory.InventoryItemList.InventoryItems.ForEach(item => item.Initialize());

            StoreManager storeManager = StoreManager.Instance;

            CharacterStoreItemCollection charCollection =
                (CharacterStoreItemCollection) storeManager.GetCollectionOfType<CharacterStoreItem>();
            BackgroundStoreItemCollection bgCollection =
                (BackgroundStoreItemCollection) storeManager.GetCollectionOfType<BackgroundStoreItem>();

            // Every booster the shop sells gets an entry, at count 0 when the player has none.
            foreach (var booster in storeManager.GetCollectionOfType<BoosterStoreItem>().storeItems.Where(b => !Inventory.InventoryItemList.ItemExists(b)))
                Inventory.InventoryItemList.Add(new BoosterInventoryItem((BoosterStoreItem) booster));

            // If either hash is missing, both selections reset to defaults. A saved character with
            // background hash 0 therefore loses its character too. If a default is already owned,
            // Add raises its count or throws at the limit.
            if (SelectedPlayerHash == 0 || SelectedBackgroundHash == 0)
            {
                SelectedPlayer = new ReactiveProperty<CharacterStoreItem>(charCollection.defaultCharacter);
                // Storing the hash makes the getter resolve the same item on later reads.
                SelectedPlayerHash = SelectedPlayer.Value.hash;
                Inventory.InventoryItemList.Add(new PersistentInventoryItem(_selectedPlayer.Value));
                
                SelectedBackground = new ReactiveProperty<BackgroundStoreItem>(bgCollection.defaultBackgroundStoreItem);
                SelectedBackgroundHash = SelectedBackground.Value.hash;
                Inventory.InventoryItemList.Add(new PersistentInventoryItem(_selectedBackground.Value));
            }
            else
            {
                // Each saved hash must exist exactly once in its store collection, otherwise
                // Single throws.
                SelectedPlayer = new ReactiveProperty<CharacterStoreItem>(
                    (CharacterStoreItem) charCollection.storeItems.Single(x => x.hash == SelectedPlayerHash));

                SelectedBackground = new ReactiveProperty<BackgroundStoreItem>(
                    (BackgroundStoreItem) bgCollection.storeItems.Single(x => x.hash == SelectedBackgroundHash));
            }
        }
    }
}
