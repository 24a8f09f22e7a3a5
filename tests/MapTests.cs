/*
 * Opens the level map from the menu and checks its locks, star counts, starting page and scenery
 * fades. OpenMap goes through ToMenu, clicks MapButton and returns the MapController on the object
 * named Map. Alphas turns an image array into its alpha values, so whole rows of fades compare at
 * once. Progress is set with GameData before OpenMap so the map opens with it.
 */
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The level map and playing a level from it.</summary>
public class MapTests : GameTest
{
    static MapController OpenMap()
    {
        ToMenu();
        Run("click MapButton", "wait 1");
        return Get<MapController>("Map");
    }

    static float[] Alphas(Image[] images) => images.Select(i => i.color.a).ToArray();

    [Fact]
    public void TheMapButtonFadesToTheMapAndBackIgnoredWhileItMoves()
    {
        // At 9.1 seconds the menu is still moving in, so the first click is ignored and no map
        // opens.
        Run("wait 9.1", "click MapButton", "wait 1");
        Assert.False(Active("Map"));
        string map = Run("click MapButton", "wait 1", "show");
        Assert.Contains("Level1Number: 1\nMapStars: 0/45\n", map);
        Assert.True(Active("Level2Lock"));
        Assert.False(Get<Button>("Level2Button").interactable);
        Assert.Equal("LockedLevel", Get<Image>("Level2Button").sprite.name);
        Run("click MapBackButton", "wait 1");
        Assert.False(Active("Map"));
        Assert.True(Active("MapButton"));
    }

    [Fact]
    public void TappingAnUnlockedLevelPlaysItAndFinishingShowsTheNextOnTheMap()
    {
        // The actual level is 3, but tapping Level1 plays index 0 and makes that the actual level.
        GameData.SetActualLevel(3);
        OpenMap();
        Run("click Level1Button", "wait 1");
        Assert.Equal("Level1", SceneManager.GetActiveScene().name);
        Assert.Equal(0, GameData.GetActualLevel());
        LevelController level = Get<LevelController>("LevelController");
        // Star index 2 is shown on the map as Level1Star3, while uncollected stars have no sprite.
        // MapStars counts 1 of 45, and finishing adds Level2 to the map.
        level.nextStarID = 2;
        level.AddCollectedStar();
        Run("hit Finish Car1(Clone)", "wait 5", "click ResultGarageButton", "wait 3", "click MapButton", "wait 1");
        Assert.Contains("Level1Number: 1\nLevel2Number: 2\nMapStars: 1/45\n", Run("show"));
        Assert.Equal("CollectedStar", Get<Image>("Level1Star3").sprite.name);
        Assert.Null(Get<Image>("Level1Star1").sprite);
    }

    [Fact]
    public void ALockedLevelIgnoresItsButtonEvenIfItFires()
    {
        // Only levels up to index 2 are unlocked beyond the first, so Level2Button (index 1) stays
        // locked. Invoking its onClick directly bypasses interactable but still loads no level.
        GameData.UnlockLevel(2);
        OpenMap();
        Get<Button>("Level2Button").onClick.Invoke();
        Run("wait 1");
        Assert.Equal("mainMenu", SceneManager.GetActiveScene().name);
        Run("click Level3Button", "wait 1");
        Assert.Equal(2, GameData.GetActualLevel());
    }

    [Theory]
    [InlineData(4, 0)]
    [InlineData(5, 1)]
    [InlineData(10, 2)]
    public void TheMapOpensOnTheActualLevelsPageWithTheSceneryFadedToMatch(int actual, int page)
    {
        GameData.SetActualLevel(actual);
        MapController map = OpenMap();
        Assert.Equal(page, map.mapScrollSnap._currentPage);
        // The expected alpha is page / 2, so page 0 gives 0, page 1 gives 0.5 and page 2 gives 1.
        // The three images starting at the page's own index are compared.
        float[] faded = Enumerable.Repeat(page / 2f, 3).ToArray();
        Assert.Equal(faded, Alphas(map.backgroundImages).Skip(page).Take(3));
        Assert.Equal(faded, Alphas(map.foregroundImage).Skip(page).Take(3));
    }

    [Fact]
    public void ScrollingFadesTheCurrentPagesAndNeighboursSceneryWithTheContentsOffset()
    {
        MapController map = OpenMap();
        // At 0.1 seconds the scroll is mid-way, so the first background is partly faded. Once
        // settled, alphas rounded to two places are 0.5 for the first three and 1 for the rest.
        Run("swipe MapSnap 1", "wait 0.1");
        float a = map.backgroundImages[0].color.a;
        Assert.InRange(a, 0.1f, 0.45f);
        Run("wait 2");
        Assert.Equal(new[] { 0.5f, 0.5f, 0.5f, 1f, 1f }, Alphas(map.backgroundImages).Select(x => (float)System.Math.Round(x, 2)));
    }
}
