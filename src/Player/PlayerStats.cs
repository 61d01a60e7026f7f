/*
 * Holds the player's lifetime statistics as plain int properties, which XmlSerializer writes as
 * attributes, each paired with an IntReactiveProperty that the rest of the game can observe and
 * change. Initialize must run after the object is created or deserialized. It seeds every reactive
 * property from its stored int and subscribes so that every later change is copied back into the
 * int, keeping the serializable form current. TotalGamesCount is never written on its own; it is
 * recomputed as the sum of the four per-level game counts whenever any of them changes. The
 * per-session counters are XmlIgnore and are not saved.
 */
using System.Xml.Serialization;
using UniRx;

namespace Player
{
    public class PlayerStats
    {
        //Рестарты
        [XmlIgnore]
        public int RestartsCount { get; set; }

        /// <summary>
        /// Like RestartsCount, this is excluded from XML, so it starts at zero on every load, is
        /// never written to the saved data and has no reactive twin.
        /// </summary>
        [XmlIgnore]
        public int FlashPerksSpentForOneGame { get; set; }

        [XmlIgnore]
        public int ShieldPerksSpentForOneGame { get; set; }

        #region ExploredAchievementsCount
        /// <summary>
        /// This is the persisted value. After Initialize it mirrors ExploredAchievementsCountRP, so
        /// code that changes the stat should write to the RP, because writing here is not pushed
        /// back into the RP. Every region below follows the same int-plus-RP pairing.
        /// </summary>
        [XmlAttribute("ExploredAchievementsCount")]
        public int ExploredAchievementsCount { get; set; }

        /// <summary>
        /// This is null until Initialize runs, and the private setter means only this class creates
        /// it.
        /// </summary>
        [XmlIgnore]
        public IntReactiveProperty ExploredAchievementsCountRP { get; private set; }
        #endregion

        #region SurikenLevelGameCount
        [XmlAttribute("SurikenLevelGameCount")]
        public int SurikenLevelGameCount { get; set; }

        [XmlIgnore]
        public IntReactiveProperty SurikenLevelGameCountRP { get; private set; }
        #endregion

        #region CanonLevelGameCount
        [XmlAttribute("CanonLevelGameCount")]
        public int CanonLevelGameCount { get; set; }

        [XmlIgnore]
        public IntReactiveProperty CanonLevelGameCountRP { get; private set; }
        #endregion

        #region FlameLevelGameCount
        [XmlAttribute("FlameLevelGameCount")]
        public int FlameLevelGameCount { get; set; }

        [XmlIgnore]
        public IntReactiveProperty FlameLevelGameCountRP { get; private set; }
        #endregion

        #region DzenLevelGameCount
        [XmlAttribute("DzenLevelGameCount")]
        public int DzenLevelGameCount { get; set; }

        [XmlIgnore]
        public IntReactiveProperty DzenLevelGameCountRP { get; private set; }
        #endregion

        #region TotalGamesCount
        /// <summary>
        /// Initialize replaces the saved value with the sum of the four level counts, so a stored
        /// total that disagrees with them does not survive a reload.
        /// </summary>
        [XmlAttribute("TotalGamesCount")]
        public int TotalGamesCount { get; set; }

        [XmlIgnore]
        public IntReactiveProperty TotalGamesCountRP { get; private set; }
        #endregion

        #region SurikenHighScore
        [XmlAttribute("SurikenHighScore")]
        public int SurikenHighScore { get; set; }

        [XmlIgnore]
        public IntReactiveProperty SurikenHighScoreRP { get; private set; }
        #endregion

        #region CanonHighScore
        [XmlAttribute("CanonHighScore")]
        public int CanonHighScore { get; set; }

        [XmlIgnore]
        public IntReactiveProperty CanonHighScoreRP { get; private set; }
        #endregion

        #region FlameHighScore
        [XmlAttribute("FlameHighScore")]
        public int FlameHighScore { get; set; }

        [XmlIgnore]
        public IntReactiveProperty FlameHighScoreRP { get; private set; }
        #endregion

        #region DzenHighScore
        [XmlAttribute("DzenHighScore")]
        public int DzenHighScore { get; set; }

        [XmlIgnore]
        public IntReactiveProperty DzenHighScoreRP { get; private set; }
        #endregion

        #region GoldSpent
        [XmlAttribute("GoldSpent")]
        public int GoldSpent { get; set; }

        [XmlIgnore]
        public IntReactiveProperty GoldSpentRP { get; private set; }
        #endregion

        #region TotalDeaths
        [XmlAttribute("TotalDeaths")]
        public int TotalDeaths { get; set; }

        [XmlIgnore]
        public IntReactiveProperty TotalDeathsRP { get; private set; }
        #endregion

        #region SurikenDeathsCount
        [XmlAttribute("SurikenDeathsCount")]
        public int SurikenDeathsCount { get; set; }

        [XmlIgnore]
        public IntReactiveProperty SurikenDeathsCountRP { get; private set; }
        #endregion

        #region FireDeathsCount
        [XmlAttribute("FireDeathsCount")]
        public int FireDeathsCount { get; set; }

        [XmlIgnore]
        public IntReactiveProperty FireDeathsCountRP { get; private set; }
        #endregion

