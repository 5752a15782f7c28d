using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// What blank wiring cannot know, as the scene files held it: the arrays the code indexes (sized from
// how it indexes them), prefabs carrying a particular component, one shared PopupController per
// scene, and popups that start closed.
public static partial class Scenes
{
    /// <summary>
    /// The main scene is filled in this order: arrays, parents and closed states first, then Wire,
    /// then the shared PopupController, and finally every popup switched off. The scene's
    /// uiController and its popups must already be set when this runs.
    /// </summary>
    static void WireMainSceneArrays(MainSceneController scene)
    {
        var ui = scene.uiController;

        // GameUIController.Start writes the bomb messages into Texts on these objects.
        ui.bombModeSelectTile.AddComponent<Text>();
        ui.bombModeTapAndBreak.AddComponent<Text>();
        ui.bombModeObject.SetActive(false);
        ui.bombModeSelectTile.SetActive(false);
        ui.bombModeTapAndBreak.SetActive(false);
        // The ad button shows one of its two states; the cool time belongs to the disabled one.
        ui.adButtonEnable.transform.SetParent(ui.adButtonObject.transform, false);
        ui.adButtonDisable.transform.SetParent(ui.adButtonObject.transform, false);
        ui.adCoolTimeText.transform.SetParent(ui.adButtonDisable.transform, false);
        Label(ui.adButtonEnable, "広告");
        // The ad popup turns on the scene's loading indicator; the ad's callbacks turn it off.
        ui.rewardAdPopupController.loadingIndicator = scene.loadingIndicator;
        scene.loadingIndicator.SetActive(false);
        // The clear and level-up effects grow from nothing (DOScale to one).
        foreach (var (effect, holder) in new[] { (ui.mapClearEffect, ui.mapClearObject), (ui.levelUpEffect, ui.levelUpObject) })
        {
            // The effect is parented without keeping its world position, so the zero scale set
            // next is the effect's own.
            effect.SetParent(holder.transform, false);
            effect.localScale = Vector3.zero;
            holder.SetActive(false);
        }

        // City: three specialities (the loop stops at 3).
        var city = ui.cityMenuPopupController;
        city.items = Many<Image>(city.questPanel.gameObject, "Item", 3);
        city.emptyIcons = Many<Image>(city.questPanel.gameObject, "EmptyIcon", 3);
        foreach (var effect in new[] { city.qrGroup.normalQuestClearEffect, city.qrGroup.developmentQuestClearEffect, city.qrGroup.failedEffect })
        {
            // The effects get their Images here, ahead of InitResultAnimation below.
            effect.gameObject.AddComponent<Image>();
        }
        city.qrGroup.InitResultAnimation();
        // The texts live in their panels and groups; the disabled give button (too few items) holds its
        // own label.
        TextsUnder(city, city.questPanel);
        Under(city.noQuestObject.transform, city.noQuestText, city.leftTimeText);
        Under(city.questPanel, city.noQuestObject.transform, city.nqGroup.questObject.transform, city.dqGroup.questObject.transform);
        TextsUnder(city.nqGroup, city.nqGroup.questObject.transform);
        TextsUnder(city.dqGroup, city.dqGroup.questObject.transform);
        TextsUnder(city.qrGroup, city.resultPanel);
        Under(city.nqGroup.questObject.transform, city.nqGroup.disableButton.transform);
        Under(city.nqGroup.disableButton.transform, city.nqGroup.disableButtonText);
        // The panel is hidden two ways, scale zero and inactive; Host's Show and OpenPopups treat
        // either one as closed.
        Hide(city.questPanel);
        Hide(city.resultPanel);
        city.userItemPopupController.detailObject.SetActive(false);
        Hide(city.userItemPopupController.detailPanel);
        WireItemList(city.userItemPopupController);

        // Ruin: three relics (the loop stops at 3), an image per area (ruinImages[mapId - 1]), up to
        // 10 dug items (5 + the highest of RUIN_DIG_ITEM_AMOUNT_PERCENTAGE_ARRAY's 6 counts - 1).
        var ruin = ui.ruinMenuPopupController;
        ruin.items = Many<Image>(ruin.panel.gameObject, "Item", 3);
        ruin.emptyIcons = Many<Image>(ruin.panel.gameObject, "EmptyIcon", 3);
        // The index is mapId - 1. Range(1, FINAL_MAP_ID) puts Ruin1 first, so mapId 1 reads entry
        // 0.
        ruin.ruinImages = Enumerable.Range(1, GameSettings.FINAL_MAP_ID).Select(id => Placeholder("Ruin" + id)).ToArray();
        ruin.resultGroup.items = Many<RuinResultItemController>(ruin.resultPanel.gameObject, "ResultItem", 10);
        // The texts live in their panels; a dig or charge button's state holds its label.
        TextsUnder(ruin, ruin.panel);
        TextsUnder(ruin.resultGroup, ruin.resultPanel);
        Under(ruin.chargeButtonDisableObject.transform, ruin.disableChargeButtonText);
        Under(ruin.digEnableObject.transform, ruin.enableDigButtonText);
        Under(ruin.digDisableObject.transform, ruin.disableDigButtonText);
        Under(ruin.panel, ruin.chargeButtonDisableObject.transform, ruin.digEnableObject.transform, ruin.digDisableObject.transform);
        Hide(ruin.resultPanel);

        // Four treasure items (the treasure data holds up to 2); the level-up reward list stops at 2;
        // one slot per bomb (BOMB_1_ID to BOMB_3_ID).
        var treasure = ui.treasureItemPopupController;
        // Fully transparent (alpha 0), so it draws nothing.
        treasure.gameObject.AddComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
        treasure.itemObjects = Many(treasure.panel.gameObject, "Item", 4);
        treasure.itemIconImages = treasure.itemObjects.Select(o => Child<Image>(o, "Icon")).ToArray();
        treasure.itemAmountTexts = treasure.itemObjects.Select(o => Child<Text>(o, "Amount")).ToArray();
        Array.ForEach(treasure.itemObjects, o => o.SetActive(false));
        var levelUp = ui.levelUpPopupController;
        levelUp.rewardObjects = Many(levelUp.panel.gameObject, "Reward", 2);
        levelUp.rewardIconImages = levelUp.rewardObjects.Select(o => Child<Image>(o, "Icon")).ToArray();
        levelUp.rewardAmountTexts = levelUp.rewardObjects.Select(o => Child<Text>(o, "Amount")).ToArray();
        Array.ForEach(levelUp.rewardObjects, o => o.SetActive(false));
        var bomb = ui.bombSelectPopupController;
        var bombs = Many(bomb.panel.gameObject, "Bomb", 3);
        bomb.itemIconImages = bombs.Select(o => Child<Image>(o, "Icon")).ToArray();
        bomb.itemAmountTexts = bombs.Select(o => Child<Text>(o, "Amount")).ToArray();
        bomb.itemAreaTexts = bombs.Select(o => Child<Text>(o, "Area")).ToArray();

        // Vending machine: one slot per GameSettings.VENDING_MACHINE_ITEM_ARRAY item; the disabled buy button
        // (a cost the player cannot pay) holds its own label.
        var vending = ui.vendingMachineMenuPopupController;
        // Sized from the item array, so adding an item there also adds a slot.
        vending.itemSlotArray = Many<VendingMachineSlotController>(vending.panel.gameObject, "Slot", GameSettings.VENDING_MACHINE_ITEM_ARRAY.Length);
        Under(vending.purchasePopupController.disableButton.transform, vending.purchasePopupController.disableButtonText);
        // The battery popup's ad label sits on its button; the cannot-clean popup's power line in its area.
        Under(ui.batteryRecoverPopupController.adButton.transform, ui.batteryRecoverPopupController.adButtonText);
        Under(ui.diableToCleanPopupController.message3Area.transform, ui.diableToCleanPopupController.message3);

        // Map select: one entry per area (its Update indexes [currentMap - 1]), an open and a closed
        // picture per area; closed until the map button opens it.
        var maps = ui.mapSelectMenuPopupController;
        // Entry i has mapId i + 1: entry 0 is map 1, and entry FINAL_MAP_ID - 1 is the last map.
        maps.mapInformationArray = Many<MapInformationController>(maps.panel.gameObject, "Map", GameSettings.FINAL_MAP_ID);
        for (var i = 0; i < GameSettings.FINAL_MAP_ID; i++)
        {
            maps.mapInformationArray[i].mapId = i + 1;
        }
        maps.openMapSprites = Enumerable.Range(1, GameSettings.FINAL_MAP_ID).Select(id => Placeholder("OpenMap" + id)).ToArray();
        maps.closeMapSprites = Enumerable.Range(1, GameSettings.FINAL_MAP_ID).Select(id => Placeholder("CloseMap" + id)).ToArray();

        EngineHost.Wire(scene.gameObject);
        // This must follow Wire. SharePopupController only replaces fields that already hold a
        // PopupController, so a field still null at this point would be skipped.
        SharePopupController(scene.gameObject, ui.popupControllre);
        foreach (var popup in new MonoBehaviour[] { city, ruin, treasure, levelUp, bomb, vending, vending.purchasePopupController, maps,
            ui.batteryRecoverPopupController, ui.diableToCleanPopupController, ui.questRetirePopupController, ui.digBatteryChargePopupController,
            ui.rewardAdPopupController, ui.mapOpenPopupController })
        {
            // Popups are switched off last, after the sharing, so every one starts closed.
            popup.gameObject.SetActive(false);
        }
    }

