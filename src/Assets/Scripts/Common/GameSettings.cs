/*
 * Holds the game's fixed tuning values, item and event IDs, scene names and parameter keys as
 * static members that other code reads. Most values are compile-time constants. The static
 * readonly ones switch between short test values and normal values through the Is*Test flags. Some
 * members are built from other members, such as the vending item list from the item ID constants
 * and the normal create amount from two durations, so those members must stay below the values
 * they read.
 */
using UnityEngine;

public static class GameSettings
{
    public const int TARGET_FPS = 30;
    /// <summary>
    /// These flags must stay above every field whose initializer reads them: static initializers
    /// run top to bottom, and a field moved above its flag would read the flag's default false.
    /// </summary>
    public static readonly bool IsCoolTimeTest = false;
    public static readonly bool IsCityQuestTest = false;
    public static readonly bool IsRuinDigTest = false;
    public static readonly bool IsAdTest = false;

    public const string AppVersion = "1.0.3";
    /// <summary>
    /// REWARD_AD_COOL_TIME is driven by IsAdTest, not by this constant.
    /// </summary>
    public const bool AD_TEST = false;

    /// <summary>
    /// Value in seconds: 30 with the ad test flag on, 900 otherwise.
    /// </summary>
    public static readonly double REWARD_AD_COOL_TIME = IsAdTest ? 30 : 900;          // 15分

    public const string IOS_APP_ID = "YOUR_IOS_APP_ID";
    public const string ANDROID_APP_ID = "YOUR_ANDROID_APP_ID";

    public const string SCENE_NAME_MAIN_SCENE = "MainScene";
    public const string SCENE_NAME_HOME_SCENE = "HomeScene";

    public const int TILE_SIZE = 32; //タイルチップのサイズ
    /// <summary>
    /// The map is 50 by 50 cells; the tile controller treats column GRID_SIZE_W - 1 (49) as the
    /// right edge.
    /// </summary>
    public const int GRID_SIZE_W = 50; //マスの数
    public const int GRID_SIZE_H = 50; //マスの数

    public const int FINAL_MAP_ID = 6;
    
    //アイテムID
    public const int MONEY_ID = 1000101; //おかね
    public const int BATTERY_PACK_ID = 2000201; //バッテリーパック
    public const int BOMB_1_ID = 9000201; //クラッシュボンベ
    public const int BOMB_2_ID = 9000202; //フリーザーボンベ
    public const int BOMB_3_ID = 9000203; //トキシックボンベ

    public const int BATTERY_BASE_VALUE = 50; //カメラ動作なしのバッテリー消費スピード（x バッテリー回復レべル）
    public const int BATTERY_INCREASE_VALUE = 2; //カメラ動作なしのバッテリー消費スピード（x カメラレンジ倍率）

    public const int BATTERY_PACK_RECOVER_VALUE = 50; //バッテリー回復値

    public const int LAST_HOPE_ID = 8020304; //スワンの最後の希望

    public const float DECORATION_OBJECT_BASE_DELAY = 5f;

    public const string MAIN_CHARA_NAME = "CR-999";

    /// <summary>
    /// The ternary mixes a float with an int or float, and the result is widened to double, so the
    /// test value is the float nearest 0.2 (about 0.2000000030), not exactly 0.2.
    /// </summary>
    public static readonly double CITY_DELAY = IsCoolTimeTest ? 0.2f : 5f; //都市レベルアップ条件のクールタイム
    public static readonly double CITY_QUEST_COOL_TIME = IsCoolTimeTest ? 0.2f : 5; //NPCが都市へ向かうクールタイム

    /// <summary>
    /// CITY_MAX_LEVEL is 4, so three thresholds cover the steps 1→2, 2→3 and 3→4; with the test
    /// flag on they become 1, 2 and 3.
    /// </summary>
    public static readonly int CITY_QUEST_COUNT_TO_GROW_1 = IsCityQuestTest ? 1 : 10; //レベル1→2 必要な都市クエスト回数
    public static readonly int CITY_QUEST_COUNT_TO_GROW_2 = IsCityQuestTest ? 2 : 20; //レベル2→3 必要な都市クエスト回数
    public static readonly int CITY_QUEST_COUNT_TO_GROW_3 = IsCityQuestTest ? 3 : 30; //レベル3→4 必要な都市クエスト回数

    public const int CITY_MAX_LEVEL = 4;

    public const int AREA1_EVENT_CITY_ID = 101; //雨の都市
    public const int AREA6_EVENT_CITY_ID = 602; //バーンズ邸宅

    public const int AREA1_EVENT_TREASURE_ID = 101; //廃カプセル

    public const int CITY_QUEST_EXP_COMMON = 1; //ノーマル都市経験値
    public const int CITY_QUEST_EXP_RARE = 3; //レア都市経験値
    public const int CITY_QUEST_EXP_SUPER_RARE = 9; //レイドボス都市経験値

