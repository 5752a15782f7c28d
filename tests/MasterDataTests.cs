/*
 * Checks master data lookups for the keys (1, 11), (1, 41) and (1, 1): which is rubble and which
 * is an object base holding a city, plus rubble 11's battery cost and money and the part frozen
 * rubble needs.
 */
using Xunit;

public class MasterDataTests
{
    [Fact]
    public void RubbleLiesOnTopWhileCitiesStandOnTheBaseAndEachKeepsItsRow()
    {
        using (new Play())
        {
            var master = MasterDataManager.Instance;
            Assert.True(master.IsRubble(1, 11));
            Assert.False(master.IsObjectBase(1, 11));
            Assert.True(master.IsObjectBase(1, 41));
            Assert.False(master.IsObjectBase(1, 1));
            Assert.Equal(MapObjectKind.City, master.GetMapObjectKind(1, 41));

            var rubble = master.GetRubbleData(1, 11);
            Assert.Equal(1, rubble.batteryToClean);
            Assert.Equal(5, rubble.money);
            Assert.Equal(GameSettings.PARTS_FROZEN_ID, master.GetNeededPartsByRubbleType(RubbleType.Frozen));
        }
    }
}