    static void BuildHomeScene()
    {
        var root = new GameObject("HomeScene");
        var scene = root.AddComponent<HomeSceneController>();
        // bgmIndex is a private field of the base class, set by reflection. If the field is
        // renamed, GetField returns null and this line throws.
        typeof(BaseSceneController).GetField("bgmIndex", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(scene, BGMIndex.Home);
        scene.uiController = Child<HomeUIController>(root, "HomeUI");
        // One menu button per MenuIndex, each with its label (Start writes them) and a tweened icon.
        var buttons = Many(root, "MenuButton", Enum.GetValues(typeof(HomeSceneController.MenuIndex)).Length);
        scene.buttonTexts = buttons.Select(b => Child<Text>(b, "Label")).ToArray();
        scene.uiController.animationIconArray = buttons.Select(b => b.transform).ToArray();
        scene.pandoraButton = buttons[(int)HomeSceneController.MenuIndex.PandoraParts];
        EngineHost.Wire(root);
        var ui = scene.uiController;

        // The badges sit on their buttons (the unchecked count inside its badge), labelled in place of their pictures.
        foreach (var (badge, button, label) in new[] { (scene.mcPartsButtonBadge, (int)HomeSceneController.MenuIndex.MCParts, "NEW"), (scene.pandoraButtonBadge, (int)HomeSceneController.MenuIndex.PandoraParts, "NEW"),
            (scene.itemCreateButtonBadge, (int)HomeSceneController.MenuIndex.ItemNormalCreate, null), (scene.itemCreateCompleteBadge, (int)HomeSceneController.MenuIndex.ItemNormalCreate, "完了") })
        {
            // The badge is parented by the button's index; worldPositionStays false keeps the
            // badge's local layout.
            badge.transform.SetParent(buttons[button].transform, false);
            // itemCreateButtonBadge gets no label because its count text is moved inside it below.
            if (label != null)
            {
                Label(badge, label);
            }
        }
        scene.itemCreateBadgeValue.transform.SetParent(scene.itemCreateButtonBadge.transform, false);
        // Each info row's next level lives in the part shown when a blueprint is held.
        foreach (var info in new[] { ui.mcPartsPopupController.batteryInfoController, ui.mcPartsPopupController.drillInfoController })
        {
            info.nextLevelText.transform.SetParent(info.nextInfoObject.transform, false);
        }
        // The item creation menus: each text set lives in the part it belongs to, shown as the menu opens.
        foreach (var menu in new[] { ui.itemNormalCreatePopupController, ui.itemRapidCreatePopupController })
        {
            foreach (var (texts, holder) in new (object, GameObject)[] { (menu.normalMenuTexts, menu.normalCreateObject),
                (menu.rapidMenuTexts, menu.rapidCreateObject), (menu.creatingMenuTexts, menu.creatingItemObject) })
            {
                // The texts move into their part before it is switched off, so they show and hide
                // with it.
                TextsUnder(texts, holder.transform);
                holder.SetActive(false);
            }
        }

        // Parts: one entry per MCPartsInfoController.PartsType; the battery and the drill rows.
        var parts = ui.mcPartsPopupController;
        // Six entries, one per PartsType value. Entry i gets type i, so PartsType must run from 0
        // to 5.
        parts.partsInfoArray = Many<MCPartsInfoController>(parts.mainPanel.gameObject, "Parts", 6);
        for (var i = 0; i < parts.partsInfoArray.Length; i++)
        {
            parts.partsInfoArray[i].type = (MCPartsInfoController.PartsType)i;
        }
        parts.batteryInfoController.isBattery = true;
        Hide(parts.mainPanel);
        Hide(parts.createPanelController.createPanel);

        // Pandora: one entry per PandoraPartsInfoController.PartsType, the event parts in their group.
        var pandora = ui.pandoraPartsPopupController;
        pandora.eventPartsObject.transform.SetParent(pandora.panel, false);
        // Five main entries plus four event entries make nine in all. Entry i gets PartsType i, so
        // the event parts are types 5 to 8.
        pandora.partsInfoArray = Many<PandoraPartsInfoController>(pandora.panel.gameObject, "Parts", 5)
            .Concat(Many<PandoraPartsInfoController>(pandora.eventPartsObject, "EventParts", 4)).ToArray();
        for (var i = 0; i < pandora.partsInfoArray.Length; i++)
        {
            pandora.partsInfoArray[i].type = (PandoraPartsInfoController.PartsType)i;
        }

        WireItemList(ui.itemBookPopupController);

        // Item creation: the rapid menu, and the result rows of three elements.
        ui.itemRapidCreatePopupController.isRapidMenu = true;
        var result = ui.itemCreateResultPopupController;
        var row = Prefab<ItemCreateResultRowController>("ItemCreateResultRow");
        // Three elements per row, each starting inactive.
        row.elements = Many<ItemCreateResultElementController>(row.gameObject, "Element", 3);
        Array.ForEach(row.elements, e => e.gameObject.SetActive(false));
        result.itemListRowPrefab = row.gameObject;
        Hide(result.listPanel);

        // Options: a frame per Language, a button pair per movie (opening, endings A to C), the movies.
        var option = ui.optionPopupController;
        // Each volume slider tells the menu which one moved; the buttons carry their labels.
        option.bgmSlide.onValueChanged.AddListener(v => option.OnValueChange(true));
        option.seSlider.onValueChanged.AddListener(v => option.OnValueChange(false));
        Label(option.giftButton, "プレゼント");
        var language = option.languagePopup;
        language.currentLanguageFrames = Many(language.panel.gameObject, "Frame", Enum.GetValues(typeof(Language)).Length);
        Array.ForEach(language.currentLanguageFrames, f => f.SetActive(false));
        var movies = option.moviePopup;
        // Four of each, one per entry of names below, so names must not grow past the length of
        // activeButtons.
        movies.disableButtons = Many(movies.panel.gameObject, "DisableButton", 4);
        movies.activeButtons = Many(movies.panel.gameObject, "ActiveButton", 4);
        var names = new[] { "ビギニングムービー", "エンディングムービーA", "エンディングムービーB", "エンディングムービーC" };
        for (var i = 0; i < names.Length; i++)
        {
            Label(movies.activeButtons[i], names[i]);
        }
        var player = movies.moviePlayer;
        player.moviePrefabs = Many(player.panel.gameObject, "Movie", 4);
        // Only entry 0, the opening, gets an OpeningMovieController.
        player.moviePrefabs[0].AddComponent<OpeningMovieController>();
        Array.ForEach(player.moviePrefabs, m => m.SetActive(false));

        // This second Wire covers what was made under the root since the first one; the new marks
        // below are read only after it.
        EngineHost.Wire(root);
        // A Pandora part's new mark shows on the part it marks.
        foreach (var info in pandora.partsInfoArray)
        {
            // The mark is reparented under activeBg, so it is visible only while activeBg is
            // active.
            info.newMark.transform.SetParent(info.activeBg.transform, false);
            Label(info.newMark, "NEW");
        }
        SharePopupController(root, ui.popupController);
        foreach (var popup in new MonoBehaviour[] { parts, parts.createPanelController, pandora, result, option, language, movies, player,
            ui.itemNormalCreatePopupController, ui.itemRapidCreatePopupController,
            ui.itemNormalCreatePopupController.confirmPopupController, ui.itemRapidCreatePopupController.confirmPopupController })
        {
            popup.gameObject.SetActive(false);
        }
        HidePopups(root);
    }

    static void BuildMapEditScene<T>(string name) where T : MapEditSceneController
    {
        var root = new GameObject(name);
        var scene = root.AddComponent<T>();
        scene.mapEdit = true;
        BuildMap(scene);
        scene.uiController = Child<MapEditUIController>(root, "MapEditUI");
        EngineHost.Wire(root);
        var ui = scene.uiController;

        // A scroll per object kind: child 0 holds the buttons, child 1 is the kind's name.
        var scroll = EngineHost.CreatePrefab("MapObjectScroll");
        new GameObject("Buttons").transform.SetParent(scroll.transform, false);
        Child<Text>(scroll, "KindName");
        ui.mapObjectScrollPrefab = scroll;
        ui.mapObjectButtonPrefab = Prefab<MapObjectButtonController>("MapObjectButton").gameObject;
        ui.dataControlButtonImage.gameObject.AddComponent<Button>();
        ui.editModeButtonImage.gameObject.AddComponent<Button>();
        // The menu panels open along x (DOScaleX); the message popup grows from nothing. The texts
        // and buttons live in the panels that show and hide them.
        ui.dataControlPanel.localScale = new Vector3(0f, 1f, 1f);
        ui.editModePanel.localScale = new Vector3(0f, 1f, 1f);
        ui.popupPanel.SetParent(ui.popup.transform, false);
        ui.popupPanel.localScale = Vector3.zero;
        foreach (var part in new Component[] { ui.popupMessage, ui.doneButtonSet.transform, ui.confirmButtonSet.transform })
        {
            part.transform.SetParent(ui.popupPanel, false);
        }
        ui.selectedObjectImage.transform.SetParent(ui.editOptionPanel.transform, false);
        ui.selecedObjectIdText.transform.SetParent(ui.editOptionPanel.transform, false);
        ui.totalRubbleCountText.transform.SetParent(ui.totalRubbleCountPanel.transform, false);
        // The object palette lives in the edit mode panel; each id field in the panel of its mode.
        ui.mapObjectScrollParent.SetParent(ui.editModePanel, false);
        ui.splitMapIdInputField.transform.SetParent(ui.connectionPanel.transform, false);
        ui.loadSplitMapIdInputField.transform.SetParent(ui.loadSplitMapPanel.transform, false);
        // A tile's value shows on its status image (a clear one for a sub id), hidden until a mode shows it.
        var tile = scene.tileMapManager.mapEditObjectTilePrefab.GetComponent<MapEditObjectTileController>();
        tile.valueText.transform.SetParent(tile.statusImage.transform, false);
        tile.statusImage.gameObject.SetActive(false);
        foreach (var closed in new[] { ui.popup, ui.doneButtonSet, ui.confirmButtonSet, ui.totalRubbleCountPanel })
        {
            closed.SetActive(false);
        }
        HidePopups(root);
    }

    // A tile's object and object base draw into an Image on themselves (their Awake gets it).
    static void WireTilePrefabs(TileMapManager tileMap)
    {
        foreach (var prefab in new[] { tileMap.gameObjectTilePrefab, tileMap.mapEditObjectTilePrefab })
        {
            EngineHost.Wire(prefab);
            // true includes inactive children. An Image is added only where one is missing, so
            // running this twice adds none.
            foreach (var part in prefab.GetComponentsInChildren<MonoBehaviour>(true).Where(b => b is ObjectController || b is ObjectBaseController))
            {
                if (part.GetComponent<Image>() == null)
                {
                    part.gameObject.AddComponent<Image>();
                }
            }
        }
    }

    // PopupController: the overlay with its three panels in PopupType order (Common, ItemDetail,
    // GetItem); gifts come four at a time, so four item slots. Every popup of the scene refers to it.
    static void SharePopupController(GameObject root, PopupController shared)
    {
        foreach (var behaviour in root.GetComponentsInChildren<MonoBehaviour>(true))
        {
            foreach (var field in behaviour.GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
            {
                // The is-test skips null fields and the shared instance itself; every other
                // PopupController is swapped for the shared one.
                if (field.FieldType == typeof(PopupController) && field.GetValue(behaviour) is PopupController own && own != shared)
                {
                    field.SetValue(behaviour, shared);
                    // Deactivated first because Destroy only takes effect at the end of the frame,
                    // and until then the copy would still be live.
                    own.gameObject.SetActive(false);
                    UnityEngine.Object.Destroy(own.gameObject);
                }
            }
        }
        // The index order is the PopupType order: 0 Common, 1 ItemDetail, 2 GetItem.
        var panels = Many(shared.gameObject, "Panel", 3);
        shared.popupArray = panels;
        shared.commonReportGroup.message.transform.SetParent(panels[0].transform, false);
        var detail = shared.itemDetailGroup;
        foreach (var part in new Component[] { detail.icon, detail.name, detail.explain })
        {
            part.transform.SetParent(panels[1].transform, false);
        }
        var getItem = shared.getItemGroup;
        getItem.titleText.transform.SetParent(panels[2].transform, false);
        // Four slots, one for each gift in a batch.
        getItem.itemArray = Many(panels[2], "Item", 4);
        getItem.iconArray = getItem.itemArray.Select(o => Child<Image>(o, "Icon")).ToArray();
        getItem.amountArray = getItem.itemArray.Select(o => Child<Text>(o, "Amount")).ToArray();
        Array.ForEach(getItem.itemArray, o => o.SetActive(false));
        Array.ForEach(panels, p => Hide(p.transform));
        // The overlay and all three of its panels start closed.
        shared.gameObject.SetActive(false);
    }

    // A user item list: a group and a row parent per UserItemToggleType (the first shown), rows of three elements.
    static void WireItemList(UserItemListPopupController list)
    {
        var count = Enum.GetValues(typeof(UserItemToggleType)).Length;
        list.itemLayoutGroup = Many(list.listPanel.gameObject, "ItemGroup", count);
        // One Content parent per group, in the same index order.
        list.itemListParents = list.itemLayoutGroup.Select(g => new GameObject("Content").transform).ToArray();
        for (var i = 0; i < count; i++)
        {
            list.itemListParents[i].SetParent(list.itemLayoutGroup[i].transform, false);
            // Only group 0 is active, so the first toggle type is the one shown.
            list.itemLayoutGroup[i].SetActive(i == 0);
        }
        var row = Prefab<UserItemListRowController>("UserItemListRow");
        row.elements = Many<UserItemListElementController>(row.gameObject, "Element", 3);
        Array.ForEach(row.elements, e => e.gameObject.SetActive(false));
        list.itemListRowPrefab = row.gameObject;
        Hide(list.listPanel);
        list.gameObject.SetActive(false);
    }

    // The texts of a UI group live in its panel.
    static void TextsUnder(object group, Transform panel)
    {
        // GetFields() returns public fields only. Private Texts stay where they are, and null or
        // non-Text fields are skipped.
        foreach (var field in group.GetType().GetFields())
        {
            if (field.GetValue(group) is Text text)
            {
                text.transform.SetParent(panel, false);
            }
        }
    }

    static void Under(Transform parent, params Component[] parts)
    {
        foreach (var part in parts)
        {
            // With worldPositionStays false, the part keeps its local position and scale under the
            // new parent.
            part.transform.SetParent(parent, false);
        }
    }

    static void Hide(Transform panel)
    {
        // Scaled to zero as well as made inactive, so both the OnScreen and the activeInHierarchy
        // checks read it as closed.
        panel.localScale = Vector3.zero;
        panel.gameObject.SetActive(false);
    }

    // A blank placeholder sprite of that name, made as the stand-in makes one from a scene file.
    static Sprite Placeholder(string name)
    {
        return JsonUtility.FromJson<SpriteHolder>("{\"sprite\":\"" + name + "\"}").sprite;
    }

    [Serializable]
    class SpriteHolder
    {
        public Sprite sprite = null;
    }
}
