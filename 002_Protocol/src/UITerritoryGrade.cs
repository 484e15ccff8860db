/*
 * Shows a stage's territory grade as a number beside a ring gauge that tracks progress through the
 * current grade's score band, and animates that gauge rising. SetTerritory draws the resting state
 * from PlayerData and TourDB. Each Start method clears isFinished and launches a coroutine that
 * sets it again once its main animation ends, so callers can poll isFinished to wait. The
 * coroutines all drive the same gauge, grade number and rank-up effect objects. CountUpTerritory
 * sets isFinished a second before it stops its particles.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Extra.UI;
using UnityEngine.Events;

public class UITerritoryGrade : MonoBehaviour
{
    // Public

    public bool isFinished { get; private set; }

    public UITorusGauge gauge;
    public ImageValue   territoryGrade;
    public NullImage    buttonNullImage;
    public Image        buttonImage;
    public GameObject   effectTerritoryGradeUp;
    public ImageValue   effectTerritoryGrade;
    public GameObjectList effectGaugeList;
    public GameObject effectGaugeUpWhite;

    void Start()
    {
    }

    public void SetTerritory(int _stageID, int _score, int _index = 0)
    {
        // Clearing every ring first keeps rings at other indices from holding old fills.
        gauge.ResetGauges();
        SetGauge(_stageID, _score, _index);
    }

    public void SetEnableButton(bool _isEnable)
    {
        // Turning off the raycast target and the image together hides the button and stops it from
        // taking taps.
        buttonNullImage.raycastTarget = _isEnable;
        buttonImage.enabled = _isEnable;
    }

    public void SetTerritoryGradeGauge(int _territoryGrade, float _gaugeValue, int _index = 0)
    {
        // Only the fill is set here; the ring's start offset keeps its previous value.
        gauge.SetValue(_gaugeValue, _index);
        territoryGrade.value = _territoryGrade;
    }

    public void StartCountUpGauge(float _fromValue, float _toValue, float _time, int _index = 0)
    {
        isFinished = false;
        StartCoroutine(CountUpGauge(_fromValue, _toValue, _time, _index));
    }

    public void StartCountUpFirstClear(float _time, int _index = 0)
    {
        isFinished = false;
        StartCoroutine(CountUpFirstClear(_time, _index));
    }
    
    public void StartCountUpTerritory(int _stageID, int _fromScore, int _toScore, float _time, int _index = 0)
    {
        isFinished = false;
        StartCoroutine(CountUpTerritory(_stageID, _fromScore, _toScore, _time, _index));
    }

    private void SetGauge(int _stageID, int _score, int _index)
    {
        PlayerData.StageInfo _stageInfo = PlayerData.f_GetStageInfo(_stageID);
        var _db = TourDB.f_GetStageTerritoryGradeByStageID(_stageID, _score);
        // The grade and fill show as 0 when there is no grade band for the score, no stage info,
        // or a stage status below 2.
        if (_db == null || _stageInfo == null || _stageInfo.status < 2)
        {
            gauge.SetValue(0f, 0f, _index);
            territoryGrade.value = 0;
            return;
        }
        // The fill starts at offset 0 and covers the fraction of the band that has been reached.
        gauge.SetValue(0f, GaugeValue(_db, _score), _index);
        territoryGrade.value = _db.territory_grade;
    }

    private static float GaugeValue(TourDB.StageTerritoryGrade _db, int _score)
    {
        // Returns the fraction of the grade band that the score has reached, clamped to 0..1, and
        // a band whose upper score is not above its lower one counts as full. For example, with a
        // band of 1000 to 3000, a score of 2500 gives 1500 / 2000 = 0.75 and a score of 500 gives
        // 0.
        int _gaugeDistance = _db.to_total_score - _db.from_total_score;
        float _gaugeValue = 1;
        if (_gaugeDistance > 0)
        {
            _gaugeValue = Mathf.Clamp01(((float)_score - _db.from_total_score) / ( (float)_gaugeDistance) );
        }
        return _gaugeValue;
    }

    private IEnumerator CountUpFirstClear(float _time, int _index)
    {
        // Fills the ring from 0 to 1 over _time seconds, then plays the rank-up effect and ends
        // with grade 1 shown and the ring emptied.
        float _currentTime = 0;
        float _countUpTime = _time;
        float _fromValue = 0;
        float _toValue = 1;

        // The particle ring's Z rotation follows the fill at -360 degrees per full gauge, so a
        // fill of 0.25 turns it to -90 degrees.
        effectGaugeList.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -360 * _fromValue));
        // The effect picked from the list is the one named by the gauge index.
        effectGaugeList.Change(_index.ToString());
        effectGaugeUpWhite.SetActive(true);

        // Progress advances by frame time after each frame is drawn, so the last pass through the
        // loop sets a value below the end.
        while (_currentTime < _countUpTime)
        {
            float _t = _currentTime / _countUpTime;
            float _value = Mathf.Lerp(_fromValue, _toValue, _t);
            gauge.SetValue(_value, _index);

            effectGaugeList.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -360 * _value));

            yield return new WaitForEndOfFrame();
            _currentTime += Time.deltaTime;
        }
        // This sets the exact end value that the loop stops short of.
        gauge.SetValue(_toValue, _index);

        effectGaugeList.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -360 * _toValue));

        effectTerritoryGradeUp.SetActive(true);
        AudioManager.f_PlaySE("Rankup");

        // The rank-up effect plays for half a second. The grade number is then swapped for a
        // scaled-in copy for another half second before the plain number returns.
        yield return new WaitForSeconds(0.5f);

        territoryGrade.value = 1;
        territoryGrade.gameObject.SetActive(false);
        effectTerritoryGrade.value = 1;
        effectTerritoryGrade.gameObject.SetActive(true);
        effectTerritoryGrade.GetComponent<ScaleTween>().Play();

        gauge.SetValue(0f, _index);

        effectGaugeList.Change("None");
        effectGaugeUpWhite.SetActive(false);

        yield return new WaitForSeconds(0.5f);

        effectTerritoryGradeUp.SetActive(false);
        effectTerritoryGrade.gameObject.SetActive(false);
        territoryGrade.gameObject.SetActive(true);

        isFinished = true;
    }
    
    private IEnumerator CountUpGauge(float _fromValue, float _toValue, float _time, int _index)
    {
        float _currentTime = 0;
        // The duration scales with the distance to cover: a full 0 to 1 sweep takes _time, and 0.2
        // to 0.7 takes half of that. When _toValue is not above _fromValue, the loop is skipped
        // and the end value is set at once.
        float _countUpTime = _time * (_toValue - _fromValue);

        while (_currentTime < _countUpTime)
        {
            float _t = _currentTime / _countUpTime;
            float _value = Mathf.Lerp(_fromValue, _toValue, _t);
            gauge.SetValue(_value, _index);
            yield return new WaitForEndOfFrame();
            _currentTime += Time.deltaTime;
        }
        gauge.SetValue(_toValue, _index);

        isFinished = true;
    }

    private IEnumerator CountUpTerritory(int _stageID, int _fromScore, int _toScore, float _time, int _index)
    {
        // Walks each grade from the one holding _fromScore to the one holding _toScore, filling
        // the ring through each band in turn and playing the rank-up effect between grades. These
        // lookups are used without null checks, so both scores must fall inside a grade band and
        // the stage must have at least one grade.
        var _fromGradeDB = TourDB.f_GetStageTerritoryGradeByStageID(_stageID, _fromScore);
        var _toGradeDB = TourDB.f_GetStageTerritoryGradeByStageID(_stageID, _toScore);
        var _allGradeDB = TourDB.f_GetStageTerritoryGradeAllByStageID(_stageID);

        // The highest grade is read from the last entry, which relies on the all-grades list being
        // ordered by grade.
        int _maxGrade = _allGradeDB[_allGradeDB.Length - 1].territory_grade;

        for (int i = _fromGradeDB.territory_grade; i <= _toGradeDB.territory_grade; i++)
        {
            var _gradeDB = TourDB.f_GetStageTerritoryGradeByStageIDGrade(_stageID, i);

            // Only the first grade starts mid-band and only the last ends mid-band; grades in
            // between run their whole band. For example, going from 2500 in a band of 1000 to 3000
            // up to 3500 in a band of 3000 to 5000 fills from 0.75 to 1, ranks up, and then fills
            // from 0 to 0.25.
            int _startScore = (i == _fromGradeDB.territory_grade) ? _fromScore : _gradeDB.from_total_score;
            int _endScore = (i == _toGradeDB.territory_grade) ? _toScore : _gradeDB.to_total_score;

            // A grade with equal from and to scores shows as full here; those are expected only
            // as the top grade, which the break below handles.
            float _startValue = GaugeValue(_gradeDB, _startScore);
            float _endValue = GaugeValue(_gradeDB, _endScore);

            // ゲージアニメーション
            float _currentTime = 0;
            // Uses the same time scale as CountUpGauge, so one whole band takes _time seconds.
            float _countUpTime = _time * (_endValue - _startValue);

            effectGaugeList.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -360 * _startValue));
            effectGaugeList.Change(_index.ToString());
            effectGaugeUpWhite.SetActive(true);

            while (_currentTime < _countUpTime)
            {
                float _t = _currentTime / _countUpTime;
                float _value = Mathf.Lerp(_startValue, _endValue, _t);
                gauge.SetValue(_value, _index);

                effectGaugeList.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -360 * _value));

                yield return new WaitForEndOfFrame();
                _currentTime += Time.deltaTime;
            }
            gauge.SetValue(_endValue, _index);

            effectGaugeList.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -360 * _endValue));

            // 陣地ランクアップ
            if (i != _toGradeDB.territory_grade)
            {
                // The rank-up plays only between grades, never after the target grade.
                bool _isBreak = false;
                effectTerritoryGradeUp.SetActive(true);
                AudioManager.f_PlaySE("Rankup");

                yield return new WaitForSeconds(0.5f);

                territoryGrade.value = i + 1;
                territoryGrade.gameObject.SetActive(false);
                effectTerritoryGrade.value = i + 1;
                effectTerritoryGrade.gameObject.SetActive(true);
                effectTerritoryGrade.GetComponent<ScaleTween>().Play();

                // The ring is emptied for the next grade unless the new grade is the highest and
                // its band has equal lower and upper scores. In that case the loop ends after the
                // effect and the ring stays full.
                if (i + 1 < _maxGrade)
                {
                    gauge.SetValue(0f, _index);
                }
                else if (_allGradeDB[_allGradeDB.Length - 1].from_total_score != _allGradeDB[_allGradeDB.Length - 1].to_total_score)
                {
                    gauge.SetValue(0f, _index);
                }
                else
                {
                    _isBreak = true;
                }
                effectGaugeList.Change("None");
                effectGaugeUpWhite.SetActive(false);

                yield return new WaitForSeconds(0.5f);

                effectTerritoryGradeUp.SetActive(false);
                effectTerritoryGrade.gameObject.SetActive(false);
                territoryGrade.gameObject.SetActive(true);

                if (_isBreak == true)
                {
                    break;
                }
            }
        }
        
        // isFinished is set before the one-second tail, so a caller waiting on it can move on
        // while the particle emission is still being wound down.
        isFinished = true;

        yield return new WaitForSeconds(1f);
        // An emission rate of 0 stops new particles from being emitted, while particles already
        // alive finish their lifetime.
        var _emission = effectGaugeList.Get(_index.ToString()).GetComponent<ParticleSystem>().emission;
        _emission.rate = new ParticleSystem.MinMaxCurve(0);

        effectGaugeUpWhite.SetActive(false);
        var _emissionWhite = effectGaugeUpWhite.GetComponent<ParticleSystem>().emission;
        _emissionWhite.rate = new ParticleSystem.MinMaxCurve(0);
    }
}
