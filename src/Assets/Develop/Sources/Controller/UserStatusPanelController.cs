/*
 * Refreshes the status panel's level, experience, money and battery widgets from the
 * UserDataManager and MasterDataManager singletons. Each Update method reads current values and
 * rewrites only its own texts. Both battery updates then recompute the shared gauge from both
 * values. The charge effect starts hidden and is shown for one second by a coroutine the caller
 * must start.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UniFramework.Generic;

/// <summary>
/// ユーザーステータスパネル コントローラー
/// </summary>
public class UserStatusPanelController : MonoBehaviour {

    /// <summary>
    /// レベルテキスト
    /// </summary>
    public Text levelText;

    /// <summary>
    /// 経験値テキスト
    /// </summary>
    public Text expText;

    /// <summary>
    /// 経験値ゲージ
    /// </summary>
    public Image expGauge;

    /// <summary>
    /// 現在バッテリーテキスト
    /// </summary>
    public Text currentBatteryText;

    /// <summary>
    /// 最大バッテリーテキスト
    /// </summary>
    public Text maxBatteryText;

    /// <summary>
    /// バッテリーゲージ
    /// </summary>
    public Image batteryGauge;

    /// <summary>
    /// 所持金テキスト
    /// </summary>
    public Text moneyText;

    /// <summary>
    /// バッテリー充電エフェクト
    /// </summary>
    public GameObject batteryChargeEffect;

    /// <summary>
    /// レベル表示フォーマット
    /// </summary>
    private readonly string LEVEL_FORMAT = "Lv.{0}";

    /// <summary>
    /// 経験値表示フォーマット
    /// </summary>
    private readonly string EXP_FORMAT = "{0}/{1}";

    /// <summary>
    /// Start
    /// </summary>
    private void Start() {
        // 充電エフェクトは充電時のみ表示
        this.batteryChargeEffect.SetActive(false);
    }

    /// <summary>
    /// ユーザー経験値UI更新
    /// </summary>
    public void UpdateUserExpUI() {
        // Level and exp are read fresh on every call; nothing is cached in this panel.
        var level = SingletonMonoBehaviour<UserDataManager>.Instance.GetLevel();
        var exp = SingletonMonoBehaviour<UserDataManager>.Instance.GetExp();

        // 最大レベルのときは、ひとつ前のレベルの要求経験値で満タン表示（UserDataManager.UpdateExp 参照）
        var neededExp = SingletonMonoBehaviour<MasterDataManager>.Instance.IsLevelMax(level)
            ? SingletonMonoBehaviour<MasterDataManager>.Instance.GetNeededExp(level - 1)
            : SingletonMonoBehaviour<MasterDataManager>.Instance.GetNeededExp(level);

        // For exp 30 and needed 100 the text reads "30/100".
        this.expText.text = string.Format(this.EXP_FORMAT, exp, neededExp);
        // The gauge is the exp/needed ratio clamped to 0..1: 30/100 gives 0.3, and at max level
        // exp equal to the previous level's requirement fills it. A needed value of 0 gives an
        // empty gauge instead of a division by zero.
        this.expGauge.fillAmount = (neededExp > 0) ? Mathf.Clamp01((float)exp / neededExp) : 0f;
    }

    /// <summary>
    /// ユーザーレベルUI更新
    /// </summary>
    public void UpdateUserLevelUI() {
        // For level 7 the text reads "Lv.7".
        this.levelText.text = string.Format(this.LEVEL_FORMAT, SingletonMonoBehaviour<UserDataManager>.Instance.GetLevel());
    }

    /// <summary>
    /// ユーザー資産UI更新
    /// </summary>
    public void UpdateUserAssetsUI() {
        this.moneyText.text = SingletonMonoBehaviour<UserDataManager>.Instance.GetMoneyAmount().ToString();
    }

    /// <summary>
    /// ユーザー現在バッテリーUI更新
    /// </summary>
    public void UpdateUserCurrentBatteryUI() {
        this.currentBatteryText.text = SingletonMonoBehaviour<UserDataManager>.Instance.GetCurrentBattery().ToString();
        // The gauge depends on both current and max battery, so it is redrawn whichever of them
        // changed.
        this.UpdateBatteryGauge();
    }

    /// <summary>
    /// ユーザー最大バッテリーUI更新
    /// </summary>
    public void UpdateUserMaxBatteryUI() {
        this.maxBatteryText.text = SingletonMonoBehaviour<UserDataManager>.Instance.GetMaxBattery().ToString();
        this.UpdateBatteryGauge();
    }

    /// <summary>
    /// バッテリーゲージ更新
    /// </summary>
    private void UpdateBatteryGauge() {
        var maxBattery = SingletonMonoBehaviour<UserDataManager>.Instance.GetMaxBattery();
        var currentBattery = SingletonMonoBehaviour<UserDataManager>.Instance.GetCurrentBattery();
        // The float cast keeps the fraction: current 45 of max 60 gives 0.75 rather than integer
        // 0.
        this.batteryGauge.fillAmount = (float)currentBattery / maxBattery;
    }

    /// <summary>
    /// バッテリー充電演出
    /// </summary>
    /// <returns>コルーチン</returns>
    public IEnumerator PlayBatteryChargeEffect() {
        // The sound starts when the coroutine starts, alongside the effect, not after the wait.
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SEIndex.ChargeBattery1);

        this.batteryChargeEffect.SetActive(true);
        // WaitForSeconds counts scaled game time, so the effect stays visible for one second of
        // game time.
        yield return new WaitForSeconds(1f);
        this.batteryChargeEffect.SetActive(false);
    }
}
