/*
 * Checks item and carry rules on items spawned straight from the prefab, outside any room: how
 * food and pesticide counts decide an item's type and attack, and how carried counts pair into
 * mixtures on the player's head, in the HUD text and in the item row.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RuleTests : GameTest
{
    static Item NewItem(int food, int pesticide)
    {
        var item = Object.Instantiate(ResourceCenter.i.ItemPrefab).GetComponent<Item>();
        item.foodCount = food;
        item.pesticideCount = pesticide;
        item.isActive = true;
        return item;
    }

    /// <summary>
    /// Food with pesticide is a mixture, food alone is food, and anything else (even none) is
    /// pesticide. Only mixtures attack: (1,1) gives 3 and (1,2) gives 6.
    /// </summary>
    [Theory]
    [InlineData(0, 0, EnItemType.Pesticide, 0)]
    [InlineData(1, 0, EnItemType.Food, 0)]
    [InlineData(0, 2, EnItemType.Pesticide, 0)]
    [InlineData(1, 1, EnItemType.Mixture, 3)]
    [InlineData(1, 2, EnItemType.Mixture, 6)]
    public void ItemTypeAndAttackFollowTheCounts(int food, int pesticide, EnItemType type, int attack)
    {
        StartGame();
        var item = NewItem(food, pesticide);
        Assert.Equal(type, item.ItemType);
        Assert.Equal(attack, item.AttackPt);
    }

    [Theory]
    [InlineData(0, 0, null)]
    [InlineData(2, 0, EnItemType.Food)]
    [InlineData(0, 1, EnItemType.Pesticide)]
    [InlineData(3, 1, EnItemType.Mixture)]
    public void CarriedCountsPairIntoMixturesOnHeadAndHud(int food, int pesticide, EnItemType? head)
    {
        StartGame();
        Player.SetupLevel(Level("t1"));
        // Collects all the food first, then the pesticide, one item per 0.1 s; each Collect must
        // succeed.
        for (int i = 0; i < food + pesticide; i++)
        {
            Assert.True(Player.collector.Collect(i < food ? NewItem(1, 0) : NewItem(0, 1)));
            Host.Run(0.1f);
        }
        Host.Run(0.5f);

        Assert.Equal(head, Player.collector.HeadItem);
        // min(food, pesticide) pairs become mixtures. For 3 food and 1 pesticide, that is one
        // 43D000 mark, two FDB11E marks and no 005E90 mark, with the item row matching.
        int mix = Mathf.Min(food, pesticide);
        var text = Object.FindObjectsOfType<HUD>().Single().GetComponent<Text>().text;
        Assert.Equal(mix, Marks(text, "43D000"));
        Assert.Equal(food - mix, Marks(text, "FDB11E"));
        Assert.Equal(pesticide - mix, Marks(text, "005E90"));
        var row = CameraManager.i.GetComponentsInChildren<ItemHUD>().Select(x => x.GetComponent<Item>().ItemType).ToList();
        Assert.Equal(mix, row.Count(t => t == EnItemType.Mixture));
        Assert.Equal(food - mix, row.Count(t => t == EnItemType.Food));
        Assert.Equal(pesticide - mix, row.Count(t => t == EnItemType.Pesticide));
    }

    /// <summary>
    /// Counts color marks by splitting: n occurrences give n + 1 pieces.
    /// </summary>
    static int Marks(string text, string color) => text.Split("#" + color).Length - 1;
}