    public static readonly double RUIN_COOL_TIME = IsCoolTimeTest ? 0.2f : 15; //遺跡の発掘クールタイム

    public const int RUIN_MAX_LEVEL = 4;

    /// <summary>
    /// Same three-step layout as the city thresholds, bounded by RUIN_MAX_LEVEL.
    /// </summary>
    public static readonly int RUIN_DIG_COUNT_TO_LEVELUP_1 = IsRuinDigTest ? 1 : 15; //レベル1→2 必要な発掘回数
    public static readonly int RUIN_DIG_COUNT_TO_LEVELUP_2 = IsRuinDigTest ? 2 : 25; //レベル2→3 必要な発掘回数
    public static readonly int RUIN_DIG_COUNT_TO_LEVELUP_3 = IsRuinDigTest ? 3 : 35; //レベル3→4 必要な発掘回数

    /// <summary>
    /// The six weights add up to 100 (20+30+25+10+10+5).
    /// </summary>
    public static readonly float[] RUIN_DIG_ITEM_AMOUNT_PERCENTAGE_ARRAY = {20, 30, 25, 10, 10, 5}; //遺跡の出る宝箱の数 - % 抽選

    /// <summary>
    /// Each level's weights add up to 100, and each level adds one more entry: 50+50, 40+15+45,
    /// 35+12+8+45, 35+12+8+42+3.
    /// </summary>
    public static readonly float[] RUIN_DIG_ITEM_PERCENTAGE_ARRAY_1 = {50, 50};         //レベル1の宝箱の種類抽選
    public static readonly float[] RUIN_DIG_ITEM_PERCENTAGE_ARRAY_2 = {40, 15, 45};     //レベル2の宝箱の種類抽選
    public static readonly float[] RUIN_DIG_ITEM_PERCENTAGE_ARRAY_3 = {35, 12, 8, 45};  //レベル3の宝箱の種類抽選
    public static readonly float[] RUIN_DIG_ITEM_PERCENTAGE_ARRAY_4 = {35, 12, 8, 42, 3};  //レベル4の宝箱の種類抽選

    public static readonly double PRODUCT_DELAY = IsCoolTimeTest ? 0.2f : 5; //プロダクト製造可能クールタイム

    public static readonly double VENDING_MACHINE_DELAY = IsCoolTimeTest ? 0.2f : 30; //自動販売機登場クールタイム

    /// <summary>
    /// These weights add up to 100 (60+30+10).
    /// </summary>
    public static readonly int[] VENDING_MACHINE_ITEM_KIND_ARRAY = {60, 30, 10}; //自販機のアイテムが出る確率
    /// <summary>
    /// Built from the ID constants above, so changing one of those constants changes this list too.
    /// </summary>
    public static readonly int[] VENDING_MACHINE_ITEM_ARRAY = {BOMB_1_ID, BOMB_2_ID, BOMB_3_ID, BATTERY_PACK_ID, LAST_HOPE_ID}; //自販機で出るアイテム
    /// <summary>
    /// These add up to 130, so they act as relative weights, not percentages.
    /// </summary>
    public static readonly int[] VENDING_MACHINE_ITEM_SELECT_VALUE = {60, 40, 20, 10};
    public const float VENDING_MACHINE_COST_RATE_BOMB_1 = 1f; //自販機価格率
    public const float VENDING_MACHINE_COST_RATE_BOMB_2 = 1.3f; 
    public const float VENDING_MACHINE_COST_RATE_BOMB_3 = 1.6f;
    public const float VENDING_MACHINE_COST_RATE_BATTERY = 2f;
    
    public static readonly float[] VENDING_MACHINE_COST_COMMON = {35, 48};
    public static readonly float[] VENDING_MACHINE_COST_RARE = {15, 25};
    public static readonly float[] VENDING_MACHINE_COST_SUPER_RARE = {5, 7};
    public static readonly float[] VENDING_MACHINE_COST_MONEY = {150, 200};

    public static readonly int[] EVENT_NPC_ID_ARRAY = {1500, 1501, 1502, 1503, 1504, 1505, 1506, 1507, 1508, 1509, 1061, 1510};
    
    public const string EVENT_PARAM_KEY_EVENT_ID = "eventId";
    
    /// <summary>
    /// Event IDs follow a pattern: the start event is the area number times 100 plus 1, and mission
    /// clear is times 100 plus 90. For example, area 6 uses 601 and 690. Extra events of an area
    /// sit between the two.
    /// </summary>
    public const int EVENT_AREA1_START_GAME = 101;
    public const int EVENT_AREA1_CITY_EVENT = 102;
    public const int EVENT_AREA1_RUIN_EVENT = 103;
    public const int EVENT_AREA1_BLUEPRINT_EVENT = 104;
    public const int EVENT_AREA1_MISSION_CLEAR = 190;
    
    public const int EVENT_AREA2_START_GAME = 201;
    public const int EVENT_AREA2_MISSION_CLEAR = 290;
    
