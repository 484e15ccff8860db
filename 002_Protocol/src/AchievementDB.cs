/*
 * Holds the achievement master tables (regular, daily and friend achievements, plus a localized
 * title table for each) as Unity-serialized lists on a scene object, and serves them through
 * static members. Callers reach the object through Instance, which searches the scene on first use
 * and caches the result. Every table property and lookup goes through Instance, so an
 * AchievementDB must be loaded before any of them is called. Each lookup filters one list by an id
 * and demands exactly one match; any other outcome is reported through QueryError and yields null.
 * The integer type codes in each row are exposed as enums by casting.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class AchievementDB : MasterDB
{
    /// <summary>
    /// Cached scene object. It stays null until Instance finds one, so a failed search is simply
    /// repeated on the next access.
    /// </summary>
    private static AchievementDB instance;

    // 実績テーブル
    [SerializeField]
    private List<Achievement> listAchievement = null;


    // 実績用ローカライズ
    [SerializeField]
    private List<AchievementLocalize> listAchievementLocalize = null;

    // デイリー実績テーブル
    [SerializeField]
    private List<Daily> listDaily = null;


    // デイリー実績ローカライズ
    [SerializeField]
    private List<DailyLocalize> listDailyLocalize = null;


    // フレンド実績テーブル
    [SerializeField]
    private List<Friend> listFriend = null;


    // フレンド実績ローカライズ
    [SerializeField]
    private List<FriendLocalize> listFriendLocalize = null;

    /// <summary>
    /// One row of the regular achievement table. Unity fills the private serialized fields, and the
    /// read-only properties expose them. achievement_id is the key the lookups match on, and
    /// pre_achievement_id is the column GetPreAchievementById searches.
    /// </summary>
    [System.Serializable]
    public class Achievement : Data
    {
        /// <summary>
        /// m_id is a separate row field; none of the lookups below search by it. They all use
        /// m_achievement_id or m_pre_achievement_id instead.
        /// </summary>
        [SerializeField] private int m_id;
        [SerializeField] private int m_achievement_id;
        [SerializeField] private int m_pre_achievement_id;
        [SerializeField] private int m_achievement_type;
        [SerializeField] private int m_achievement_param;
        [SerializeField] private int m_achievement_count;
        [SerializeField] private int m_reward_type;
        [SerializeField] private int m_reward_id;
        [SerializeField] private int m_reward_param;

        public int id { get { return m_id; } }
        public int achievement_id { get { return m_achievement_id; } }
        public int pre_achievement_id { get { return m_pre_achievement_id; } }
        public int achievement_type { get { return m_achievement_type; } }
        public int achievement_param { get { return m_achievement_param; } }
        public int achievement_count { get { return m_achievement_count; } }
        public int reward_type { get { return m_reward_type; } }
        public int reward_id { get { return m_reward_id; } }
        public int reward_param { get { return m_reward_param; } }

        /// <summary>
        /// The cast accepts any int. A stored achievement_type of 13 gives (AchievementType)13,
        /// which matches no named member, so switches over this value need a default case.
        /// </summary>
        public AchievementType enumAchievementType { get { return (AchievementType)achievement_type; } }
        public RewardType enumRewardType { get { return (RewardType)reward_type; } }
    }

    /// <summary>
    /// Title row for a regular achievement, matched to Achievement rows through achievement_id by
    /// GetAchievementLocalizeByID.
    /// </summary>
    [System.Serializable]
    public class AchievementLocalize : Data
    {
        [SerializeField] private int m_id;
        [SerializeField] private int m_achievement_id;
        [SerializeField] private string m_title;

        public int id { get { return m_id; } }
        public int achievement_id { get { return m_achievement_id; } }
        public string title { get { return m_title; } }
    }

    /// <summary>
    /// Daily achievement row. It has the same shape as Achievement without achievement_param, and
    /// its achievement_type is read as DailyType rather than AchievementType.
    /// </summary>
    [System.Serializable]
    public class Daily : Data
    {
        [SerializeField] private int m_id;
        [SerializeField] private int m_achievement_id;
        [SerializeField] private int m_pre_achievement_id;
        [SerializeField] private int m_achievement_type;
        [SerializeField] private int m_achievement_count;
        [SerializeField] private int m_reward_type;
        [SerializeField] private int m_reward_id;
        [SerializeField] private int m_reward_param;

        public int id { get { return m_id; } }
        public int achievement_id { get { return m_achievement_id; } }
        public int pre_achievement_id { get { return m_pre_achievement_id; } }
        public int achievement_type { get { return m_achievement_type; } }
        public int achievement_count { get { return m_achievement_count; } }
        public int reward_type { get { return m_reward_type; } }
        public int reward_id { get { return m_reward_id; } }
        public int reward_param { get { return m_reward_param; } }

        /// <summary>
        /// This is the same integer column as achievement_type, read with the DailyType codes. A
        /// value of 4, for example, reads as CorrectNekocan here but would be Territory under
        /// AchievementType.
        /// </summary>
        public DailyType enumDailyType { get { return (DailyType)achievement_type; } }
        public RewardType enumRewardType { get { return (RewardType)reward_type; } }
    }

    /// <summary>
    /// Title row for a daily achievement, matched through achievement_id by GetDailyLocalizeByID.
    /// </summary>
    [System.Serializable]
    public class DailyLocalize : Data
    {
        [SerializeField] private int m_id;
        [SerializeField] private int m_achievement_id;
        [SerializeField] private string m_title;

        public int id { get { return m_id; } }
        public int achievement_id { get { return m_achievement_id; } }
        public string title { get { return m_title; } }
    }

    /// <summary>
    /// Friend achievement row. It has no pre_achievement_id column, so only GetFriendById searches
    /// it, and it carries an extra achievement_limit value.
    /// </summary>
    [System.Serializable]
    public class Friend : Data
    {
        [SerializeField] private int m_id;
        [SerializeField] private int m_achievement_id;
        [SerializeField] private int m_achievement_type;
        [SerializeField] private int m_achievement_count;
        [SerializeField] private int m_reward_type;
        [SerializeField] private int m_reward_id;
        [SerializeField] private int m_reward_param;
        [SerializeField] private int m_achievement_limit;

        public int id { get { return m_id; } }
        public int achievement_id { get { return m_achievement_id; } }
        public int achievement_type { get { return m_achievement_type; } }
        public int achievement_count { get { return m_achievement_count; } }
        public int reward_type { get { return m_reward_type; } }
        public int reward_id { get { return m_reward_id; } }
        public int reward_param { get { return m_reward_param; } }
        public int achievement_limit { get { return m_achievement_limit; } }

        /// <summary>
        /// The cast is unchecked like the others; codes outside 1 to 10 yield unnamed FriendType
        /// values.
        /// </summary>
        public FriendType enumFriendType { get { return (FriendType)achievement_type; } }
        public RewardType enumRewardType { get { return (RewardType)reward_type; } }
    }

    [System.Serializable]
    public class FriendLocalize : Data
    {
        [SerializeField] private int m_id;
        [SerializeField] private int m_achievement_id;
        [SerializeField] private string m_title;

        public int id { get { return m_id; } }
        public int achievement_id { get { return m_achievement_id; } }
        public string title { get { return m_title; } }
    }

    /// <summary>
    /// Codes stored in Achievement.achievement_type. The explicit values must match the integers in
    /// the serialized table data, so renumbering a member changes what existing rows mean.
    /// </summary>
    public enum AchievementType
    {
        LoginCount = 1,
        PlayerLevel = 2,
        StageMission = 3,
        Territory = 4,
        Oyatsu = 5,
        TamanekoTotal = 6,
        MarunekoTotal = 7,
        MatonekoTotal = 8,
        TamanekoRare = 9,
        StageID = 10,
        MarunekoID = 11,
        MatonekoID = 12,
    };


    public enum DailyType
    {
        StageClear = 1,
        BossCrush = 2,
        Ranking = 3,
        CorrectNekocan = 4,
        UseCoin = 5,
        Gacha = 6,
        PurchaseShop = 7,
        SetOyatsu = 8,
        GoodNyan = 9,
        ScoreTotal = 10,
        FriendAchieve = 11,
    };

    public enum FriendType
    {
        Oyatsu = 1,
        Score = 2,
        MarunekoTotal = 3,
        MatonekoTotal = 4,
        Nyantori = 5,
        HitRate = 6,
        Nekocan = 7,
        UseCoin = 8,
        Gacha = 9,
        BossCrush = 10,
    };

    /// <summary>
    /// Shared by all three row types through reward_type. The meaning of reward_id and reward_param
    /// is not defined here.
    /// </summary>
    public enum RewardType
    {
        Coin = 1,//コイン
        NekoCan = 2,//ネコ缶
        Jewel = 3,//ジュエル
        Item = 4,//アイテム
        Oyatsu = 5,//おやつ
        Tamaneko = 6,//魂猫解放
        Medal = 7,//メダル
    };

    public static AchievementDB Instance
    {
        get
        {
            if (instance == null)
            {
                // FindObjectOfType searches the loaded active objects. If none is found, instance
                // stays null, and callers such as achievementTable then throw
                // NullReferenceException on the member access.
                instance = FindObjectOfType(typeof(AchievementDB)) as AchievementDB;
            }

            return instance;
        }
    }

    /// <summary>
    /// Returns a read-only wrapper over the serialized list, built anew on each access. It is a
    /// view rather than a copy, so it shows the list as it stands when read, and holders cannot add
    /// or remove rows through it.
    /// </summary>
    public static System.Collections.ObjectModel.ReadOnlyCollection<Achievement> achievementTable
    {
        get { return Instance.listAchievement.AsReadOnly(); }
    }

    public static System.Collections.ObjectModel.ReadOnlyCollection<AchievementLocalize> achievementLocalizeTable
    {
        get { return Instance.listAchievementLocalize.AsReadOnly(); }
    }

    public static System.Collections.ObjectModel.ReadOnlyCollection<Daily> dailyTable
    {
        get { return Instance.listDaily.AsReadOnly(); }
    }

    public static System.Collections.ObjectModel.ReadOnlyCollection<DailyLocalize> dailyLocalizeTable
    {
        get { return Instance.listDailyLocalize.AsReadOnly(); }
    }

    public static System.Collections.ObjectModel.ReadOnlyCollection<Friend> friendTable
    {
        get { return Instance.listFriend.AsReadOnly(); }
    }

    public static System.Collections.ObjectModel.ReadOnlyCollection<FriendLocalize> friendLocalizeTable
    {
        get { return Instance.listFriendLocalize.AsReadOnly(); }
    }

    /// <summary>
    /// 実績IDを指定して、実績データを取得する。
    /// </summary>
    /// <param name="_achievement_id">実績ID</param>
    /// <returns>実績データ</returns>
    public static Achievement GetAchievementById(int _achievement_id)
    {
        // The query is lazy: the filter runs only when Single enumerates it inside the try, so a
        // missing or duplicated achievement_id is caught there.
        var target = from _a in Instance.listAchievement
                     where _a.achievement_id == _achievement_id
                     select _a;
        try
        {
            // Single requires exactly one match. Zero rows, or two rows with the same
            // achievement_id, both throw and land in the catch.
            return target.Single();
        }
        catch
        {
            // Any exception, whatever its cause, is passed to QueryError with the searched id, and
            // the method then returns null, so callers must null-check.
            QueryError(_achievement_id);
        }
        return null;
    }

    /// <summary>
    /// 実績IDを指定して、その先行条件になる実績データを取得する。
    /// </summary>
    /// <param name="_achievement_id">実績ID</param>
    /// <returns>実績データ</returns>
    public static Achievement GetPreAchievementById(int _achievement_id)
    {
        // Searches in the reverse direction: it returns the row whose pre_achievement_id equals
        // the given id. With rows A (achievement_id 10) and B (achievement_id 11,
        // pre_achievement_id 10), passing 10 returns B. If two rows name the same predecessor,
        // Single fails and null is returned.
        var target = from _a in Instance.listAchievement
                     where _a.pre_achievement_id == _achievement_id
                     select _a;
        try
        {
            return target.Single();
        }
        catch
        {
            QueryError(_achievement_id);
        }
        return null;
    }

    /// <summary>
    /// 実績IDを指定して、実績ローカライズを取得する。
    /// </summary>
    /// <param name="_achievement_id">実績ID</param>
    /// <returns>実績ローカライズ</returns>
    public static AchievementLocalize GetAchievementLocalizeByID(int _achievement_id)
    {
        // Same exactly-one rule, over the title table; a missing title row yields null rather than
        // an empty string.
        var target = from _a in Instance.listAchievementLocalize
                     where _a.achievement_id == _achievement_id
                     select _a;

        try
        {
            return target.Single();
        }
        catch
        {
            QueryError(_achievement_id);
        }

        return null;
    }

    /// <summary>
    /// 実績IDを指定して、デイリー実績データを取得する。
    /// </summary>
    /// <param name="_achievement_id">実績ID</param>
    /// <returns>デイリー実績データ</returns>
    public static Daily GetDailyById(int _achievement_id)
    {
        // Looks up the daily table by achievement_id; daily ids are searched separately from
        // regular ones, so the same number may exist in both tables.
        var target = from _d in Instance.listDaily
                     where _d.achievement_id == _achievement_id
                     select _d;

        try
        {
            return target.Single();
        }
        catch
        {
            QueryError(_achievement_id);
        }

        return null;
    }

    /// <summary>
    /// 実績IDを指定して、その先行条件になるデイリー実績データを取得する。
    /// </summary>
    /// <param name="_achievement_id">実績ID</param>
    /// <returns>デイリー実績データ</returns>
    public static Daily GetDailyPreAchievementById(int _achievement_id)
    {
        // Reverse search over the daily table, as in GetPreAchievementById: it returns the daily
        // row that names the given id as its pre_achievement_id.
        var target = from _d in Instance.listDaily
                     where _d.pre_achievement_id == _achievement_id
                     select _d;

        try
        {
            return target.Single();
        }
        catch
        {
            QueryError(_achievement_id);
        }

        return null;
    }

    /// <summary>
    /// 実績IDを指定して、デイリー実績ローカライズを取得する。
    /// </summary>
    /// <param name="_achievement_id">実績ID</param>
    /// <returns>デイリー実績ローカライズ</returns>
    public static DailyLocalize GetDailyLocalizeByID(int _achievement_id)
    {
        var target = from _d in Instance.listDailyLocalize
                     where _d.achievement_id == _achievement_id
                     select _d;

        try
        {
            return target.Single();
        }
        catch
        {
            QueryError(_achievement_id);
        }

        return null;
    }

    /// <summary>
    /// 実績IDを指定して、フレンド実績データを取得する。
    /// </summary>
    /// <param name="_achievement_id">実績ID</param>
    /// <returns>フレンド実績データ</returns>
    public static Friend GetFriendById(int _achievement_id)
    {

        // Looks up the friend table by achievement_id, with the same single-match and
        // null-on-failure behaviour.
        var target = from _d in Instance.listFriend
                     where _d.achievement_id == _achievement_id
                     select _d;

        try
        {
            return target.Single();
        }
        catch
        {
            QueryError(_achievement_id);
        }
        return null;
    }

    /// <summary>
    /// 実績IDを指定して、フレンド実績ローカライズを取得する。
    /// </summary>
    /// <param name="_achievement_id">実績ID</param>
    /// <returns>フレンド実績ローカライズ</returns>
    public static FriendLocalize GetFriendLocalizeByID(int _achievement_id)
    {
        // Title lookup for friend achievements. Zero or several rows with the id give null after
        // QueryError.
        var target = from _d in Instance.listFriendLocalize
                     where _d.achievement_id == _achievement_id
                     select _d;

        try
        {
            return target.Single();
        }
        catch
        {
            QueryError(_achievement_id);
        }

        return null;
    }
}
