/*
 * Checks room building and in-room play through the running game. It covers walking speed and
 * walls, map tiles becoming walls, doors and items, and previewing and entering rooms. It also
 * covers collecting and dropping items, food generation, and pest breeding, slowing and death.
 * Most tests start the game, move the player with held axes, advance time with Host.Run, and read
 * back positions, counts or components. The helpers at the end measure distance walked, count one
 * tile in a room's map text, and place an item into a room the way a drop does.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class RoomJobTests : GameTest
{
    [Fact]
    public void WalkMovesPlayerLeavesTitleAndIsFasterOutsideRooms()
    {
        StartGame();
        // Walks 0.6 s outside; moving is also what takes the camera off the title view.
        var outside = Walked(MappedAxis.Horizontal, 0.6f);
        Assert.False(CameraManager.i.IsAtMainMenu);
        Enter("t1");
        var inside = Walked(MappedAxis.Vertical, 0.6f);
        // Outside, the walk must cover 3 to 3.3 units and be 1.8 times the in-room distance for
        // the same hold, e.g. 3.24 outside against 1.8 inside.
        Assert.InRange(outside, 3f, 3.3f);
        Assert.Equal(1.8f, outside / inside, 0.01f);

        // A print's own material goes with the print once it has faded.
        var print = GameObject.Find("FootPrints").transform.GetChild(0).GetComponent<Renderer>().material;
        // 2.1 s lets the first print fade; Unity's == null then reports its material as destroyed.
        Host.Run(2.1f);
        Assert.True(print == null);
    }

    [Fact]
    public void WallsStopWalkersWhoSlideAlongThem()
    {
        StartGame();
        // After a short walk down, p1's pests move about for 3 s and must stay within x -6.5..-1.5
        // and z 4.5..9.5.
        Host.Hold(MappedAxis.Vertical, -1, 0.3f);
        Host.Run(3f);
        Assert.All(Level("p1").pestManagers, pest => {
            Assert.InRange(pest.transform.position.x, -6.5f, -1.5f);
            Assert.InRange(pest.transform.position.z, 4.5f, 9.5f);
        });

        Enter("t1");
        // Holding up for a second inside t1 stops the player at z 2.1 to 2.2.
        Host.Hold(MappedAxis.Vertical, 1, 1f);
        Assert.InRange(Player.transform.position.z, 2.1f, 2.2f);
        // Sets Vertical directly so it stays pushed while Host.Hold drives Horizontal; the player
        // must slide along the wall to x 11..11.1 without z changing, and the axis is set back to
        // 0 afterwards.
        MappedInput.activeDevice.SetAxis(MappedAxis.Vertical, 1);
        Host.Hold(MappedAxis.Horizontal, 1, 0.5f);
        MappedInput.activeDevice.SetAxis(MappedAxis.Vertical, 0);
        Assert.InRange(Player.transform.position.x, 11f, 11.1f);
        Assert.InRange(Player.transform.position.z, 2.1f, 2.2f);
    }

    [Fact]
    public void MapTilesBecomeTheirObjectsAndSharedBorderCellsHoldOne()
    {
        StartGame();
        // For t2 and t3, the number of each tile letter in the map text must equal the number of
        // built objects of that kind; 'A' allows only 0 or 1 anchor.
        foreach (var name in new[] { "t2", "t3" }) {
            var map = Level(name).mapData;
            Assert.Equal(Count(name, '#'), Level(name).transform.Find("Walls").childCount);
            Assert.Equal(Count(name, 'D'), map.doors.Count(d => !d.isBackDoor));
            Assert.Equal(Count(name, 'B'), map.doors.Count(d => d.isBackDoor));
            Assert.Equal(Count(name, 'P'), map.pests.Count);
            Assert.Equal(Count(name, 'f'), map.foods.Count);
            Assert.Equal(Count(name, 'p'), map.pesticides.Count);
            Assert.Equal(Count(name, 'm'), map.mixtures.Count);
            Assert.Equal(Count(name, 'G'), map.foodGenerators.Count);
            Assert.Equal(Count(name, 'O'), map.portals.Count);
            Assert.Equal(Count(name, 'A'), map.anchor ? 1 : 0);
            Assert.Equal(Level(name).GetComponent<LevelGenerator>().title, map.levelTitle.GetComponent<TextMesh>().text);
            Assert.True(map.doorAnchor && map.battleAreaTrigger);
        }
        // Each non-space map cell of t3 gets one ground tile.
        Assert.Equal(Maps.Read("t3").Sum(row => row.Count(c => c != ' ')), Level("t3").transform.Find("Grounds").childCount);
        Assert.True(Vector3.Distance(new Vector3(30, 0, 2), Level("t3").mapData.foodGenerators[0].transform.position) < 0.01f);

        // Checks the shared border column before and after t1 is set up again.
        AssertOneWallOrDoorPerBorderCell();
        Level("t1").SetupLevel(true, false);
        Host.Run(0.1f);
        AssertOneWallOrDoorPerBorderCell();

        // A room sharing t2's door cells clears without taking t2's doors off the shared table.
        var copy = new GameObject("t2 copy");
        // A non-level generator with t2's map at t2's position builds over the same cells;
        // clearing and destroying it must leave t2's walls and doors counted once.
        copy.transform.position = Level("t2").transform.position;
        var generator = copy.AddComponent<LevelGenerator>();
        generator.forLevel = false;
        generator.mapSprite = Maps.Load("t2");
        generator.colorMappings = Maps.Mappings();
        Host.Run(0.1f);
        generator.ClearLevel();
        Object.Destroy(copy);
        Host.Run(0.1f);
        Level("t1").SetupLevel(true, false);
        Host.Run(0.1f);
        AssertOneWallOrDoorPerBorderCell();

        // Loading Main again keeps the table's keys of destroyed walls, and the rooms still build.
        SceneManager.LoadSceneAsync("Main");
        Host.Run(0.5f);
        Assert.Equal(Count("t2", '#'), Level("t2").transform.Find("Walls").childCount);
        AssertOneWallOrDoorPerBorderCell();
    }

    static void AssertOneWallOrDoorPerBorderCell()
    {
        // Takes the rounded z of every wall and door standing at x = 17, sorted, and requires
        // exactly -3..3 once each; a duplicate or a gap breaks the equality.
        var border = Object.FindObjectsOfType<Wall>().Select(w => w.transform.position)
            .Concat(Object.FindObjectsOfType<DoorControl>().Select(d => d.transform.position))
            .Where(p => Mathf.RoundToInt(p.x) == 17).Select(p => Mathf.RoundToInt(p.z)).OrderBy(z => z);
        Assert.Equal(Enumerable.Range(-3, 7), border);
    }

    [Fact]
    public void WalkingIntoRoomAreaPreviewsItAndWalkingOutStops()
    {
        StartGame();
        var t1 = Level("t1");
        // Starting at x = 8 and walking right for 0.5 s moves the player into t1's area; the extra
        // second lets the preview finish.
        Player.SetPosition(new Vector3(8, 0, 0));
        Host.Hold(MappedAxis.Horizontal, 1, 0.5f);
        Host.Run(1);
        Assert.Same(t1, GameManager.i.previewingLevel);
        // The preview shows as overlay alpha 0, title scale x 0.019, an active door anchor and a
        // camera held static.
        Assert.Equal(0f, t1.mapData.blackOverlay.color.a, 0.01f);
        Assert.Equal(0.019f, t1.mapData.levelTitle.localScale.x, 0.0001f);
        Assert.True(t1.mapData.doorAnchor.isActive);
        Assert.True(CameraManager.i.GetComponent<SmoothFollow>().shouldKeepStatic);

        // Walking back out clears the preview, restores the overlay to alpha 1 and deactivates the
        // door anchor.
        Host.Hold(MappedAxis.Horizontal, -1, 0.5f);
        Host.Run(0.6f);
        Assert.Null(GameManager.i.previewingLevel);
        Assert.Equal(1f, t1.mapData.blackOverlay.color.a, 0.01f);
        Assert.False(t1.mapData.doorAnchor.isActive);
    }

    [Fact]
    public void ConfirmAtDoorEntersRoomAndWakesPestsAndItems()
    {
        StartGame();
        // No t1 pest is active before the room is entered.
        Assert.DoesNotContain(Level("t1").pestManagers, p => p.isActive);
        var t1 = Enter("t1");
        Assert.Same(t1, GameManager.i.currentLevel);
        Assert.True(Vector3.Distance(t1.doorInside, Player.transform.position) < 0.01f);
        Assert.All(t1.pestManagers, p => Assert.True(p.isActive));
        Assert.All(t1.allItems, i => Assert.True(i.isActive));
    }

    [Fact]
    public void CollectFoodAndPesticideThenDropMixtureWithBoost()
    {
        StartGame();
        var t1 = Enter("t1");
        // Walking right for 0.2 s in t1 picks up one food and one pesticide.
        Host.Hold(MappedAxis.Horizontal, 1, 0.2f);
        Host.Run(0.3f);
        var collector = Player.collector;
        Assert.Equal((1, 1), (collector.FoodCount, collector.PesticideCount));
        Assert.True(Player.GetComponent<CollectorRender>().hatItem.gameObject.activeSelf);
        // The single food and pesticide pair up, so the HUD text has the mixture mark and the item
        // row holds a single mixture.
        Assert.Contains("#43D000FF", Object.FindObjectOfType<HUD>().GetComponent<Text>().text);
        Assert.Equal(EnItemType.Mixture, Assert.Single(CameraManager.i.GetComponentsInChildren<ItemHUD>()).GetComponent<Item>().ItemType);

        // X drops the carried pair as one mixture in the room and empties the collector.
        Host.Press(MappedButton.X);
        var mixture = Assert.Single(t1.allItems, i => i.ItemType == EnItemType.Mixture);
        Assert.Equal((1, 1), (mixture.foodCount, mixture.pesticideCount));
        Assert.Equal((0, 0), (collector.FoodCount, collector.PesticideCount));
        // Player speed is 5.4 right after the drop.
        Assert.Equal(5.4f, Player.control.speed, 0.001f);
    }

    [Fact]
    public void FoodGeneratorMakesFoodOnlyWhileItsRoomRuns()
    {
        StartGame();
        var t3 = Level("t3");
        var t2Items = Level("t2").allItems.ToList();
        var before = t3.allItems.ToList();
        // Starts t3 without entering it; after 5.1 s exactly one new item, a food, exists, and
        // t2's item list is unchanged element for element.
        t3.StartLevel();
        Host.Run(5.1f);
        var made = Assert.Single(t3.allItems.Except(before));
        Assert.Equal(EnItemType.Food, made.ItemType);
        Assert.Equal(t2Items, Level("t2").allItems);
    }

    [Fact]
    public void PestBreedsOnFoodIsSlowedByPesticideAndKilledByMixture()
    {
        StartGame();
        var t1 = Enter("t1");
        var pest = t1.pestManagers[0];
        // Places one food on the pest for each health point between bornHealth and breedHealth;
        // within 3.2 s exactly one active child appears.
        for (int n = 0; n < pest.health.breedHealth - pest.health.bornHealth; n++) {
            Place(t1, EnItemType.Food, pest.transform.position);
        }
        Host.Run(3.2f);
        var child = Assert.Single(t1.pestManagers.Skip(1));
        Assert.True(child.isActive);

        // Puts the pesticide 0.3 units from the parent, on the side away from the child.
        var away = pest.transform.position + (pest.transform.position - child.transform.position).normalized * 0.3f;
        Place(t1, EnItemType.Pesticide, away);
        Host.Run(0.1f);
        Assert.True(pest.control.slowDownRestTime > 0);

        // Pesticide that leaves while the room is off no longer slows the pest when it is back on.
        var pesticide = t1.allItems.Last();
        // The pesticide is moved 3 units away while t1 is off; once t1 is back on, the slowdown
        // only runs down within 0..1.4 instead of being renewed.
        t1.Disable();
        pesticide.transform.position += Vector3.forward * 3;
        Host.Run(0.1f);
        t1.Enable();
        Host.Run(0.2f);
        Assert.InRange(pest.control.slowDownRestTime, 0f, 1.4f);
        // A mixture at the same spot kills the parent within 0.7 s and deactivates it.
        Place(t1, EnItemType.Mixture, away);
        Host.Run(0.7f);
        Assert.True(pest.health.Died);
        Assert.False(pest.isActive);
    }

    [Theory]
    [InlineData("EEE", 1, false)]
    [InlineData("EEEE", 2, false)]
    [InlineData("EEEEH", 2, true)]
    [InlineData("EH", 1, false)]
    [InlineData("H", 1, true)]
    public void PestBreedsAtBreedHealthFromBornHealthAndDiesAtZero(string eatsAndHits, int pests, bool died)
    {
        StartGame();
        var t1 = Enter("t1");
        var pest = t1.pestManagers[0];
        // E eats 1 and H hits 1 on a fresh t1 pest. Three eats leave one pest, a fourth makes a
        // child, and a later hit kills only the parent. A lone hit kills a fresh pest.
        foreach (var step in eatsAndHits) {
            if (step == 'E') {
                pest.health.Eat(1);
            } else {
                pest.health.Hit(1);
            }
        }
        Assert.Equal(pests, t1.pestManagers.Count);
        Assert.Equal(died, pest.health.Died);
        // Active pests are all pests minus the dead parent, if any.
        Assert.Equal(pests - (died ? 1 : 0), t1.pestManagers.Count(p => p.isActive));
    }

    static float Walked(MappedAxis axis, float seconds)
    {
        // Straight-line distance covered while the axis is held at +1 for the given time.
        var from = Player.transform.position;
        Host.Hold(axis, 1, seconds);
        return Vector3.Distance(from, Player.transform.position);
    }

    /// <summary>
    /// Counts one tile character over all rows of the room's map text.
    /// </summary>
    static int Count(string room, char tile) => Maps.Read(room).Sum(row => row.Count(c => c == tile));

    static void Place(LevelManager level, EnItemType type, Vector3 position)
    {
        // Creates an item under the room's items parent and gives it a type and a world position.
        // It is then registered in allItems and passed to Dropped, so the room handles it like a
        // dropped item.
        var item = Object.Instantiate(ResourceCenter.i.ItemPrefab, level.mapData.itemsParent, false).GetComponent<Item>();
        item.SetupAs(type);
        item.transform.position = position;
        level.allItems.Add(item);
        item.Dropped();
    }
}
