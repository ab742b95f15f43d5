/*
 * Store tests. Each item has a buy button and a purchased button, and Shows counts a button as
 * shown only when both its panel and its collider are on. The tests seed Unibiller's owned items
 * and inventory path before Start, open the store directly, and check the buy answer, restore,
 * completed purchases, loading an owned item's level and an unreadable product list. From the
 * checks, Button1 is yeniceri, Button2 is top, Button3 is silahlar and Button4 is cariye.
 */
using System.IO;
using Xunit;

public class StoreTests : Run
{
    static bool Shows(string button) => Get<UIPanel>(button).enabled && Get<UnityEngine.Collider>(button).enabled;

    static void OpenStore()
    {
        // The store is opened through Main because the store button is inactive in this build.
        Get<Main>("Main").StoreButtonClicked();
        Do("frames 40");
    }

    [Fact]
    public void StoreShowsABuyOrAPurchasedButtonPerItem()
    {
        // Ownership is seeded before Start so the store reads it when it builds its buttons.
        Unibiller.owned.Add("top");
        Start();
        Assert.False(Active("StoreButton"));
        OpenStore();
        Assert.True(Shows("PageSubMenu_Store_Button1") && !Shows("PageSubMenu_Store_Button1_purchased"));
        Assert.True(Shows("PageSubMenu_Store_Button2_purchased") && !Shows("PageSubMenu_Store_Button2"));
        Assert.True(Get<UnityEngine.Collider>("PageSubMenu_Store_RestoreButton").enabled);
    }

    [Fact]
    public void BuyAnswersUnpaidAndNothingChanges()
    {
        Start();
        OpenStore();
        Do("tap PageSubMenu_Store_Button1", "frames 5");
        Assert.Contains("Unibiller: yeniceri is not paid for", output.ToString());
        Assert.True(Shows("PageSubMenu_Store_Button1") && !Shows("PageSubMenu_Store_Button1_purchased"));
        Assert.Equal(0, Unibiller.GetPurchaseCount("yeniceri"));
    }

    [Fact]
    public void RestoreShowsTheItemsOwned()
    {
        Start();
        OpenStore();
        // Ownership added after the store opened changes nothing until Restore is tapped, and only
        // that item's buttons swap.
        Unibiller.owned.Add("cariye");
        Assert.True(Shows("PageSubMenu_Store_Button4"));
        Do("tap PageSubMenu_Store_RestoreButton");
        Assert.True(Shows("PageSubMenu_Store_Button4_purchased") && !Shows("PageSubMenu_Store_Button4"));
        Assert.True(Shows("PageSubMenu_Store_Button3"));
    }

    [Fact]
    public void CompletedPurchaseSwapsThatItemsButtons()
    {
        Start();
        OpenStore();
        // A completed purchase swaps that item's buttons at once, with no frame stepping, and
        // leaves the others alone.
        Unibiller.CompletePurchase("silahlar");
        Assert.True(Shows("PageSubMenu_Store_Button3_purchased") && !Shows("PageSubMenu_Store_Button3"));
        Assert.True(Shows("PageSubMenu_Store_Button2"));
    }

    [Fact]
    public void PurchasedButtonLoadsTheItemsLevel()
    {
        Unibiller.owned.Add("top");
        Start();
        OpenStore();
        Do("tap PageSubMenu_Store_Button2_purchased");
        // Tapping an owned item loads level 3, which holds the Rig object.
        Assert.Equal(3, UnityEngine.Engine.loadedLevel);
        Assert.True(Active("Rig"));
    }

    [Fact]
    public void UnreadableProductListOwnsNothing()
    {
        Unibiller.owned.Add("top");
        // With the product list unreadable, no items are purchasable, so even the owned item shows
        // its buy button.
        Unibiller.inventoryPath = Path.Combine(data, "missing.txt");
        Start();
        OpenStore();
        Assert.Empty(Unibiller.AllPurchasableItems);
        Assert.True(Shows("PageSubMenu_Store_Button2") && !Shows("PageSubMenu_Store_Button2_purchased"));
    }
}
