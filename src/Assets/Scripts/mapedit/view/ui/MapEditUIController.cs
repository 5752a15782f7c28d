/*
 * Drives the map editor's on-screen UI. It builds a palette of placeable map object buttons from
 * the current area's master data, filtered by edit mode. It opens and closes the data-control and
 * edit-mode menus with short DOTween X-scale tweens. It also shows done, confirm and error popups.
 * The scene controller supplies the area, map id and mode, and it receives palette clicks. Menu
 * state lives in panelAppear, panelTweener and the two menu button images: OnClickPanelButton sets
 * the images before DoScalePanel toggles a panel, and a finished close resets them. Popup
 * callbacks stay in fields until OK, yes or no closes the popup.
 */
using DG.Tweening;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class MapEditUIController : MonoBehaviour
{
    public MapEditSceneController sceneController; // マップ編集シーンコントローラ

    // パネル見た目系
    public Transform dataControlPanel; // データ操作パネル
    public Transform editModePanel; // 編集モードパネル
    public GameObject totalRubbleCountPanel; // ガレキ総数表示パネル
    public GameObject editOptionPanel; // 編集オプションパネル
    public GameObject connectionPanel; // 接続設定パネル
    public GameObject unconnectionPanel; // 未接続設定パネル
    public GameObject loadSplitMapPanel; // 読込パネル
    public GameObject noEntryPanel; // 通れない場所パネル
    public GameObject startPointPanel; // 始まりの場所パネル
    public GameObject heightPanel; // 高さパネル

    /// <summary>
    /// Flipped in each menu tween's OnStart, so it holds the state the running or last tween moves
    /// toward. One flag serves both menus because only one menu can be open at a time.
    /// </summary>
    private bool panelAppear = false; // ポップアップ表示フラグ
    /// <summary>
    /// Non-null while a menu tween exists. OnClickPanelButton checks it to ignore presses during an
    /// animation, and the tween's OnComplete sets it back to null.
    /// </summary>
    private Tweener panelTweener = null; // ポップアップTweener

    /// <summary>
    /// The values match the integer buttonId that UI buttons pass to OnClickPanelButton; any other
    /// id is ignored there.
    /// </summary>
    private enum ButtonType // メニューボタン種別
    {
        DataControl = 1, // データ操作
        EditMode = 2, // 編集モード
    }

    public Image dataControlButtonImage; // データ操作ボタンImageコンポーネント
    public Image editModeButtonImage; // 編集モードボタンImageコンポーネント
    /// <summary>
    /// Set by OnClickPanelButton and reset to null when a menu finishes closing in DoScalePanel.
    /// </summary>
    private Image selectedMenuButtonImage; // 選択中のメニューボタンImageコンポーネント
    private Image unselectedMenuButtonImage; // 選択されていないメニューボタンImageコンポーネント
    public Text totalRubbleCountText; // ガレキ総数Textコンポーネント
    public Image selectedObjectImage; // 選択中のオブジェクトImageコンポーネント
    public Text selecedObjectIdText; // 選択中のオブジェクトIdテキスト
    public Image eraserImage; // 消しゴムImageコンポーネント
    public Transform mapObjectScrollParent; // オブジェクト配置用Scrollの親Transform
    public GameObject mapObjectScrollPrefab; // オブジェクト配置用Scrollプレハブ
    public GameObject mapObjectButtonPrefab; // オブジェクト配置用ボタンプレハブ
    public GameObject popup; // ポップアップ
    public Transform popupPanel; // ポップアップパネルのTransformコンポーネント
    public Text popupMessage; // ポップアップメッセージ
    public GameObject doneButtonSet; // 完了ボタンのセット
    public GameObject confirmButtonSet; // 確認ボタンのセット
    public Text swithObjectVisibilityText; // ObjectLayerの表示状態テキスト
    public InputField splitMapIdInputField; // ガレキ集約後のSplitMapIdインプットフィールド
    public InputField loadSplitMapIdInputField; // ガレキ集約前のSplitMapIdインプットフィールド

    /// <summary>
    /// okCallback is shared by the done and error popups, and all three callbacks are overwritten
    /// each time a popup opens.
    /// </summary>
    private Action okCallback; // OKボタン押下時のコールバック
    private Action yesCallback; // はいボタン押下時のコールバック
    private Action noCallback; // いいえボタン押下時のコールバック

    /// <summary>
    /// 初期化
    /// </summary>
    void Start()
    {
        // 編集モード時は、マップオブジェクトリストボタンをここで展開
        CreateObjectTileListOnEditMode();

        // The input fields may be unassigned in a scene. When present they start at "0", which
        // GetSplitMapId and GetLoadSplitMapId parse as map id 0.
        if (splitMapIdInputField != null)
        {
            splitMapIdInputField.text = "0";
        }

        if (loadSplitMapIdInputField != null)
        {
            loadSplitMapIdInputField.text = "0";
        }
    }

    /// <summary>
    /// 編集モード時は、マップオブジェクトリストボタンをここで展開
    /// </summary>
    public void CreateObjectTileListOnEditMode()
    {
        // 先にすでに作成されているボタンを削除。ただし、"BaseMenuGrid"は残す。
        for (int i = 0; i < mapObjectScrollParent.childCount; i++)
        {
            // Destroy only takes effect at the end of the frame, so childCount does not shrink
            // during this loop and indexing by i reaches every child.
            GameObject child = mapObjectScrollParent.GetChild(i).gameObject;
            if (!child.name.Equals("BaseMenuGrid"))
            {
                Destroy(child);
            }
        }

        // 指定されたエリアのオブジェクトリストを取得し、描画する
        MapObject[] masterDatas = MasterDataManager.Instance.GetMapObjectArray(sceneController.areaId);
        // One scroll is built per distinct kind. Split-map mode keeps only Rubble and city mode
        // only City; otherwise every kind in the area's master data gets a scroll. If the area has
        // no object of the required kind, the array is empty and no scroll is built.
        MapObjectKind[] masterKinds = null;
        if (sceneController.IsSplitMapEditMode())
        {
            masterKinds = masterDatas.Where(o => o.kind == MapObjectKind.Rubble).Select(o => o.kind).Distinct().ToArray();
        }
        else if (sceneController.IsCityMapEditMode())
        {
            masterKinds = masterDatas.Where(o => o.kind == MapObjectKind.City).Select(o => o.kind).Distinct().ToArray();
        }
        else
        {
            masterKinds = masterDatas.Select(o => o.kind).Distinct().ToArray();
        }
        foreach (MapObjectKind kind in masterKinds)
        {
            // The scroll prefab is used with child 0 as the container for buttons and child 1 as
            // the Text that shows the kind's name.
            GameObject scroll = Instantiate(mapObjectScrollPrefab);
            scroll.transform.SetParent(mapObjectScrollParent);
            // SetParent keeps world scale by default, so local scale is reset to one to match the
            // parent's layout.
            scroll.transform.localScale = Vector2.one;

            Text kindNameText = scroll.transform.GetChild(1).GetComponent<Text>();
            string text = string.Empty;
            switch (kind)
            {
                case MapObjectKind.Rubble:
                    text = "ガレキ";
                    break;
                case MapObjectKind.Treasure:
                    text = "宝箱";
                    break;
                case MapObjectKind.Decoration:
                    text = "飾り";
                    break;
                case MapObjectKind.Road:
                    text = "道";
                    break;
                case MapObjectKind.Ruin:
                    text = "遺跡";
                    break;
                case MapObjectKind.City:
                    text = "都市";
                    break;
                case MapObjectKind.Product:
                    text = "生産";
                    break;
                case MapObjectKind.Home:
                    text = "基地";
                    break;
                case MapObjectKind.VendingMachine:
                    text = "自販機";
                    break;
                case MapObjectKind.PandoraParts:
                    text = "パンドラ";
                    break;
                // Kinds without a case here get an empty label.
                default:
                    break;
            }
            kindNameText.text = text;

            // Every master object of this kind gets a button. The button receives the object's id,
            // its sprite and the scene controller's click handler.
            MapObject[] sameKindObjs = masterDatas.Where(o => o.kind == kind).ToArray();
            foreach (MapObject mapObject in sameKindObjs)
            {
                GameObject obj = Instantiate(mapObjectButtonPrefab);
                obj.transform.SetParent(scroll.transform.GetChild(0));
                obj.transform.localScale = Vector2.one;

                MapObjectButtonController buttonController = obj.GetComponent<MapObjectButtonController>();
                buttonController.Initialize(mapObject.id, mapObject.objectSprite, sceneController.OnClickMapObjectButton);
                // Rubble and city buttons also show the scene controller's current map id as
                // sub-id text.
                if (kind == MapObjectKind.Rubble || kind == MapObjectKind.City)
                {
                    buttonController.SetSubIdText(sceneController.GetMapId());
                }
            }
        }
    }

    /// <summary>
    /// ポップアップパネルのスケール変更
    /// </summary>
    /// <param name="panel">スケール対象のTransformコンポーネント</param>
    private void DoScalePanel(Transform panel)
    {
        // Only X is scaled. The target is 0 while the panel is shown and 1 while it is hidden,
        // reached linearly over 0.1 s. OnClickPanelButton reads localScale.x > 0 to tell whether
        // the other menu is open.
        panelTweener = panel.DOScaleX(panelAppear ? 0.0f : 1.0f, 0.1f)
            .SetEase(Ease.Linear)
            .OnStart(
                () =>
                {
                    // パネル表示状態を切り替え
                    panelAppear = !panelAppear;

                    // Only the data-control panel brings the rubble total panel with it, and only
                    // if that panel is assigned.
                    if (panel == dataControlPanel)
                    {
                        if (totalRubbleCountPanel != null)
                        {
                            totalRubbleCountPanel.SetActive(panelAppear);
                        }
                    }
                })
            .OnComplete(
                () =>
                {
                    panelTweener = null;
                    // After a close, both menu buttons turn white, the disabled one is re-enabled
                    // and both references are cleared, so the next OnClickPanelButton assigns them
                    // afresh.
                    if (!panelAppear)
                    {
                        // メニューボタンの表示状態切り替え
                        unselectedMenuButtonImage.color = selectedMenuButtonImage.color = Color.white;
                        unselectedMenuButtonImage.GetComponent<Button>().enabled = true;
                        selectedMenuButtonImage = unselectedMenuButtonImage = null;
                    }
                });
    }

    /// <summary>
    /// 編集オプションパネルの表示・非表示設定
    /// </summary>
    /// <param name="visible">表示する場合は true、表示しない場合は false</param>
    public void SetEditOptionPanelVisibility(bool visible)
    {
        // Hiding the option panel also clears the preview sprite, its rotation and the id text, so
        // a stale selection is not shown when the panel reappears.
        editOptionPanel.SetActive(visible);
        if (!visible)
        {
            // オプションパネルが非表示になったら、オブジェクトリストをリセットする
            selectedObjectImage.sprite = null;
            selectedObjectImage.transform.localRotation = Quaternion.Euler(Vector3.zero);
            selecedObjectIdText.text = string.Empty;
        }
    }

    /// <summary>
    /// 接続設定パネルの表示・非表示を設定します。
    /// </summary>
    public void SetConnectionPanelVisibility(bool visible)
    {
        // Each of these optional panels may be unassigned in a scene; the call then does nothing.
        if (connectionPanel == null)
        {
            return;
        }
        connectionPanel.SetActive(visible);
    }

    /// <summary>
    /// 未接続設定パネルの表示・非表示を設定します。
    /// </summary>
    public void SetUnconnectionPanelVisibility(bool visible)
    {
        if (unconnectionPanel == null)
        {
            return;
        }
        unconnectionPanel.SetActive(visible);
    }

    /// <summary>
    /// 読込パネルの表示・非表示を設定します。
    /// </summary>
    public void SetLoadSplitMapPanelVisibility(bool visible)
    {
        if (loadSplitMapPanel == null)
        {
            return;
        }
        loadSplitMapPanel.SetActive(visible);
    }

    /// <summary>
    /// 通れない場所パネルの表示・非表示を設定します。
    /// </summary>
    public void SetNoEntryPanelVisibility(bool visible)
    {
        if (noEntryPanel == null)
        {
            return;
        }
        noEntryPanel.SetActive(visible);
    }

    /// <summary>
    /// 始まりの場所パネルの表示・非表示を設定します。
    /// </summary>
    public void SetStartPointPanelVisibility(bool visible)
    {
        if (startPointPanel == null)
        {
            return;
        }
        startPointPanel.SetActive(visible);
    }

    /// <summary>
    /// 高さパネルの表示・非表示を設定します。
    /// </summary>
    public void SetHeightPanelVisibility(bool visible)
    {
        if (heightPanel == null)
        {
            return;
        }
        heightPanel.SetActive(visible);
    }

    /// <summary>
    /// パネル呼び出しボタン押下処理
    /// </summary>
    /// <param name="buttonId">ボタンId</param>
    public void OnClickPanelButton(int buttonId)
    {
        // Tweenアニメーションのが実行中であれば、以下の処理を抜ける
        if (panelTweener != null && panelTweener.IsPlaying())
        {
            return;
        }

        Transform panel = null;
        // Only one menu may open at a time. For example, with the data panel at scale x 1,
        // pressing the edit-mode button (id 2) returns with no change.
        switch (buttonId)
        {
            case (int)ButtonType.DataControl: // データ操作ボタン
                // 編集モードパネルが開いていれば、以下の処理を抜ける
                if (editModePanel.transform.localScale.x > 0.0f)
                {
                    return;
                }
                panel = dataControlPanel;
                selectedMenuButtonImage = dataControlButtonImage;
                unselectedMenuButtonImage = editModeButtonImage;
                break;
            case (int)ButtonType.EditMode: // 編集モードボタン
                // データ操作パネルが開いていれば、以下の処理を抜ける
                if (dataControlPanel.transform.localScale.x > 0.0f)
                {
                    return;
                }
                panel = editModePanel;
                selectedMenuButtonImage = editModeButtonImage;
                unselectedMenuButtonImage = dataControlButtonImage;
                break;
            default:
                // 規定外のボタンIdは受け付けない
                return;
        }

        // メニューボタンの表示状態切り替え
        selectedMenuButtonImage.color = Color.green;
        unselectedMenuButtonImage.color = Color.gray;
        unselectedMenuButtonImage.GetComponent<Button>().enabled = false;

        // Pressing the same button again closes the panel, because panelAppear is now true and the
        // target scale becomes 0.
        DoScalePanel(panel);
    }

    /// <summary>
    /// ガレキ数計算
    /// ガレキオブジェクトが配置されるたびに呼ばれる
    /// </summary>
    public void OnClickCalcRubble(int value)
    {
        // Concatenating to an empty string yields the decimal text, for example 12 becomes "12".
        totalRubbleCountText.text = string.Empty + value;
    }
    #region データ操作パネル用メソッド
    /// <summary>
    /// Shows the chosen object's sprite and id in the preview, then toggles the edit-mode panel,
    /// which closes it when it is open.
    /// </summary>
    public void OnClickMapObjectButton(int mapObjectId)
    {
        selectedObjectImage.sprite = MasterDataManager.Instance.GetObjectTileSprite(sceneController.areaId, mapObjectId);
        selecedObjectIdText.text = mapObjectId.ToString();
        DoScalePanel(editModePanel);
    }

    /// <summary>
    /// The eraser uses the eraser image's sprite and a blank id, unlike an object choice.
    /// </summary>
    public void OnClickEraser()
    {
        selectedObjectImage.sprite = eraserImage.sprite;
        selecedObjectIdText.text = string.Empty;
        DoScalePanel(editModePanel);
    }
    #endregion
    #region 編集モードパネル用メソッド
    /// <summary>
    /// These handlers only toggle the edit-mode panel.
    /// </summary>
    public void OnClickNoEntry()
    {
        DoScalePanel(editModePanel);
    }

    public void OnClickStartPoint()
    {
        DoScalePanel(editModePanel);
    }

    public void OnClickHeight()
    {
        DoScalePanel(editModePanel);
    }

    public void OnClickRotationButton(float rotationZ)
    {
        // The angle is in degrees around Z; 90 turns the preview a quarter turn.
        selectedObjectImage.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, rotationZ);
    }

    /// <summary>
    /// 編集モードの「接続設定」ボタンを押したときの処理です。
    /// </summary>
    public void OnClickConnectionButton()
    {
        DoScalePanel(editModePanel);
    }

    /// <summary>
    /// 編集モードの「未接続設定」ボタンを押したときの処理です。
    /// </summary>
    public void OnClickUnconnectionButton()
    {
        DoScalePanel(editModePanel);
    }

    /// <summary>
    /// 編集モードの「読込」ボタンを押したときの処理です。
    /// </summary>
    public void OnClickLoadSplitMapButton()
    {
        DoScalePanel(editModePanel);
    }
    #endregion
    #region その他ボタンメソッド
    /// <summary>
    /// ObjectLayer表示状態切り替え処理
    /// </summary>
    /// <param name="shown">ObjectLayerが表示状態の場合は true、非表示状態の場合は false</param>
    public void OnClickSwitchObjectLayerVisibility(bool shown)
    {
        // The label names the action the button will take next: "Hide" while the layer is shown,
        // in green rich text, followed by two fixed lines.
        swithObjectVisibilityText.text = string.Format("<color=#00FF00>{0}</color>", shown ? "Hide" : "Show") + "\nObject\nLayer";
    }
    #endregion
    #region ポップアップ系
    /// <summary>
    /// OKボタン押下処理
    /// </summary>
    public void OnClickOk()
    {
        // Each close animates the popup away and runs the matching stored callback only after the
        // close finishes.
        ClosePopup(okCallback);
    }

    /// <summary>
    /// はいボタン押下処理
    /// </summary>
    public void OnClickYes()
    {
        ClosePopup(yesCallback);
    }

    /// <summary>
    /// いいえボタン押下処理
    /// </summary>
    public void OnClickNo()
    {
        ClosePopup(noCallback);
    }
    #endregion
    #region マップオブジェクトリストパネルの左右移動用矢印ボタンのイベント処理
    /// <summary>
    /// 矢印ボタン押下
    /// </summary>
    /// <param name="left">true : 左移動、false : 右移動</param>
    public void OnClickArrow(bool left)
    {
        // Each press moves the palette 40 units along anchored x. The left arrow adds 40, so x =
        // -120 becomes -80.
        float offset = left ? 40.0f : -40.0f;
        float x = mapObjectScrollParent.GetComponent<RectTransform>().anchoredPosition.x + offset;
        float y = mapObjectScrollParent.GetComponent<RectTransform>().anchoredPosition.y;
        mapObjectScrollParent.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, y);
    }
    #endregion

    /// <summary>
    /// ガレキ集約後のSplitMapIdインプットからガレキ集約後SplitMapIdを取得する
    /// </summary>
    public int GetSplitMapId()
    {
        // Int32.Parse throws on empty, non-numeric or out-of-range text. The catch logs the
        // message, writes "0" back into the field and returns 0, so "abc" yields 0.
        try
        {
            return Int32.Parse(splitMapIdInputField.text);
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
            splitMapIdInputField.text = "0";
            return 0;
        }
    }

    /// <summary>
    /// ガレキ集約前SplitMapIdインプットからガレキ集約前SplitMapIdを取得する
    /// </summary>
    public int GetLoadSplitMapId()
    {
        // Same parse-or-reset rule as GetSplitMapId, applied to the load field.
        try
        {
            return Int32.Parse(loadSplitMapIdInputField.text);
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
            loadSplitMapIdInputField.text = "0";
            return 0;
        }
    }

    #region ポップアップ処理
    /// <summary>
    /// 完了ポップアップを表示
    /// </summary>
    /// <param name="save">true : 保存したとき、false : ソロのデータを削除したとき</param>
    /// <param name="callback">ポップアップが消えたら実行したい処理</param>
    public void OpenDonePopup(bool save, Action callback = null)
    {
        // Map id 0 is shown as the test map. For example, id 3 with save true gives
        // "マップ3を保存しました。".
        okCallback = callback;
        doneButtonSet.SetActive(true);

        int mapId = GetMapIdForPopupUI();
        string message = (mapId == 0 ? "テスト用Map" : "マップ" + mapId) + (save ? "を保存しました。" : "を削除しました。");
        ShowPopup(message);
    }

    /// <summary>
    /// 確認ポップアップを表示
    /// </summary>
    /// <param name="mode">ポップアップから行う操作の種類</param>
    /// <param name="positiveCallback">Okが押されたときに発火させたい処理</param>
    /// <param name="negativeCallback">Noが押されたときに発火させたい処理</param>
    public void OpenConfirmPopup(MapEditDataControlMode mode, Action positiveCallback, Action negativeCallback = null)
    {
        // The message is the map name in red, then the mode's phrase, then the question. For
        // example, Delete with id 0 gives a red "テスト用Map" line followed by "を削除します。" and
        // "よろしいですか？". A mode without a case gets an empty middle phrase.
        yesCallback = positiveCallback;
        noCallback = negativeCallback;
        confirmButtonSet.SetActive(true);

        int mapId = GetMapIdForPopupUI();
        string preMessage = string.Format("<color=#FF0000>{0}</color>\n", mapId == 0 ? "テスト用Map" : "Map" + mapId);
        string middleMessage = string.Empty;
        string postMessage = "\nよろしいですか？";

        switch (mode)
        {
            case MapEditDataControlMode.Reload:
                middleMessage = "の情報を読み込みます。";
                break;
            case MapEditDataControlMode.Save:
                middleMessage = "の情報を更新します。";
                break;
            case MapEditDataControlMode.Delete:
                middleMessage = "を削除します。";
                break;
            default:
                break;
        }

        ShowPopup(preMessage + middleMessage + postMessage);
    }

    /// <summary>
    /// エラーのポップアップを表示
    /// </summary>
    /// <param name="message">表示するエラーメッセージ</param>
    /// <param name="callback">ポップアップを閉じた時に実行する処理。</param>
    public void OpenErrorPopup(string message,Action callback = null)
    {
        // Error popups reuse the done popup's OK button set and okCallback.
        okCallback = callback;
        
        doneButtonSet.SetActive(true);
        ShowPopup(message);
    }

    /// <summary>
    /// ポップアップ表示処理
    /// </summary>
    /// <param name="message">表示するテキスト</param>
    private void ShowPopup(string message)
    {
        // The popup becomes active and its text is set when the 0.1 s grow tween starts, not when
        // this method is called.
        popupPanel.DOScale(Vector3.one, 0.1f)
            .SetEase(Ease.Linear)
            .OnStart(() =>
            {
                popup.SetActive(true);
                popupMessage.text = message;
            });
    }

    /// <summary>
    /// ポップアップ閉じる処理
    /// </summary>
    /// <param name="callback">ポップアップが閉じた時に実行したい処理</param>
    private void ClosePopup(Action callback)
    {
        // After shrinking to zero, the popup and both button sets are hidden before the callback
        // runs, so the callback sees the popup closed.
        popupPanel.DOScale(Vector3.zero, 0.1f)
            .SetEase(Ease.Linear)
            .OnComplete(()
            =>
            {
                popup.SetActive(false);
                doneButtonSet.SetActive(false);
                confirmButtonSet.SetActive(false);

                if (callback != null)
                {
                    callback();
                }
            });
    }

    /// <summary>
    /// In split-map and city modes the id comes from the save data of the mode's scene controller,
    /// cast with as; other modes use GetMapId.
    /// </summary>
    private int GetMapIdForPopupUI()
    {
        int mapId = 0;
        if (sceneController.IsSplitMapEditMode())
        {
            SplitMapEditSceneController sc = sceneController as SplitMapEditSceneController;
            mapId = sc.GetSaveDataMapId();
        }
        else if (sceneController.IsCityMapEditMode())
        {
            CityMapEditSceneController sc = sceneController as CityMapEditSceneController;
            mapId = sc.GetSaveDataMapId();
        }
        else
        {
            mapId = sceneController.GetMapId();
        }
        return mapId;
    }
    #endregion
}