        #region CanonDeathsCount
        [XmlAttribute("CanonDeathsCount")]
        public int CanonDeathsCount { get; set; }

        [XmlIgnore]
        public IntReactiveProperty CanonDeathsCountRP { get; private set; }
        #endregion

        #region TimesDodged
        [XmlAttribute("TimesDodged")]
        public int TimesDodged { get; set; }

        [XmlIgnore]
        public IntReactiveProperty TimesDodgedRP { get; private set; }
        #endregion

        /// <summary>
        /// Call this after deserialization and before any RP is read. Calling it again replaces
        /// every RP with a new instance, so observers subscribed to the earlier ones stop seeing
        /// changes.
        /// </summary>
        public void Initialize()
        {
            ExploredAchievementsCountRP = new IntReactiveProperty(ExploredAchievementsCount);
            // ReactiveProperty pushes its current value to a new subscriber, so this handler runs
            // once immediately, writing back the same value, and then on every change.
            ExploredAchievementsCountRP.Subscribe(_ => { ExploredAchievementsCount = ExploredAchievementsCountRP.Value; });

            SurikenLevelGameCountRP = new IntReactiveProperty(SurikenLevelGameCount);
            SurikenLevelGameCountRP.Subscribe(_ => { SurikenLevelGameCount = SurikenLevelGameCountRP.Value; });

            CanonLevelGameCountRP = new IntReactiveProperty(CanonLevelGameCount);
            CanonLevelGameCountRP.Subscribe(_ => { CanonLevelGameCount = CanonLevelGameCountRP.Value; });

            FlameLevelGameCountRP = new IntReactiveProperty(FlameLevelGameCount);
            FlameLevelGameCountRP.Subscribe(_ => { FlameLevelGameCount = FlameLevelGameCountRP.Value; });

            DzenLevelGameCountRP = new IntReactiveProperty(DzenLevelGameCount);
            DzenLevelGameCountRP.Subscribe(_ => { DzenLevelGameCount = DzenLevelGameCountRP.Value; });

            // The RP is created before the merge below subscribes, because that subscription fires
            // at once and writes into it.
            TotalGamesCountRP = new IntReactiveProperty(TotalGamesCount);
            // Each merged ReactiveProperty emits its current value on subscription, so this
            // handler runs four times during Initialize. For example, saved level counts of 2, 3,
            // 1 and 0 with a saved total of 10 set TotalGamesCountRP to 6.
            SurikenLevelGameCountRP
                .Merge(CanonLevelGameCountRP)
                .Merge(FlameLevelGameCountRP)
                .Merge(DzenLevelGameCountRP)
                .Subscribe(_ =>
                {
                    // The sum reads the plain int fields, not the RPs, so it relies on each
                    // level's write-back subscription, registered earlier, having already copied
                    // the new value.
                    TotalGamesCountRP.Value = SurikenLevelGameCount + CanonLevelGameCount + FlameLevelGameCount + DzenLevelGameCount;
                });
            // This is registered after the merge, so its first emission already carries the
            // recomputed sum and overwrites the saved TotalGamesCount; in the example above, 10
            // becomes 6.
            TotalGamesCountRP.Subscribe(_=> { TotalGamesCount = TotalGamesCountRP.Value; });

            SurikenHighScoreRP = new IntReactiveProperty(SurikenHighScore);
            SurikenHighScoreRP.Subscribe(_ => { SurikenHighScore = SurikenHighScoreRP.Value; });

            CanonHighScoreRP = new IntReactiveProperty(CanonHighScore);
            CanonHighScoreRP.Subscribe(_ => { CanonHighScore = CanonHighScoreRP.Value; });

            FlameHighScoreRP = new IntReactiveProperty(FlameHighScore);
            FlameHighScoreRP.Subscribe(_ => { FlameHighScore = FlameHighScoreRP.Value; });

            DzenHighScoreRP = new IntReactiveProperty(DzenHighScore);
            DzenHighScoreRP.Subscribe(_ => { DzenHighScore = DzenHighScoreRP.Value; });
            
            TotalDeathsRP = new IntReactiveProperty(TotalDeaths);
            TotalDeathsRP.Subscribe(_=> { TotalDeaths = TotalDeathsRP.Value; });

            GoldSpentRP = new IntReactiveProperty(GoldSpent);
            GoldSpentRP.Subscribe(_=> { GoldSpent = GoldSpentRP.Value; });

            SurikenDeathsCountRP = new IntReactiveProperty(SurikenDeathsCount);
            SurikenDeathsCountRP.Subscribe(_=>{ SurikenDeathsCount = SurikenDeathsCountRP.Value; });

            FireDeathsCountRP = new IntReactiveProperty(FireDeathsCount);
            FireDeathsCountRP.Subscribe(_=>{ FireDeathsCount = FireDeathsCountRP.Value; });
            
            CanonDeathsCountRP = new IntReactiveProperty(CanonDeathsCount);
            CanonDeathsCountRP.Subscribe(_=> { CanonDeathsCount = CanonDeathsCountRP.Value; });

            TimesDodgedRP = new IntReactiveProperty(TimesDodged);
            TimesDodgedRP.Subscribe(_=>{ TimesDodged = TimesDodgedRP.Value; });
        }
    }
}
