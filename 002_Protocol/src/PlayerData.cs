/*
 * Holds the client's copy of one player's server-side state as a singleton component: profile,
 * currencies, characters, oyatsu, items, areas, stages, boosts, factories, friends, messages,
 * achievements, rankings, presents and library entries. Static accessors read the singleton's
 * containers, while each load or refresh entry point stores one completion callback and starts a
 * request chain. f_SendChainRequest steps a RequestSequence value in declaration order and sends
 * one request per step; the matching receive handler applies the reply and calls
 * f_SendChainRequest again, and the end step clears the sequence, reports success and saves the
 * cache index. Handlers that arrive outside a chain update the same containers directly.
 * Character, item, oyatsu and friend-message lists are also cached to disk with MD5 checks, and
 * their stored update times are sent back in later requests. Server time is kept as a second
 * offset from the device clock.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MiniJSON;
using Extra;
using Extra.Misc;
using Extra.UI;

// プレイヤーデータクラス
public class PlayerData : Singleton<PlayerData>
{
    // プレイヤー情報クラス
    #region - PlayerInfoClass -

    public class PlayerInfo
    {
        /// <summary>
        /// The sections below are replaced as whole objects by f_UpdatePlayerInfo and by some
        /// receive handlers; f_InitData allocates every one of them, so the read-only getters
        /// further down can be used before the first player reply arrives.
        /// </summary>
        public PlayerBaseData base_data;
        public PlayerUserExpData user_exp_data;
        public PlayerHeartData heart_data;
        public PlayerJewelData jewel_data;
        public PlayerCoinData coin_data;
        public PlayerMedalData medal_data;
        public PlayerVipData vip_data;

        // プレイヤー固有ID(ステータス用)
        public string player_id { get { return base_data.open_user_id; } }
        public string information_id { get { return base_data.information_id; } }
        public string name { get { return base_data.user_name; } }
        public int profile_id { get { return base_data.profile_character_id; } }
        public int tutorial { get { return base_data.tutorial_status; } }
        public int good_count { get { return base_data.good_count; } }
        public int high_score { get { return base_data.high_score; } }
        public int high_score_stage { get { return base_data.high_score_stage_id; } }
        public int daily_score { get { return base_data.daily_high_score; } }
        public int daily_score_stage { get { return base_data.daily_high_score_stage_id; } }
        public int weekly_score { get { return base_data.weekly_high_score; } }
        public int weekly_score_stage { get { return base_data.weekly_high_score_stage_id; } }
        /// <summary>
        /// vip and vip_amount read vip_data, which the purchase handler writes field by field
        /// rather than replacing.
        /// </summary>
        public int vip { get { return vip_data.vip_level; } }
        public int vip_amount { get { return vip_data.vip_point; } }
        /// <summary>
        /// level and experience come straight from user_exp_data; experience is a running total
        /// that f_CalculateParam compares with the level table.
        /// </summary>
        public int level { get { return user_exp_data.user_level; } }
        public int experience { get { return user_exp_data.user_exp; } }
        /// <summary>
        /// now_exp and next_exp are not sent by the server; f_CalculateParam fills them from the
        /// level table, and they stay 0 until it first runs.
        /// </summary>
        public int now_exp { get; set; }
        public int next_exp { get; set; }
        /// <summary>
        /// rank is likewise filled only by f_CalculateParam, from the level.
        /// </summary>
        public string rank { get; set; }
        public int heart { get { return heart_data.heart_count; } }
        public int max_heart { get { return heart_data.max_heart_count; } }
        /// <summary>
        /// The total adds both halves; e.g. 30 paid and 70 free jewels read as 100, while
        /// paid_jewel and free_jewel expose each half for screens that must tell them apart.
        /// </summary>
        public int jewel { get { return jewel_data.paid_jewel_count + jewel_data.free_jewel_count; } }
        public int paid_jewel { get { return jewel_data.paid_jewel_count; } }
        public int free_jewel { get { return jewel_data.free_jewel_count; } }
        /// <summary>
        /// Same split as jewels: e.g. 1200 paid and 300 free coins read as 1500.
        /// </summary>
        public int coin { get { return coin_data.paid_coin_count + coin_data.free_coin_count; } }
        public int paid_coin { get { return coin_data.paid_coin_count; } }
        public int free_coin { get { return coin_data.free_coin_count; } }
        public int medal { get { return medal_data.medal_count; } }
        /// <summary>
        /// Passes player_id through f_ConvertDisplayID, which returns it unchanged;
        /// f_CheckRequestFriend compares candidate ids against this value to detect the player's
        /// own id.
        /// </summary>
        public string displayID
        {
            get { return PlayerData.f_ConvertDisplayID(player_id); }
        }

        /// <summary>
        /// Merges a reply into this object section by section: each non-null section of _info
        /// replaces the stored one by reference, and a null section keeps the old value, so replies
        /// that carry only some sections still leave a complete object. A null _info changes
        /// nothing.
        /// </summary>
        public void f_UpdatePlayerInfo(PlayerInfo _info)
        {
            if (_info == null)
                return;

            if (_info.base_data != null)
                this.base_data = _info.base_data;
            if (_info.user_exp_data != null)
                this.user_exp_data = _info.user_exp_data;
            if (_info.heart_data != null)
                this.heart_data = _info.heart_data;
            if (_info.jewel_data != null)
                this.jewel_data = _info.jewel_data;
            if (_info.vip_data != null)
                this.vip_data = _info.vip_data;
            if (_info.coin_data != null)
                this.coin_data = _info.coin_data;
            if (_info.medal_data != null)
                this.medal_data = _info.medal_data;
        }

        /// <summary>
        /// Derives progress inside the current level from the level table: now_exp is experience
        /// minus the current level's total_exp and next_exp is the span to the next level. E.g.
        /// totals 100 at level 3 and 250 at level 4 with experience 180 give now_exp 80 and
        /// next_exp 150.
        /// </summary>
        public void f_CalculateParam()
        {
            PlayerDB.LevelTable target = PlayerDB.f_GetLevelTableByLevel(level);
            PlayerDB.LevelTable next = PlayerDB.f_GetLevelTableByLevel(level + 1);
            if (target != null && next != null)
            {
                this.now_exp = this.experience - target.total_exp;
                this.next_exp = next.total_exp - target.total_exp;
            }
            else
            {
                // When either table row is missing (such as at the top level, where level + 1 has
                // no row), both values become 1, so a ratio of now_exp to next_exp reads as 1 and
                // never divides by zero.
                this.now_exp = 1;
                this.next_exp = 1;
            }
            // rank is refreshed on every call, so it follows level changes from any reply that is
            // followed by f_CalculateParam.
            this.rank = PlayerDB.f_GetRankByLevel(this.level);
        }
    }

    /// <summary>
    /// Profile fields of the player reply; PlayerInfo exposes them under shorter names, e.g.
    /// high_score_stage reads high_score_stage_id and tutorial reads tutorial_status.
    /// </summary>
    [System.Serializable()]
    public class PlayerBaseData
    {
        /// <summary>
        /// user_name is also written alone by the rename handler, without replacing the section.
        /// </summary>
        public string user_name;
        public string open_user_id;
        public string information_id;
        /// <summary>
        /// profile_character_id is written alone by the profile handler, which also stores it under
        /// "AvatarID" in SaveData.
        /// </summary>
        public int profile_character_id;
        public int tutorial_status;
        public int good_count;
        public int high_score;
        public int high_score_stage_id;
        public int daily_high_score;
        public int daily_high_score_stage_id;
        public int weekly_high_score;
        public int weekly_high_score_stage_id;
    }

    /// <summary>
    /// Level and cumulative experience; PlayerInfo.f_CalculateParam turns user_exp into the
    /// in-level values now_exp and next_exp.
    /// </summary>
    [System.Serializable()]
    public class PlayerUserExpData
    {
        public int user_level;
        public int user_exp;
    }

    /// <summary>
    /// heart_count is overwritten directly by the nekocan exchange reply; the whole section is
    /// replaced by present and player replies.
    /// </summary>
    [System.Serializable()]
    public class PlayerHeartData
    {
        public int heart_count;
        public int max_heart_count;
    }

    /// <summary>
    /// Coins are kept as two counters; handlers write both from each reply, and PlayerInfo.coin
    /// adds them.
    /// </summary>
    [System.Serializable()]
    public class PlayerCoinData
    {
        public int free_coin_count;
        public int paid_coin_count;
    }

    /// <summary>
    /// Jewels are kept as two counters; login bonus, purchase, shop and gacha replies write both.
    /// </summary>
    [System.Serializable()]
    public class PlayerJewelData
    {
        public int free_jewel_count;
        public int paid_jewel_count;
    }

    [System.Serializable()]
    public class PlayerMedalData
    {
        public int medal_count;
    }

    [System.Serializable()]
    public class PlayerVipData
    {
        public int vip_level;
        public int vip_point;
    }

    #endregion - PlayerInfoClass -

    // プレイヤー情報クラス
    #region - PlayerOtherInfoClass -

    public class PlayerOtherInfo
    {
        /// <summary>
        /// total_login_count comes from the login bonus reply and is the progress for LoginCount
        /// achievements; max_friend_count and remain_bonus_count come from friend replies.
        /// </summary>
        public int total_login_count;
        public int max_friend_count;
        public int remain_bonus_count;
    }

    #endregion - PlayerOtherInfoClass -

    // キャラクター情報クラス
    #region - CharacterInfoClass -

    public struct ShootingParam
    {
        /// <summary>
        /// A value type held as a field of CharacterInfo: reading info.shooting elsewhere yields a
        /// copy, so only writes through the field itself, as in f_CalculateParam and
        /// f_CalcShootingParam, change the stored values.
        /// </summary>
        public float rapid_fire;
        public float speed;
        public float attack;
        public float scale;
        public float mass;
        public float drag;
        public int penetration;
        public float fever;
        public float skill;
        public float score;
        public int bullets;
        public float reload;
        public int attribute;
        public float attribute_param;
        public float attribute_score;
        /// <summary>
        /// total_attack starts equal to attack in f_CalculateParam and is raised for a given stage
        /// by f_CalcShootingParam.
        /// </summary>
        public float total_attack;
        /// <summary>
        /// buff_flag is cleared on each f_CalculateParam.
        /// </summary>
        public bool buff_flag;
    }

    /// <summary>
    /// One owned character, stored in PlayerData under character_seq_num. Server fields come from
    /// replies or the disk cache; f_CalculateParam must run after they are set, since it loads the
    /// master rows and fills every derived property and the shooting values.
    /// </summary>
    public class CharacterInfo
    {
        public int character_id;
        public int level;
        public int exp;
        /// <summary>
        /// keeper_stage_id is maintained by the keeper handler: set to the stage the character
        /// guards and reset to 0 when it is moved off.
        /// </summary>
        public int keeper_stage_id;
        public long first_get_time;
        public long last_use_time;
        /// <summary>
        /// shooting holds the final values used in play, filled by f_CalculateParam from the raw
        /// param_ values.
        /// </summary>
        public ShootingParam shooting;
        public int character_seq_num;
        public int favorite_flg;
        public int character_status;
        /// <summary>
        /// Starts as an empty array, so f_CalculateParam's slot loop does nothing until slot data
        /// has been set.
        /// </summary>
        public SetOyatsu[] set_oyatsu_data = new SetOyatsu[0];

        /// <summary>
        /// serial is the key of PlayerData's character dictionary and of keeper assignments.
        /// </summary>
        public int serial { get { return this.character_seq_num; } }
        /// <summary>
        /// Only flag value 1 reads as true; the setter writes 1 or 0.
        /// </summary>
        public bool favorite
        {
            get { return this.favorite_flg == 1; }
            set { this.favorite_flg = (value) ? 1 : 0; }
        }
        /// <summary>
        /// name and description fall back to an empty string when no localized row was found.
        /// </summary>
        public string name { get { return (this.charaText != null) ? this.charaText.name : string.Empty; } }
        public string description { get { return (this.charaText != null) ? this.charaText.text : string.Empty; } }
        /// <summary>
        /// Set by f_CalculateParam when at least one unfilled slot could be filled right now with
        /// the player's oyatsu; IsEnableEquipCharacter reports whether any character has it set.
        /// </summary>
        public bool is_equip { get; private set; }
        /// <summary>
        /// Number of slots marked equipped, counted by f_CalculateParam.
        /// </summary>
        public int set_oyatsu_count { get; private set; }

        /// <summary>
        /// grade reads charaDB, which is null until f_CalculateParam has run.
        /// </summary>
        public int grade { get { return this.charaDB.grade; } }
        /// <summary>
        /// A character_status above 0 marks a record for removal: f_UpdateCharacterInfo drops it
        /// from the dictionary instead of storing it.
        /// </summary>
        public bool is_delete { get { return this.character_status > 0; } }

        // 成長後の攻撃力を取得
        public float GetTotalAttack(int _stageID)
        {
            // Base attack plus the stage's bonus; e.g. attack 50 with an add_bonus_rate of 0.2 for
            // that stage gives 50 + 10 = 60.
            return this.shooting.attack + GetAddAttack(_stageID);
        }
        // ブーストによる追加攻撃力を取得
        public float GetAddAttack(int _stageID)
        {
            // Returns 0 when no bonus table has been built yet or the stage has no entry, so
            // stages without a bonus use the plain attack.
            StageCommonDB.ScoreBonus bonus = null;
            if (this.dicScoreBonus != null)
                this.dicScoreBonus.TryGetValue(_stageID, out bonus);
            if (bonus != null)
                return this.shooting.attack * bonus.add_bonus_rate;
            else
                return 0f;
        }

        // 旧情報
        public int now_exp { get; private set; }
        /// <summary>
        /// Experience inside the current level, filled by f_CalculateParam in the same way as
        /// PlayerInfo's now_exp and next_exp.
        /// </summary>
        public int next_exp { get; private set; }
        /// <summary>
        /// Six slots indexed by SetOyatsu.index; each equipped slot holds the grade's item id for
        /// that slot, and empty slots hold 0.
        /// </summary>
        public int[] equips { get; private set; }
        /// <summary>
        /// Sums six raw values; skill, mass and drag are not included.
        /// </summary>
        public float param_total { get { return this.param_reload + this.param_rapid_fire + this.param_speed + this.param_attack + this.param_scale + this.param_fever; } }
        /// <summary>
        /// Raw parameters before mapping; f_GetShootingParameter treats them as parts of 1000 of
        /// the range between a minimum and a maximum.
        /// </summary>
        public float param_rapid_fire { get; private set; }
        public float param_speed { get; private set; }
        public float param_attack { get; private set; }
        public float param_scale { get; private set; }
        public float param_fever { get; private set; }
        public float param_skill { get; private set; }
        public float param_mass { get; private set; }
        public float param_drag { get; private set; }
        public float param_reload { get; private set; }

        /// <summary>
        /// Master rows looked up once per f_CalculateParam and kept for display and for later
        /// calculations.
        /// </summary>
        public CharacterDB.Character charaDB { get; private set; }
        public CharacterDB.Localize charaText { get; private set; }
        public CharacterDB.Grade gradeDB { get; private set; }
        public SkillDB.Skill skillDB { get; private set; }
        public SkillDB.Localize skillText { get; private set; }
        /// <summary>
        /// Stage id to score bonus for this character, rebuilt on every f_CalculateParam;
        /// GetAddAttack reads it.
        /// </summary>
        public Dictionary<int, StageCommonDB.ScoreBonus> dicScoreBonus { get; private set; }

        /// <summary>
        /// Recomputes everything derived: master rows, in-level experience, slot state, raw
        /// parameters, shooting values and the stage bonus table. It reads PlayerData's oyatsu
        /// dictionary, so PlayerData recalculates the characters whose slots use an oyatsu when
        /// that oyatsu changes.
        /// </summary>
        public void f_CalculateParam()
        {
            this.charaDB = CharacterDB.f_GetCharacterById(this.character_id);
            this.charaText = CharacterDB.f_GetLocalizeById(this.character_id);
            this.gradeDB = CharacterDB.f_GetGradeById(this.character_id);
            // The skill rows come from charaDB.skill_id, so the character row must exist for the
            // id.
            this.skillDB = SkillDB.f_GetSkillById(this.charaDB.skill_id);
            this.skillText = SkillDB.f_GetLocalizeById(this.charaDB.skill_id);

            CharacterDB.ParameterBase pBase = CharacterDB.f_GetParameterBaseById(this.character_id);
            // Per-level steps depend on the grade read from the character row just loaded.
            CharacterDB.Parameter param = CharacterDB.f_GetParameterByIdGrade(this.character_id, this.grade);
            // The growth coefficient depends on the row's grow type and the current level.
            CharacterDB.GrowTable growth = CharacterDB.f_GetGrowTableByTypeLevel(this.charaDB.grow_type, this.level);
            // Experience rows for this level and the next, by the row's exp type.
            CharacterDB.ExpTable target = CharacterDB.f_GetExpTableByTypeLevel(this.charaDB.exp_type, this.level);
            CharacterDB.ExpTable next = CharacterDB.f_GetExpTableByTypeLevel(this.charaDB.exp_type, this.level + 1);
            // E.g. totals 100 at this level and 250 at the next with exp 180 give next_exp 150 and
            // now_exp 80.
            if (target != null && next != null)
            {
                this.next_exp = next.total_exp - target.total_exp;
                this.now_exp = this.exp - target.total_exp;
            }
            else
            {
                // At a level without a next row both become 1, so a progress ratio reads as full.
                this.now_exp = 1;
                this.next_exp = 1;
            }

            // おやつ装備
            this.is_equip = false;
            // A fresh array on each call, so slot values from an earlier calculation do not
            // remain.
            this.equips = new int[6];
            this.set_oyatsu_count = 0;
            // Each SetOyatsu entry describes one slot; equipped slots are counted, and unequipped
            // ones are checked for whether they could be filled.
            for (int set_index = 0; set_index < this.set_oyatsu_data.Length; ++set_index)
            {
                // position is 1-based, so index runs 0 to 5 for the six slots of equips and of the
                // grade's ItemID and ItemCount arrays.
                int index = this.set_oyatsu_data[set_index].index;
                if (this.set_oyatsu_data[set_index].equip)
                {
                    // An equipped slot takes the grade's item id for that slot.
                    this.equips[index] = this.gradeDB.ItemID[index];
                    this.set_oyatsu_count++;
                }
                else
                {
                    // An unequipped slot can be filled when the player holds at least the grade's
                    // count of that oyatsu and the character's level reaches the oyatsu's equip
                    // level; e.g. a need of 2, a stock of 3, equip level 10 and character level 12
                    // set is_equip.
                    OyatsuInfo oyatsu = PlayerData.f_GetOyatsuInfo(this.gradeDB.ItemID[index]);
                    if (oyatsu != null
                        && this.gradeDB.ItemCount[index] <= oyatsu.oyatsu_count
                        && oyatsu.oyatsuDB.equip_level <= this.level)
                        this.is_equip = true;
                }
            }

            // パラメータ計算
            this.param_rapid_fire = pBase.rapid_fire + param.rapid_fire * growth.grow_coefficient * (this.level - 1);
            // Each raw value is base + per-grade step × growth coefficient × (level − 1), so level
            // 1 gives the base alone; e.g. base speed 300, step 20, coefficient 1.5 and level 5
            // give 300 + 20 × 1.5 × 4 = 420.
            this.param_speed = pBase.speed + param.speed * growth.grow_coefficient * (this.level - 1);
            this.param_attack = pBase.attack + param.attack * growth.grow_coefficient * (this.level - 1);
            this.param_scale = pBase.weapon_size + param.weapon_size * growth.grow_coefficient * (this.level - 1);
            this.param_mass = pBase.weapon_weight + param.weapon_weight * growth.grow_coefficient * (this.level - 1);
            this.param_drag = pBase.weapon_resistance + param.weapon_resistance * growth.grow_coefficient * (this.level - 1);
            this.param_fever = pBase.fever + param.fever * growth.grow_coefficient * (this.level - 1);
            this.param_skill = pBase.skill + param.skill * growth.grow_coefficient * (this.level - 1);
            this.param_reload = pBase.reload + param.reload * growth.grow_coefficient * (this.level - 1);

            // Rapid fire uses the eased mapping, which moves faster near the low end of the range
            // than the straight mapping used by the other values.
            this.shooting.rapid_fire = this.f_GetShootingParameterEasing(CharacterDB.RapidFireMin, CharacterDB.RapidFireMax, this.param_rapid_fire); //連射力
            // Straight mapping of the raw value; e.g. 420 with a range of 10 to 110 gives 10 + 100
            // × 0.42 = 52.
            this.shooting.speed = this.f_GetShootingParameter(CharacterDB.SpeedMin, CharacterDB.SpeedMax, this.param_speed); //弾の速さ
            this.shooting.attack = this.f_GetShootingParameter(CharacterDB.AttackMin, CharacterDB.AttackMax, this.param_attack); //弾の威力
            this.shooting.scale = this.f_GetShootingParameter(CharacterDB.ScaleMin, CharacterDB.ScaleMax, this.param_scale); //弾の大きさ
            this.shooting.mass = this.f_GetShootingParameter(CharacterDB.MassMin, CharacterDB.MassMax, this.param_mass); //弾の重さ
            this.shooting.drag = this.f_GetShootingParameter(CharacterDB.DragMin, CharacterDB.DragMax, this.param_drag); //弾の抵抗
            this.shooting.fever = this.f_GetShootingParameter(CharacterDB.FeverMin, CharacterDB.FeverMax, this.param_fever); //フィーバー量
            this.shooting.skill = this.f_GetShootingParameter(CharacterDB.SkillMin, CharacterDB.SkillMax, this.param_skill); //必殺ゲージ量
            this.shooting.reload = this.f_GetShootingParameter(CharacterDB.ReloadMin, CharacterDB.ReloadMax, this.param_reload); //弾装填数
            // score starts at 1 for every character.
            this.shooting.score = 1f;
            // The fractional part of penetration is dropped by the cast.
            this.shooting.penetration = (int)param.weapon_penetration;
            this.shooting.bullets = param.bullets;
            this.shooting.attribute = this.charaDB.target_attribute;
            this.shooting.attribute_param = this.charaDB.target_attribute_param;
            this.shooting.attribute_score = this.charaDB.target_attribute_score;
            // total_attack goes back to the plain attack until f_CalcShootingParam adds a stage
            // bonus.
            this.shooting.total_attack = this.shooting.attack;
            this.shooting.buff_flag = false;

            // Rebuilt from the stage tables on each call; when two bonus rows share a stage id,
            // the later one overwrites the earlier.
            this.dicScoreBonus = new Dictionary<int, StageCommonDB.ScoreBonus>();
            StageCommonDB.ScoreBonus[] bonusArray = StageCommonDB.f_GetScoreBonusDataByCharacterID(character_id);
            for (int index = 0; index < bonusArray.Length; ++index)
            {
                this.dicScoreBonus[bonusArray[index].stage_id] = bonusArray[index];
            }
        }

        // ブーストによる火力計算
        public void f_CalcShootingParam(int _stageID)
        {
            // 攻撃力
            this.shooting.total_attack = GetTotalAttack(_stageID);
        }

        /// <summary>
        /// Maps a raw value on a 0 to 1000 scale onto _min.._max; e.g. 250 with 2 to 10 gives 2 + 8
        /// × 0.25 = 4. There is no clamp, so a raw value above 1000 gives a result past _max.
        /// </summary>
        private float f_GetShootingParameter(float _min, float _max, float _ratio)
        {
            return _min + (_max - _min) * (_ratio / 1000f);
        }
        /// <summary>
        /// Same mapping, but the ratio passes through Easing.EaseOutCubic first.
        /// </summary>
        private float f_GetShootingParameterEasing(float _min, float _max, float _ratio)
        {
            return _min + (_max - _min) * Easing.EaseOutCubic(_ratio / 1000f);
        }
    }

    /// <summary>
    /// One slot's state as sent by the server: position counts from 1 and status 1 marks the slot
    /// equipped.
    /// </summary>
    [System.Serializable()]
    public class SetOyatsu
    {
        public int position;
        public int status;

        /// <summary>
        /// Converts the 1-based position into an array index; position 1 gives 0.
        /// </summary>
        public int index { get { return this.position - 1; } }
        public bool equip { get { return this.status == 1; } }
    }

    #endregion - CharacterInfoClass -

    // アイテム情報クラス
    #region - ItemInfoClass -

    // アイテムの種類: the category of an item id (item_id / 1000000), compared with ints and used
    // as case labels (ProtocolQuest drop replies).
    public static class eItemTypeID
    {
        // Items granted as they are but not as snacks. Chosen: nothing in the code fixes it, only
        // that it is neither a snack (210) nor a coin (291).
        public const int Start = 220;
        // Snacks (oyatsu), ids 210xxxxxx: they are added to the snack list.
        public const int Command = 210;
        // Coins, ids 291xxxxxx (291000001 is the coin): the rest below 1000000 is the amount.
        public const int Plum = 291;
    }

    // ドロップの種類 (ShootingDB.Drop.drop_type), compared with ints as they are.
    public static class eDropType
    {
        public const int Item = (int)ShootingDB.DropType.Item;
    }

    /// <summary>
    /// One held item, stored in PlayerData under item_id; f_CalculateParam must run before the
    /// master-row properties are read.
    /// </summary>
    public class ItemInfo
    {
        public int item_id;
        public int item_count;
        public long first_get_time;
        public long last_update_time;

        public string name { get { return (this.itemText != null) ? this.itemText.name : string.Empty; } }
        public string description { get { return (this.itemText != null) ? this.itemText.text : string.Empty; } }

        public ItemDB.Item itemDB { get; private set; }
        public ItemDB.Localize itemText { get; private set; }
        public ItemDB.Consume consumeDB { get; private set; }

        /// <summary>
        /// Loads the item and localized rows; only master type 2 also loads a consume row, and any
        /// other type leaves consumeDB null.
        /// </summary>
        public virtual void f_CalculateParam()
        {
            this.itemDB = ItemDB.f_GetItemById(this.item_id);
            this.itemText = ItemDB.f_GetLocalizeById(this.item_id);

            // Reset first, so a recalculation for a type other than 2 does not keep an earlier
            // consume row.
            this.consumeDB = null;
            switch (this.itemDB.type)
            {
                case 2:
                    this.consumeDB = ItemDB.f_GetConsumeItemById(this.item_id);
                    break;
            }
        }
    }

    /// <summary>
    /// One held oyatsu kind, stored under oyatsu_id; oyatsu_count is what CharacterInfo compares
    /// with a slot's required count.
    /// </summary>
    public class OyatsuInfo
    {
        public int oyatsu_id;
        public int oyatsu_count;
        public long first_get_time;
        public long last_update_time;

        public string name { get { return (this.itemText != null) ? this.itemText.name : string.Empty; } }
        public string description { get { return (this.itemText != null) ? this.itemText.text : string.Empty; } }

        public ItemDB.Item itemDB { get; private set; }
        public ItemDB.Localize itemText { get; private set; }

        public ItemDB.Oyatsu oyatsuDB { get; private set; }

        /// <summary>
        /// Loads the item, oyatsu and localized rows; oyatsuDB.equip_level is the level a character
        /// needs before a slot can take this oyatsu.
        /// </summary>
        public virtual void f_CalculateParam()
        {
            this.itemDB = ItemDB.f_GetItemById(oyatsu_id);
            this.oyatsuDB = ItemDB.f_GetOyatsuById(oyatsu_id);
            this.itemText = ItemDB.f_GetLocalizeById(oyatsu_id);
        }
    }

    #endregion - ItemInfoClass -

    // エリア情報クラス
    #region - AreaInfoClass -

    // エリアの状態 (AreaInfo.status), as SceneWorld compares it: 0 is newly opened (shown, then
    // sent as 1), 1 is open, 2 and above has its missions open.
    public enum eAreaStatus
    {
        Active = 1,
    }

    /// <summary>
    /// Area state from area replies, stored by area_id; the update-status reply replaces single
    /// entries.
    /// </summary>
    public class AreaInfo
    {
        public int area_id;
        public int status;
    }

    #endregion - AreaInfoClass -

    // ステージ情報クラス
    #region - StageInfoClass -

    // ステージの状態 (StageInfo.status): 2 and above is cleared (f_CalculateParam, f_GetChallengeMission).
    public enum eStageStatus
    {
        Clear = 2,
    }

    /// <summary>
    /// Container for the player's stages and the ids of recently played stages; the world refresh
    /// replaces the whole object.
    /// </summary>
    public class StageData
    {
        /// <summary>
        /// Starts empty and is replaced by the stage reply's list.
        /// </summary>
        public int[] last_play_stage_ids = new int[0];
        /// <summary>
        /// Keyed by stage_id; stage and keeper replies replace single entries after calling their
        /// f_CalculateParam.
        /// </summary>
        public Dictionary<int, StageInfo> dicStageInfo = new Dictionary<int, StageInfo>();

        public bool is_stage_boss { get; private set; }

        /// <summary>
        /// Sets is_stage_boss when any stored stage has a stage boss id above 0, stopping at the
        /// first one found; with no stages it stays false.
        /// </summary>
        public void f_CalculateParam()
        {
            is_stage_boss = false;
            foreach (StageInfo info in dicStageInfo.Values)
            {
                if (info.stage_boss_stage_id > 0)
                {
                    is_stage_boss = true;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// One stage's progress from the server. Boost type, boost rate, heart cost and the
    /// challenge-mission flag are recomputed on each read from the current boost table and server
    /// time.
    /// </summary>
    public class StageInfo
    {
        public int stage_id;
        public int status;
        public int high_score;
        public int total_score;
        public int mission_clear_count;
        public int keeper_character_seq_num;
        public int stage_boss_stage_id;

        /// <summary>
        /// Reading these getters costs a dictionary lookup and a clock read each time.
        /// </summary>
        public int boost_type { get { return this.f_GetBoostType(); } }
        public float boost_rate { get { return this.f_GetBoostRate(); } }
        public int use_heart_count { get { return this.f_GetUseHeartCount(); } }
        public bool is_stage_boss { get { return this.stage_boss_stage_id > 0; } }
        /// <summary>
        /// Scans every normal stage of the area on each read.
        /// </summary>
        public bool is_challenge_mission { get { return this.f_GetChallengeMission(); } }
        /// <summary>
        /// Set by the stage reply handler when a stage boss has just appeared;
        /// isPlayedAppearStageBoss is reset with it.
        /// </summary>
        public bool isAppearStageBoss { get; set; }
        public bool isPlayedAppearStageBoss { get; set; }

        public TourDB.Stage stageDB { get; private set; }
        public TourDB.StageLocalize stageText { get; private set; }
        /// <summary>
        /// Filled by f_CalculateParam for cleared normal stages, otherwise 0; the Territory
        /// achievement sums it over all stages.
        /// </summary>
        public int territory_grade { get; private set; }
        public bool is_tutorial_stage { get; private set; }

        /// <summary>
        /// Loads the stage rows by stage_id, then derives territory_grade and is_tutorial_stage; it
        /// must run before the heart cost or challenge flag is read, since both use stageDB.
        /// </summary>
        public void f_CalculateParam()
        {
            this.stageDB = TourDB.f_GetStageDataByStageID(this.stage_id);
            this.stageText = TourDB.f_GetStageLocalizeDataByStageID(this.stage_id);

            //クリアしていて通常ステージハイスコアがあればエリアランクを計算
            if (this.status >= 2 && this.stageDB.boss_stage_flg == 0)
            {
                // The grade row is chosen from the stage id and the accumulated total_score.
                TourDB.StageTerritoryGrade grade = TourDB.f_GetStageTerritoryGradeByStageID(this.stage_id, this.total_score);
                if (grade != null)
                {
                    this.territory_grade = grade.territory_grade;
                }
                else
                {
                    // Without a row, territory_grade keeps its earlier value, which is 0 for a
                    // stage object fresh from a reply.
                    Debug.Log(string.Format("No Territory Data: StageID({0})  Score({1})", this.stage_id, this.total_score));
                }
            }
            else
            {
                // Uncleared stages and boss stages have no grade.
                this.territory_grade = 0;
            }

            this.is_tutorial_stage = false;
            // A tutorial stage has an id from 1 up to 101001002, sits in the tutorial area, is not
            // yet cleared and is not a boss stage; such a stage costs no hearts.
            if (this.stage_id > 0 && this.stage_id <= 101001002
                && this.stageDB.area_id == TourDB.tutorialArea
                && this.status < 2
                && this.stageDB.boss_stage_flg == 0
                )
            {
                this.is_tutorial_stage = true;
            }
        }

        /// <summary>
        /// Returns the boost type only while server time lies within start_time..end_time, both
        /// ends included; otherwise 0.
        /// </summary>
        private int f_GetBoostType()
        {
            StageBoostInfo boostInfo = PlayerData.f_GetStageBoostInfo(this.stage_id);
            if (boostInfo != null
                && boostInfo.start_time <= PlayerData.f_ServerUnixTime()
                && PlayerData.f_ServerUnixTime() <= boostInfo.end_time)
            {
                return boostInfo.boost_type;
            }
            return 0;
        }
        /// <summary>
        /// Returns the boost rate under the same window test as f_GetBoostType, otherwise 0.
        /// </summary>
        private float f_GetBoostRate()
        {
            StageBoostInfo boostInfo = PlayerData.f_GetStageBoostInfo(this.stage_id);
            if (boostInfo != null
                && boostInfo.start_time <= PlayerData.f_ServerUnixTime()
                && PlayerData.f_ServerUnixTime() <= boostInfo.end_time)
            {
                return boostInfo.boost_rate;
            }
            return 0;
        }
        /// <summary>
        /// Tutorial stages cost 0; a boost of type 1 that is running scales the stage's cost; every
        /// other case uses the master cost.
        /// </summary>
        private int f_GetUseHeartCount()
        {
            if (this.is_tutorial_stage)
            {
                return 0;
            }

            StageBoostInfo boostInfo = PlayerData.f_GetStageBoostInfo(this.stage_id);
            if (boostInfo != null
                && boostInfo.boost_type == 1
                && boostInfo.start_time <= PlayerData.f_ServerUnixTime()
                && PlayerData.f_ServerUnixTime() <= boostInfo.end_time)
            {
                // Scaled cost, truncated then raised to at least 1; e.g. cost 3 at rate 0.5 gives
                // 1, and cost 3 at rate 0.2 gives 0 which becomes 1.
                int heart = (int)(this.stageDB.use_heart_count * boostInfo.boost_rate);
                heart = (heart < 1) ? 1 : heart;
                return heart;
            }
            return this.stageDB.use_heart_count;
        }
        /// <summary>
        /// True only when this stage is a normal stage and every normal stage of its area has a
        /// stored record with status exactly 2.
        /// </summary>
        private bool f_GetChallengeMission()
        {
            // ボス除外
            if (stageDB.boss_stage_flg > 0)
                return false;

            // The second argument 0 selects the set this method treats as the area's normal
            // stages.
            TourDB.Stage[] normalStages = TourDB.f_GetStageDataArrayByAreaID(stageDB.area_id, 0);
            if (normalStages.Length < 1)
            {
                Debug.LogWarning("Not Found Normal Stage Data! AreaID(" + stageDB.area_id + ")");
                return false;
            }

            // Any normal stage with no record, or with any status other than 2, ends the check
            // with false.
            for (int index = 0; index < normalStages.Length; ++index)
            {
                StageInfo info = PlayerData.f_GetStageInfo(normalStages[index].stage_id);
                if (info != null)
                {
                    if (info.status != 2)
                        return false;
                }else
                {
                    return false;
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Boost table with the time after which the login and result chains fetch it again.
    /// </summary>
    public class StageBoostData
    {
        /// <summary>
        /// Until server time reaches this value, the login and result chains skip the boost request
        /// and keep the stored table.
        /// </summary>
        public long next_update_time;
        public Dictionary<int, StageBoostInfo> dicStageBoostInfo = new Dictionary<int, StageBoostInfo>();
    }

    // ブーストの状態 (StageBoostInfo.status): only 0 is kept as a running boost
    // (f_RecvCallback_StageBoostData).
    public enum eBoostStatus
    {
        Boosted = 0,
    }

    /// <summary>
    /// Boost for one stage: boost_type 1 scales the heart cost, and start_time and end_time bound
    /// the window in server seconds.
    /// </summary>
    public class StageBoostInfo
    {
        public int stage_id;
        public int boost_type;
        public float boost_rate;
        public long start_time;
        public long end_time;
        public int status;
    }

    /// <summary>
    /// Combined collect state of all nekocan factories, recomputed by f_CalculateParam whenever
    /// factory entries change.
    /// </summary>
    public class StageFactoryData
    {
        /// <summary>
        /// Server time from which collecting is possible; 0 means something is ready now.
        /// </summary>
        private long first_enable_collect_time = 0;
        private bool is_enable_factory = false;

        /// <summary>
        /// Keyed by stage_id; the factory reply clears it before refilling.
        /// </summary>
        public Dictionary<int, StageFactoryInfo> dicStageFactoryInfo = new Dictionary<int, StageFactoryInfo>();

        /// <summary>
        /// Computed on each read against the current server time.
        /// </summary>
        public bool is_enable_collect { get { return this.f_GetEnableCollect(); } }

        /// <summary>
        /// Finds whether any non-boss factory has output waiting, or else the earliest time one
        /// will; with neither, the factory state is disabled.
        /// </summary>
        public void f_CalculateParam()
        {
            long min_time = 0;
            foreach (StageFactoryInfo info in dicStageFactoryInfo.Values)
            {
                // ボスステージは除外
                PlayerData.StageInfo stageInfo = PlayerData.f_GetStageInfo(info.stage_id);
                // Boss stages are skipped, so their factories never decide the combined state.
                if(stageInfo.is_stage_boss)
                {
                    continue;
                }

                // 一つでも回収可能があれば即完了
                if (info.created_count > 0)
                {
                    // Any waiting output makes collection possible at once, so the scan ends here.
                    first_enable_collect_time = 0;
                    is_enable_factory = true;
                    return;
                }
                // 回収可能でなければ一番早いものを検索
                else if (info.next_time > 0)
                {
                    // Keeps the smallest positive next_time; the first positive value is taken
                    // while min_time is still 0. E.g. 500, 300 and 0 leave 300.
                    if (min_time < 1 || min_time >= info.next_time)
                    {
                        min_time = info.next_time;
                    }
                }
            }

            // No waiting output and no pending time means no usable factory.
            if (min_time < 1)
            {
                // 何もなければ工場無し
                is_enable_factory = false;
                Debug.LogWarning("Factory Data Nothing! or Error Factory Data! Disable Factory!");
                return;
            }

            this.first_enable_collect_time = min_time;
            is_enable_factory = true;
        }

        /// <summary>
        /// True when the factory state is enabled, at least one entry exists, and server time has
        /// reached first_enable_collect_time.
        /// </summary>
        private bool f_GetEnableCollect()
        {
            // 工場自体が無効
            if (!is_enable_factory)
                return false;

            // 工場のステージがない
            if (this.dicStageFactoryInfo.Count < 1)
                return false;

            // 現在時刻が回収可能開始時間以降か
            if (this.first_enable_collect_time <= PlayerData.f_ServerUnixTime())
            {
                return true;
            }

            // すべて回収可能になっていないか回収後で回収時刻を迎えていない場合はfalse
            return false;
        }
    }

    /// <summary>
    /// One stage's factory; created_count is output already waiting and next_time is the server
    /// time of the next unit.
    /// </summary>
    public class StageFactoryInfo
    {
        public int stage_id;
        public int factory_type;
        public int created_count;
        public long next_time;
        public int max_create_count;
        public int create_seconds_per;

        /// <summary>
        /// These getters recompute from the current server time on each read.
        /// </summary>
        public bool is_enable_collect { get { return this.f_GetEnableCollect(); } }
        public int now_collect_count { get { return this.f_GetNowCollectCount(); } }
        public long next_create_time { get { return this.f_GetNextCreateTime(); } }

        /// <summary>
        /// Collectable when output is waiting, or when next_time is positive and has been reached.
        /// </summary>
        private bool f_GetEnableCollect()
        {
            // 作られていれば回収可
            if (this.created_count > 0)
                return true;

            // 生産中で回収時間がない
            if (this.next_time <= 0)
                return false;

            // 回収時間より新しいか
            if (this.next_time <= PlayerData.f_ServerUnixTime())
                return true;

            return false;
        }

        /// <summary>
        /// Estimates what collecting now would yield: waiting output plus the units produced since
        /// next_time, capped at max_create_count. A next_time of 0 or less, or a production time
        /// below 1 second, counts only what is waiting.
        /// </summary>
        private int f_GetNowCollectCount()
        {
            int count = this.created_count;
            if (this.next_time <= 0 || this.create_seconds_per < 1)
                return count;

            long total = PlayerData.f_ServerUnixTime() - this.next_time;
            if (total >= 0)
            {
                // The unit due at next_time counts, plus one per full period after it; e.g.
                // next_time 1000, period 60 and now 1130 give 130 / 60 + 1 = 3.
                int tick = (int)(total / this.create_seconds_per) + 1;
                if (this.factory_type == 1)
                {
                    // Factory type 1 adds one per tick; e.g. 2 waiting plus 3 ticks gives 5.
                    count += tick;
                }
                else
                {
                    // Other factory types add TourDB.coinFactoryUnit per tick.
                    count += (tick * TourDB.coinFactoryUnit);
                }
            }
            // E.g. a count of 5 with a maximum of 4 is reported as 4.
            if (count > this.max_create_count)
            {
                count = this.max_create_count;
            }
            return count;
        }

        /// <summary>
        /// Seconds until the next unit: −1 when output is already at the maximum, 0 when production
        /// takes no time, otherwise the remainder of the current period.
        /// </summary>
        private long f_GetNextCreateTime()
        {
            // 最大製造中なら時間なし
            if (this.now_collect_count >= this.max_create_count)
                return -1;
            // 時間なしなら次からすぐに生成可能
            if (this.create_seconds_per < 1)
                return 0;

            // 最大製造中でないなら現在の時間と製造開始時間と１個の製造時間から次回の時間を計算
            long next = PlayerData.f_ServerUnixTime() - this.next_time;
            // Past next_time the remainder is the period minus the elapsed part; e.g. period 60
            // and 130 seconds elapsed give 60 − 10 = 50. Otherwise it is the time left until
            // next_time.
            if (next > 0)
                return (this.create_seconds_per - (next % this.create_seconds_per));
            else
                return (this.next_time - PlayerData.f_ServerUnixTime());
        }
    }

    /// <summary>
    /// Ranking for one stage; the handler stores it with a local limit_time.
    /// </summary>
    public class StageRankingInfo
    {
        public int stage_id;
        public RankingUserInfo[] ranking_data;

        /// <summary>
        /// Set by the ranking handler to server time plus 120 seconds.
        /// </summary>
        public long limit_time { get; set; }
    }

    public class RankingUserInfo
    {
        public int score;
        public string user_name;
        public int user_level;
        public int profile_character_id;
        public RankingCharacterInfo[] character_data;
    }

    public class RankingCharacterInfo
    {
        public int character_id;
        public int level;
    }

    #endregion - StageInfoClass -

    // ランキング情報クラス
    #region - RankingInfoClass -

    public class RankingData
    {
        public int reset_count;                          // リセット済み回数
        public int need_reset_jewel_count;               // ランキングリセットに必要なジュエル数
        public int challenge_count;                      // 挑戦可能回数
    }

    public class DailyRankingInfo
    {
        public int stage_id;                                // ステージID
        public string category_id;                          // リワードのカテゴリID string(20)
        public int my_rank;                                 // 自分の順位
        public int reset_count;                             // リセット済み回数
        public int need_reset_jewel_count;                  // ランキングリセットに必要なジュエル数
        public int challenge_count;                         // 挑戦可能回数
        public DailyRankingUserInfo[] ranking_data;         // ランキングデータ
    }

    public class DailyRankingUserInfo
    {
        public int rank;                                    // 順位
        public string open_user_id;                         // プレイヤーID
        public string user_name;                            // ユーザー名
        public int profile_character_id;                    // プロフィールキャラクター
        public int user_level;                              // ユーザーレベル
        public int score;                                   // 総スコア	
        public int my_user_flg;                             // 自分判定（0:他人 1:自分）
        public RankingCharacterInfo[] character_data;       // 装備キャラ
    }

    public class DailyRankingRewardInfo
    {
        public int item_id;                               // アイテムID
        public int item_count;                            // アイテム個数
    }

    public class WeeklyRankingInfo
    {
        public long ranking_end_date;                        // ランキング終了日時（UNIXタイムスタンプ(ミリ秒)）
        public int my_rank;                                  // 自分の順位
        public int reset_count;                              // リセット済み回数
        public int need_reset_jewel_count;                   // ランキングリセットに必要なジュエル数
        public int challenge_count;                          // 挑戦可能回数
        public WeeklyRankingUserInfo[] ranking_data;         // ランキングデータ
    }

    public class WeeklyRankingUserInfo
    {
        public int rank;                                     // 順位
        public string open_user_id;                          // プレイヤーID
        public string user_name;                             // ユーザー名
        public int profile_character_id;                     // プロフィールキャラクター
        public int user_level;                               // ユーザーレベル
        public int stage_id;                                 // ステージID
        public int score;                                    // スコア
        public string shooting_key;                          // sim.php用のUUID
        public int my_user_flg;                              // 自分判定（0:他人 1:自分）
        public RankingCharacterInfo[] character_data;        // プレイ時の装備キャラ
    }

    #endregion - RankingInfoClass -

    // プレゼント情報クラス
    #region - PresentInfoClass -

    public class PresentInfo
    {
        /// <summary>
        /// One present; seq_num keys both the present and the present-history dictionaries.
        /// </summary>
        public int seq_num;
        public int item_id;
        public int item_count;
        /// <summary>
        /// get_date, limit_date and receive_date are long time values as sent.
        /// </summary>
        public long get_date;
        public long limit_date;
        public string message;
        public long receive_date;
    }

    #endregion - PresentInfoClass -

    // 友達情報クラス
    #region - FriendInfoClass -

    public delegate void RecvFriendMessageBox(FriendMessageBox _messageBox);
    /// <summary>
    /// Result of f_CheckRequestFriend: OK when a request may be sent, otherwise a negative code for
    /// the reason; the SP codes are used when the friend or request has friend_type 1.
    /// </summary>
    public enum FriendRequestCheck
    {
        OK = 0,
        Mine = -1,
        Friend = -2,
        FriendSP = -3,
        SendRequest = -4,
        SendRequestSP = -5,
        RecvRequest = -6,
        RecvRequestSP = -7,
    }

    /// <summary>
    /// One friend, stored under open_user_id; friend_seq_num links the friend to message boxes and
    /// friend achievements.
    /// </summary>
    public class FriendInfo
    {
        public int friend_seq_num;
        public int friend_type;
        public int status;
        public string open_user_id;
        public string user_name;
        public int profile_character_id;
        public int user_level;
        public long last_login_time;
        public int unread_message_count;

        /// <summary>
        /// friend_type 1 reads as true; the response handler sets 1 for a special friend and 2
        /// otherwise.
        /// </summary>
        public bool isNyacode { get { return friend_type == 1; } }
        /// <summary>
        /// status 1 marks a removed friend; f_UpdateFriendInfo deletes such entries and their
        /// messages.
        /// </summary>
        public bool isDelete { get { return status == 1; } }
    }

    /// <summary>
    /// One pending friend request, stored under open_user_id in one dictionary for both directions.
    /// </summary>
    public class FriendRequestInfo
    {
        public int request_seq_num;
        public int friend_type;
        public string open_user_id;
        public string user_name;
        public int profile_character_id;
        public int user_level;
        public long last_login_time;
        public long expire_time;

        public bool isNyacode { get { return friend_type == 1; } }
        /// <summary>
        /// Not from the server: the request-list handler sets it true for sent and false for
        /// received requests.
        /// </summary>
        public bool isSend { get; set; }
    }

    /// <summary>
    /// Messages exchanged with one friend, stored under friend_seq_num.
    /// </summary>
    public class FriendMessageBox
    {
        public int friend_seq_num;
        public List<FriendMessage> listMessage;

        /// <summary>
        /// Sequence number of the newest message, sent with message-list requests so only later
        /// messages come back.
        /// </summary>
        public int lastMessageSeq;

        /// <summary>
        /// Sorts the messages by send_time, oldest first, and records the sequence number of the
        /// last one; an empty list gives 0.
        /// </summary>
        public void f_CalculateParam()
        {
            if (this.listMessage.Any())
            {
                // The comparer returns the send_time difference cast to int, negative when _m1 was
                // sent earlier.
                this.listMessage.Sort((_m1, _m2) => (int)(_m1.send_time - _m2.send_time));
                this.lastMessageSeq = this.listMessage.Last().message_seq_num;
            }else
            {
                this.lastMessageSeq = 0;
            }
        }
    }

    /// <summary>
    /// One message; the client sets friend_seq_num before storing it, since key depends on it.
    /// </summary>
    public class FriendMessage
    {
        public int message_seq_num;
        public int message_type;
        public string message;
        public long send_time;
        public int friend_seq_num;

        /// <summary>
        /// message_type 1 reads as a message the player sent.
        /// </summary>
        public bool isSend { get { return this.message_type == 1; } }

        /// <summary>
        /// Key unique across all friends, e.g. friend 12 and message 345 give "12.345"; it removes
        /// duplicates in f_UpdateFriendMessage.
        /// </summary>
        public string key { get { return string.Format("{0}.{1}", this.friend_seq_num, this.message_seq_num); } }
    }

    #endregion - FriendInfoClass -

    // 実績情報クラス
    #region - AchievementInfoClass -

    public class AchievementInfo
    {
        /// <summary>
        /// One achievement; status comes from the server, while localProgress is worked out on the
        /// client by f_UpdateAchievement.
        /// </summary>
        public int achievement_id;
        public int status;

        public AchievementDB.Achievement achievementDB { get; set; }
        public AchievementDB.AchievementLocalize localizeDB { get; set; }
        /// <summary>
        /// Client-side progress; f_UpdateAchievement resets it to 0 for cleared achievements.
        /// </summary>
        public int localProgress { get; set; }

        public bool isClear { get { return status == 1; } }
        /// <summary>
        /// Claimable when not yet cleared and localProgress reaches achievement_count;
        /// achievementDB must have been loaded by f_CalculateParam.
        /// </summary>
        public bool enableClear { get { return isClear == false && achievementDB.achievement_count <= localProgress; } }

        public void f_CalculateParam()
        {
            this.achievementDB = AchievementDB.GetAchievementById(achievement_id);
            this.localizeDB = AchievementDB.GetAchievementLocalizeByID(achievement_id);
        }
    }

    /// <summary>
    /// One daily achievement; server progress is topped up locally by f_UpdateDailyAchievementCount
    /// between reports.
    /// </summary>
    public class DailyAchievementInfo
    {
        public int achievement_id;
        public int status;
        public int progress;

        public AchievementDB.Daily dailyDB { get; set; }
        public AchievementDB.DailyLocalize localizeDB { get; set; }
        public int localProgress { get; set; }

        /// <summary>
        /// E.g. server progress 3 and local 2 give 5.
        /// </summary>
        public int totalProgress { get { return progress + localProgress; } }
        public bool isClear { get { return status == 1; } }
        /// <summary>
        /// Claimable when not yet cleared and the combined progress reaches the target; e.g. a
        /// target of 5 with 3 + 2 qualifies.
        /// </summary>
        public bool enableClear { get { return isClear == false && dailyDB.achievement_count <= totalProgress; } }

        public void f_CalculateParam()
        {
            this.dailyDB = AchievementDB.GetDailyById(achievement_id);
            this.localizeDB = AchievementDB.GetDailyLocalizeByID(achievement_id);
        }
    }

    /// <summary>
    /// Challenge state of one friend's achievement, stored by friend_seq_num; status is derived
    /// locally by f_CalculateParam.
    /// </summary>
    public class FriendAchievementInfo
    {
        public int friend_seq_num;
        public int achievement_id;
        public long expire_time;
        public long reward_expire_time;
        public int achievement_status;
        public int challenge_status;
        public int progress;
        public int my_progress;
        public FriendAchievementUserInfo user_info;

        public AchievementDB.Friend friendDB { get; set; }
        public AchievementDB.FriendLocalize localizeDB { get; set; }
        /// <summary>
        /// Derived state 0 to 3; f_GetCompleteAchievementCount counts entries with 3.
        /// </summary>
        public int status { get; set; }

        /// <summary>
        /// Loads the master rows and derives status from achievement_status, challenge_status and
        /// two expiry times. Combinations not listed below leave status at 0.
        /// </summary>
        public void f_CalculateParam()
        {
            this.friendDB = AchievementDB.GetFriendById(achievement_id);
            this.localizeDB = AchievementDB.GetFriendLocalizeByID(achievement_id);

            // Default for any combination the switches do not set.
            this.status = 0;

            // 実績未クリア
            switch (this.achievement_status)
            {
                case 0:     
                    // チャレンジ未受注
                    switch (this.challenge_status)
                    {
                        case 0: 
                            this.status = 0;
                            break;
                        case 1:
                        case 2:
                        case 3:
                            // 実績未クリアのチャレンジ中はありえない
                            break;
                    }
                    break;

                // 実績クリア          
                case 1:     
                    // チャレンジ未受注 or チャレンジ中(クリアしたか分からないので実績クリアデータ参照無し)
                    switch (this.challenge_status)
                    {
                        case 0: //NoChallenge
                        case 1: //InChallenge
                            // Cleared with no challenge yet or a challenge running: 1 until
                            // expire_time passes; e.g. an expire_time of 1000 with server time 999
                            // gives 1 and with 1001 gives 0.
                            this.status = (this.expire_time < PlayerData.f_ServerUnixTime()) ? 0 : 1;
                            break;
                        case 2: //ChallengeComplete                     
                        case 3: //ChallengeReject
                            // Cleared with the challenge finished or rejected: 2 until expire_time
                            // passes.
                            this.status = (this.expire_time < PlayerData.f_ServerUnixTime()) ? 0 : 2;
                            break;
                    }
                    break;

                // 挑戦リワード受取済
                case 2:
                     // チャレンジ未受注
                    switch (this.challenge_status)
                    {
                        case 0: //NoChallenge
                            // ありえないはずない
                            break;
                        case 1: //InChallenge
                            this.status = 0;
                            break;
                        case 2: //ChallengeComplete
                        case 3: //ChallengeReject
                            // Reward received with the challenge finished or rejected: 3 until
                            // reward_expire_time passes; this state counts toward the achievement
                            // badge.
                            this.status = (this.reward_expire_time < PlayerData.f_ServerUnixTime()) ? 0 : 3;
                            break;
                    }
                    break;
            }
        }
    }

    public class FriendAchievementUserInfo
    {
        public long last_login_time;
        public string open_user_id;
        public string user_name;
        public int profile_character_id;
        public int user_level;
    }

    public class RecievedAchievement
    {
        public int friend_seq_num;
    }

    #endregion - AchievementInfoClass -

    // 図鑑情報クラス
    #region - LibraryInfoClass -

    public class LibraryMarunekoInfo
    {
        /// <summary>
        /// Library record of one maruneko, stored by maruneko_id; maruneko_count is the progress
        /// for MarunekoID achievements.
        /// </summary>
        public int maruneko_id;
        public int maruneko_count;
        public long first_get_time;

        public NekoDB.Maruneko marunekoDB { get; private set; }
        public NekoDB.LocalizeMaruneko localizeDB { get; private set; }

        public void f_CalculateParam()
        {
            this.marunekoDB = NekoDB.f_GetMarunekoById(this.maruneko_id);
            this.localizeDB = NekoDB.f_GetLocalizeMarunekoById(this.maruneko_id);
        }
    }

    public class LibraryCharacterInfo
    {
        /// <summary>
        /// Library record of one character id; f_UpdateCharacterInfo also creates one locally the
        /// first time a character with that id is stored.
        /// </summary>
        public int character_id;
        public long first_get_time;
    }

    public class LibraryMatonekoInfo
    {
        /// <summary>
        /// Library record of one matoneko; the matoneko list reply replaces the whole dictionary.
        /// </summary>
        public int matoneko_id;
        public int matoneko_count;
        public long first_get_time;
    }

    #endregion - LibraryInfoClass -

    // ゲーム内情報クラス
    #region - GameInfoClass -

    public class LoginBonusInfo
    {
        public int bonus_id;                    // パックID
        public int sort_no;                     // ログインボーナスの優先順
        public string title;                    // ここに書かれた日時（MM/DD HH:mm:SS形式）を過ぎたらPackを表示する。
        public int login_days;                  // ログイン日数を更新する。
        public string comment;                  // のメッセージを名前ウインドウに表示する。
        public long expire_time;                // UNIXタイムスタンプ
        public LoginBonusReward[] reward_data;  // ※報酬は配列形式で返却します。

        /// <summary>
        /// The reward entry for the current login_days, returned only when its status is 3;
        /// otherwise null.
        /// </summary>
        public LoginBonusReward todayReward
        {
            get
            {
                LoginBonusReward reward = this.GetReward(login_days);
                if(reward != null && reward.status == 3)
                {
                    return reward;
                }
                return null;
            }
        }
        /// <summary>
        /// True when login_days has reached the largest reward_days; Max over reward_data needs at
        /// least one reward.
        /// </summary>
        public bool isLast
        {
            get
            {
                int maxDays = reward_data.Max(_r => _r.reward_days);
                return maxDays <= login_days;
            }
        }

        /// <summary>
        /// First reward whose reward_days equals _days, or null when none does.
        /// </summary>
        public LoginBonusReward GetReward(int _days)
        {
            for(int index = 0; index < reward_data.Length; ++index)
            {
                if (reward_data[index].reward_days == _days)
                    return reward_data[index];
            }
            return null;
        }
    }

    public class LoginBonusReward
    {
        public int reward_days;                 // 対象ログイン日数
        public int status;                      // 0:未受取 1:受取済
        public int reward_type;                 // 報酬タイプ 1:コイン, 2:ジュエル, 3:かりかりねこかん, 4:ぬるぬるねこかん, 5:ねこかんパック, 25:アイテム, 90:おやつ ※それ以外返却なし
        public int reward_id;                   // 報酬ID  ※コイン、ジュエル、かりかり・ぬるぬるねこかんパックは0
        public int reward_count;                // 報酬個数
        public int vip_reward_level;            // 付与したvip レベル
        public int vip_reward_amount;           // 付与したvipポイント
        public string description;              // 報酬メッセージ
    }

    public class MonthlyJewelInfo
    {
        public int free_jewel_count;            // 加算ジュエル量
        public int bonus_count;                 // 月間ジュエル購入時に受け取れるジュエルボーナス量
        public int purchasable_remain_days;     // 月間ジュエルの購入できる残り日数
        public int remain_days;                 // 月間ジュエルの受取できる残り日数
        public string description;              // 表示用テキスト
    }

    #endregion - GameInfoClass -

    #region - Variable -

    private const int RefreshFriendListTime = 60;   //フレンドリクエスト送信後、フレンドリスト取得をできるようになるまでの経過時間

    /// <summary>
    /// Steps of every request chain in the order they run. f_SendChainRequest increments the value
    /// before dispatching, so each block's Start value is only a starting point and its End value
    /// closes the chain; a new step needs its own case and a receive handler that calls
    /// f_SendChainRequest.
    /// </summary>
    private enum RequestSequence
    {
        // LoginRequest Sequence
        Login_RequestStart,
        Login_RequestPlayer,                    //player/info.php
        Login_RequestLoginBonus,                //login/bonus.php
        Login_RequestCharaData,                 //chara/data.php
        Login_RequestItemList,                  //item/list.php
        Login_RequestOyatsuList,                //item/oyatsu_list.php
        Login_RequestAreaData,                  //quest/area_data.php
        Login_RequestStageData,                 //quest/stage_data.php
        Login_RequestStageBoostData,            //quest/stage_boost_data.php
        Login_RequestStageFactoryData,          //quest/stage_factory.php
        Login_RequestFriendList,                //friend/list.php
        Login_RequestFriendRequestList,         //friend/request_list.php
        Login_RequestProductList,               //payment/product_list.php
        Login_RequestNekocanList,               //shop/nekocan_list.php
        Login_RequestCoinList,                  //shop/coin_list.php
        Login_RequestShopBoostInfo,             //shop/info.php
        Login_RequestTemporaryShopList,         //shop/temporary_shop_data.php
        Login_RequestEvent,                     //event/event_list.php
        Login_RequestLibraryMarunekoList,       //item/library_maruneko_list.php
        Login_RequestLibraryCharacterList,      //chara/library_chara_list.php
        Login_RequestLibraryMatonekoList,       //chara/library_matoneko_list.php
        Login_RequestAchievement,               //achievement/achievement_list.php
        Login_RequestFriendAchievement,         //achievement/friend_achievement.php
        Login_RequestWeeklyRankingData,         //ranking/weekly_ranking.php
        Login_RequestLastDailyRankingData,      //ranking/daily_ranking_reward.php
        Login_RequestLastWeeklyRankingData,     //ranking/weekly_ranking_reward.php
        Login_RequestPresentList,               //GiftPresentListReqest
        /// <summary>
        /// Reaching this step ends the login chain; the ResultEnd values that follow are never
        /// reached by incrementing from here.
        /// </summary>
        Login_RequestEnd,

        //リザルトからの戻るときの情報更新シーケンス（サーバー時間、未回収プレゼント）
        ResultEnd_RequestStart,
        ResultEnd_RequestPlayer,
        ResultEnd_RequestCharaData,
        ResultEnd_RequestPresentList,
        ResultEnd_RequestAreaData,
        ResultEnd_RequestStageData,
        ResultEnd_RequestStageBoostData,
        ResultEnd_RequestStageFactoryData,
        ResultEnd_RequestFriendList,
        ResultEnd_RequestFriendRequestList,
        ResultEnd_RequestShopBoostInfo,
        ResultEnd_RequestTemporaryShopList,
        ResultEnd_RequestEvent,
        ResultEnd_RequestLibraryMarunekoList,
        ResultEnd_RequestLibraryMatonekoList,
        ResultEnd_RequestFriendAchievement,
        ResultEnd_RequestEnd,

        //ワールドマップステージ情報
        RefreshWorld_RequestStart,
        RefreshWorld_RequestPlayer,
        RefreshWorld_RequestAreaData,
        RefreshWorld_RequestStageData,
        RefreshWorld_RequestStageBoostData,
        RefreshWorld_RequestEnd,

        //プレゼント情報
        RefreshPresent_RequestStart,
        RefreshPresent_RequestPresentList,
        RefreshPresent_RequestPresentHistoryList,
        RefreshPresent_RequestEnd,

        //プレゼント履歴のみ情報
        RefreshPresentHistory_RequestStart,
        RefreshPresentHistory_RequestPresentHistoryList,
        RefreshPresentHistory_RequestEnd,

        // 仲間図鑑情報のみ情報
        RefreshLibrary_RequestStart,
        RefreshLibrary_RequestLibraryMatonekoList,
        RefreshLibrary_RequestEnd,

        // フレンド予告無し更新
        RefreshFriend_RequestStart,
        RefreshFriend_RequestFriendList,
        RefreshFriend_RequestFriendRequestList,
        RefreshFriend_RequestEnd,

        // データ再読み込み（不備チェック）
        WarningChara_RequestStart,
        WarningChara_RequestPlayer,
        WarningChara_RequestCharaData,
        WarningChara_RequestItemList,
        WarningChara_RequestOyatsuList,
        WarningChara_RequestEnd,

        /// <summary>
        /// Idle: f_SendChainRequest returns at once, so handlers that advance the chain do nothing
        /// extra when their reply arrives outside a chain.
        /// </summary>
        None,
    }

    /// <summary>
    /// Index entry for one cached list, stored in dicCache under the element type's name.
    /// </summary>
    private class CacheInfo
    {
        /// <summary>
        /// name is typeof(T).Name, also used in the cache file name and as the JSON key inside the
        /// file.
        /// </summary>
        public string name;
        /// <summary>
        /// MD5 of the exact JSON written, compared with the file's contents when loading.
        /// </summary>
        public string hash;
        /// <summary>
        /// MD5 of the type's public field names and types; when it differs from the current type,
        /// the cache for that type is dropped.
        /// </summary>
        public string format;
        /// <summary>
        /// Update time sent with the list; GetCacheTime returns it for the next request.
        /// </summary>
        public long time;
    }

    /// <summary>
    /// Becomes part of cacheStamp, which every TempCache call receives, so another version reads
    /// and writes under a different stamp.
    /// </summary>
    private const string CacheVersion = "0.02";
    private const string CacheAdminFile = "_CacheAdmin.bin";
    private const string CacheJsonKey = "Admin";
    /// <summary>
    /// SaveData key holding the MD5 of the admin JSON, checked in LoadCacheAdmin.
    /// </summary>
    private const string CacheAdminSaveDataKey = "KeyPlayerDataCacheAdmin";
    private const string CacheStampFormat = "cache{0}";
    /// <summary>
    /// E.g. the character list goes to "CacheData_CharacterInfo.bin".
    /// </summary>
    private const string CacheFileFormat = "CacheData_{0}.bin";

    // プレイヤー情報
    PlayerInfo playerInfo;
    /// <summary>
    /// Filled by the login bonus and friend list replies.
    /// </summary>
    PlayerOtherInfo otherInfo;
    // キャラクター情報
    Dictionary<int, CharacterInfo> dicCharacterInfo;
    // アイテム情報
    Dictionary<int, ItemInfo> dicItemInfo;
    // おやつ情報
    Dictionary<int, OyatsuInfo> dicOyatsuInfo;
    // エリア情報
    Dictionary<int, AreaInfo> dicAreaInfo;
    // ステージ情報
    StageData stageData;
    /// <summary>
    /// Replaced with a fresh object by the world refresh, which also resets next_update_time to 0.
    /// </summary>
    StageBoostData stageBoostData;
    /// <summary>
    /// Its dictionary is cleared by the factory reply and updated by keeper, grade-up and collect
    /// replies.
    /// </summary>
    StageFactoryData stageFactoryData;
    // ステージランキング情報
    Dictionary<int, StageRankingInfo> dicStageRankingInfo;

    // プレゼント情報
    Dictionary<int, PresentInfo> dicPresentInfo;
    // プレゼント受け取り情報
    Dictionary<int, PresentInfo> dicPresentHistoryInfo;
    // フレンド情報
    Dictionary<string, FriendInfo> dicFriendInfo;
    /// <summary>
    /// Sent and received requests together, keyed by the other user's open_user_id.
    /// </summary>
    Dictionary<string, FriendRequestInfo> dicFriendRequestInfo;
    /// <summary>
    /// Message boxes by friend_seq_num, rebuilt from the cache at login and extended by message
    /// replies.
    /// </summary>
    Dictionary<int, FriendMessageBox> dicFriendMessageBox;
    /// <summary>
    /// Every cached message by FriendMessage.key, across all friends; it is what the friend-message
    /// cache saves.
    /// </summary>
    Dictionary<string, FriendMessage> dicFriendMessageInfo;
    // 実績情報
    Dictionary<int, AchievementInfo> dicAchievementInfo;
    Dictionary<int, DailyAchievementInfo> dicDailyAchievementInfo;
    Dictionary<int, FriendAchievementInfo> dicFriendAchievementInfo;
    // ゲーム内情報
    Dictionary<int, LoginBonusInfo> dicLoginBonusInfo;
    /// <summary>
    /// Replaced on each login bonus reply.
    /// </summary>
    List<MonthlyJewelInfo> listMonthlyJewelInfo;
    // 図鑑情報
    Dictionary<int, LibraryMarunekoInfo> dicLibraryMarunekoInfo;
    Dictionary<int, LibraryCharacterInfo> dicLibraryCharacterInfo;
    Dictionary<int, LibraryMatonekoInfo> dicLibraryMatonekoInfo;
    // 一時保存情報（今だけ有効なゲーム情報）
    Dictionary<string, string> dicTemporary = new Dictionary<string, string>();
    // ランキング用データ
    RankingData rankingData; //ステージランキング・デイリーランキング・ウィークリーランキングで持つ   
    /// <summary>
    /// These hold the last reply objects of each ranking request and are exposed unchanged.
    /// </summary>
    ProtocolRanking.RecvDailyRanking recvDailyRanking;
    ProtocolRanking.RecvWeeklyRanking recvWeeklyRanking;
    ProtocolRanking.RecvDailyRankingReward recvDailyRankingReward;
    ProtocolRanking.RecvWeeklyRankingReward recvWeeklyRankingReward;
    // キャッシュ管理データ
    string cacheStamp = "cache";
    /// <summary>
    /// Cache index by type name, loaded by LoadCacheAdmin and written by SaveCacheAdmin.
    /// </summary>
    Dictionary<string, CacheInfo> dicCache = new Dictionary<string, CacheInfo>();

    /// <summary>
    /// One slot shared by all chains: each entry point overwrites it, so starting a chain while
    /// another runs replaces the first caller's callback.
    /// </summary>
    System.Action<bool> loadCallback;
    /// <summary>
    /// Current chain step, or None when idle.
    /// </summary>
    RequestSequence nowSequence = RequestSequence.None;
    /// <summary>
    /// Seconds added to the device's UTC seconds to get server time, set from each player reply and
    /// shooting end reply.
    /// </summary>
    long serverTimeDiff = 0;
    /// <summary>
    /// These update times come from replies and go back with the next request of the same kind; the
    /// login cache load resets them to 0.
    /// </summary>
    long lastTimeArea = 0;                                   //エリア情報最終更新時間
    long lastTimeStage = 0;                                  //ステージ情報最終更新時間
    long lastTimeStageBoost = 0;                             //ステージブースト最終更新時間
    long lastTimePresentHistory = 0;                         //メッセージ受け取り履歴情報最終更新時間
    long lastTimeLibraryMaruneko = 0;                        //マルねこ図鑑データ最終更新時間
    long lastTimeFriend = 0;                                 //フレンドデータ最終更新時間
    /// <summary>
    /// Single callback slot for the next message-list reply; a second request before the reply
    /// replaces it.
    /// </summary>
    RecvFriendMessageBox callbackFriendMessageBox;           //フレンドメッセージのコールバック
    /// <summary>
    /// Single callback slot for the next friend achievement reply.
    /// </summary>
    RecvFriendAchiement callbackFriendAchievement;           //フレンド実績のコールバック
    /// <summary>
    /// True for chains started outside login; only then does f_SendChainRequest show the loading
    /// overlay.
    /// </summary>
    bool networkLoading = false;
    /// <summary>
    /// True while the loading overlay is shown, so it is opened and closed once per chain.
    /// </summary>
    bool nowLoading;

    #endregion - Variable -

    #region - GlobalValue -

    // 日付系
    private static readonly System.DateTime zeroTime = new System.DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);

    // プレイヤー情報取得
    public static PlayerInfo player
    {
        get
        {
            // Every static accessor goes through the singleton instance, so they only work once
            // that instance exists.
            return Singleton<PlayerData>.Instance.playerInfo;
        }
    }
    public static PlayerOtherInfo other
    {
        get
        {
            return Singleton<PlayerData>.Instance.otherInfo;
        }
    }

    // キャラクター情報取得
    public static Dictionary<int, CharacterInfo> dicCharacter
    {
        get
        {
            return Singleton<PlayerData>.Instance.dicCharacterInfo;
        }
    }
    /// <summary>
    /// The lookup helpers here share one shape: TryGetValue on the dictionary, with null returned
    /// for an unknown key or a missing dictionary.
    /// </summary>
    public static CharacterInfo f_GetCharacterInfo(int _serial)
    {
        CharacterInfo info = null;
        if (dicCharacter != null)
        {
            dicCharacter.TryGetValue(_serial, out info);
        }
        return info;
    }
    public static bool IsEnableEquipCharacter
    {
        get
        {
            // True when any stored character has an unfilled slot that could be filled now.
            return dicCharacter.Values.Where(_c => _c.is_equip).Any();
        }
    }

    // アイテム情報取得
    public static Dictionary<int, ItemInfo> dicItem
    {
        get
        {
            return Singleton<PlayerData>.Instance.dicItemInfo;
        }
    }
    public static ItemInfo f_GetItemInfo(int _itemID)
    {
        ItemInfo info = null;
        if (dicItem != null)
        {
            dicItem.TryGetValue(_itemID, out info);
        }
        return info;
    }
    public static int f_GetItemCount(int _itemID)
    {
        ItemInfo info = f_GetItemInfo(_itemID);
        // Unknown items count as 0.
        return (info != null) ? info.item_count : 0;
    }

    // おやつ情報取得
    public static Dictionary<int, OyatsuInfo> dicOyatsu
    {
        get
        {
            return Singleton<PlayerData>.Instance.dicOyatsuInfo;
        }
    }
    public static OyatsuInfo f_GetOyatsuInfo(int _oyatsuID)
    {
        OyatsuInfo info = null;
        if (dicOyatsu != null)
        {
            dicOyatsu.TryGetValue(_oyatsuID, out info);
        }
        return info;
    }
    public static int f_GetOyatsuCount(int _oyatsuID)
    {
        OyatsuInfo info = f_GetOyatsuInfo(_oyatsuID);
        // Unknown oyatsu count as 0.
        return (info != null) ? info.oyatsu_count : 0;
    }

    // エリア情報取得
    public static Dictionary<int, AreaInfo> dicArea
    {
        get
        {
            return Singleton<PlayerData>.Instance.dicAreaInfo;
        }
    }
    public static AreaInfo f_GetAreaInfo(int _areaID)
    {
        AreaInfo info = null;
        if (dicArea != null)
        {
            dicArea.TryGetValue(_areaID, out info);
        }
        return info;
    }

    // ステージ情報取得
    public static Dictionary<int, StageInfo> dicStage
    {
        get
        {
            // Read through stageData, which the world refresh replaces, so callers should read
            // this again after a refresh rather than keep the old dictionary.
            return Singleton<PlayerData>.Instance.stageData.dicStageInfo;
        }
    }
    public static StageInfo f_GetStageInfo(int _stageID)
    {
        StageInfo info = null;
        if (dicStage != null)
        {
            dicStage.TryGetValue(_stageID, out info);
        }
        return info;
    }
    public static int[] lastPlayStageIDs
    {
        get
        {
            return Singleton<PlayerData>.Instance.stageData.last_play_stage_ids;
        }
    }
    public static bool isExistStageBoss
    {
        get
        {
            return Singleton<PlayerData>.Instance.stageData.is_stage_boss;
        }
    }

    // ブースト情報取得
    public static Dictionary<int, StageBoostInfo> dicStageBoost
    {
        get
        {
            // Also read through an object the world refresh replaces.
            return Singleton<PlayerData>.Instance.stageBoostData.dicStageBoostInfo;
        }
    }

    public static StageBoostInfo f_GetStageBoostInfo(int _stageID)
    {
        StageBoostInfo info = null;
        if (dicStageBoost != null)
        {
            dicStageBoost.TryGetValue(_stageID, out info);
        }
        return info;
    }
    public static long nextUpdateTimeStageBoost
    {
        get
        {
            return Singleton<PlayerData>.Instance.stageBoostData.next_update_time;
        }
    }

    // ねこかん工場情報取得
    public static Dictionary<int, StageFactoryInfo> dicStageFactory
    {
        get
        {
            return Singleton<PlayerData>.Instance.stageFactoryData.dicStageFactoryInfo;
        }
    }
    public static StageFactoryInfo f_GetStageFactoryInfo(int _stageID)
    {
        StageFactoryInfo info = null;
        if (dicStageFactory != null)
        {
            dicStageFactory.TryGetValue(_stageID, out info);
        }
        return info;
    }
    public static bool isEnableCollectFactory
    {
        get
        {
            // Combined factory state, recomputed against server time on each read.
            return Singleton<PlayerData>.Instance.stageFactoryData.is_enable_collect;
        }
    }

    // ステージランキング情報取得
    public static Dictionary<int, StageRankingInfo> dicStageRanking
    {
        get
        {
            return Singleton<PlayerData>.Instance.dicStageRankingInfo;
        }
    }
    public static StageRankingInfo f_GetStageRankingInfo(int _stageID)
    {
        StageRankingInfo info = null;
        if (dicStageRanking != null)
        {
            dicStageRanking.TryGetValue(_stageID, out info);
        }
        return info;
    }

    // プレゼント情報取得
    public static Dictionary<int, PresentInfo> dicPresent
    {
        get
        {
            return Singleton<PlayerData>.Instance.dicPresentInfo;
        }
    }
    public static PresentInfo f_GetPresentInfo(int _seqNum)
    {
        PresentInfo info = null;
        if (dicPresent != null)
        {
            dicPresent.TryGetValue(_seqNum, out info);
        }
        return info;
    }

    // プレゼント情報取得
    public static Dictionary<int, PresentInfo> dicPresentHistory
    {
        get
        {
            return Singleton<PlayerData>.Instance.dicPresentHistoryInfo;
        }
    }
    public static PresentInfo f_GetPresentHistoryInfo(int _seqNum)
    {
        PresentInfo info = null;
        if (dicPresentHistory != null)
        {
            dicPresentHistory.TryGetValue(_seqNum, out info);
        }
        return info;
    }

    // 実績情報
    public static Dictionary<int, AchievementInfo> dicAchievement
    {
        get
        {
            return Singleton<PlayerData>.Instance.dicAchievementInfo;
        }
    }

    public static AchievementInfo f_GetAchievementInfo(int _achievementID)
    {
        AchievementInfo info = null;
        if (dicAchievement != null)
        {
            dicAchievement.TryGetValue(_achievementID, out info);
        }
        return info;
    }

    // 日課実績情報
    public static Dictionary<int, DailyAchievementInfo> dicDailyAchievement
    {
        get
        {
            return Singleton<PlayerData>.Instance.dicDailyAchievementInfo;
        }
    }

    public static DailyAchievementInfo f_GetDailyAchievementInfo(int _achievementID)
    {
        DailyAchievementInfo info = null;
        if (dicDailyAchievement != null)
        {
            dicDailyAchievement.TryGetValue(_achievementID, out info);
        }
        return info;
    }

    // フレンド実績情報
    public static Dictionary<int, FriendAchievementInfo> dicFriendAchievement
    {
        get
        {
            return Singleton<PlayerData>.Instance.dicFriendAchievementInfo;
        }
    }

    public static FriendAchievementInfo f_GetFriendAchievementInfo(int _friend_seq_num)
    {
        FriendAchievementInfo info = null;
        if (dicFriendAchievement != null)
        {
            dicFriendAchievement.TryGetValue(_friend_seq_num, out info);
        }
        return info;
    }

    /// <summary>
    /// Sends the friend achievement request with _callback stored in the single slot; the reply
    /// handler calls it once and clears it.
    /// </summary>
    public static void GetFriendAchievementList(RecvFriendAchiement _callback)
    {
        Singleton<PlayerData>.Instance.RequestFriendAchievement(_callback);
    }

    public static bool achievementBadgeIsEnable
    {
        // The badge shows when at least one achievement of any kind is ready.
        get { return PlayerData.f_GetCompleteAchievementCount() >= 1; }
    }

    public static int f_GetCompleteAchievementCount()
    {
        // Normal and daily achievements count when claimable, friend achievements when their
        // derived status is 3.
        int count_normal = dicAchievement.Values.Where(_a => _a.enableClear).Count();
        int count_daily = dicDailyAchievement.Values.Where(_d => _d.enableClear).Count();
        int count_friend = dicFriendAchievement.Values.Where(_d => _d.status == 3).Count();

        return (count_normal + count_daily + count_friend);
    }

    // ゲーム内データ
    public static Dictionary<int, LoginBonusInfo> dicLoginBonus
    {
        get
        {
            return Singleton<PlayerData>.Instance.dicLoginBonusInfo;
        }
    }
    public static LoginBonusInfo f_GetLoginBonusInfo(int _id)
    {
        LoginBonusInfo info = null;
        if (dicLoginBonus != null)
        {
            dicLoginBonus.TryGetValue(_id, out info);
        }
        return info;
    }
    public static List<MonthlyJewelInfo> listMonthlyJewel
    {
        get
        {
            return Singleton<PlayerData>.Instance.listMonthlyJewelInfo;
        }
    }

    // 図鑑情報
    public static Dictionary<int, LibraryMarunekoInfo> dicLibraryMaruneko
    {
        get
        {
            return Singleton<PlayerData>.Instance.dicLibraryMarunekoInfo;
        }
    }
    public static LibraryMarunekoInfo f_GetLibraryMarunekoInfo(int _id)
    {
        LibraryMarunekoInfo info = null;
        if (dicLibraryMaruneko != null)
        {
            dicLibraryMaruneko.TryGetValue(_id, out info);
        }
        return info;
    }
    public static Dictionary<int, LibraryCharacterInfo> dicLibraryCharacter
    {
        get
        {
            return Singleton<PlayerData>.Instance.dicLibraryCharacterInfo;
        }
    }
    public static LibraryCharacterInfo f_GetLibraryCharacterInfo(int _id)
    {
        LibraryCharacterInfo info = null;
        if (dicLibraryCharacter != null)
        {
            dicLibraryCharacter.TryGetValue(_id, out info);
        }
        return info;
    }
    public static Dictionary<int, LibraryMatonekoInfo> dicLibraryMatoneko
    {
        get
        {
            return Singleton<PlayerData>.Instance.dicLibraryMatonekoInfo;
        }
    }
    public static LibraryMatonekoInfo f_GetLibraryMatonekoInfo(int _id)
    {
        LibraryMatonekoInfo info = null;
        if (dicLibraryMatoneko != null)
        {
            dicLibraryMatoneko.TryGetValue(_id, out info);
        }
        return info;
    }

    //ランキング情報
    public static RankingData GetRankingData
    {
        // Shared by stage, daily and weekly rankings, so it holds the values of whichever reply
        // arrived last.
        get { return Singleton<PlayerData>.Instance.rankingData; }
    }

    public static ProtocolRanking.RecvDailyRanking GetDailyRankingData
    {
        get { return Singleton<PlayerData>.Instance.recvDailyRanking; }
    }

    public static ProtocolRanking.RecvWeeklyRanking GetWeeklyRankingData
    {
        get { return Singleton<PlayerData>.Instance.recvWeeklyRanking; }
    }

    public static ProtocolRanking.RecvDailyRankingReward GetDailyRankingRewardData
    {
        get { return Singleton<PlayerData>.Instance.recvDailyRankingReward; }
    }

    public static ProtocolRanking.RecvWeeklyRankingReward GetWeeklyRankingRewardData
    {
        get { return Singleton<PlayerData>.Instance.recvWeeklyRankingReward; }
    }

    // フレンドリスト最終取得時間
    public static bool IsRefreshFriendList
    {
        get
        {
            // True once 60 seconds have passed since the last friend list; e.g. a list at 1000
            // allows a new one from 1061.
            return (Singleton<PlayerData>.Instance.lastTimeFriend + RefreshFriendListTime < PlayerData.f_ServerUnixTime());
        }
    }

    // フレンド情報取得
    public static Dictionary<string, FriendInfo> dicFriend
    {
        get
        {
            return Singleton<PlayerData>.Instance.dicFriendInfo;
        }
    }
    public static FriendInfo f_GetFriendInfo(string _open_id)
    {
        FriendInfo info = null;
        if (dicFriend != null)
        {
            dicFriend.TryGetValue(_open_id, out info);
        }
        return info;
    }
    public static FriendInfo f_GetFriendInfoByFriendSeq(int _friend_seq_num)
    {
        // Linear scan by friend_seq_num; null when no friend matches.
        return dicFriend.Values.Where(_f => _f.friend_seq_num == _friend_seq_num).FirstOrDefault();
    }
    public static Dictionary<string, FriendRequestInfo> dicFriendRequest
    {
        get
        {
            return Singleton<PlayerData>.Instance.dicFriendRequestInfo;
        }
    }
    public static FriendRequestInfo f_GetFriendRequestInfo(string _open_id)
    {
        FriendRequestInfo info = null;
        if (dicFriendRequest != null)
        {
            dicFriendRequest.TryGetValue(_open_id, out info);
        }
        return info;
    }
    /// <summary>
    /// Checks in order: the player's own id, an existing friend, then a pending request in either
    /// direction; only when none match is a new request allowed.
    /// </summary>
    public static FriendRequestCheck f_CheckRequestFriend(string _open_id)
    {
        // 自分
        if (_open_id == player.displayID)
            return FriendRequestCheck.Mine;
        // フレンド
        FriendInfo friend = f_GetFriendInfo(_open_id);
        if (friend != null)
            return friend.isNyacode ? FriendRequestCheck.FriendSP : FriendRequestCheck.Friend;

        // リクエスト
        FriendRequestInfo request = f_GetFriendRequestInfo(_open_id);
        if (request != null)
        {
            if (request.isSend)
                return request.isNyacode ? FriendRequestCheck.SendRequestSP : FriendRequestCheck.SendRequest;
            else
                return request.isNyacode ? FriendRequestCheck.RecvRequestSP : FriendRequestCheck.RecvRequest;
        }
        return FriendRequestCheck.OK;
    }
    public static FriendMessageBox f_GetMessageBox(int _friendSeqNum)
    {
        FriendMessageBox box = null;
        // Returns null when no messages with this friend are stored.
        Singleton<PlayerData>.Instance.dicFriendMessageBox.TryGetValue(_friendSeqNum, out box);
        return box;
    }
    public static void f_RequestMessageBox(int _friendSeqNum, RecvFriendMessageBox _callback)
    {
        // Sends the message-list request; the reply reaches _callback through
        // f_RecvCallback_MessageList.
        Singleton<PlayerData>.Instance.f_RequestFriendMessageBox(_friendSeqNum, _callback);
    }

    // データロード
    public static void f_LoadLoginData(System.Action<bool> _callback)
    {
        // The callback is stored before the chain starts, since a failing first reply reports
        // through it.
        Singleton<PlayerData>.Instance.loadCallback = _callback;
        Singleton<PlayerData>.Instance.f_LoadLoginData();
    }

    // リザルトから戻った時の通信
    public static void f_LoadResultEndData(System.Action<bool> _callback)
    {
        // The entry points below share one pattern: store the callback, then start the chain for
        // that data.
        Singleton<PlayerData>.Instance.loadCallback = _callback;
        Singleton<PlayerData>.Instance.f_LoadResultEndData();
    }

    // ワールドマップ情報更新
    public static void f_RefreshWorldData(System.Action<bool> _callback)
    {
        Singleton<PlayerData>.Instance.loadCallback = _callback;
        Singleton<PlayerData>.Instance.f_RefreshWorldData();
    }

    // プレゼント情報更新
    public static void f_RefreshPresentData(System.Action<bool> _callback)
    {
        Singleton<PlayerData>.Instance.loadCallback = _callback;
        Singleton<PlayerData>.Instance.f_RefreshPresentData();
    }

    // プレゼント履歴更新
    public static void f_RefreshPresentHistoryData(System.Action<bool> _callback)
    {
        Singleton<PlayerData>.Instance.loadCallback = _callback;
        Singleton<PlayerData>.Instance.f_RefreshPresentHistoryData();
    }

    // 仲間図鑑情報更新
    public static void f_RefreshLibraryData(System.Action<bool> _callback)
    {
        Singleton<PlayerData>.Instance.loadCallback = _callback;
        Singleton<PlayerData>.Instance.f_RefreshLibraryData();
    }

    // フレンド情報更新
    public static void f_RefreshFriendData(System.Action<bool> _callback)
    {
        Singleton<PlayerData>.Instance.loadCallback = _callback;
        Singleton<PlayerData>.Instance.f_RefreshFriendData();
    }

    // データ再読み込み（不備チェック）
    public static void f_WarningRefreshCharacter(System.Action<bool> _callback)
    {
        Singleton<PlayerData>.Instance.loadCallback = _callback;
        Singleton<PlayerData>.Instance.f_WarningRefreshCharacter();
    }

    //ログイン時セッティングを行う
    public static void f_LoginSetting()
    {
        //通知やタップジョイの設定を行う
        TapJoyManager.InitializePushNotification();
        TapJoyManager.SetUserID();
        TapJoyManager.SetUserInfo();

        //ローカル通知の設定
        PushManager.f_Initialize();
        PushManager.f_ClearLocalNotification();
        PushManager.f_SetAllLocalNotifications();
    }

    //通信開始時と現在時の日にちの確認
    public static bool f_CheckSessionDate()
    {
        // True when the session start time and the current server time, in the device's local
        // zone, fall on the same calendar day.
        System.DateTime startTime = NetworkManager.sessionTime;
        System.DateTime current = f_ConvertDateTime(f_ServerUnixTime());

        if (current.Year != startTime.Year) return false;
        if (current.Month != startTime.Month) return false;
        if (current.Day != startTime.Day) return false;

        return true;
    }

    // 現在時間取得（ローカル）
    public static long f_LocalUnixTime()
    {
        // Seconds since the Unix epoch from the device clock, truncated to whole seconds.
        return (long)(System.DateTime.UtcNow - zeroTime).TotalSeconds;
    }
    // 現在時間取得（サーバー）
    public static long f_ServerUnixTime()
    {
        // E.g. device time 1000000 with an offset of 100 gives 1000100.
        return PlayerData.f_LocalUnixTime() + Singleton<PlayerData>.Instance.serverTimeDiff;
    }
    // unixtimeから日本時間に変換したDateTimeを取得
    public static System.DateTime f_ConvertDateTime(long _unixTime)
    {
        // Converts server seconds to a DateTime in the device's local zone.
        return PlayerData.zeroTime.AddSeconds(_unixTime).ToLocalTime();
    }
    // unixtimeにDateTimeから変換
    public static long f_ConvertUnixTime(System.DateTime _time)
    {
        // Subtracts the epoch from the given DateTime as it stands, truncated to whole seconds.
        return (long)(_time - PlayerData.zeroTime).TotalSeconds;
    }

    // 表示用データ変換
    public static string f_ConvertDisplayID(string _id)
    {
        // Returns the id unchanged.
        return _id;
    }
    public static string f_ConvertCommaSeparate(int _id)
    {
        // Group separators of the current culture; e.g. 1234567 becomes "1,234,567" under a
        // culture that groups by commas.
        return _id.ToString("#,0");
    }

    // 一時データ作成（シーン切り替え時のデータ渡しに使用）
    public static void f_SetTemporaryData(string _key, string _tempText)
    {
        // Overwrites any value under the same key.
        Singleton<PlayerData>.Instance.dicTemporary[_key] = _tempText;
    }
    public static string f_GetTemporaryData(string _key)
    {
        // Returns null for a missing key.
        if (Singleton<PlayerData>.Instance.dicTemporary.ContainsKey(_key))
        {
            return Singleton<PlayerData>.Instance.dicTemporary[_key];
        }
        return null;
    }
    public static void f_RemoveTemporaryData(string _key)
    {
        if (Singleton<PlayerData>.Instance.dicTemporary.ContainsKey(_key))
        {
            Singleton<PlayerData>.Instance.dicTemporary.Remove(_key);
        }
    }


    // キャッシュ
    public static void f_DeleteCacheData()
    {
        // Removes the stored admin hash; with it gone, the next LoadCacheAdmin reads its null
        // default and rejects the admin file, so no cached list loads.
        Singleton<PlayerData>.Instance.DeleteAllCache();
    }

    #region - CacheFunction -

    /// <summary>
    /// Builds the stamp from the version, then loads the cache index; the stamp must be set first,
    /// since reading the admin file uses it.
    /// </summary>
    private void InitCache()
    {
        Debug.Log("**************** Cache Path[" + TempCache.tempPath + "] ***************");
        // E.g. CacheVersion "0.02" gives the stamp "cache0.02".
        this.cacheStamp = string.Format(CacheStampFormat, CacheVersion);
        this.LoadCacheAdmin();
    }

    // キャッシュ情報のロード
    private void LoadCacheAdmin()
    {
        // Cleared first, so every early return below leaves an empty index and each list then
        // loads as missing.
        dicCache.Clear();
        string json = this.ReadCacheFile(CacheAdminFile);
        if (string.IsNullOrEmpty(json))
        {
            Debug.Log("No Cache. First Play/Change Cache Version.");
            return; //キャッシュなしは正常
        }

        // MD5で不正なデータかチェック
        string savedHash = SaveData.f_GetString(CacheAdminSaveDataKey, null);
        // The admin JSON must match the MD5 saved by SaveCacheAdmin; a mismatch rejects the whole
        // index.
        if (savedHash != DataConverter.f_GetMD5(json))
        {
            Debug.LogWarning("Warning Cache Admin. Hash key error.");
            return;
        }

        Debug.Log("load cache\n" + json);
        IDictionary tableInformation = Json.Deserialize(json) as IDictionary;
        if (tableInformation == null)
        {
            Debug.LogWarning("Warning Cache Admin. Deserialize Data.");
            return;
        }
        // Entries are read from the array stored under CacheJsonKey and keyed by name.
        CacheInfo[] array = MiniAccessor.f_GetClassArray<CacheInfo>(tableInformation, CacheJsonKey);
        foreach (CacheInfo info in array)
        {
            this.dicCache[info.name] = info;
        }
    }

    // キャッシュ情報のセーブ
    private void SaveCacheAdmin()
    {
        // Writes every index entry as one JSON array under CacheJsonKey.
        IDictionary dicData = new Dictionary<string, object>();
        MiniAccessor.f_SetClassArray<CacheInfo>(dicData, CacheJsonKey, this.dicCache.Values.ToArray<CacheInfo>());
        // The MD5 of this exact text is stored in SaveData before the file is written, and
        // LoadCacheAdmin accepts the file only while both agree.
        string json = Json.Serialize(dicData);

        Debug.Log("save cache\n" + json);

        //データ強制編集できないようにハッシュを作成（キャッシュクリア用にPlayerPrefsに保存）
        SaveData.f_SetString(CacheAdminSaveDataKey, DataConverter.f_GetMD5(json));

        //ファイルにも保存
        this.WriteCacheFile(CacheAdminFile, json);
    }

    // 指定クラス情報のロード
    private CacheInfo GetCacheInfo<T>(bool _checkFormat = false)
    {
        // Finds the entry for T by type name; with _checkFormat, an entry whose stored field
        // layout differs from T's current one is dropped.
        System.Type type = typeof(T);
        CacheInfo info = null;
        dicCache.TryGetValue(type.Name, out info);
        if (info != null && _checkFormat)
        {
            //クラス変数内容が変わっていないかチェック
            string format = this.GetClassFormat<T>();
            if (info.format != format)
            {
                Debug.LogWarning("Change class(" + type.Name + ") format. Clear cache.");
                // Removed only from the in-memory index; the admin file changes at the next
                // SaveCacheAdmin.
                dicCache.Remove(type.Name);
                info = null;
            }
        }
        return info;
    }
    // 指定クラスの時間をロード
    private long GetCacheTime<T>()
    {
        // −1 when T has no cache entry; it is sent as the last-update time in list requests.
        CacheInfo info = GetCacheInfo<T>();
        return (info != null) ? info.time : -1;
    }

    // 指定クラスの内容チェックを取得
    private string GetClassFormat<T>()
    {
        // Hashes T's public fields as "name:type" joined by commas; e.g. SetOyatsu gives
        // "position:System.Int32,status:System.Int32". Adding, renaming or retyping a field
        // changes the hash and drops the old cache.
        System.Type type = typeof(T);
        System.Reflection.FieldInfo[] fields = type.GetFields();
        Dictionary<string, object> dicData = new Dictionary<string, object>();
        List<string> formatArray = new List<string>();
        foreach(System.Reflection.FieldInfo info in fields)
        {
            // A field of a nested type contributes only its type name, e.g.
            // PlayerData+ShootingParam, so changes inside that type do not change this hash.
            formatArray.Add(string.Format("{0}:{1}", info.Name, info.FieldType.ToString()));
        }
        return DataConverter.f_GetMD5(string.Join(",", formatArray.ToArray()));
    }

    // 指定クラスの配列のロード
    private T[] LoadCacheList<T>() where T : class, new()
    {
        // Loads T's cached array after four checks: an index entry with the current field layout,
        // a readable file, a matching MD5 and valid JSON. Each failure after the first deletes the
        // index entry and returns null.
        CacheInfo info = GetCacheInfo<T>(true);
        if (info == null)
        {
            Debug.Log("No Cache. Type[" + typeof(T) + "]");
            return null;
        }
        System.Type type = typeof(T);
        string filename = string.Format(CacheFileFormat, type.Name);
        string json = this.ReadCacheFile(filename);

        // An entry without a readable file is removed, so the next request is sent with no update
        // time.
        if (string.IsNullOrEmpty(json))
        {
            this.DeleteCache<T>();
            Debug.LogWarning("No Cache. Can't read File. Type[" + type.Name + "]");
            return null;
        }

        Debug.Log("Load Cache[" + type.Name + "]\n" + json);

        //MD5で不正なデータかチェック
        string hash = DataConverter.f_GetMD5(json);
        // The file must hash to the value recorded when it was saved.
        if (info.hash != hash)
        {
            this.DeleteCache<T>();
            Debug.LogWarning("No Cache. Check hash Error. Type[" + type.Name + "]");
            return null;
        }

        //デシリアライズ試行
        IDictionary dicData = Json.Deserialize(json) as IDictionary;
        if (dicData == null)
        {
            this.DeleteCache<T>();
            Debug.LogWarning("No Cache. Deserialize Error. Type[" + type.Name + "]");
            return null;
        }

        // The array sits under T's name inside the file.
        T[] array = MiniAccessor.f_GetClassArray<T>(dicData, type.Name);
        return array;
    }
    // 指定クラスの配列のセーブ
    private void SaveCacheList<T>(T[] _array, long _time, bool _saveAdmin = true) where T : class, new()
    {
        // Writes the whole array for T and updates its index entry; with _saveAdmin false, the
        // index is saved later, as at the end of a chain.
        System.Type type = typeof(T);
        string filename = string.Format(CacheFileFormat, type.Name);
        // No format check here: at login LoadCacheList has already dropped an entry with an old
        // layout, so a missing entry gets the current format below.
        CacheInfo info = GetCacheInfo<T>();
        if(info == null)
        {
            info = new CacheInfo();
            info.name = type.Name;
            info.format = this.GetClassFormat<T>();
            this.dicCache[info.name] = info;
        }

        IDictionary dicData = new Dictionary<string, object>();
        MiniAccessor.f_SetClassArray<T>(dicData, type.Name, _array);
        string json = Json.Serialize(dicData);

        Debug.Log("Save Cache[" + type.Name + "]\n" + json);

        //MD5を保存
        info.hash = DataConverter.f_GetMD5(json);
        info.time = _time;
        this.WriteCacheFile(filename, json);
        if(_saveAdmin)
            this.SaveCacheAdmin();
    }



    /// キャッシュ読み込み<summary>
    /// キャッシュ読み込み
    /// </summary>
    /// <param name="_filename">ファイル名</param>
    /// <returns>キャッシュ内の文字情報</returns>
    private string ReadCacheFile(string _filename)
    {
        // With the mock server no cache file is read, so every list loads as missing.
        if (Singleton<NetworkManager>.Instance.useMockServer)
        {
            return null;
        }
        Debug.Log("Read[" + _filename + "]");
        if (!TempCache.ExistsFile(_filename, this.cacheStamp))
        {
            return null;
        }
        byte[] data = TempCache.ReadFile(_filename, this.cacheStamp);
        // Files hold UTF-8 JSON, matching WriteCacheFile.
        return System.Text.Encoding.UTF8.GetString(data);
    }

    /// キャッシュ書き込み<summary>
    /// キャッシュ書き込み
    /// </summary>
    /// <param name="_filename">ファイル名</param>
    /// <param name="_text">ファイルに保存する文字情報</param>
    private void WriteCacheFile(string _filename, string _text)
    {
        // With the mock server nothing is written.
        if (Singleton<NetworkManager>.Instance.useMockServer)
        {
            return;
        }
        Debug.Log("Write[" + _filename + "]");
        TempCache.WriteFile(_filename, System.Text.Encoding.UTF8.GetBytes(_text), this.cacheStamp);
    }

    // 全キャッシュ削除
    private void DeleteAllCache()
    {
        // Only the SaveData hash is removed; the cache files and in-memory index stay as they are.
        SaveData.f_DeleteKey(CacheAdminSaveDataKey);
    }

    // 指定キャッシュ削除
    private void DeleteCache<T>()
    {
        // Removes T's entry and saves the index at once; the data file itself is left in place.
        CacheInfo info = GetCacheInfo<T>();
        if (info != null)
        {
            this.dicCache.Remove(info.name);
            this.SaveCacheAdmin();
        }
    }


    #endregion - CacheFunction -

    /// <summary>
    /// Derived from the cache index, so these read −1 after their cache entry is deleted.
    /// </summary>
    private long lastTimeCharacter { get { return GetCacheTime<CharacterInfo>(); } }    //キャラクター情報最終更新時間
    private long lastTimeOyatsu { get { return GetCacheTime<OyatsuInfo>(); } }          //おやつ情報最終更新時間
    private long lastTimeItem { get { return GetCacheTime<ItemInfo>(); } }              //アイテム情報最終更新時間

    /// <summary>
    /// Allocating the containers here lets the static accessors return empty collections before any
    /// login.
    /// </summary>
    void Awake()
    {
        // 値を初期化
        this.f_InitData();
    }

    /// <summary>
    /// Registers one handler per message type with NetworkManager; replies reach this class only
    /// through these registrations.
    /// </summary>
    void Start()
    {
        // Pending one-shot callbacks are cleared before the handlers are registered.
        callbackFriendMessageBox = null;
        callbackFriendAchievement = null;
        // コールバック登録
        NetworkManager.f_RegisterCallback(ProtocolLogin.MsgType_LoginBonus, f_RecvCallback_LoginBonus);
        NetworkManager.f_RegisterCallback(ProtocolPlayer.MsgType_PlayerInfo, f_RecvCallback_PlayerInfo);
        NetworkManager.f_RegisterCallback(ProtocolPlayer.MsgType_Rename, f_RecvCallback_Rename);
        NetworkManager.f_RegisterCallback(ProtocolPlayer.MsgType_ProfileChara, f_RecvCallback_ProfileCharacter);
        NetworkManager.f_RegisterCallback(ProtocolPlayer.MsgType_TutorialStatus, f_RecvCallback_TutorialStatus);
        NetworkManager.f_RegisterCallback(ProtocolPlayer.MsgType_SendGoodNyan, f_RecvCallback_GoodNyan);
        NetworkManager.f_RegisterCallback(ProtocolItem.MsgType_OyatsuList, f_RecvCallback_OyatsuList);
        NetworkManager.f_RegisterCallback(ProtocolItem.MsgType_ItemList, f_RecvCallback_ItemList);
        NetworkManager.f_RegisterCallback(ProtocolItem.MsgType_UseExpItem, f_RecvCallback_UseExpItem);
        NetworkManager.f_RegisterCallback(ProtocolItem.MsgType_PresentList, f_RecvCallback_PresentList);
        NetworkManager.f_RegisterCallback(ProtocolItem.MsgType_GetPresent, f_RecvCallback_GetPresent);
        NetworkManager.f_RegisterCallback(ProtocolItem.MsgType_PresentHistoryList, f_RecvCallback_PresentHistoryList);
        NetworkManager.f_RegisterCallback(ProtocolChara.MsgType_CharaData, f_RecvCallback_CharaData);
        NetworkManager.f_RegisterCallback(ProtocolChara.MsgType_EquipItem, f_RecvCallback_EquipItem);
        NetworkManager.f_RegisterCallback(ProtocolChara.MsgType_GradeUp, f_RecvCallback_GradeUp);
        NetworkManager.f_RegisterCallback(ProtocolChara.MsgType_Sale, f_RecvCallback_CharaSale);
        NetworkManager.f_RegisterCallback(ProtocolChara.MsgType_Favorite, f_RecvCallback_CharaFavorite);
        NetworkManager.f_RegisterCallback(ProtocolQuest.MsgType_AreaData, f_RecvCallback_AreaData);
        NetworkManager.f_RegisterCallback(ProtocolQuest.MsgType_StageData, f_RecvCallback_StageData);
        NetworkManager.f_RegisterCallback(ProtocolQuest.MsgType_StageBoostData, f_RecvCallback_StageBoostData);
        NetworkManager.f_RegisterCallback(ProtocolQuest.MsgType_StageFactoryData, f_RecvCallback_StageFactoryData);
        NetworkManager.f_RegisterCallback(ProtocolQuest.MsgType_CollectFactory, f_RecvCallback_CollectFactory);
        NetworkManager.f_RegisterCallback(ProtocolQuest.MsgType_UpdateAreaStatus, f_RecvCallback_UpdateAreaStatus);
        NetworkManager.f_RegisterCallback(ProtocolQuest.MsgType_KeeperCharacter, f_RecvCallback_KeeperCharacter);
        NetworkManager.f_RegisterCallback(ProtocolQuest.MsgType_StageRanking, f_RecvCallback_StageRanking);
        NetworkManager.f_RegisterCallback(ProtocolQuest.MsgType_StartShooting, f_RecvCallback_StartShooting);
        NetworkManager.f_RegisterCallback(ProtocolQuest.MsgType_EndShooting, f_RecvCallback_EndShooting);
        NetworkManager.f_RegisterCallback(ProtocolQuest.MsgType_SkipShooting, f_RecvCallback_SkipShooting);
        NetworkManager.f_RegisterCallback(ProtocolRanking.MsgType_DailyRanking, f_RecvCallback_DailyRankingInfo);
        NetworkManager.f_RegisterCallback(ProtocolRanking.MsgType_ResetRankingChallengeCount, f_RecvCallback_ResetChallengeCount);
        NetworkManager.f_RegisterCallback(ProtocolQuest.MsgType_StartDailyRankingShooting, f_RecvCallback_StartDailyRankingShooting);
        NetworkManager.f_RegisterCallback(ProtocolQuest.MsgType_StartWeeklyRankingShooting, f_RecvCallback_StartWeeklyRankingShooting);
        NetworkManager.f_RegisterCallback(ProtocolRanking.MsgType_WeeklyRanking, f_RecvCallback_WeeklyRankingInfo);
        NetworkManager.f_RegisterCallback(ProtocolRanking.MsgType_DailyRankingReward, f_RecvCallback_DailyRankingRewardInfo);
        NetworkManager.f_RegisterCallback(ProtocolRanking.MsgType_WeeklyRankingReward, f_RecvCallback_WeeklyRankingRewardInfo);
        NetworkManager.f_RegisterCallback(ProtocolFriend.MsgType_List, f_RecvCallback_FriendList);
        NetworkManager.f_RegisterCallback(ProtocolFriend.MsgType_RequestList, f_RecvCallback_FriendRequestList);
        NetworkManager.f_RegisterCallback(ProtocolFriend.MsgType_SendRequest, f_RecvCallback_FriendRequest);
        NetworkManager.f_RegisterCallback(ProtocolFriend.MsgType_SendResponse, f_RecvCallback_FriendResponse);
        NetworkManager.f_RegisterCallback(ProtocolFriend.MsgType_Remove, f_RecvCallback_FriendRemove);
        NetworkManager.f_RegisterCallback(ProtocolFriend.MsgType_Expand, f_RecvCallback_FriendExpand);
        NetworkManager.f_RegisterCallback(ProtocolFriend.MsgType_MessageList, f_RecvCallback_MessageList);
        NetworkManager.f_RegisterCallback(ProtocolFriend.MsgType_MessageShoot, f_RecvCallback_MessageShoot);
        NetworkManager.f_RegisterCallback(ProtocolPayment.MsgType_ProductList, f_RecvCallback_ProdutList);
        NetworkManager.f_RegisterCallback(ProtocolPayment.MsgType_Purchase, f_RecvCallback_Purchase);
        NetworkManager.f_RegisterCallback(ProtocolShop.MsgType_NekocanShopList, f_RecvCallback_NekocanShopList);
        NetworkManager.f_RegisterCallback(ProtocolShop.MsgType_NekocanExchange, f_RecvCallback_NekocanExchange);
        NetworkManager.f_RegisterCallback(ProtocolShop.MsgType_CoinShopList, f_RecvCallback_CoinShopList);
        NetworkManager.f_RegisterCallback(ProtocolShop.MsgType_CoinExchange, f_RecvCallback_CoinExchange);
        NetworkManager.f_RegisterCallback(ProtocolShop.MsgType_ShopBoostInfo, f_RecvCallback_ShopBoostInfo);
        NetworkManager.f_RegisterCallback(ProtocolShop.MsgType_ShopData, f_RecvCallback_ShopData);
        NetworkManager.f_RegisterCallback(ProtocolShop.MsgType_ResetShopData, f_RecvCallback_ResetShopData);
        NetworkManager.f_RegisterCallback(ProtocolShop.MsgType_TemporaryShopData, f_RecvCallback_TemporaryShopData);
        NetworkManager.f_RegisterCallback(ProtocolShop.MsgType_ResetTemporaryShopData, f_RecvCallback_ResetTemporaryShopData);
        NetworkManager.f_RegisterCallback(ProtocolShop.MsgType_ShopBuyItem, f_RecvCallback_ShopBuyItem);
        NetworkManager.f_RegisterCallback(ProtocolItem.MsgType_LibraryMarunekoList, f_RecvCallback_LibraryMarunekoList);
        NetworkManager.f_RegisterCallback(ProtocolChara.MsgType_LibraryCharacterList, f_RecvCallback_LibraryCharacterList);
        NetworkManager.f_RegisterCallback(ProtocolChara.MsgType_LibraryMatonekoList, f_RecvCallback_LibraryMatonekoList);
        NetworkManager.f_RegisterCallback(ProtocolAchievement.MsgType_AchievementList, f_RecvCallback_AchievementList);
        NetworkManager.f_RegisterCallback(ProtocolAchievement.MsgType_ReportAchievement, f_RecvCallback_ReportAchievement);
        NetworkManager.f_RegisterCallback(ProtocolAchievement.MsgType_ReportDaily, f_RecvCallback_ReportDaily);
        NetworkManager.f_RegisterCallback(ProtocolAchievement.MsgType_FriendAchievementList, f_RecvCallback_FriendAchievementList);
        NetworkManager.f_RegisterCallback(ProtocolAchievement.MsgType_ChallengeFriendAchievement, f_RecvCallback_ChallengeFriendAchievement);
        NetworkManager.f_RegisterCallback(ProtocolGacha.MsgType_GachaPlay, f_RecvCallback_GachaPlay);
        NetworkManager.f_RegisterCallback(ProtocolEvent.MsgType_EventList, f_RecvCallback_EventList);
        NetworkManager.f_RegisterCallback(ProtocolEvent.MsgType_GrowAccept, f_RecvCallback_GrowAccept);
        NetworkManager.f_RegisterCallback(ProtocolQuest.MsgType_EndGrowthShooting, f_RecvCallback_EndGrowthShooting);
        NetworkManager.f_RegisterCallback(ProtocolBattle.MsgType_StartShooting, f_RecvCallback_StartBattleShooting);
        NetworkManager.f_RegisterCallback(ProtocolBattle.MsgType_EndShooting, f_RecvCallback_EndBattleShooting);
    }

    // データのGCを防ぐため最初に領域確保
    private void f_InitData()
    {
        // Replaces every container with an empty one; login calls this again, discarding all
        // earlier data.
        this.playerInfo = new PlayerInfo();
        this.playerInfo.base_data = new PlayerBaseData();
        this.playerInfo.user_exp_data = new PlayerUserExpData();
        this.playerInfo.heart_data = new PlayerHeartData();
        this.playerInfo.jewel_data = new PlayerJewelData();
        this.playerInfo.coin_data = new PlayerCoinData();
        this.playerInfo.medal_data = new PlayerMedalData();
        this.playerInfo.vip_data = new PlayerVipData();
        this.otherInfo = new PlayerOtherInfo();
        this.dicCharacterInfo = new Dictionary<int, CharacterInfo>();
        this.dicItemInfo = new Dictionary<int, ItemInfo>();
        this.dicOyatsuInfo = new Dictionary<int, OyatsuInfo>();
        this.dicAreaInfo = new Dictionary<int, AreaInfo>();
        this.stageData = new StageData();
        this.stageBoostData = new StageBoostData();
        this.stageFactoryData = new StageFactoryData();
        this.dicStageRankingInfo = new Dictionary<int, StageRankingInfo>();
        this.dicPresentInfo = new Dictionary<int, PresentInfo>();
        this.dicPresentHistoryInfo = new Dictionary<int, PresentInfo>();
        this.dicFriendInfo = new Dictionary<string, FriendInfo>();
        this.dicFriendRequestInfo = new Dictionary<string, FriendRequestInfo>();
        this.dicFriendMessageBox = new Dictionary<int, FriendMessageBox>();
        this.dicFriendMessageInfo = new Dictionary<string, FriendMessage>();
        this.dicAchievementInfo = new Dictionary<int, AchievementInfo>();
        this.dicDailyAchievementInfo = new Dictionary<int, DailyAchievementInfo>();
        this.dicFriendAchievementInfo = new Dictionary<int, FriendAchievementInfo>();
        this.dicLibraryMarunekoInfo = new Dictionary<int, LibraryMarunekoInfo>();
        this.dicLibraryCharacterInfo = new Dictionary<int, LibraryCharacterInfo>();
        this.dicLibraryMatonekoInfo = new Dictionary<int, LibraryMatonekoInfo>();
        // ゲーム内情報
        this.dicLoginBonusInfo = new Dictionary<int, LoginBonusInfo>();
        this.listMonthlyJewelInfo = new List<MonthlyJewelInfo>();
        this.rankingData = new RankingData();
        this.recvDailyRanking = new ProtocolRanking.RecvDailyRanking();
        this.recvWeeklyRanking = new ProtocolRanking.RecvWeeklyRanking();
        this.recvDailyRankingReward = new ProtocolRanking.RecvDailyRankingReward();
        this.recvWeeklyRankingReward = new ProtocolRanking.RecvWeeklyRankingReward();
    }

    // キャッシュ情報のロード
    private void f_LoadCacheData()
    {
        //初期化
        serverTimeDiff = 0;
        // Update times restart at 0 and serverTimeDiff at 0, so server time equals the device
        // clock until the first player reply sets the offset.
        lastTimeArea = 0;
        lastTimeStage = 0;
        lastTimeStageBoost = 0;
        lastTimePresentHistory = 0;
        lastTimeLibraryMaruneko = 0;
        lastTimeFriend = 0;

        //キャッシュ管理情報ロード
        this.InitCache();
        
        //キャッシュ内にある情報をdic_DataListに上書き
        ItemInfo[] itemInfoArray = this.LoadCacheList<ItemInfo>();
        // Items and oyatsu load before characters, because CharacterInfo.f_CalculateParam looks up
        // held oyatsu.
        if(itemInfoArray != null)
        {
            for(int index = 0; index < itemInfoArray.Length; ++index)
            {
                ItemInfo info = itemInfoArray[index];
                info.f_CalculateParam();
                this.dicItemInfo[info.item_id] = info;
            }
        }

        OyatsuInfo[] oyatsuInfoArray = this.LoadCacheList<OyatsuInfo>();
        if (oyatsuInfoArray != null)
        {
            for (int index = 0; index < oyatsuInfoArray.Length; ++index)
            {
                OyatsuInfo info = oyatsuInfoArray[index];
                info.f_CalculateParam();
                this.dicOyatsuInfo[info.oyatsu_id] = info;
            }
        }

        // Characters are keyed by serial, as f_UpdateCharacterInfo does.
        CharacterInfo[] charaInfoArray = this.LoadCacheList<CharacterInfo>();
        if (charaInfoArray != null)
        {
            for (int index = 0; index < charaInfoArray.Length; ++index)
            {
                CharacterInfo info = charaInfoArray[index];
                info.f_CalculateParam();
                this.dicCharacterInfo[info.character_seq_num] = info;
            }
        }

        FriendMessage[] friendMessageArray = this.LoadCacheList<FriendMessage>();
        if(friendMessageArray != null)
        {
            // Messages sent more than 8 days before the current server time are dropped; at this
            // point server time is still the device clock.
            System.DateTime limitDate = f_ConvertDateTime(f_ServerUnixTime()).AddDays(-8);
            long limitTime = f_ConvertUnixTime(limitDate);
            for(int index = 0; index < friendMessageArray.Length; ++index)
            {
                FriendMessage info = friendMessageArray[index];
                // 期限切れのメッセージは捨てる
                if (info.send_time < limitTime)
                    continue;

                // Each kept message is indexed by its key and appended to its friend's box,
                // creating the box on first use.
                this.dicFriendMessageInfo[info.key] = info;
                FriendMessageBox box = null;
                if(!this.dicFriendMessageBox.TryGetValue(info.friend_seq_num, out box))
                {
                    box = new FriendMessageBox();
                    box.friend_seq_num = info.friend_seq_num;
                    box.listMessage = new List<FriendMessage>();
                    this.dicFriendMessageBox[box.friend_seq_num] = box;
                }
                box.listMessage.Add(info);
            }
            // Each box is sorted and its newest sequence number recorded once all messages are in.
            foreach (int key in this.dicFriendMessageBox.Keys)
            {
                this.dicFriendMessageBox[key].f_CalculateParam();
            }
            Debug.LogWarning("[debug]message cache count(" + this.dicFriendMessageBox.Count + ")");
        }
    }

    /// <summary>
    /// Starts the login chain from nothing: containers are reset, static game data is initialized,
    /// caches are loaded, and the first request is sent. networkLoading is false, so no loading
    /// overlay is shown.
    /// </summary>
    private void f_LoadLoginData()
    {
        // 通信中フラグOFF
        this.networkLoading = false;

        // 値を初期化
        this.f_InitData();

        // 静的ゲーム情報の初期化
        GameData.InitGameData();

        // キャッシュロード
        this.f_LoadCacheData();

        // Sequence Start
        this.nowSequence = RequestSequence.Login_RequestStart;
        // The first f_SendChainRequest moves from Login_RequestStart to the player request.
        this.f_SendChainRequest();
    }

    // リザルト画面から戻り時、通信を行うための情報ロード処理
    private void f_LoadResultEndData()
    {
        // 通信中フラグON
        this.networkLoading = true;

        // Sequence Start
        this.nowSequence = RequestSequence.ResultEnd_RequestStart;
        this.f_SendChainRequest();
    }

    // ワールドマップ情報更新
    private void f_RefreshWorldData()
    {
        // 通信中フラグON
        this.networkLoading = true;

        // Area, stage and boost data are emptied before the refetch; the requests of this chain
        // send 0 instead of the stored update times.
        this.dicAreaInfo = new Dictionary<int, AreaInfo>();
        this.stageData = new StageData();
        this.stageBoostData = new StageBoostData();

        this.nowSequence = RequestSequence.RefreshWorld_RequestStart;
        this.f_SendChainRequest();
    }

    // プレゼント情報更新
    private void f_RefreshPresentData()
    {
        // 通信中フラグON
        this.networkLoading = true;

        this.nowSequence = RequestSequence.RefreshPresent_RequestStart;
        this.f_SendChainRequest();
    }

    // プレゼント履歴のみ更新
    private void f_RefreshPresentHistoryData()
    {
        // 通信中フラグON
        this.networkLoading = true;

        this.nowSequence = RequestSequence.RefreshPresentHistory_RequestStart;
        this.f_SendChainRequest();
    }

    // 仲間図鑑更新
    private void f_RefreshLibraryData()
    {
        // 通信中フラグON
        this.networkLoading = true;

        this.nowSequence = RequestSequence.RefreshLibrary_RequestStart;
        this.f_SendChainRequest();
    }

    // フレンド情報更新
    private void f_RefreshFriendData()
    {
        // 通信中フラグON
        this.networkLoading = true;

        this.nowSequence = RequestSequence.RefreshFriend_RequestStart;
        this.f_SendChainRequest();
    }

    // データ再読み込み（不備チェック）
    private void f_WarningRefreshCharacter()
    {
        // 通信中フラグON
        this.networkLoading = true;

        // Character, oyatsu and item data are cleared and their cache entries deleted before the
        // chain starts, since the chain's requests read lastTimeCharacter, lastTimeOyatsu and
        // lastTimeItem, which then return −1.
        this.dicCharacterInfo.Clear();
        this.dicOyatsuInfo.Clear();
        this.dicItemInfo.Clear();
        this.DeleteCache<CharacterInfo>();
        this.DeleteCache<OyatsuInfo>();
        this.DeleteCache<ItemInfo>();

        this.nowSequence = RequestSequence.WarningChara_RequestStart;
        this.f_SendChainRequest();
    }

    /// <summary>
    /// Advances the current chain by one step and sends that step's request; receive handlers call
    /// it again after applying their reply. Some steps are skipped by calling it recursively, and
    /// the End steps close the chain.
    /// </summary>
    private void f_SendChainRequest()
    {
        // Idle: replies that arrive outside a chain end here.
        if (this.nowSequence == RequestSequence.None)
        {
            // 想定外！！
            return;
        }

        //通信中フラグONでネットワーク起動時はロード表示を開く
        if (this.networkLoading && !this.nowLoading)
        {
            // Opens the overlay once per chain and blocks other network use until
            // f_ProcChainCallback closes it.
            this.nowLoading = true;
            NetworkManager.enablePerform = false;
            GeneralRoot.foreground.f_NowLoading(true, 0f, 0f);
        }

        // The step is incremented before dispatch, so the value names the request now in flight; a
        // handler reading nowSequence sees the step whose reply it is processing.
        this.nowSequence++;

        switch (this.nowSequence)
        {
            // LoginRequest Sequence
            case RequestSequence.Login_RequestPlayer:
            case RequestSequence.ResultEnd_RequestPlayer:
            case RequestSequence.RefreshWorld_RequestPlayer:
            case RequestSequence.WarningChara_RequestPlayer:
                // プレイヤー情報取得
                NetworkManager.f_Request(new ProtocolPlayer.SendPlayerInfo());
                break;

            case RequestSequence.Login_RequestCharaData:
            case RequestSequence.ResultEnd_RequestCharaData:
            case RequestSequence.WarningChara_RequestCharaData:
                // キャラクターデータ取得
                NetworkManager.f_Request(new ProtocolChara.SendCharaData(this.lastTimeCharacter));
                break;

            case RequestSequence.Login_RequestOyatsuList:
            case RequestSequence.WarningChara_RequestOyatsuList:
                // おやつリスト取得
                NetworkManager.f_Request(new ProtocolItem.SendOyatsuList(this.lastTimeOyatsu));
                break;

            case RequestSequence.Login_RequestItemList:
            case RequestSequence.WarningChara_RequestItemList:
                // アイテムリスト取得
                NetworkManager.f_Request(new ProtocolItem.SendItemList(this.lastTimeItem));
                break;

            case RequestSequence.Login_RequestPresentList:
            case RequestSequence.ResultEnd_RequestPresentList:
            case RequestSequence.RefreshPresent_RequestPresentList:
                // プレゼントリスト取得
                NetworkManager.f_Request(new ProtocolItem.SendPresentList());
                break;

            case RequestSequence.RefreshPresent_RequestPresentHistoryList:
            case RequestSequence.RefreshPresentHistory_RequestPresentHistoryList:
                // プレゼント履歴取得
                NetworkManager.f_Request(new ProtocolItem.SendPresentHistoryList(this.lastTimePresentHistory));
                break;

            case RequestSequence.Login_RequestAreaData:
            case RequestSequence.ResultEnd_RequestAreaData:
                // エリア情報取得
                NetworkManager.f_Request(new ProtocolQuest.SendAreaData(this.lastTimeArea));
                break;
            case RequestSequence.RefreshWorld_RequestAreaData:
                // The world refresh sends 0 for areas and stages after emptying them.
                NetworkManager.f_Request(new ProtocolQuest.SendAreaData(0));
                break;
            case RequestSequence.Login_RequestStageData:
            case RequestSequence.ResultEnd_RequestStageData:
                // ステージ情報取得
                NetworkManager.f_Request(new ProtocolQuest.SendStageData(this.lastTimeStage));
                break;
            case RequestSequence.RefreshWorld_RequestStageData:
                NetworkManager.f_Request(new ProtocolQuest.SendStageData(0));
                break;

            case RequestSequence.Login_RequestStageBoostData:
            case RequestSequence.ResultEnd_RequestStageBoostData:
                //期限切れ後のみリスト取得を開始する
                if (PlayerData.nextUpdateTimeStageBoost <= PlayerData.f_ServerUnixTime())
                {
                    // Requested only once the stored next_update_time has passed; a fresh
                    // StageBoostData has 0 there, so it is requested.
                    NetworkManager.f_Request(new ProtocolQuest.SendStageBoostData(this.lastTimeStageBoost));
                }
                else
                {
                    // Nothing to fetch, so the chain moves straight to the next step.
                    this.f_SendChainRequest();
                }
                break;
            case RequestSequence.RefreshWorld_RequestStageBoostData:
                NetworkManager.f_Request(new ProtocolQuest.SendStageBoostData(0));
                break;

            case RequestSequence.Login_RequestStageFactoryData:
            case RequestSequence.ResultEnd_RequestStageFactoryData:
                // ステージ工場ボーナス情報取得
                NetworkManager.f_Request(new ProtocolQuest.SendStageFactoryData());
                break;

            case RequestSequence.Login_RequestFriendList:
            case RequestSequence.ResultEnd_RequestFriendList:
            case RequestSequence.RefreshFriend_RequestFriendList:
                // フレンドリスト取得
                NetworkManager.f_Request(new ProtocolFriend.SendFriendList(this.lastTimeFriend));
                break;

            case RequestSequence.Login_RequestFriendRequestList:
            case RequestSequence.ResultEnd_RequestFriendRequestList:
            case RequestSequence.RefreshFriend_RequestFriendRequestList:
                // フレンド申請履歴リスト取得
                NetworkManager.f_Request(new ProtocolFriend.SendFriendRequestList());
                break;

            case RequestSequence.Login_RequestProductList:
                // 課金アイテム情報取得
                NetworkManager.f_Request(new ProtocolPayment.SendProductList());
                break;

            case RequestSequence.Login_RequestNekocanList:
                // ねこかんショップリスト
                NetworkManager.f_Request(new ProtocolShop.SendNekocanShopList());
                break;

            case RequestSequence.Login_RequestCoinList:
                // コインショップ情報取得
                NetworkManager.f_Request(new ProtocolShop.SendCoinShopList());
                break;

            case RequestSequence.Login_RequestShopBoostInfo:
                // ショップブースト情報取得
                NetworkManager.f_Request(new ProtocolShop.SendShopBoostInfo());
                break;
            case RequestSequence.ResultEnd_RequestShopBoostInfo:
                //期限切れ後のみリスト取得を開始する
                if (GameData.nextUpdateTimeShopBoost <= PlayerData.f_ServerUnixTime())
                {
                    NetworkManager.f_Request(new ProtocolShop.SendShopBoostInfo());
                }
                else
                {
                    // Shop boost data is skipped the same way until its next update time has
                    // passed.
                    this.f_SendChainRequest();
                }
                break;
            case RequestSequence.Login_RequestTemporaryShopList:
                // 本日限定ショップ情報取得
                NetworkManager.f_Request(new ProtocolShop.SendTemporaryShopData());
                break;
            case RequestSequence.ResultEnd_RequestTemporaryShopList:
                //期限切れ後のみリスト取得を開始する
                if (GameData.nextUpdateTimeTemporaryShop <= PlayerData.f_ServerUnixTime())
                {
                    NetworkManager.f_Request(new ProtocolShop.SendTemporaryShopData());
                }
                else
                {
                    this.f_SendChainRequest();
                }
                break;

            case RequestSequence.Login_RequestLoginBonus:
                // ログインボーナス情報取得
                NetworkManager.f_Request(new ProtocolLogin.SendLoginBonus());
                break;
            case RequestSequence.Login_RequestLibraryMarunekoList:
            case RequestSequence.ResultEnd_RequestLibraryMarunekoList:
                // 図鑑情報取得
                NetworkManager.f_Request(new ProtocolItem.SendLibraryMarunekoList(this.lastTimeLibraryMaruneko));
                break;
            case RequestSequence.Login_RequestLibraryCharacterList:
                // 図鑑情報取得
                NetworkManager.f_Request(new ProtocolChara.SendLibraryCharacterList());
                break;
            case RequestSequence.Login_RequestLibraryMatonekoList:
            case RequestSequence.ResultEnd_RequestLibraryMatonekoList:
            case RequestSequence.RefreshLibrary_RequestLibraryMatonekoList:
                // 図鑑情報取得
                NetworkManager.f_Request(new ProtocolChara.SendLibraryMatonekoList());
                break;
            case RequestSequence.Login_RequestAchievement:
                // 実績情報取得
                NetworkManager.f_Request(new ProtocolAchievement.SendAchievementList());
                break;
            case RequestSequence.Login_RequestFriendAchievement:
            case RequestSequence.ResultEnd_RequestFriendAchievement:
                // フレンド実績情報取得
                NetworkManager.f_Request(new ProtocolAchievement.SendFriendAchievementList());
                break;
            
            case RequestSequence.Login_RequestWeeklyRankingData:
                // 週間ランキング情報取得
                NetworkManager.f_Request(new ProtocolRanking.SendWeeklyRanking());
                break;
            case RequestSequence.Login_RequestLastDailyRankingData:
                // 前回デイリー報酬情報取得
                NetworkManager.f_Request(new ProtocolRanking.SendDailyRankingReward());
                break;
            case RequestSequence.Login_RequestLastWeeklyRankingData:
                // 前回ウィークリー報酬情報取得
                NetworkManager.f_Request(new ProtocolRanking.SendWeeklyRankingReward());
                break;
            case RequestSequence.Login_RequestEvent:
            case RequestSequence.ResultEnd_RequestEvent:
                // イベント情報取得
                NetworkManager.f_Request(new ProtocolEvent.SendEventList());
                break;

            case RequestSequence.Login_RequestEnd:
            case RequestSequence.ResultEnd_RequestEnd:
            case RequestSequence.RefreshWorld_RequestEnd:
            case RequestSequence.RefreshPresent_RequestEnd:
            case RequestSequence.RefreshPresentHistory_RequestEnd:
            case RequestSequence.RefreshLibrary_RequestEnd:
            case RequestSequence.RefreshFriend_RequestEnd:
            case RequestSequence.WarningChara_RequestEnd:
                
                this.nowSequence = RequestSequence.None;
                // nowSequence is set to None before the callback runs, so the callback may start
                // another chain; the index is saved after it.
                this.f_ProcChainCallback(true);

                // キャッシュ情報を保存
                this.SaveCacheAdmin();
                break;
            default:
                // No listed step arrives here; it stops the chain without reporting.
                this.nowSequence = RequestSequence.None;
                break;
        }
    }

    // サーバー時間を設定
    private void f_SetServerTime(Protocol.NetworkRecvData _recv)
    {
        // Derives the server offset: the reply's server seconds minus the device's UTC seconds.
        Protocol.BaseRecvData proto = _recv as Protocol.BaseRecvData;
        long time = proto.serverTime;
        Debug.Log("_time[" + time + "]");
        System.DateTime convertTime = f_ConvertDateTime(time);
        System.TimeSpan diffTime = (convertTime.ToUniversalTime() - zeroTime);
        // E.g. server 1000100 and device 1000000 give an offset of 100.
        this.serverTimeDiff = (long)diffTime.TotalSeconds - f_LocalUnixTime();
        Debug.Log("server[" + (long)diffTime.TotalSeconds + "] local[" + f_LocalUnixTime() + "] diff[" + this.serverTimeDiff + "]");
    }

    /// キャラクター情報更新<summary>
    /// キャラクター情報更新
    /// </summary>
    /// <param name="_infos">キャラクター情報</param>
    /// <param name="_updateTime">更新時間</param>
    /// <param name="_saveAdmin">キャッシュ管理情報保存</param>
    private void f_UpdateCharacterInfo(CharacterInfo[] _infos, long _updateTime, bool _saveAdmin = true)
    {
        // Each record is stored without saving; the cache is then written once for the whole
        // batch, and only when the batch is non-empty and _updateTime is positive.
        for (int index = 0; index < _infos.Length; ++index)
        {
            this.f_UpdateCharacterInfo(_infos[index], -1, false);
        }
        if (_infos.Any() && _updateTime > 0)
        {
            this.f_SaveCacheCharacter(_updateTime, _saveAdmin);
        }
    }
    private void f_UpdateCharacterInfo(CharacterInfo _info, long _updateTime, bool _saveAdmin = true)
    {
        // Deleted records are removed; others are recalculated and stored under serial.
        if (!_info.is_delete)
        {
            _info.f_CalculateParam();
            this.dicCharacterInfo[_info.serial] = _info;
            // 図鑑情報更新
            LibraryCharacterInfo libInfo = f_GetLibraryCharacterInfo(_info.character_id);
            // The first character of an id creates a library entry from its first_get_time and
            // refreshes all achievements, since the character totals may have changed.
            if (libInfo == null)
            {
                LibraryCharacterInfo newInfo = new LibraryCharacterInfo();
                newInfo.character_id = _info.character_id;
                newInfo.first_get_time = _info.first_get_time;
                dicLibraryCharacter[newInfo.character_id] = newInfo;

                // 実績更新
                f_UpdateAchievement(null);
            }
        }
        else
        {
            Debug.Log("delete character. [" + _info.serial + "]");
            this.dicCharacterInfo.Remove(_info.serial);
        }
        // The cache write covers the whole dictionary, not only this record.
        if (_updateTime > 0)
        {
            this.f_SaveCacheCharacter(_updateTime, _saveAdmin);
        }
    }

    /// アイテム情報更新<summary>
    /// アイテム情報更新
    /// </summary>
    /// <param name="_infos">アイテム情報</param>
    /// <param name="_updateTime">更新時間</param>
    /// <param name="_saveAdmin">キャッシュ管理情報保存</param>
    private void f_UpdateItemInfo(ItemInfo[] _infos, long _updateTime, bool _saveAdmin = true)
    {
        // Same batching as characters: store each item, then save once.
        for (int index = 0; index < _infos.Length; ++index)
        {
            this.f_UpdateItemInfo(_infos[index], -1, false);
        }
        if (_infos.Any() && _updateTime > 0)
        {
            this.f_SaveCacheItem(_updateTime, _saveAdmin);
        }
    }
    private void f_UpdateItemInfo(ItemInfo _info, long _updateTime, bool _saveAdmin = true)
    {
        // Items are recalculated before being stored.
        _info.f_CalculateParam();
        dicItem[_info.item_id] = _info;

        if (_updateTime > 0)
        {
            this.f_SaveCacheItem(_updateTime, _saveAdmin);
        }
    }

    /// おやつ情報更新<summary>
    /// おやつ情報更新
    /// </summary>
    /// <param name="_infos">おやつ情報</param>
    /// <param name="_updateTime">更新時間</param>
    /// <param name="_saveAdmin">キャッシュ管理情報保存</param>
    private void f_UpdateOyatsuInfo(OyatsuInfo[] _infos, long _updateTime, bool _saveAdmin = true)
    {
        // Collects the ids while storing, so characters are recalculated in one pass after the
        // whole batch.
        List<int> oyatsuIDs = new List<int>();
        for (int index = 0; index < _infos.Length; ++index)
        {
            this.f_UpdateOyatsuInfo(_infos[index], -1, false, false);
            oyatsuIDs.Add(_infos[index].oyatsu_id);
        }
        // Runs even for an empty batch; with no ids no character matches.
        this.f_CalculateCharacterByOyatsuID(oyatsuIDs.ToArray());
        if (_infos.Any() && _updateTime > 0)
        {
            this.f_SaveCacheOyatsu(_updateTime, _saveAdmin);
        }
    }
    private void f_UpdateOyatsuInfo(OyatsuInfo _info, long _updateTime, bool _saveAdmin = true, bool _updateCharacter = true)
    {
        _info.f_CalculateParam();
        dicOyatsu[_info.oyatsu_id] = _info;

        // Single updates recalculate the affected characters at once unless the batch caller
        // defers it.
        if(_updateCharacter)
        {
            this.f_CalculateCharacterByOyatsuID(_info.oyatsu_id);
        }

        if (_updateTime > 0)
        {
            this.f_SaveCacheOyatsu(_updateTime, _saveAdmin);
        }
    }

    /// おやつIDをもとにキャラクター情報を再計算<summary>
    /// おやつIDをもとにキャラクター情報を再計算
    /// </summary>
    /// <param name="_oyatsuIDs">おやつID</param>
    private void f_CalculateCharacterByOyatsuID(int[] _oyatsuIDs)
    {
        // Recalculates each character whose grade uses any of the given oyatsu in any slot.
        foreach (int key in dicCharacter.Keys)
        {
            CharacterInfo info = dicCharacter[key];
            foreach (int itemID in info.gradeDB.ItemID)
            {
                if (_oyatsuIDs.Contains(itemID))
                {
                    info.f_CalculateParam();
                    // One match is enough; the break stops the same character being recalculated
                    // again for another slot.
                    break;
                }
            }
        }
    }

    private void f_CalculateCharacterByOyatsuID(int _oyatsuID)
    {
        foreach (int key in dicCharacter.Keys)
        {
            CharacterInfo info = dicCharacter[key];
            // Single-id form of the same check.
            if (info.gradeDB.ItemID.Contains<int>(_oyatsuID))
            {
                info.f_CalculateParam();
            }
        }
    }

    /// <summary>
    /// Recomputes client-side progress for the given achievement ids, or all stored ones for null,
    /// then updates the badge. Missing entries and entries without master rows are skipped, and
    /// cleared ones get 0.
    /// </summary>
    private void f_UpdateAchievement(int[] _update_ids)
    {
        if (_update_ids == null)
        {
            _update_ids = dicAchievement.Keys.ToArray();
        }

        foreach (int id in _update_ids)
        {
            AchievementInfo info = f_GetAchievementInfo(id);
            if (info == null)
                continue;

            if (info.achievementDB == null || info.localizeDB == null)
            {
                Debug.LogWarning("MasterDB Error.");
                continue;
            }

            // クリアしていれば不要
            if (info.isClear)
            {
                info.localProgress = 0;
                continue;
            }

            // Progress comes from whatever local data the type tracks; types not listed keep their
            // current localProgress.
            switch (info.achievementDB.enumAchievementType)
            {
                case AchievementDB.AchievementType.LoginCount:
                    info.localProgress = otherInfo.total_login_count;
                    break;
                case AchievementDB.AchievementType.PlayerLevel:
                    info.localProgress = player.level;
                    break;
                case AchievementDB.AchievementType.StageMission:
                    // Sum of mission clears over all stored stages.
                    info.localProgress = dicStage.Values.Select(_s => _s.mission_clear_count).Sum();
                    break;
                case AchievementDB.AchievementType.Territory:
                    info.localProgress = dicStage.Values.Select(_s => _s.territory_grade).Sum();
                    break;
                case AchievementDB.AchievementType.Oyatsu:
                    info.localProgress = dicOyatsu.Count;
                    break;
                case AchievementDB.AchievementType.TamanekoTotal:
                    info.localProgress = dicLibraryCharacter.Count;
                    break;
                case AchievementDB.AchievementType.MarunekoTotal:
                    info.localProgress = dicLibraryMaruneko.Count;
                    break;
                case AchievementDB.AchievementType.MatonekoTotal:
                    info.localProgress = dicLibraryMatoneko.Count;
                    break;
                case AchievementDB.AchievementType.TamanekoRare:
                    // The grade comes from the achievement id's hundreds digit; e.g. id 12345
                    // gives 345 / 100 = 3, and library characters whose id ends in 3 are counted.
                    int grade = (id % 1000) / 100;
                    info.localProgress = dicLibraryCharacter.Values.Where(_c => _c.character_id % 10 == grade).Count();
                    break;
                case AchievementDB.AchievementType.StageID:
                    StageInfo stageInfo = f_GetStageInfo(info.achievementDB.achievement_param);
                    if(stageInfo != null)
                    {
                        // 1 when the stage has status exactly 2, otherwise 0.
                        info.localProgress = (stageInfo.status == 2) ? 1 : 0;
                    }else
                    {
                        info.localProgress = 0;
                    }
                    break;
                case AchievementDB.AchievementType.MarunekoID:
                    LibraryMarunekoInfo maruInfo = f_GetLibraryMarunekoInfo(info.achievementDB.achievement_param);
                    // Progress is the stored count of that maruneko, or 0 when none is recorded.
                    info.localProgress = (maruInfo == null) ? 0 : maruInfo.maruneko_count;
                    break;
                case AchievementDB.AchievementType.MatonekoID:
                    LibraryMatonekoInfo matonekoInfo = f_GetLibraryMatonekoInfo(info.achievementDB.achievement_param);
                    info.localProgress = (matonekoInfo == null) ? 0 : matonekoInfo.matoneko_count;
                    break;
            }
        }

        // バッジ情報セット
        GeneralRoot.hud.achieve.SetBadge(achievementBadgeIsEnable);
    }

    /// <summary>
    /// For daily achievements only the cleared ones are touched, their local progress going back to
    /// 0; the badge is then refreshed.
    /// </summary>
    private void f_UpdateDailyAchievement(int[] _update_ids)
    {
        if (_update_ids == null)
        {
            _update_ids = dicDailyAchievement.Keys.ToArray();
        }

        foreach (int id in _update_ids)
        {
            DailyAchievementInfo info = f_GetDailyAchievementInfo(id);
            if (info == null)
                continue;

            // クリアしていれば不要
            if (info.isClear)
            {
                info.localProgress = 0;
                continue;
            }
        }

        // バッジ情報セット
        GeneralRoot.hud.achieve.SetBadge(achievementBadgeIsEnable);
    }

    /// <summary>
    /// Adds _addCount to the local progress of every daily achievement of _type that is neither
    /// cleared nor already claimable, then refreshes the badge.
    /// </summary>
    private void f_UpdateDailyAchievementCount(AchievementDB.DailyType _type, int _addCount)
    {
        foreach (int key in dicDailyAchievement.Keys)
        {
            DailyAchievementInfo info = dicDailyAchievement[key];
            if (_type != info.dailyDB.enumDailyType)
                continue;

            // すでに達成かつ報酬受けり済みなら何もしない（タイプ違いだった場合は回数加算して良い）
            if (info.isClear || info.enableClear)
                continue;

            // E.g. target 5, server progress 3, local 1, add 2: the total reaches 6 and becomes
            // claimable, so later additions skip it.
            info.localProgress += _addCount;
        }

        // バッジ情報セット
        GeneralRoot.hud.achieve.SetBadge(achievementBadgeIsEnable);
    }

    /// <summary>
    /// Stores one factory entry and, unless the caller defers them, recomputes the combined state
    /// and re-registers local notifications.
    /// </summary>
    private void f_UpdateStageFactory(StageFactoryInfo _info, bool _factoryDataCalc = true, bool _updatePush = true)
    {
        dicStageFactory[_info.stage_id] = _info;
        if(_factoryDataCalc)
            this.stageFactoryData.f_CalculateParam();

        if (_updatePush)
        {
            // 押し込む前に通知すべて削除して再登録
            PushManager.f_ClearLocalNotification();
            PushManager.f_SetAllLocalNotifications();
        }
    }
    /// <summary>
    /// Stores every entry first and runs the combined calculation once; notifications are
    /// re-registered only when the batch was non-empty.
    /// </summary>
    private void f_UpdateStageFactory(StageFactoryInfo[] _infos, bool _factoryDataCalc = true, bool _updatePush = true)
    {
        for (int index = 0; index < _infos.Length; ++index)
        {
            this.f_UpdateStageFactory(_infos[index], false, false);
        }
        if (_factoryDataCalc)
            this.stageFactoryData.f_CalculateParam();
        if (_infos.Any() && _updatePush)
        {
            // 押し込む前に通知すべて削除して再登録
            PushManager.f_ClearLocalNotification();
            PushManager.f_SetAllLocalNotifications();
        }
    }

    /// <summary>
    /// Adds or replaces live friends; a friend marked deleted is removed together with that
    /// friend's message box and every message of it.
    /// </summary>
    private void f_UpdateFriendInfo(FriendInfo[] _infos)
    {
        for (int index = 0; index < _infos.Length; ++index)
        {
            FriendInfo info = _infos[index];
            if (!info.isDelete)
            {
                this.dicFriendInfo[info.open_user_id] = info;
            }
            else
            {
                // Removing the messages from dicFriendMessageInfo keeps the next message cache
                // save from writing them again.
                this.dicFriendInfo.Remove(info.open_user_id);
                FriendMessageBox box = null;
                if(dicFriendMessageBox.TryGetValue(info.friend_seq_num, out box))
                {
                    for(int messageIndex = 0; messageIndex < box.listMessage.Count; ++messageIndex)
                    {
                        dicFriendMessageInfo.Remove(box.listMessage[messageIndex].key);
                    }
                    dicFriendMessageBox.Remove(box.friend_seq_num);
                }
            }
        }
    }

    /// <summary>
    /// Merges newly received messages into the friend's box, creating it when needed, then zeroes
    /// the friend's unread count and saves the message cache if anything arrived.
    /// </summary>
    private void f_UpdateFriendMessage(int _friend_seq_num, FriendMessage[] _messages, long _updateTime, bool _saveAdmin = true)
    {
        FriendMessageBox box = null;
        if (!this.dicFriendMessageBox.TryGetValue(_friend_seq_num, out box))
        {
            box = new FriendMessageBox();
            box.friend_seq_num = _friend_seq_num;
            box.listMessage = new List<FriendMessage>();
            this.dicFriendMessageBox[_friend_seq_num] = box;
        }

        for (int index = 0; index < _messages.Length; ++index)
        {
            FriendMessage info = _messages[index];
            // friend_seq_num is set before the key is read, since the key is built from it.
            info.friend_seq_num = _friend_seq_num;
            // 既存のメッセージは無視する
            if (!dicFriendMessageInfo.ContainsKey(info.key))
            {
                // Messages whose key is already known are skipped, so overlapping replies do not
                // duplicate entries.
                box.listMessage.Add(info);
                this.dicFriendMessageInfo[info.key] = info;
            }
        }

        box.f_CalculateParam();

        // 未読データ削除
        FriendInfo friendInfo = dicFriendInfo.Values.Where(_f => _f.friend_seq_num == _friend_seq_num).FirstOrDefault();
        // Unread count is cleared once the messages have been fetched.
        if (friendInfo != null)
        {
            friendInfo.unread_message_count = 0;
        }

        // The cache is written only for a non-empty reply with a positive update time.
        if (_messages.Any() && _updateTime > 0)
        {
            Debug.LogWarning("Save Friend Message");
            this.f_SaveCacheFriendMessage(_updateTime, _saveAdmin);
        }
    }

    /// ヘッダーUI更新<summary>
    /// ヘッダーUI更新
    /// </summary>
    /// <param name="_level">レベル更新フラグ</param>
    /// <param name="_coin">コイン更新フラグ</param>
    /// <param name="_jewel">ジュエル更新フラグ</param>
    /// <param name="_heart">ハート更新フラグ</param>
    private void f_UpdateHeaderUI(bool _level, bool _coin, bool _jewel, bool _heart)
    {
        // Refreshes only the header parts whose flag is set.
        if (_level)
            GeneralRoot.hud.level.UpdateLevel();
        if (_coin)
            GeneralRoot.hud.coin.UpdatePoint();
        if (_jewel)
            GeneralRoot.hud.jewel.UpdatePoint();
        if (_heart)
            GeneralRoot.hud.heart.UpdatePoint();
    }

    // 送ってきたメッセージのうち最新メッセージよりなら受け入れる
    // 返信の場合は最終メッセージNumberよりかならず大きい
    private void f_RequestFriendMessageBox(int _friendSeqNum, RecvFriendMessageBox _callback)
    {
        // The callback is stored, then the request carries the newest known sequence number, or 0
        // when no box exists, so only later messages are requested.
        this.callbackFriendMessageBox = _callback;
        int lastMessage = 0;
        FriendMessageBox box = null;
        if (dicFriendMessageBox.TryGetValue(_friendSeqNum, out box))
        {
            lastMessage = box.lastMessageSeq;
        }
        NetworkManager.f_RequestBackground(new ProtocolFriend.SendFriendMessageList(_friendSeqNum, lastMessage));
    }

    /// キャラクター情報キャッシュ作成<summary>
    /// キャラクター情報キャッシュ作成
    /// </summary>
    /// <param name="_updateTime">送信されたキャラクター情報更新時間</param>
    private void f_SaveCacheCharacter(long _updateTime, bool _saveAdmin)
    {
        // The save helpers write a snapshot of the whole dictionary with the given update time.
        this.SaveCacheList<CharacterInfo>(this.dicCharacterInfo.Values.ToArray(), _updateTime, _saveAdmin);
    }

    /// アイテム情報キャッシュ作成<summary>
    /// アイテム情報キャッシュ作成
    /// </summary>
    /// <param name="_updateTime">送信されたアイテム情報更新時間</param>
    private void f_SaveCacheItem(long _updateTime, bool _saveAdmin)
    {
        this.SaveCacheList<ItemInfo>(this.dicItemInfo.Values.ToArray(), _updateTime, _saveAdmin);
    }

    /// おやつ情報キャッシュ作成<summary>
    /// おやつ情報キャッシュ作成
    /// </summary>
    /// <param name="_updateTime">送信されたおやつ情報更新時間</param>
    private void f_SaveCacheOyatsu(long _updateTime, bool _saveAdmin)
    {
        this.SaveCacheList<OyatsuInfo>(this.dicOyatsuInfo.Values.ToArray(), _updateTime, _saveAdmin);
    }

    /// フレンドメッセージキャッシュ作成<summary>
    /// フレンドメッセージキャッシュ作成
    /// </summary>
    /// <param name="_updateTime">送信されたフレンドメッセージ情報更新時間</param>
    private void f_SaveCacheFriendMessage(long _updateTime, bool _saveAdmin)
    {
        this.SaveCacheList<FriendMessage>(this.dicFriendMessageInfo.Values.ToArray(), _updateTime, _saveAdmin);
    }

    /// 受け取ったプレイヤー情報を適応<summary>
    /// 受け取ったプレイヤー情報を適応
    /// </summary>
    private void f_RecvCallback_PlayerInfo(Protocol.NetworkRecvData _recv)
    {
        // Server time is set from the reply before the success check, so the offset updates even
        // when the reply reports an API failure.
        this.f_SetServerTime(_recv);

        ProtocolPlayer.RecvPlayerInfo proto = _recv as ProtocolPlayer.RecvPlayerInfo;
        if (proto.apiSuccess)
        {
            this.playerInfo.f_UpdatePlayerInfo(proto.player);
            this.playerInfo.f_CalculateParam();
            this.f_UpdateHeaderUI(true, true, true, true);
            // The chain advances before the login values are stored in SaveData below.
            this.f_SendChainRequest();

            //プレイヤーネーム、ユーザーレベルを保存　一覧に戻ったときに見れるよう
            if(!Singleton<NetworkManager>.Instance.useMockServer)
            {
                // Id, information id and level are kept under fixed SaveData keys, except with the
                // mock server.
                SaveData.f_SetString("Login.LastDisplayID", playerInfo.displayID);
                SaveData.f_SetString("Login.LastInformationID", playerInfo.information_id);
                SaveData.f_SetInt("Login.LastUserLevel", playerInfo.level);
            }
        }
        else
        {
            // A failure ends the chain and reports false through the stored callback.
            this.f_ProcChainCallback(false);
        }
    }

    /// 受け取ったログインボーナス情報適応<summary>
    /// 受け取ったログインボーナス情報適応
    /// </summary>
    private void f_RecvCallback_LoginBonus(Protocol.NetworkRecvData _recv)
    {
        // Replaces the login bonus table and monthly jewel list, sets the login total and both
        // jewel counts, then advances the chain.
        ProtocolLogin.RecvLoginBonus proto = _recv as ProtocolLogin.RecvLoginBonus;
        if (proto.apiSuccess)
        {
            // トータルログイン情報セット
            this.otherInfo.total_login_count = proto.totalLoginCount;
            // ログインボーナス
            dicLoginBonusInfo.Clear();
            for (int index = 0; index < proto.loginBonus.Length; ++index)
            {
                LoginBonusInfo info = proto.loginBonus[index];
                dicLoginBonusInfo[info.bonus_id] = info;
            }

            // 月間ジュエル
            listMonthlyJewelInfo.Clear();
            for (int index = 0; index < proto.monthlyJewels.Length; ++index)
            {
                listMonthlyJewelInfo.Add(proto.monthlyJewels[index]);
            }

            // ジュエル更新
            if (this.playerInfo != null && this.playerInfo.jewel_data != null)
            {
                // Jewel counts are written into the existing jewel section.
                this.playerInfo.jewel_data.paid_jewel_count = proto.paid_jewel;
                this.playerInfo.jewel_data.free_jewel_count = proto.free_jewel;
                this.f_UpdateHeaderUI(false, false, true, false);
            }

            // 次の通信を行う
            this.f_SendChainRequest();
        }
        else
        {
            this.f_ProcChainCallback(false);
        }
    }

    private void f_RecvCallback_Rename(Protocol.NetworkRecvData _recv)
    {
        ProtocolPlayer.RecvUserRename proto = _recv as ProtocolPlayer.RecvUserRename;
        if (proto.apiSuccess)
        {
            // The name changes only when the reply confirms the rename; it is also stored under
            // "CharacterName".
            if (proto.checkRename == true)
            {
                this.playerInfo.base_data.user_name = proto.new_name;
                //名前変更時に保存
                SaveData.f_SetString("CharacterName", playerInfo.name);
            }
        }
    }

    private void f_RecvCallback_ProfileCharacter(Protocol.NetworkRecvData _recv)
    {
        ProtocolPlayer.RecvProfileCharacter proto = _recv as ProtocolPlayer.RecvProfileCharacter;
        if (proto.apiSuccess)
        {
            this.playerInfo.base_data.profile_character_id = proto.profileCharacterID;
            SaveData.f_SetInt("AvatarID", playerInfo.base_data.profile_character_id);
        }
    }

    private void f_RecvCallback_TutorialStatus(Protocol.NetworkRecvData _recv)
    {
        ProtocolPlayer.RecvTutorialStatus proto = _recv as ProtocolPlayer.RecvTutorialStatus;
        if (proto.apiSuccess)
        {
            // A tutorial status change may also carry characters, which are stored and cached.
            this.playerInfo.base_data.tutorial_status = proto.tutorialStatus;
            this.f_UpdateCharacterInfo(proto.charaInfos, proto.cacheTime);
        }
    }

    // タマネコを褒めるコールバック
    private void f_RecvCallback_GoodNyan(Protocol.NetworkRecvData _recv)
    {
        ProtocolPlayer.RecvGoodNyan proto = _recv as ProtocolPlayer.RecvGoodNyan;
        // A successful reply with result true counts one daily GoodNyan action.
        if (proto.apiSuccess && proto.result == true)
        {
            this.f_UpdateDailyAchievementCount(AchievementDB.DailyType.GoodNyan, 1);
        }
    }

    /// 受け取ったおやつリスト適応<summary>
    /// 受け取ったおやつリスト適応
    /// </summary>
    private void f_RecvCallback_OyatsuList(Protocol.NetworkRecvData _recv)
    {
        ProtocolItem.RecvOyatsuList proto = _recv as ProtocolItem.RecvOyatsuList;
        if (proto.apiSuccess)
        {
            // In the chain the cache index is not saved here; the End step saves it.
            this.f_UpdateOyatsuInfo(proto.oyatsuInfos, proto.cacheTime, false);
            this.f_SendChainRequest();
        }
        else
        {
            this.f_ProcChainCallback(false);
        }
    }

    /// 受け取ったアイテムリスト適応<summary>
    /// 受け取ったアイテムリスト適応
    /// </summary>
    private void f_RecvCallback_ItemList(Protocol.NetworkRecvData _recv)
    {
        ProtocolItem.RecvItemList proto = _recv as ProtocolItem.RecvItemList;
        if (proto.apiSuccess)
        {
            this.f_UpdateItemInfo(proto.itemInfos, proto.cacheTime, false);
            this.f_SendChainRequest();
        }
        else
        {
            this.f_ProcChainCallback(false);
        }
    }

    private void f_RecvCallback_UseExpItem(Protocol.NetworkRecvData _recv)
    {
        ProtocolItem.RecvUseExpItem proto = _recv as ProtocolItem.RecvUseExpItem;
        if (proto.apiSuccess)
        {
            // Experience items change both characters and item counts, each saved with the reply's
            // cache time.
            this.f_UpdateCharacterInfo(proto.characters, proto.cacheTime);
            this.f_UpdateItemInfo(proto.items, proto.cacheTime);
        }
    }

    /// 受け取ったプレゼントリスト適応<summary>
    /// 受け取ったプレゼントリスト適応
    /// </summary>
    private void f_RecvCallback_PresentList(Protocol.NetworkRecvData _recv)
    {
        ProtocolItem.RecvPresentList proto = _recv as ProtocolItem.RecvPresentList;
        if (proto.apiSuccess)
        {
            // The present list is replaced, not merged, and the badge shows when anything remains.
            this.dicPresentInfo.Clear();
            for (int index = 0; index < proto.presentInfos.Length; ++index)
            {
                PresentInfo info = proto.presentInfos[index];
                this.dicPresentInfo[info.seq_num] = info;
            }
            GeneralRoot.hud.present.SetBadge(dicPresentInfo.Count > 0);
            this.f_SendChainRequest();
        }
        else
        {
            this.f_ProcChainCallback(false);
        }
    }

    /// 受け取ったプレゼント適応<summary>
    /// 受け取ったプレゼント適応
    /// </summary>
    private void f_RecvCallback_GetPresent(Protocol.NetworkRecvData _recv)
    {
        ProtocolItem.RecvGetPresent proto = _recv as ProtocolItem.RecvGetPresent;
        if (proto.apiSuccess)
        {
            // A claimed present returns the remaining list plus everything the claim changed:
            // oyatsu, items, characters and currency sections.
            this.dicPresentInfo.Clear();
            for (int index = 0; index < proto.presentInfos.Length; ++index)
            {
                PresentInfo info = proto.presentInfos[index];
                this.dicPresentInfo[info.seq_num] = info;
            }
            //アイテム情報を再登録
            this.f_UpdateOyatsuInfo(proto.oyatsuInfos, proto.cacheTime);
            this.f_UpdateItemInfo(proto.itemInfos, proto.cacheTime);
            this.f_UpdateCharacterInfo(proto.charaInfos, proto.cacheTime);

            // These sections are replaced by reference with the reply's objects.
            player.heart_data = proto.heartData;
            player.coin_data = proto.coinData;
            player.jewel_data = proto.jewelData;
            player.medal_data = proto.medalData;
            this.f_UpdateHeaderUI(false, true, true, true);

            GeneralRoot.hud.present.SetBadge(dicPresentInfo.Count > 0);
        }
    }

    /// 受け取ったプレゼント履歴リスト適応<summary>
    /// 受け取ったプレゼント履歴リスト適応
    /// </summary>
    private void f_RecvCallback_PresentHistoryList(Protocol.NetworkRecvData _recv)
    {
        ProtocolItem.RecvPresentHistoryList proto = _recv as ProtocolItem.RecvPresentHistoryList;
        if (proto.apiSuccess)
        {
            // History is merged by seq_num, and accessTime becomes the next request's update time,
            // so later requests can fetch only newer entries.
            for (int index = 0; index < proto.presentHistoryInfos.Length; ++index)
            {
                PresentInfo info = proto.presentHistoryInfos[index];
                this.dicPresentHistoryInfo[info.seq_num] = info;
            }
            // 最終更新時間
            this.lastTimePresentHistory = proto.accessTime;

            this.f_SendChainRequest();
        }
        else
        {
            this.f_ProcChainCallback(false);
        }
    }

    /// 受け取ったキャラクターリスト適応<summary>
    /// 受け取ったキャラクターリスト適応
    /// </summary>
    private void f_RecvCallback_CharaData(Protocol.NetworkRecvData _recv)
    {
        ProtocolChara.RecvCharaData proto = _recv as ProtocolChara.RecvCharaData;
        if (proto.apiSuccess)
        {
            this.f_UpdateCharacterInfo(proto.charaInfos, proto.cacheTime, false);
            this.f_SendChainRequest();
        }
        else
        {
            this.f_ProcChainCallback(false);
        }
    }

    private void f_RecvCallback_EquipItem(Protocol.NetworkRecvData _recv)
    {
        ProtocolChara.RecvEquipItem proto = _recv as ProtocolChara.RecvEquipItem;
        if (proto.apiSuccess)
        {
            // Equipping changes characters and oyatsu, counts one daily SetOyatsu action and
            // refreshes achievements.
            this.f_UpdateCharacterInfo(proto.charaInfos, proto.cacheTime);
            this.f_UpdateOyatsuInfo(proto.oyatsus, proto.cacheTime);
            this.f_UpdateDailyAchievementCount(AchievementDB.DailyType.SetOyatsu, 1);
            this.f_UpdateAchievement(null);
        }
    }

    /// 受け取った強化情報適応<summary>
    /// 受け取った強化情報適応
    /// </summary>
    private void f_RecvCallback_GradeUp(Protocol.NetworkRecvData _recv)
    {
        ProtocolChara.RecvGradeUp proto = _recv as ProtocolChara.RecvGradeUp;
        if (proto.apiSuccess)
        {
            this.f_UpdateCharacterInfo(proto.charaInfos, proto.cacheTime);
            // The coin total before the update is kept to measure coins spent.
            int beforeCoin = player.coin;
            player.coin_data.paid_coin_count = proto.paid_coin;
            player.coin_data.free_coin_count = proto.free_coin;
            this.f_UpdateHeaderUI(false, true, false, false);
            // E.g. 5000 coins before and 3800 after count 1200 toward UseCoin.
            this.f_UpdateDailyAchievementCount(AchievementDB.DailyType.UseCoin, beforeCoin - player.coin);
            this.f_UpdateAchievement(null);

            // 工場情報更新
            this.f_UpdateStageFactory(proto.stageFactories);
        }
    }

    // キャラクター売却結果を受信後処理
    private void f_RecvCallback_CharaSale(Protocol.NetworkRecvData _recv)
    {
        ProtocolChara.RecvSale proto = _recv as ProtocolChara.RecvSale;
        if(proto.apiSuccess)
        {
            // ローカルデータも削除        
            foreach(int serial in proto.delete_serials)
            {
                // Sold characters are removed from memory only; the character cache is written at
                // its next save.
                dicCharacter.Remove(serial);
            }

            player.coin_data.free_coin_count = proto.free_coin;
            player.coin_data.paid_coin_count = proto.paid_coin;
            player.medal_data.medal_count = proto.total_medal;
            this.f_UpdateHeaderUI(false, true, false, false);
        }
    }

    // キャラクターお気に入り結果を受信後処理
    private void f_RecvCallback_CharaFavorite(Protocol.NetworkRecvData _recv)
    {
        ProtocolChara.RecvFavorite proto = _recv as ProtocolChara.RecvFavorite;
        if (proto.apiSuccess)
        {
            this.f_UpdateCharacterInfo(proto.charaInfos, proto.cacheTime);
        }
    }

    /// 受け取ったエリアデータ適応<summary>
    /// 受け取ったエリアデータ適応
    /// </summary>
    private void f_RecvCallback_AreaData(Protocol.NetworkRecvData _recv)
    {
        ProtocolQuest.RecvAreaData proto = _recv as ProtocolQuest.RecvAreaData;
        if (proto.apiSuccess)
        {
            // Areas are merged by area_id, and accessTime becomes the next request's update time.
            for (int index = 0; index < proto.areas.Length; ++index)
            {
                AreaInfo info = proto.areas[index];
                dicArea[info.area_id] = info;
            }
            // 最終更新時間
            this.lastTimeArea = proto.accessTime;
            this.f_SendChainRequest();
        }
        else
        {
            Debug.LogWarning("Get Area Data Error!!!");
            this.f_ProcChainCallback(false);
        }
    }

    /// 受け取ったステージデータ適応<summary>
    /// 受け取ったステージデータ適応
    /// </summary>
    private void f_RecvCallback_StageData(Protocol.NetworkRecvData _recv)
    {
        ProtocolQuest.RecvStageData proto = _recv as ProtocolQuest.RecvStageData;
        if (proto.apiSuccess)
        {
            for (int index = 0; index < proto.stages.Length; ++index)
            {
                StageInfo info = proto.stages[index];
                StageInfo oldInfo = f_GetStageInfo(proto.stages[index].stage_id);
                // Marked as newly appeared only when the stage was known without a stage boss and
                // now has one; on the first load, with no old record, it stays false.
                info.isAppearStageBoss = (oldInfo != null && oldInfo.stage_boss_stage_id < 1 && info.stage_boss_stage_id > 0);
                info.isPlayedAppearStageBoss = false;
                // Each stage is recalculated before it replaces the stored one.
                info.f_CalculateParam();
                dicStage[info.stage_id] = info;
            }
            // 最終更新時間
            this.lastTimeStage = proto.accessTime;
            // Recent stage ids are taken from the reply, then the any-boss flag is recomputed over
            // all stages.
            this.stageData.last_play_stage_ids = proto.lastPlayStageIDs;
            this.stageData.f_CalculateParam();
            this.f_SendChainRequest();
        }
        else
        {
            Debug.LogWarning("Get Stage Data Error!!!");
            this.f_ProcChainCallback(false);
        }
    }

    /// 受け取ったステージブーストデータ適応<summary>
    /// 受け取ったステージブーストデータ適応
    /// </summary>
    private void f_RecvCallback_StageBoostData(Protocol.NetworkRecvData _recv)
    {
        ProtocolQuest.RecvStageBoostData proto = _recv as ProtocolQuest.RecvStageBoostData;
        if (proto.apiSuccess)
        {
            for (int index = 0; index < proto.boostStages.Length; ++index)
            {
                StageBoostInfo info = proto.boostStages[index];
                // Only status 0 is kept; any other status removes that stage's boost.
                if (info.status == 0)
                {
                    dicStageBoost[info.stage_id] = info;
                }
                else
                {
                    dicStageBoost.Remove(info.stage_id);
                }
            }
            // 最終更新時間
            this.lastTimeStageBoost = proto.accessTime;
            // next_update_time decides when the login and result chains fetch boosts again.
            this.stageBoostData.next_update_time = proto.nextUpdateTime;
            this.f_SendChainRequest();
        }
        else
        {
            Debug.LogWarning("Get Stage Boost Data Error!!!");
            this.f_ProcChainCallback(false);
        }
    }

    /// 受け取ったステージ工場データ適応<summary>
    /// 受け取ったステージ工場データ適応
    /// </summary>
    private void f_RecvCallback_StageFactoryData(Protocol.NetworkRecvData _recv)
    {
        ProtocolQuest.RecvStageFactoryData proto = _recv as ProtocolQuest.RecvStageFactoryData;
        if (proto.apiSuccess)
        {
            // The factory table is replaced with the reply's entries.
            dicStageFactory.Clear();
            bool updatePush = true;
            // During the login chain local notifications are left unchanged; other chains
            // re-register them.
            if(this.nowSequence == RequestSequence.Login_RequestStageFactoryData)
            {
                updatePush = false;
            }
            this.f_UpdateStageFactory(proto.stageFactories, true, updatePush);
            this.f_SendChainRequest();
        }
        else
        {
            Debug.LogWarning("Get Stage Factory Data Error!!!");
            this.f_ProcChainCallback(false);
        }
    }

    /// 受け取ったステージ工場回収データ適応<summary>
    /// 受け取ったステージ工場回収データ適応
    /// </summary>
    private void f_RecvCallback_CollectFactory(Protocol.NetworkRecvData _recv)
    {
        ProtocolQuest.RecvCollectFactory proto = _recv as ProtocolQuest.RecvCollectFactory;
        if (proto.apiSuccess)
        {
            this.playerInfo.f_UpdatePlayerInfo(proto.player);
            this.playerInfo.f_CalculateParam();
            this.f_UpdateHeaderUI(false, true, false, true);
            this.f_UpdateStageFactory(proto.stageFactories);
            // heartCount is added to the daily CorrectNekocan count.
            this.f_UpdateDailyAchievementCount(AchievementDB.DailyType.CorrectNekocan, proto.heartCount);
            this.f_UpdateAchievement(null);
        }
    }

    private void f_RecvCallback_UpdateAreaStatus(Protocol.NetworkRecvData _recv)
    {
        ProtocolQuest.RecvUpdateAreaStatus proto = _recv as ProtocolQuest.RecvUpdateAreaStatus;
        // Only a result of 0 with area data replaces the stored area.
        if (proto.apiSuccess && proto.result == 0 && proto.areaData != null)
        {
            dicArea[proto.areaData.area_id] = proto.areaData;
        }
    }

    /// 受け取った現在の配置キャラクター情報をもとにキャラクター・お守り・先取りステージ情報適応<summary>
    /// 受け取った現在の配置キャラクター情報ステージ情報をもとにキャラクター・お守り・先取りステージ適応
    /// </summary>
    private void f_RecvCallback_KeeperCharacter(Protocol.NetworkRecvData _recv)
    {
        ProtocolQuest.RecvKeeperCharacter proto = _recv as ProtocolQuest.RecvKeeperCharacter;
        if (proto.apiSuccess)
        {
            // まずは一度設定を解除する
            for (int index = 0; index < proto.stages.Length; ++index)
            {
                // Two passes: every previous keeper of the listed stages is cleared before any new
                // one is set. In one pass, a character moved from stage A to B and processed B
                // before A would be set to B and then cleared by A.
                StageInfo info = proto.stages[index];
                StageInfo targetInfo = f_GetStageInfo(info.stage_id);
                // The stored stage record, not the reply's, holds the previous keeper.
                if(targetInfo.keeper_character_seq_num > 0)
                {
                    //以前設定していたキャラクター設定を解除
                    CharacterInfo charaInfo = f_GetCharacterInfo(targetInfo.keeper_character_seq_num);
                    charaInfo.keeper_stage_id = 0;
                }
            }

            // タマネコとステージをセット
            for (int index = 0; index < proto.stages.Length; ++index)
            {
                StageInfo info = proto.stages[index];

                info.f_CalculateParam();
                dicStage[info.stage_id] = info;

                //タマネコ配置設定
                if(info.keeper_character_seq_num > 0)
                {
                    CharacterInfo charaInfo = f_GetCharacterInfo(info.keeper_character_seq_num);
                    charaInfo.keeper_stage_id = info.stage_id;
                }
            }
            // Keeper changes also return factory entries, which are stored with the combined state
            // and notifications updated.
            this.f_UpdateStageFactory(proto.stageFactories);
        }
    }

    private void f_RecvCallback_StageRanking(Protocol.NetworkRecvData _recv)
    {
        ProtocolQuest.RecvStageRanking proto = _recv as ProtocolQuest.RecvStageRanking;
        if(proto.apiSuccess)
        {
            // A new ranking object replaces any earlier one for the stage.
            StageRankingInfo info = new StageRankingInfo();
            info.stage_id = proto.stageID;
            info.ranking_data = proto.rankingData;

            // 閲覧可能時間は120秒に設定
            info.limit_time = f_ServerUnixTime() + 120;

            // Entries stay stored after limit_time passes; the limit only marks when they are 120
            // seconds old.
            dicStageRanking[info.stage_id] = info;
        }
    }

    private void f_RecvCallback_DailyRankingInfo(Protocol.NetworkRecvData _recv)
    {
        ProtocolRanking.RecvDailyRanking proto = _recv as ProtocolRanking.RecvDailyRanking;
        if (proto.apiSuccess)
        {
            // Challenge and reset counts go into the shared ranking data, and the reply itself is
            // kept for display.
            this.rankingData.reset_count = proto.reset_count;
            this.rankingData.need_reset_jewel_count = proto.need_reset_jewel_count;
            this.rankingData.challenge_count = proto.challenge_count;

            this.recvDailyRanking = proto;
        }
    }

    private void f_RecvCallback_WeeklyRankingInfo(Protocol.NetworkRecvData _recv)
    {
        ProtocolRanking.RecvWeeklyRanking proto = _recv as ProtocolRanking.RecvWeeklyRanking;
        if (proto.apiSuccess)
        {
            this.rankingData.reset_count = proto.reset_count;
            this.rankingData.need_reset_jewel_count = proto.need_reset_jewel_count;
            this.rankingData.challenge_count = proto.challenge_count;

            this.recvWeeklyRanking = proto;

            // The weekly ranking is a login chain step, so it advances the chain; the daily
            // handler above does not.
            this.f_SendChainRequest();
        }
        else
        {
            this.f_ProcChainCallback(false);
        }
    }

    private void f_RecvCallback_DailyRankingRewardInfo(Protocol.NetworkRecvData _recv)
    {
        ProtocolRanking.RecvDailyRankingReward proto = _recv as ProtocolRanking.RecvDailyRankingReward;
        if (proto.apiSuccess)
        {
            this.recvDailyRankingReward = proto;

            this.f_SendChainRequest();
        }
        else
        {
            this.f_ProcChainCallback(false);
        }
    }

    private void f_RecvCallback_WeeklyRankingRewardInfo(Protocol.NetworkRecvData _recv)
    {
        ProtocolRanking.RecvWeeklyRankingReward proto = _recv as ProtocolRanking.RecvWeeklyRankingReward;
        if (proto.apiSuccess)
        {
            this.recvWeeklyRankingReward = proto;

            this.f_SendChainRequest();
        }
        else
        {
            this.f_ProcChainCallback(false);
        }
    }

    private void f_RecvCallback_ResetChallengeCount(Protocol.NetworkRecvData _recv)
    {
        ProtocolRanking.RecvResetRankingChallengeCount proto = _recv as ProtocolRanking.RecvResetRankingChallengeCount;

        if (proto.apiSuccess)
        {
            if ( proto.ranking_data != null )
            {
                this.rankingData.reset_count = proto.ranking_data.reset_count;
                this.rankingData.need_reset_jewel_count = proto.ranking_data.need_reset_jewel_count;
                this.rankingData.challenge_count = proto.ranking_data.challenge_count;
            }

            if ( proto.jewel_data != null )
            {
                player.jewel_data.free_jewel_count = proto.jewel_data.free_jewel_count;
                player.jewel_data.paid_jewel_count = proto.jewel_data.paid_jewel_count;
            }

            this.f_UpdateHeaderUI(false, false, true, false);
        }

    }

    private void f_RecvCallback_StartDailyRankingShooting(Protocol.NetworkRecvData _recv)
    {
        ProtocolQuest.RecvStartDailyRankingShooting proto = _recv as ProtocolQuest.RecvStartDailyRankingShooting;
        if (proto.apiSuccess)
        {
            // A started ranking run uses one challenge locally, before any later ranking reply
            // overwrites the count.
            --this.rankingData.challenge_count;

            this.f_UpdateDailyAchievementCount(AchievementDB.DailyType.Ranking, 1);
            this.f_UpdateAchievement(null);
        }
    }

    private void f_RecvCallback_StartWeeklyRankingShooting(Protocol.NetworkRecvData _recv)
    {
        ProtocolQuest.RecvStartWeeklyRankingShooting proto = _recv as ProtocolQuest.RecvStartWeeklyRankingShooting;
        if (proto.apiSuccess)
        {
            --this.rankingData.challenge_count;

            this.f_UpdateDailyAchievementCount(AchievementDB.DailyType.Ranking, 1);
            this.f_UpdateAchievement(null);
        }
    }

    // シューティング開始通知
    private void f_RecvCallback_StartShooting(Protocol.NetworkRecvData _recv)
    {
        ProtocolQuest.RecvStartShooting proto = _recv as ProtocolQuest.RecvStartShooting;
        if(proto.apiSuccess)
        {
            // もう一度init情報を更新
            this.playerInfo.f_UpdatePlayerInfo(proto.player);
            this.playerInfo.f_CalculateParam();
            this.f_UpdateHeaderUI(false, false, false, true);
        }
    }

    // シューティング終了通知
    private void f_RecvCallback_EndShooting(Protocol.NetworkRecvData _recv)
    {
        // Server time is refreshed from the end-of-run reply.
        this.f_SetServerTime(_recv);

        ProtocolQuest.RecvEndShooting proto = _recv as ProtocolQuest.RecvEndShooting;
        if(proto.apiSuccess)
        {
            // もう一度init情報を更新
            this.playerInfo.f_UpdatePlayerInfo(proto.player);
            this.playerInfo.f_CalculateParam();
            this.f_UpdateHeaderUI(true, true, true, true);

            if(proto.oyatsuInfos != null)
            {    //お菓子所持数更新
                this.f_UpdateOyatsuInfo(proto.oyatsuInfos, proto.cacheTime);
            }
            if(proto.characterInfos != null)
            {    // キャラクター情報更新
                this.f_UpdateCharacterInfo(proto.characterInfos, proto.cacheTime);
            }
            // A clear counts one daily StageClear.
            if (proto.isClear > 0)
            {
                this.f_UpdateDailyAchievementCount(AchievementDB.DailyType.StageClear, 1);

                TourDB.Stage stage = TourDB.f_GetStageDataByStageID(proto.stageID);
                // boss_stage_flg 2 counts a daily BossCrush; any other clear refreshes the
                // achievements instead.
                if (stage.boss_stage_flg == 2)
                {
                    // ボス撃破
                    this.f_UpdateDailyAchievementCount(AchievementDB.DailyType.BossCrush, 1);
                }
                else
                {
                    this.f_UpdateAchievement(null);
                }
            }
            // The run's score is added to the daily ScoreTotal, cleared or not.
            this.f_UpdateDailyAchievementCount(AchievementDB.DailyType.ScoreTotal, proto.score);
        }
    }

    // シューティングスキップ通知
    private void f_RecvCallback_SkipShooting(Protocol.NetworkRecvData _recv)
    {
        ProtocolQuest.RecvSkipShooting proto = _recv as ProtocolQuest.RecvSkipShooting;
        // Skips count skipTimes clears at once; only result 0 applies the reply.
        if (proto.apiSuccess && proto.result == 0)
        {
            this.playerInfo.f_UpdatePlayerInfo(proto.player);
            this.playerInfo.f_CalculateParam();
            this.f_UpdateHeaderUI(true, true, true, true);
            this.f_UpdateOyatsuInfo(proto.oyatsuInfos, proto.cacheTime);
            // E.g. skipping 3 times adds 3 to StageClear.
            this.f_UpdateDailyAchievementCount(AchievementDB.DailyType.StageClear, proto.skipTimes);
        }
    }

    // フレンドリスト取得コールバック
    private void f_RecvCallback_FriendList(Protocol.NetworkRecvData _recv)
    {
        ProtocolFriend.RecvFriendList proto = _recv as ProtocolFriend.RecvFriendList;
        if (proto.apiSuccess)
        {
            // The friend list is rebuilt from scratch; f_UpdateFriendInfo then only adds live
            // entries and drops messages of deleted ones.
            this.dicFriendInfo.Clear();
            // cacheTime is both the next request's update time and the start of the 60-second wait
            // in IsRefreshFriendList.
            this.lastTimeFriend = proto.cacheTime;
            this.otherInfo.max_friend_count = proto.max_friend_count;
            this.otherInfo.remain_bonus_count = proto.remain_bonus_count;
            this.f_UpdateFriendInfo(proto.friends);
            this.f_SendChainRequest();
        }
        else
        {
            Debug.LogWarning("Get Friend List Error!!!");
            this.f_ProcChainCallback(false);
        }
    }

    // フレンド申請リストコールバック
    private void f_RecvCallback_FriendRequestList(Protocol.NetworkRecvData _recv)
    {
        ProtocolFriend.RecvFriendRequestList proto = _recv as ProtocolFriend.RecvFriendRequestList;
        if (proto.apiSuccess)
        {
            this.dicFriendRequestInfo.Clear();
            // Sent requests are stored first, received ones second, so a user found in both lists
            // ends up as received.
            for (int index = 0; index < proto.send_requests.Length; ++index)
            {
                FriendRequestInfo info = proto.send_requests[index];
                info.isSend = true;
                this.dicFriendRequestInfo[info.open_user_id] = info;
            }
            for(int index = 0; index < proto.recv_requests.Length; ++index)
            {
                FriendRequestInfo info = proto.recv_requests[index];
                info.isSend = false;
                this.dicFriendRequestInfo[info.open_user_id] = info;
            }
            this.f_SendChainRequest();
        }
        else
        {
            Debug.LogWarning("Get Friend request List Error!!!");
            this.f_ProcChainCallback(false);
        }
    }
    // フレンド申請コールバック
    private void f_RecvCallback_FriendRequest(Protocol.NetworkRecvData _recv)
    {
        ProtocolFriend.RecvFriendRequest proto = _recv as ProtocolFriend.RecvFriendRequest;
        // Unlike the other handlers this one tests httpSuccess.
        if(proto.httpSuccess)
        {
            this.otherInfo.remain_bonus_count = proto.remain_bonus_count;
            foreach (FriendRequestInfo info in proto.requests)
            {
                info.isSend = true;
                this.dicFriendRequestInfo[info.open_user_id] = info;
            }
            // Users already returned as friends lose their pending request before being stored as
            // friends.
            foreach (FriendInfo info in proto.friends)
            {
                if(dicFriendRequestInfo.ContainsKey(info.open_user_id))
                {
                    dicFriendRequestInfo.Remove(info.open_user_id);
                }
            }
            this.f_UpdateFriendInfo(proto.friends);
        }
        else
        {
            Debug.LogWarning("Get Friend request Error!!!");
        }
    }

    // フレンド承認処理コールバック
    private void f_RecvCallback_FriendResponse(Protocol.NetworkRecvData _recv)
    {
        ProtocolFriend.RecvFriendResponse proto = _recv as ProtocolFriend.RecvFriendResponse;
        if (proto.apiSuccess)
        {
            this.otherInfo.remain_bonus_count = proto.remain_bonus_count;
            // The overall status decides how each result is applied; requests are found by
            // request_seq_num, and results with no matching request are skipped.
            switch (proto.send_status)
            {
                case ProtocolFriend.ResponseStatus.OK:
                    {
                        List<FriendInfo> friends = new List<FriendInfo>();
                        for (int index = 0; index < proto.results.Length; ++index)
                        {
                            ProtocolFriend.ResponseResultData result = proto.results[index];

                            // Linear search over all pending requests for each result.
                            FriendRequestInfo request = dicFriendRequest.Values.Where(_r => _r.request_seq_num == result.request_seq_num).FirstOrDefault();
                            if (request == null) continue;

                            switch (result.enumResult)
                            {
                                case ProtocolFriend.ResponseResult.BecomeFriend:
                                case ProtocolFriend.ResponseResult.BecomeSpecialFriend:
                                    FriendInfo friend = this.CreateFriendInfo(request, result.friend_seq_num);
                                    // friend_type is set from the result: 1 for a special friend,
                                    // 2 otherwise.
                                    friend.friend_type = (result.enumResult == ProtocolFriend.ResponseResult.BecomeSpecialFriend) ? 1 : 2;

                                    this.dicFriendRequestInfo.Remove(request.open_user_id);
                                    friends.Add(friend);
                                    break;
                                case ProtocolFriend.ResponseResult.ErrorAlreadyCancel:
                                case ProtocolFriend.ResponseResult.ErrorAlreadyExpire:
                                    // Cancelled or expired requests are dropped without creating a
                                    // friend.
                                    this.dicFriendRequestInfo.Remove(request.open_user_id);
                                    break;
                            }
                        }
                        if (friends.Any())
                        {
                            this.f_UpdateFriendInfo(friends.ToArray());
                        }
                        break;
                    }
                case ProtocolFriend.ResponseStatus.NG:
                    {
                        // NG drops every matched request.
                        for (int index = 0; index < proto.results.Length; ++index)
                        {
                            ProtocolFriend.ResponseResultData result = proto.results[index];

                            FriendRequestInfo request = dicFriendRequest.Values.Where(_r => _r.request_seq_num == result.request_seq_num).FirstOrDefault();
                            if (request == null) continue;

                            this.dicFriendRequestInfo.Remove(request.open_user_id);
                        }
                        break;
                    }
                case ProtocolFriend.ResponseStatus.Cancel:
                    {
                        List<FriendInfo> friends = new List<FriendInfo>();
                        for (int index = 0; index < proto.results.Length; ++index)
                        {
                            ProtocolFriend.ResponseResultData result = proto.results[index];

                            FriendRequestInfo request = dicFriendRequest.Values.Where(_r => _r.request_seq_num == result.request_seq_num).FirstOrDefault();
                            if (request == null) continue;

                            switch (result.enumResult)
                            {
                                // Already a friend: a friend entry is built from the request,
                                // keeping the request's friend_type.
                                case ProtocolFriend.ResponseResult.ErrorAlreadyFriend:
                                    FriendInfo friend = this.CreateFriendInfo(request, result.friend_seq_num);

                                    this.dicFriendRequestInfo.Remove(request.open_user_id);
                                    friends.Add(friend);
                                    break;
                                default:
                                    this.dicFriendRequestInfo.Remove(request.open_user_id);
                                    break;
                            }
                        }
                        if (friends.Any())
                        {
                            this.f_UpdateFriendInfo(friends.ToArray());
                        }
                        break;
                    }
            }
        }else
        {
            Debug.LogWarning("Get Friend request Error!!!");
        }
    }

    // フレンド削除コールバック
    private void f_RecvCallback_FriendRemove(Protocol.NetworkRecvData _recv)
    {
        ProtocolFriend.RecvFriendRemove proto = _recv as ProtocolFriend.RecvFriendRemove;
        if (proto.apiSuccess)
        {
            // The keys are copied first, because removing from a Dictionary while enumerating it
            // throws.
            string[] keyArray = this.dicFriendInfo.Keys.ToArray();
            foreach(string key in keyArray)
            {
                FriendInfo info = this.dicFriendInfo[key];
                if (proto.remove_seq_num.Contains(info.friend_seq_num))
                {
                    this.dicFriendInfo.Remove(key);
                }
            }
        }
    }

    // フレンド拡張コールバック
    private void f_RecvCallback_FriendExpand(Protocol.NetworkRecvData _recv)
    {
        ProtocolFriend.RecvFriendExpand proto = _recv as ProtocolFriend.RecvFriendExpand;
        if (proto.apiSuccess)
        {
            // Expanding the friend limit costs jewels, so both counts are updated with the header.
            this.otherInfo.max_friend_count = proto.max_friends;
            player.jewel_data.paid_jewel_count = proto.paid_jewel;
            player.jewel_data.free_jewel_count = proto.free_jewel;
            this.f_UpdateHeaderUI(true, true, true, true);
        }
    }

    // フレンドメッセージコールバック
    private void f_RecvCallback_MessageList(Protocol.NetworkRecvData _recv)
    {
        ProtocolFriend.RecvFriendMessageList proto = _recv as ProtocolFriend.RecvFriendMessageList;
        if (proto.apiSuccess)
        {
            // The callback gets the box after the merge; on success f_UpdateFriendMessage has
            // created it if needed, so it is not null.
            this.f_UpdateFriendMessage(proto.friend_seq_num, proto.messages, proto.cacheTime);
            if(callbackFriendMessageBox != null)
            {
                FriendMessageBox box = null;
                dicFriendMessageBox.TryGetValue(proto.friend_seq_num, out box);
                callbackFriendMessageBox.Invoke(box);
                callbackFriendMessageBox = null;
            }
        }
        else if(callbackFriendMessageBox != null)
        {
            // A failed request calls back with no box, so the caller can ask again.
            callbackFriendMessageBox.Invoke(null);
            callbackFriendMessageBox = null;
        }
    }

    // フレンドメッセージ送信コールバック
    private void f_RecvCallback_MessageShoot(Protocol.NetworkRecvData _recv)
    {
        ProtocolFriend.RecvFriendMessageShoot proto = _recv as ProtocolFriend.RecvFriendMessageShoot;
        if (proto.apiSuccess)
        {
            
        }
    }

    // 商品リスト取得コールバック
    private void f_RecvCallback_ProdutList(Protocol.NetworkRecvData _recv)
    {
        ProtocolPayment.RecvProductList proto = _recv as ProtocolPayment.RecvProductList;
        if (proto.apiSuccess)
        {
            // Product list, shop list, boost, shop data and event replies only advance or end the
            // chain here.
            this.f_SendChainRequest();
        }
        else
        {
            Debug.LogWarning("Get product list Error!!!");
            this.f_ProcChainCallback(false);
        }
    }

    // 購入処理結果コールバック
    private void f_RecvCallback_Purchase(Protocol.NetworkRecvData _recv)
    {
        ProtocolPayment.RecvPurchase proto = _recv as ProtocolPayment.RecvPurchase;
        if (proto.apiSuccess)
        {
            player.jewel_data.paid_jewel_count = proto.paid_jewel;
            player.jewel_data.free_jewel_count = proto.free_jewel;
            // The old VIP level is kept to detect a level-up.
            int vipLevel = player.vip_data.vip_level;
            player.vip_data.vip_level = proto.vip_level;
            player.vip_data.vip_point = proto.vip_amount;

            this.f_UpdateHeaderUI(false, false, true, false);
			
            // VipLevel変更時はリセット回数・時間更新
            if(vipLevel < proto.vip_level)
            {
                // リセット回数更新
                for(int index = 0; index < proto.normalShopInfo.Count(); ++index)
                {
                    GameData.NormalShopInfo shopInfo = GameData.GetNormalShopInfo(index + 1);    // 回数取得はID-1
                    if(shopInfo != null)
                    {
                        shopInfo.reset_count = proto.normalShopInfo[index].reset_count;
                    }
                }
                for(int index = 0; index < proto.temporaryShopInfo.Count(); ++index)
                {
                    GameData.TemporaryShopInfo shopInfo = GameData.GetTemporaryShopInfo(index + 1);    // 回数取得はID-1
                    if (shopInfo != null)
                    {
                        shopInfo.reset_count = proto.temporaryShopInfo[index].reset_count;
                    }
                }
                // A level-up also refreshes the shared ranking counts when the reply carries them.
                if(rankingData != null && proto.rankingData != null)
                {
                    this.rankingData.challenge_count = proto.rankingData.challenge_count;
                    this.rankingData.reset_count = proto.rankingData.reset_count;
                    this.rankingData.need_reset_jewel_count = proto.rankingData.need_reset_jewel_count;
                }
            }
        }
    }

    // ねこかんショップリストを受信後処理
    private void f_RecvCallback_NekocanShopList(Protocol.NetworkRecvData _recv)
    {
        ProtocolShop.RecvNekocanShopList proto = _recv as ProtocolShop.RecvNekocanShopList;
        if (proto.apiSuccess)
        {
            this.f_SendChainRequest();
        }
        else
        {
            Debug.LogWarning("Get product list Error!!!");
            this.f_ProcChainCallback(false);
        }
    }
    // ねこかん交換を受信後処理
    private void f_RecvCallback_NekocanExchange(Protocol.NetworkRecvData _recv)
    {
        ProtocolShop.RecvNekocanExchange proto = _recv as ProtocolShop.RecvNekocanExchange;
        if (proto.apiSuccess)
        {
            // Heart count is overwritten with the total after the exchange.
            player.heart_data.heart_count = proto.total_nekocan;
            player.jewel_data.paid_jewel_count = proto.paid_jewel;
            player.jewel_data.free_jewel_count = proto.free_jewel;

            this.f_UpdateHeaderUI(false, false, true, true);
        }
    }
    // コインショップリストを受信後処理
    private void f_RecvCallback_CoinShopList(Protocol.NetworkRecvData _recv)
    {
        ProtocolShop.RecvCoinShopList proto = _recv as ProtocolShop.RecvCoinShopList;
        if (proto.apiSuccess)
        {
            this.f_SendChainRequest();
        }
        else
        {
            Debug.LogWarning("Get product list Error!!!");
            this.f_ProcChainCallback(false);
        }
    }
    // コイン交換を受信後処理
    private void f_RecvCallback_CoinExchange(Protocol.NetworkRecvData _recv)
    {
        ProtocolShop.RecvCoinExchange proto = _recv as ProtocolShop.RecvCoinExchange;
        if (proto.apiSuccess)
        {
            player.coin_data.paid_coin_count = proto.paid_coin;
            player.coin_data.free_coin_count = proto.free_coin;
            player.jewel_data.paid_jewel_count = proto.paid_jewel;
            player.jewel_data.free_jewel_count = proto.free_jewel;

            this.f_UpdateHeaderUI(false, true, true, false);
        }
    }

    private void f_RecvCallback_ShopBoostInfo(Protocol.NetworkRecvData _recv)
    {
        ProtocolShop.RecvShopBoostInfo proto = _recv as ProtocolShop.RecvShopBoostInfo;
        if (proto.apiSuccess)
        {
            this.f_SendChainRequest();
        }
        else
        {
            Debug.LogWarning("Get shop boost data Error!!!");
            this.f_ProcChainCallback(false);
        }
    }

    private void f_RecvCallback_ShopData(Protocol.NetworkRecvData _recv)
    {
        ProtocolShop.RecvShopData proto = _recv as ProtocolShop.RecvShopData;
        if (proto.apiSuccess)
        {
            this.f_SendChainRequest();
        }
        else
        {
            Debug.LogWarning("Get normal shop list Error!!!");
            this.f_ProcChainCallback(false);
        }
    }

    private void f_RecvCallback_ResetShopData(Protocol.NetworkRecvData _recv)
    {
        ProtocolShop.RecvResetShopData proto = _recv as ProtocolShop.RecvResetShopData;
        if (proto.apiSuccess)
        {
            player.jewel_data.free_jewel_count = proto.jewel_data.free_jewel_count;
            player.jewel_data.paid_jewel_count = proto.jewel_data.paid_jewel_count;
            this.f_UpdateHeaderUI(false, true, true, false);
        }
    }

    private void f_RecvCallback_TemporaryShopData(Protocol.NetworkRecvData _recv)
    {
        ProtocolShop.RecvTemporaryShopData proto = _recv as ProtocolShop.RecvTemporaryShopData;
        if (proto.apiSuccess)
        {
            this.f_SendChainRequest();
        }
        else
        {
            Debug.LogWarning("Get temporary shop list Error!!!");
            this.f_ProcChainCallback(false);
        }
    }

    private void f_RecvCallback_ResetTemporaryShopData(Protocol.NetworkRecvData _recv)
    {
        ProtocolShop.RecvResetTemporaryShopData proto = _recv as ProtocolShop.RecvResetTemporaryShopData;
        if (proto.apiSuccess)
        {
            player.jewel_data.free_jewel_count = proto.jewel_data.free_jewel_count;
            player.jewel_data.paid_jewel_count = proto.jewel_data.paid_jewel_count;
            this.f_UpdateHeaderUI(false, true, true, false);
        }
    }

    private void f_RecvCallback_ShopBuyItem(Protocol.NetworkRecvData _recv)
    {
        ProtocolShop.RecvShopBuyItem proto = _recv as ProtocolShop.RecvShopBuyItem;
        if (proto.apiSuccess)
        {
            // The coin total before the purchase is kept to measure coins spent.
            int beforeCoin = player.coin;
            this.f_UpdateOyatsuInfo(proto.oyatsus, proto.cacheTime);
            this.f_UpdateItemInfo(proto.items, proto.cacheTime);
            this.f_UpdateCharacterInfo(proto.characters, proto.cacheTime);

            if (proto.coin_data != null)
            {
                player.coin_data.free_coin_count = proto.coin_data.free_coin_count;
                player.coin_data.paid_coin_count = proto.coin_data.paid_coin_count;
            }
            if ( proto.jewel_data != null )
            {
                player.jewel_data.free_jewel_count = proto.jewel_data.free_jewel_count;
                player.jewel_data.paid_jewel_count = proto.jewel_data.paid_jewel_count;
            }

            if ( proto.medal_data != null )
            {
                player.medal_data.medal_count = proto.medal_data.medal_count;
            }

            this.f_UpdateHeaderUI(false, true, true, false);

            this.f_UpdateDailyAchievementCount(AchievementDB.DailyType.PurchaseShop, 1);
            // UseCoin is counted only when coins decreased; purchases paid by other means add
            // nothing.
            if (0 < beforeCoin - player.coin)
			{
                this.f_UpdateDailyAchievementCount(AchievementDB.DailyType.UseCoin, beforeCoin - player.coin);
            }

            this.f_UpdateAchievement(null);
        }
    }

    // 実績リストを受信後処理
    private void f_RecvCallback_AchievementList(Protocol.NetworkRecvData _recv)
    {
        ProtocolAchievement.RecvAchievementList proto = _recv as ProtocolAchievement.RecvAchievementList;
        if (proto.apiSuccess)
        {
            // Both achievement dictionaries are replaced, each entry loading its master rows
            // before being stored.
            dicAchievement.Clear();
            for (int index = 0; index < proto.achievements.Length; ++index)
            {
                AchievementInfo info = proto.achievements[index];
                info.f_CalculateParam();
                dicAchievement[info.achievement_id] = info;
            }

            dicDailyAchievement.Clear();
            for (int index = 0; index < proto.daily_achievements.Length; ++index)
            {
                DailyAchievementInfo info = proto.daily_achievements[index];
                info.f_CalculateParam();
                dicDailyAchievement[info.achievement_id] = info;
            }

            // Progress and badge are recomputed over the new sets before the chain advances.
            f_UpdateAchievement(null);
            f_UpdateDailyAchievement(null);
            this.f_SendChainRequest();
        }
        else
        {
            Debug.LogWarning("Get achievement list Error!!!");
            this.f_ProcChainCallback(false);
        }
    }

    // 実績レポートを受信後処理
    private void f_RecvCallback_ReportAchievement(Protocol.NetworkRecvData _recv)
    {
        ProtocolAchievement.RecvReportAchievement proto = _recv as ProtocolAchievement.RecvReportAchievement;
        if (proto.apiSuccess)
        {
            // クリア分を削除、次分を追加
            for (int index = 0; index < proto.achievements.Length; ++index)
            {
                // Cleared achievements are removed; the reply's next achievements are added in the
                // loop below.
                AchievementInfo info = proto.achievements[index];
                dicAchievement.Remove(info.achievement_id);
                info.f_CalculateParam();
                // バッジ情報変更
                GeneralRoot.hud.present.SetBadge(true);
            }
            for (int index = 0; index < proto.next_achievements.Length; ++index)
            {
                // Follow-up achievements load their rows once stored.
                AchievementInfo info = proto.next_achievements[index];
                dicAchievement[info.achievement_id] = info;
                info.f_CalculateParam();
            }

            f_UpdateAchievement(null);
        }
    }

    // 日課実績レポートを受信後処理
    private void f_RecvCallback_ReportDaily(Protocol.NetworkRecvData _recv)
    {
        ProtocolAchievement.RecvReportDaily proto = _recv as ProtocolAchievement.RecvReportDaily;
        if (proto.apiSuccess)
        {
            // クリア分を削除、次分を追加
            for (int index = 0; index < proto.daily_achievements.Length; ++index)
            {
                DailyAchievementInfo info = proto.daily_achievements[index];
                dicDailyAchievement.Remove(info.achievement_id);
                info.f_CalculateParam();
                // バッジ情報変更
                GeneralRoot.hud.present.SetBadge(true);
            }
            for (int index = 0; index < proto.next_daily_achievements.Length; ++index)
            {
                DailyAchievementInfo info = proto.next_daily_achievements[index];
                dicDailyAchievement[info.achievement_id] = info;
                info.f_CalculateParam();
            }

            f_UpdateDailyAchievement(null);
        }
    }

    /// <summary>
    /// Receives the whole friend achievement dictionary after a reply.
    /// </summary>
    public delegate void RecvFriendAchiement(Dictionary<int, FriendAchievementInfo> _dicFriendAchievement);

    private void RequestFriendAchievement(RecvFriendAchiement _callback)
    {
        // Only one callback waits at a time; a second request before the reply replaces it.
        this.callbackFriendAchievement = _callback;
        NetworkManager.f_Request(new ProtocolAchievement.SendFriendAchievementList());
    }

    // フレンド実績リストを受信後処理
    private void f_RecvCallback_FriendAchievementList(Protocol.NetworkRecvData _recv)
    {
        ProtocolAchievement.RecvFriendAchievementList proto = _recv as ProtocolAchievement.RecvFriendAchievementList;
        if (proto.apiSuccess)
        {
            dicFriendAchievement.Clear();
            for (int index = 0; index < proto.friend_achievements.Length; ++index)
            {
                FriendAchievementInfo info = proto.friend_achievements[index];
                info.f_CalculateParam();
                dicFriendAchievement[info.friend_seq_num] = info;
            }
            // The one-shot callback runs with the refreshed dictionary and is then cleared.
            if(this.callbackFriendAchievement != null)
            {
                this.callbackFriendAchievement.Invoke(dicFriendAchievement);
                this.callbackFriendAchievement = null;
            }
            // Advances the chain when this reply belongs to one; outside a chain the call returns
            // at once.
            this.f_SendChainRequest();
        }
        else
        {
            Debug.LogWarning("Get achievement list Error!!!");
            this.f_ProcChainCallback(false);
        }
    }

    // フレンド実績チャレンジを受信後処理
    private void f_RecvCallback_ChallengeFriendAchievement(Protocol.NetworkRecvData _recv)
    {
        ProtocolAchievement.RecvChallengeFriendAchievement proto = _recv as ProtocolAchievement.RecvChallengeFriendAchievement;
        if (proto.apiSuccess)
        {
            // A successful challenge counts one daily FriendAchieve.
            this.f_UpdateDailyAchievementCount(AchievementDB.DailyType.FriendAchieve, 1);
        }
        else
        {
            Debug.LogWarning("Get achievement list Error!!!");
        }
    }

    private void f_RecvCallback_LibraryMarunekoList(Protocol.NetworkRecvData _recv)
    {
        ProtocolItem.RecvLibraryMarunekoList proto = _recv as ProtocolItem.RecvLibraryMarunekoList;
        if (proto.apiSuccess)
        {
            // Maruneko entries are merged, and accessTime becomes the next request's update time.
            for (int index = 0; index < proto.marunekoInfos.Length; ++index)
            {
                LibraryMarunekoInfo info = proto.marunekoInfos[index];
                info.f_CalculateParam();
                dicLibraryMaruneko[info.maruneko_id] = info;
            }
            // 最終更新時間
            this.lastTimeLibraryMaruneko = proto.accessTime;
            this.f_SendChainRequest();
        }
        else
        {
            Debug.LogWarning("Get Library Maruneko list Error!!!");
            this.f_ProcChainCallback(false);
        }
    }
    private void f_RecvCallback_LibraryCharacterList(Protocol.NetworkRecvData _recv)
    {
        ProtocolChara.RecvLibraryCharacterList proto = _recv as ProtocolChara.RecvLibraryCharacterList;
        if (proto.apiSuccess)
        {
            // Library characters are merged by character_id.
            for (int index = 0; index < proto.charaInfos.Length; ++index)
            {
                LibraryCharacterInfo info = proto.charaInfos[index];
                dicLibraryCharacter[info.character_id] = info;
            }
            this.f_SendChainRequest();
        }
        else
        {
            Debug.LogWarning("Get Library Character list Error!!!");
            this.f_ProcChainCallback(false);
        }
    }
    private void f_RecvCallback_LibraryMatonekoList(Protocol.NetworkRecvData _recv)
    {
        ProtocolChara.RecvLibraryMatonekoList proto = _recv as ProtocolChara.RecvLibraryMatonekoList;
        if (proto.apiSuccess)
        {
            // The matoneko library is replaced, then achievements are refreshed since their totals
            // may have changed.
            dicLibraryMatoneko.Clear();
            for (int index = 0; index < proto.matonekoInfos.Length; ++index)
            {
                LibraryMatonekoInfo info = proto.matonekoInfos[index];
                dicLibraryMatoneko[info.matoneko_id] = info;
            }
            this.f_UpdateAchievement(null);
            this.f_SendChainRequest();
        }
        else
        {
            Debug.LogWarning("Get Library Matoneko list Error!!!");
            this.f_ProcChainCallback(false);
        }
    }

    private void f_RecvCallback_GachaPlay(Protocol.NetworkRecvData _recv)
    {
        ProtocolGacha.RecvGachaPlay proto = _recv as ProtocolGacha.RecvGachaPlay;
        if (proto.apiSuccess)
        {
            // Currency counts are written into the existing sections before the prizes are
            // applied.
            player.jewel_data.paid_jewel_count = proto.jewelData.paid_jewel_count;
            player.jewel_data.free_jewel_count = proto.jewelData.free_jewel_count;
            player.coin_data.paid_coin_count = proto.coinData.paid_coin_count;
            player.coin_data.free_coin_count = proto.coinData.free_coin_count;

            this.f_UpdateItemInfo(proto.itemInfos, proto.cacheTime);
            this.f_UpdateCharacterInfo(proto.charaInfos, proto.cacheTime);
            this.f_UpdateOyatsuInfo(proto.oyatsuInfos, proto.cacheTime);

            // Each prize counts as one daily Gacha play, e.g. a ten-prize draw adds 10.
            this.f_UpdateDailyAchievementCount(AchievementDB.DailyType.Gacha, proto.prize.Length);
            this.f_UpdateAchievement(null);
            this.f_UpdateHeaderUI(false, true, true, false);
        }
    }

    // イベントリストを受信後処理
    private void f_RecvCallback_EventList(Protocol.NetworkRecvData _recv)
    {
        ProtocolEvent.RecvEventList proto = _recv as ProtocolEvent.RecvEventList;
        if (proto.apiSuccess)
        {
            this.f_SendChainRequest();
        }
        else
        {
            Debug.LogWarning("Get Event list Error!!!");
            this.f_ProcChainCallback(false);
        }
    }

    private void f_RecvCallback_GrowAccept(Protocol.NetworkRecvData _recv)
    {
        ProtocolEvent.RecvGrowAccept proto = _recv as ProtocolEvent.RecvGrowAccept;
        if (proto.apiSuccess)
        {
            //キャラクター情報更新
            this.f_UpdateCharacterInfo(proto.charaInfos, proto.cacheTime);
        }
    }

    // シューティング終了通知
    private void f_RecvCallback_EndGrowthShooting(Protocol.NetworkRecvData _recv)
    {
        // Same updates as the normal end of a run, without the server time, boss count or
        // achievement refresh.
        ProtocolQuest.RecvEndGrowthShooting proto = _recv as ProtocolQuest.RecvEndGrowthShooting;
        if (proto.apiSuccess)
        {
            // もう一度init情報を更新
            this.playerInfo.f_UpdatePlayerInfo(proto.player);
            this.playerInfo.f_CalculateParam();
            this.f_UpdateHeaderUI(true, true, true, true);

            if (proto.oyatsuInfos != null)
            {    //お菓子所持数更新
                this.f_UpdateOyatsuInfo(proto.oyatsuInfos, proto.cacheTime);
            }
            if (proto.characterInfos != null)
            {    // キャラクター情報更新
                this.f_UpdateCharacterInfo(proto.characterInfos, proto.cacheTime);
            }
            if (proto.isClear > 0)
            {
                this.f_UpdateDailyAchievementCount(AchievementDB.DailyType.StageClear, 1);
            }
            this.f_UpdateDailyAchievementCount(AchievementDB.DailyType.ScoreTotal, proto.score);
        }
    }

    // お宝シューティング開始通知
    private void f_RecvCallback_StartBattleShooting(Protocol.NetworkRecvData _recv)
    {
        // Battle runs refresh the player sections; start updates hearts, end updates the whole
        // header.
        ProtocolBattle.RecvStartShooting proto = _recv as ProtocolBattle.RecvStartShooting;
        if (proto.apiSuccess)
        {
            // もう一度init情報を更新
            this.playerInfo.f_UpdatePlayerInfo(proto.player);
            this.playerInfo.f_CalculateParam();
            this.f_UpdateHeaderUI(false, false, false, true);
        }
    }

    // お宝シューティング終了通知
    private void f_RecvCallback_EndBattleShooting(Protocol.NetworkRecvData _recv)
    {
        ProtocolBattle.RecvEndShooting proto = _recv as ProtocolBattle.RecvEndShooting;
        if (proto.apiSuccess)
        {
            // もう一度init情報を更新
            this.playerInfo.f_UpdatePlayerInfo(proto.player);
            this.playerInfo.f_CalculateParam();
            this.f_UpdateHeaderUI(true, true, true, true);
        }
    }

    /// <summary>
    /// Builds a friend entry from a pending request; status 0 marks it live and unread messages
    /// start at 0.
    /// </summary>
    private FriendInfo CreateFriendInfo(FriendRequestInfo _request, int _friendSeq)
    {
        FriendInfo info = new FriendInfo();
        info.friend_seq_num = _friendSeq;
        info.friend_type = _request.friend_type;
        info.status = 0;
        info.open_user_id = _request.open_user_id;
        info.user_name = _request.user_name;
        info.profile_character_id = _request.profile_character_id;
        info.user_level = _request.user_level;
        info.last_login_time = _request.last_login_time;
        info.unread_message_count = 0;

        return info;
    }

    /// 一時的な再シーケンス通信終了処理<summary>
    /// 一時的な再シーケンス通信終了処理
    /// </summary>
    /// <param name="_result">通信結果</param>
    private void f_ProcChainCallback(bool _result)
    {
        //ロード表示中なら終了を出す
        if (this.networkLoading && this.nowLoading)
        {
            // Closes the overlay opened by f_SendChainRequest and re-enables other network use.
            this.nowLoading = false;
            NetworkManager.enablePerform = true;
            GeneralRoot.foreground.f_NowLoading(false, 250f, -550f);
        }

        if (this.loadCallback != null)
        {
            // The callback is cleared before it is invoked, so a late failure from the same chain
            // cannot report a second time, and a sequence that the callback starts keeps its own.
            System.Action<bool> callback = this.loadCallback;
            this.loadCallback = null;
            callback.Invoke(_result);
        }
    }

    #endregion - GlobalValue -
}
