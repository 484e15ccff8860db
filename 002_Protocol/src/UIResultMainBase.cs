/*
 * Shared coroutines for the quest and battle result screens, which subclasses run through
 * StartCoroutine one after another. The experience and high score steps open a dialog through
 * scene.dialogManager and wait frame by frame for isClosed; the experience steps can then run a
 * tutorial scenario and wait for its callback. The hit-rate and combo steps count a value up on
 * screen. When the scene reports a bonus, they play a bonus effect and count the score up through
 * ScoreCountUp. The combo step starts from the score plus the hit-rate bonus, so it follows the
 * hit-rate step. SetSkip makes every count-up jump straight to its end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Extra.UI;

/// <summary>
/// リザルトのベースクラス
/// クエストとバトルで使う
/// </summary>
public class UIResultMainBase : MonoBehaviour
{
    // スライドの速さ.
    protected const float countUpTime = 0.3f;
    // 待ち時間.
    protected const float waitTime = 0.0f;
    // ボーナスアニメの待ち時間.
    protected const float waitTimeBonusAnime = 0.7f;

    /// <summary> 設定済みフラグ </summary>
    public bool isFinished
    {
        get; protected set;
    }

    /// <summary> シーンクラス </summary>
    public SceneResult scene;
    /// <summary> スキップ判定フラグ </summary>
    protected bool isSkip;

    /// <summary> ボーナス時にドロップして表示するアイテム </summary>
    public List<ProtocolQuest.ItemData> listBonusItem
    {
        get; protected set;
    }

    /// <summary> ボーナス時にドロップして表示するおまけアイテム </summary>
    public List<ProtocolQuest.ItemData> listBonusOmakeItem
    {
        // StartBonusDrop runs its drop only when this list is non-null and has items.
        get; protected set;
    }

    /// <summary> アニメーション中かのフラグ </summary>
    public bool isAction
    {
        // True only while StartBonusDrop waits for the drop animation.
        get; protected set;
    }

    /// <summary> おまけアニメーション中かのフラグ </summary>
    public bool isDispOmake
    {
        get; protected set;
    }

    /// <summary> 演出中にボタン押したら演出スキップ </summary>
    public void SetSkip()
    {
        isSkip = true;
    }

    /// <summary>
    /// エクスペリエンスアップ処理
    /// </summary>
    /// <param name="_addUserExp">加算するユーザ経験値</param>
    protected IEnumerator UserExpUp(int _addUserExp, bool _enableTutorial = false)
    {
        // A zero or negative gain opens no dialog and skips the tutorial as well.
        if (_addUserExp > 0)
        {
            // The stored experience already includes the gain, so it is passed as the end total
            // and the dialog subtracts the gain to find the start.
            int _toExp = PlayerData.player.experience;
            this.scene.dialogManager.OpenUserExpUp(_toExp, _addUserExp, PlayerData.player.profile_id);
            // Polled once per frame, so this coroutine finishes only after the dialog has closed.
            while (!this.scene.dialogManager.isClosed)
            {
                yield return new WaitForEndOfFrame();
            }
            yield return new WaitForSeconds(waitTime);

            if (_enableTutorial)
            {
                // Switched off while the tutorial runs and set back to true in its callback, which
                // is the value the battle sequence holds around these steps.
                GeneralRoot.foreground.blocksRaycastsSub = false;

                bool _isEnd = false;
                // The callback only raises _isEnd; the loop below waits for that flag, so this
                // coroutine does not finish until the scenario calls back.
                GeneralRoot.tutorial.RunScenario(GeneralTutorial.ScenarioId.UserLevelCap, (GeneralTutorial.FinishedRecv _recv) =>
                {
                    GeneralRoot.foreground.blocksRaycastsSub = true;
                    _isEnd = true;
                }, false);

                while (!_isEnd)
                {
                    yield return new WaitForEndOfFrame();
                }
            }
        }
    }

    /// <summary>
    /// キャラエクスペリエンスをアップ処理
    /// </summary>
    /// <param name="_bonusCharacterDatas">ボーナス反映済みキャラ経験値データ</param>
    /// <param name="_characterInfos">クエストやバトル開始前のユーザキャラデータ</param>
    /// <param name="_isGrowthExp">育成経験値の取得表示があるか</param>
    /// <param name="_growthBonusCharacterDatas">ボーナス反映済みの育成経験値データ</param>
    protected IEnumerator CharacterExpUp(ProtocolQuest.CharacterData[] _bonusCharacterDatas, PlayerData.CharacterInfo[] _characterInfos, bool _enableTutorial = false,bool _isGrowthExp = false,ProtocolQuest.CharacterData[] _growthBonusCharacterDatas = null)
    {
        // リザルトでキャラ経験値が増えているかチェック.
        bool _isCharacterExp = false;
        // The dialog opens only if at least one character gained more than zero experience; an
        // empty array opens nothing.
        for (int _i = 0; _i < _bonusCharacterDatas.Length; ++_i)
        {
            if (_bonusCharacterDatas[_i].character_exp > 0)
            {
                _isCharacterExp = true;
                break;
            }
        }

        if (_isCharacterExp)
        {
            scene.dialogManager.OpenCharaExpUp(_bonusCharacterDatas, _characterInfos, _growthBonusCharacterDatas, _isGrowthExp);
            while (!scene.dialogManager.isClosed)
            {
                yield return new WaitForEndOfFrame();
            }
            yield return new WaitForSeconds(waitTime);

            if (_enableTutorial)
            {
                GeneralRoot.foreground.blocksRaycastsSub = false;

                bool _isEnd = false;
                // Same wait pattern as UserExpUp, here with the character level-cap scenario.
                GeneralRoot.tutorial.RunScenario(GeneralTutorial.ScenarioId.TamanekoLevelCap, (GeneralTutorial.FinishedRecv _recv) =>
                {
                    GeneralRoot.foreground.blocksRaycastsSub = true;
                    _isEnd = true;
                }, false);

                while (!_isEnd)
                {
                    yield return new WaitForEndOfFrame();
                }
            }
        }
    }

    /// <summary>
    /// スコアのカウントアップ
    /// </summary>
    /// <param name="_imageValue">スコア</param>
    /// <param name="_fromScore">開始スコア</param>
    /// <param name="_toScore">加算後スコア</param>
    /// <param name="_effectBonusScore">ボーナス時の加算演出</param>
    protected IEnumerator ScoreCountUp(ImageValue _imageValue, int _fromScore, int _toScore, GameObject _effectBonusScore = null)
    {
        // Equal scores do nothing, not even the bonus effect.
        if (_fromScore != _toScore)
        {
            if (_effectBonusScore != null)
            {
                _effectBonusScore.SetActive(true);
            }

            // The score count plays sound; the hit-rate and combo counts pass false.
            yield return StartCoroutine(CountUpImageValue(_imageValue, _fromScore, _toScore, countUpTime, true));
            yield return new WaitForSeconds(waitTime);

            if (_effectBonusScore != null)
            {
                // The extra half second keeps the bonus effect visible after the count ends,
                // before it is hidden.
                yield return new WaitForSeconds(0.5f);
                _effectBonusScore.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 命中率を加算(ImageValue用)
    /// </summary>
    /// <param name="_hitRateValue">命中率</param>
    /// <param name="_bonusEffect">ボーナス演出</param>
    /// <param name="_scoreImageValue">スコア</param>
    /// <param name="_effectBonusStar">命中率 100%時の演出</param>
    /// <param name="_effectBonusScore">ボーナス時の加算演出</param>
    protected IEnumerator HitRateCountUp(ImageValue _hitRateValue, GameObject _bonusEffect, ImageValue _scoreImageValue, GameObject _effectBonusStar = null, GameObject _effectBonusScore = null)
    {
        // Hit rate is hits over shots. With no shots it stays 0, which avoids dividing by zero.
        // Example: 7 hits of 10 give 0.7 and a count from 0 to 70.
        float _hitRate = 0.0f;
        if (ShootingCtx.ballCount > 0)
        {
            _hitRate = (float)ShootingCtx.ballHitCount / (float)ShootingCtx.ballCount;
        }

        if (_hitRate > 0.0f)
        {
            // The int cast truncates, so 2 hits of 3 count to 66, not 67.
            yield return StartCoroutine(CountUpImageValue(_hitRateValue, 0, (int)(_hitRate * 100.0f), countUpTime, false));
            yield return new WaitForSeconds(waitTime);
        }

        // The bonus plays whenever the scene reports one, even when the rate count was skipped
        // because the rate was 0.
        if (scene.hitRateBonusScore > 0)
        {
            _bonusEffect.SetActive(true);
            if (_effectBonusStar != null)
            {
                _effectBonusStar.SetActive(true);
                yield return new WaitForSeconds(1.0f);
                _effectBonusStar.SetActive(false);
            }
            else
            {
                // Without a star effect, the shorter waitTimeBonusAnime wait replaces the 1 s star
                // display.
                yield return new WaitForSeconds(waitTimeBonusAnime);
            }

            // Counts from the base score to the base plus the hit-rate bonus, which is where the
            // combo step starts.
            yield return StartCoroutine(ScoreCountUp(_scoreImageValue, ShootingCtx.score, ShootingCtx.score + scene.hitRateBonusScore, _effectBonusScore));
        }
    }

    /// <summary>
    /// 命中率を加算(Text用)
    /// </summary>
    /// <param name="_hitRateText">命中率</param>
    /// <param name="_bonusEffect">ボーナス演出</param>
    /// <param name="_scoreImageValue">スコア</param>
    /// <param name="_effectBonusStar">命中率 100%時の演出</param>
    /// <param name="_effectBonusScore">ボーナス時の加算演出</param>
    protected IEnumerator HitRateCountUp(Text _hitRateText, GameObject _bonusEffect, ImageValue _scoreImageValue, GameObject _effectBonusStar = null, GameObject _effectBonusScore = null)
    {
        // Same steps as the ImageValue overload, but the rate is written into a Text.
        float _hitRate = 0.0f;
        if (ShootingCtx.ballCount > 0)
        {
            _hitRate = (float)ShootingCtx.ballHitCount / (float)ShootingCtx.ballCount;
        }

        if (_hitRate > 0.0f)
        {
            yield return StartCoroutine(CountUpText(_hitRateText, 0, (int)(_hitRate * 100.0f), countUpTime, false));
            yield return new WaitForSeconds(waitTime);
        }

        if (scene.hitRateBonusScore > 0)
        {
            _bonusEffect.SetActive(true);

            if (_effectBonusStar != null)
            {
                _effectBonusStar.SetActive(true);
                yield return new WaitForSeconds(1.0f);
                _effectBonusStar.SetActive(false);
            }
            else
            {
                yield return new WaitForSeconds(waitTimeBonusAnime);
            }

            yield return StartCoroutine(ScoreCountUp(_scoreImageValue, ShootingCtx.score, ShootingCtx.score + scene.hitRateBonusScore, _effectBonusScore));
        }
    }


    /// <summary>
    /// コンボを加算(ImageValue用)
    /// </summary>
    /// <param name="_comboValue">コンボ</param>
    /// <param name="_bonusEffect">ボーナス演出</param>
    /// <param name="_scoreImageValue">スコア</param>
    /// <param name="_toScore">加算後スコア</param>
    /// <param name="_effectBonusStar">コンボ 100以上時の演出</param>
    /// <param name="_effectBonusScore">ボーナス時の加算演出</param>
    protected IEnumerator ComboCountUp(ImageValue _comboValue, GameObject _bonusEffect, ImageValue _scoreImageValue, int _toScore, GameObject _effectBonusStar = null, GameObject _effectBonusScore = null)
    {
        // Counts from 0 to the combo count in ShootingCtx, without sound.
        if (ShootingCtx.comboCount > 0)
        {
            yield return StartCoroutine(CountUpImageValue(_comboValue, 0, ShootingCtx.comboCount, countUpTime, false));
            yield return new WaitForSeconds(waitTime);
        }

        if (scene.comboBonusScore > 0)
        {
            _bonusEffect.SetActive(true);
            if (_effectBonusStar != null)
            {
                _effectBonusStar.SetActive(true);
                yield return new WaitForSeconds(1.0f);
                _effectBonusStar.SetActive(false);
            }
            else
            {
                yield return new WaitForSeconds(waitTimeBonusAnime);
            }

            // Starts from the score plus the hit-rate bonus and ends at the caller's _toScore.
            yield return StartCoroutine(ScoreCountUp(_scoreImageValue, ShootingCtx.score + scene.hitRateBonusScore, _toScore, _effectBonusScore));
        }
    }

    /// <summary>
    /// コンボを加算(Text用)
    /// </summary>
    /// <param name="_comboText">コンボ</param>
    /// <param name="_bonusEffect">ボーナス演出</param>
    /// <param name="_scoreImageValue">スコア</param>
    /// <param name="_toScore">加算後スコア</param>
    /// <param name="_effectBonusStar">コンボ 100以上時の演出</param>
    /// <param name="_effectBonusScore">ボーナス時の加算演出</param>
    protected IEnumerator ComboCountUp(Text _comboText, GameObject _bonusEffect, ImageValue _scoreImageValue, int _toScore, GameObject _effectBonusStar = null, GameObject _effectBonusScore = null)
    {
        // Same steps as the ImageValue overload, but the combo count is written into a Text.
        if (ShootingCtx.comboCount > 0)
        {
            yield return StartCoroutine(CountUpText(_comboText, 0, ShootingCtx.comboCount, countUpTime, false));
            yield return new WaitForSeconds(waitTime);
        }

        if (scene.comboBonusScore > 0)
        {
            _bonusEffect.SetActive(true);
            if (_effectBonusStar != null)
            {
                _effectBonusStar.SetActive(true);
                yield return new WaitForSeconds(1.0f);
                _effectBonusStar.SetActive(false);
            }
            else
            {
                yield return new WaitForSeconds(waitTimeBonusAnime);
            }

            yield return StartCoroutine(ScoreCountUp(_scoreImageValue, ShootingCtx.score + scene.hitRateBonusScore, _toScore, _effectBonusScore));
        }
    }

    /// <summary>
    /// ハイスコアの表示
    /// </summary>
    /// <param name="_oldHighScore">更新前ハイスコア</param>
    /// <param name="_score">現在のスコア</param>
    /// <param name="_isHighScore">ハイスコア保持が完了しているか. </param>
    /// <param name="_highScoreMode">ハイスコアモード 0：ステージ, 1~キャラID キャラ別</param>
    protected IEnumerator HighScore(int _oldHighScore, int _score, bool _isHighScore, int _highScoreMode)
    {
        // _isHighScore alone decides whether the dialog opens; the two scores are only passed on
        // to it.
        if (_isHighScore)
        {
            this.scene.dialogManager.OpenHighScore(_oldHighScore, _score, _highScoreMode);
            while (!this.scene.dialogManager.isClosed)
            {
                yield return new WaitForEndOfFrame();
            }
            yield return new WaitForSeconds(waitTime);
        }
    }

    /// <summary>
    /// 受け取ったデータをアイテムIDでまとめる
    /// </summary>
    /// <param name="_items">アイテムデータ配列</param>
    /// <returns>まとめたアイテムデータリスト</returns>
    protected List<ProtocolQuest.ItemData> GetGroupingItem(ProtocolQuest.ItemData[] _items)
    {
        // Keyed by item_id, so each id appears once with its counts summed. Example: ids 5, 5, 7
        // with counts 1, 2, 3 give id 5 with 3 and id 7 with 3.
        Dictionary<int, ProtocolQuest.ItemData> _itemDic = new Dictionary<int, ProtocolQuest.ItemData>();

        for (int _i = 0; _i < _items.Length; ++_i)
        {
            if (_itemDic.ContainsKey(_items[_i].item_id))
            {
                // あったらアイテム個数を増やす
                _itemDic[_items[_i].item_id].item_count += _items[_i].item_count;
            }
            else
            {
                // なかったらリストに追加
                ProtocolQuest.ItemData _item = new ProtocolQuest.ItemData();
                _item.item_id = _items[_i].item_id;
                _item.item_count = _items[_i].item_count;

                _itemDic[_items[_i].item_id] = _item;
            }
        }

        return new List<ProtocolQuest.ItemData>(_itemDic.Values);
    }

    /// <summary>
    /// イメージバリューのカウントアップ
    /// </summary>
    /// <param name="_imageValue">イメージバリュー</param>
    /// <param name="_from">カウント開始数</param>
    /// <param name="_to">カウント終了数</param>
    /// <param name="_time">カウントに必要な時間</param>
    /// <param name="_isPlaySE">SEを再生するか</param>
    protected IEnumerator CountUpImageValue(ImageValue _imageValue, int _from, int _to, float _time, bool _isPlaySE)
    {
        // Equal ends just set the final value without animating.
        if (_from == _to)
        {
            _imageValue.value = _to;
            yield break;
        }

        float _currentTime = 0;
        // Starting at 1 makes the first frame play the sound immediately.
        float _seTime = 1.0f;
        // Uses <= so a frame at exactly _time still draws; the value is then forced to _to because
        // the truncating lerp may stop below it. A skip (SetSkip) jumps straight to _to.
        while (_currentTime <= _time && !isSkip)
        {
            if (_seTime >= 0.08333333f)
            {
                if(_isPlaySE)
                {
                    AudioManager.f_PlaySE("Scoreup");
                }
                _seTime = 0;
            }

            // Example: counting 0 to 100 over 0.3 s shows 50 at 0.15 s.
            float _t = _currentTime / _time;
            int _value = (int)Mathf.Lerp(_from, _to, _t);
            _imageValue.value = _value;
            yield return new WaitForEndOfFrame();
            _currentTime += Time.deltaTime;
            _seTime += Time.deltaTime;
        }

        _imageValue.value = _to;
    }

    /// <summary>
    /// テキストのカウントアップ
    /// </summary>
    /// <param name="_text">テキスト</param>
    /// <param name="_from">カウント開始数</param>
    /// <param name="_to">カウント終了数</param>
    /// <param name="_time">カウントに必要な時間</param>
    /// <param name="_isPlaySE">SEを再生するか</param>
    protected IEnumerator CountUpText(Text _text, int _from, int _to, float _time, bool _isPlaySE = false)
    {
        if (_from == _to)
        {
            _text.text = _to.ToString();
            yield break;
        }

        float _currentTime = 0;
        // Same sound throttle as the image version: first frame plays, then at most once per 1/12
        // s. A skip jumps straight to _to, as there.
        float _seTime = 1.0f;
        while (_currentTime <= _time && !isSkip)
        {
            if (_seTime >= 0.08333333f)
            {
                if(_isPlaySE)
                {
                    AudioManager.f_PlaySE("Scoreup");
                }
                _seTime = 0;
            }

            float _t = _currentTime / _time;
            int _value = (int)Mathf.Lerp(_from, _to, _t);
            _text.text = _value.ToString();
            yield return new WaitForEndOfFrame();
            _currentTime += Time.deltaTime;
            _seTime += Time.deltaTime;
        }

        _text.text = _to.ToString();
    }

    /// <summary>
    /// 景品ドロップを開始
    /// </summary>
    /// <param name="_dropScrollView">ドロップアイテム表示先</param>
    /// <param name="_maxCount">1アニメーションの最大アイテム数</param>
    protected IEnumerator StartBonusDrop(ItemScrollView _dropScrollView, int _maxCount)
    {
        // A null or empty extra list ends at once and leaves both flags unchanged.
        if (listBonusOmakeItem != null && 0 < listBonusOmakeItem.Count)
        {
            //チュパチャーレンジカウントアップまで待ってからOPEN
            yield return new WaitForSeconds(countUpTime);

            isAction = true;

            _dropScrollView.RefreshElements();

            // The wait grows by 0.05 s per item, capped at _maxCount. With 30 items and _maxCount
            // 20 it waits 1 s, plus the fixed 1 s below.
            int _count = (listBonusOmakeItem.Count > _maxCount) ? _maxCount : listBonusOmakeItem.Count;
            yield return new WaitForSeconds(_count * 0.05f);
            yield return new WaitForSeconds(1.0f);

            isAction = false;

            // Set only here and never cleared in this class, so it stays true after the drop.
            isDispOmake = true;
        }
    }
}
