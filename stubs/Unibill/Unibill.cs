// Stand-in for the Unibill purchase plug-in. It reads the product list that ships with the game
// and answers as a store where nothing has been paid for: a purchase asked for never completes,
// and an item is owned only when a test's own call says so.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public enum UnibillState { SUCCESS, SUCCESS_WITH_ERRORS, CRITICAL_ERROR }

public class PurchasableItem
{
    public string Id { get; }
    internal PurchasableItem(string id) { Id = id; }
}

public static class Unibiller
{
    public static event Action<UnibillState> onBillerReady;
    public static event Action<PurchasableItem> onPurchaseComplete;

    internal static string inventoryPath = Path.Combine(AppContext.BaseDirectory, "products.txt");
    internal static readonly HashSet<string> owned = new HashSet<string>();

    public static PurchasableItem[] AllPurchasableItems { get; private set; } = new PurchasableItem[0];

    public static void Initialise()
    {
        UnibillState state = UnibillState.SUCCESS;
        try
        {
            AllPurchasableItems = File.ReadAllLines(inventoryPath).Where(l => l.Trim().Length > 0).Select(l => new PurchasableItem(l.Trim())).ToArray();
        }
        catch( IOException )
        {
            AllPurchasableItems = new PurchasableItem[0];
            state = UnibillState.CRITICAL_ERROR;
        }
        onBillerReady?.Invoke(state);
    }

    public static int GetPurchaseCount(string id) => AllPurchasableItems.Any(i => i.Id == id) && owned.Contains(id) ? 1 : 0;

    public static void initiatePurchase(PurchasableItem item) => Debug.Log("Unibiller: " + item.Id + " is not paid for");

    public static void restoreTransactions()
    {
        foreach( var item in AllPurchasableItems.Where(i => owned.Contains(i.Id)).ToList() )
            onPurchaseComplete?.Invoke(item);
    }

    // For tests: the store completes a purchase that was paid for.
    internal static void CompletePurchase(string id)
    {
        owned.Add(id);
        onPurchaseComplete?.Invoke(AllPurchasableItems.First(i => i.Id == id));
    }

    internal static void Reset()
    {
        onBillerReady = null;
        onPurchaseComplete = null;
        owned.Clear();
        AllPurchasableItems = new PurchasableItem[0];
        inventoryPath = Path.Combine(AppContext.BaseDirectory, "products.txt");
    }
}