    public const int EVENT_AREA3_START_GAME = 301;
    public const int EVENT_AREA3_MISSION_CLEAR = 390;
    
    public const int EVENT_AREA4_START_GAME = 401;
    public const int EVENT_AREA4_MISSION_CLEAR = 490;
    
    public const int EVENT_AREA5_START_GAME = 501;
    public const int EVENT_AREA5_MISSION_CLEAR = 590;
    
    public const int EVENT_AREA6_START_GAME = 601;
    public const int EVENT_AREA6_CITY_EVENT = 602;
    public const int EVENT_AREA6_PANDORA_EVENT = 603;
    public const int EVENT_AREA6_MISSION_CLEAR = 690;
    
    public const int EVENT_AREA7_START_GAME = 701;
    public const int EVENT_AREA7_MISSION_CLEAR = 790;
    
    public const int EVENT_AREA8_START_GAME = 801;
    public const int EVENT_AREA8_MISSION_CLEAR = 890;
    
    public const int EVENT_AREA9_START_GAME = 901;
    public const int EVENT_AREA9_MISSION_CLEAR = 990;
    
    public const int EVENT_AREA10_START_GAME = 1001;
    public const int EVENT_AREA10_MISSION_CLEAR = 1090;
    
    public const int EVENT_AREA11_START_GAME = 1101;
    public const int EVENT_AREA11_MISSION_CLEAR = 1190;
    
    public const int EVENT_AREA12_START_GAME = 1201;
    public const int EVENT_AREA12_MISSION_CLEAR = 1290;

    public const string CLEAR_STATE_PARAM_MAP_NAME = "mapName";
    public const string CLEAR_STATE_PARAM_NEW_MAP_ID = "newMapId";

    public const string LEVEL_UP_STATE_PARAM_OLD_LEVEL = "oldLevel";
    public const string LEVEL_UP_STATE_PARAM_NEW_LEVEL = "newLevel";
    
    //工場機械アイテム
    public static readonly int[] BATTERY_ITEM_ID_ARRAY = {3010301, 3010302, 3010303, 3010304, 3010305};
    public static readonly int[] DRILL_ITEM_ID_ARRAY = {3020301, 3020302, 3020303, 3020304, 3020305, 3020306, 3020307, 3020308, 3020309, 3020310};

    //設計図
    public static readonly int[] BATTERY_BLUEPRINT_ID_ARRAY = {4010301, 4010302, 4010303, 4010304, 4010305};
    public static readonly int[] DRILL_BLUEPRINT_ID_ARRAY = {4020301, 4020302, 4020303, 4020304, 4020305, 4020306, 4020307, 4020308, 4020309, 4020310};

    //都市パーツ
    public const int PARTS_BRIDGE_ID = 3030301;
    public const int PARTS_FROZEN_ID = 3040301;
    public const int PARTS_MAGMA_ID = 3050301;
    public const int PARTS_POISON_ID = 3060301;
    public const int PARTS_JET_PACK_ID = 3070301;
    public const int PARTS_POLLUTION_ID = 3080301;

    public const int PARTS_BRIDGE_BLUEPRINT_ID = 4030301;
    public const int PARTS_FROZEN_BLUEPRINT_ID = 4040301;
    public const int PARTS_MAGMA_BLUEPRINT_ID = 4050301;
    public const int PARTS_POISON_BLUEPRINT_ID = 4060301;
    public const int PARTS_JET_PACK_BLUEPRINT_ID = 4070301;
    public const int PARTS_POLLUTION_BLUEPRINT_ID = 4080301;

    //パーツ
    public static readonly int[] PANDORA_PARTS_ID_ARRAY = {8010301, 
        8010302, 8010303, 8010304, 8010305, 8020301, 8020302, 8020303, 8020304};

    public const int BATTERY_LV_MAX = 5;     //Lv最大値
    public const int DRILL_LV_MAX = 10;     //Lv最大値

    //商品製造
    public const int NORMAL_CREATE_COST = 10; //普通の製造ボタン
    public const int RAPID_CREATE_COST = 30; //高速リピート製造ボタン
    public const int RAPID_CREATE_AMOUNT = 12; //高速リピート製造個数12
    
    //工場製造
    public static readonly int NORMAL_CREATE_DURATION = IsCoolTimeTest ? 100 : 600; //10分
    public static readonly int CREATE_ONE_ITEM_DURATION = IsCoolTimeTest ? 5 : 20; //１個の製造に２０秒
    /// <summary>
    /// Integer division of the two durations above, so those must be declared first. Normal case:
    /// 600 / 20 = 30. Test case: 100 / 5 = 20.
    /// </summary>
    public static readonly int NORMAL_CREATE_AMOUNT = NORMAL_CREATE_DURATION / CREATE_ONE_ITEM_DURATION;
   
    /// <summary>
    /// These add up to 120, so they act as relative weights.
    /// </summary>
    public static readonly int[] CREATE_ITEM_RARITY_WEIGHT = {60, 40, 20}; //製造するアイテムのレアリティ確率

}
