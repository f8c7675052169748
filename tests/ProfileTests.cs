// Rules of the player's profile (UserProfile) and of the store as the game sees it (IAPHandler on the billing stand-in).
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// Each test starts from Rig.Fresh, an empty profile with no scene, so the gems begin at zero.
/// </summary>
public class ProfileTests
{
    [Fact]
    public void BuyingASkinTakesItsGemsOnlyWhenThereAreEnoughAndIsKept()
    {
        Rig.Fresh();
        UserProfile p = UserProfile.Instance;
        SkinInfo tabby = p.GetSkinInfo("Tabby"); // 50 gems
        p.IncrementGemsWon(49);
        // 49 gems is one short of the price of 50, so the purchase is refused and nothing is
        // taken.
        Assert.False(p.BuyKittenSkin(tabby));
        Assert.Equal(49, p.GetGemsWon());
        Assert.False(p.IsSkinUnlocked(tabby));

        // Adding 11 makes 60; the purchase takes 50, leaving the 10 read back after the reload.
        p.IncrementGemsWon(11);
        Assert.True(p.BuyKittenSkin(tabby));
        Rig.Reload(); // the profile is read back from the saved file
        Assert.Equal(10, UserProfile.Instance.GetGemsWon());
        Assert.True(UserProfile.Instance.IsSkinUnlocked(tabby));
    }

    [Fact]
    public void FreeSkinsAreOpenAndFacebookOnesOpenOnceSomethingIsShared()
    {
        Rig.Fresh();
        UserProfile p = UserProfile.Instance;
        Assert.True(p.IsSkinUnlocked(p.GetSkinInfo("Blue")));
        SkinInfo galaxy = p.GetSkinInfo("Galaxy");
        Assert.False(p.IsSkinUnlocked(galaxy));
        // Setting SharedSomething alone opens the skin; no gems are spent.
        p.SharedSomething = true;
        Assert.True(p.IsSkinUnlocked(galaxy));
    }

    [Fact]
    public void OnlyAWinEarnsGemsTenAGoal()
    {
        Rig.Fresh();
        UserProfile p = UserProfile.Instance;
        // A 3-1 win earns ten per goal scored, 30; a draw or a loss earns nothing, whatever the
        // goals.
        Assert.Equal(30, p.CalculateGemsWon(3, 1));
        Assert.Equal(0, p.CalculateGemsWon(2, 2));
        Assert.Equal(0, p.CalculateGemsWon(1, 3));
    }

    [Fact]
    public void RandomSkinIsAnotherUnlockedOneOfTheSameKind()
    {
        Rig.Fresh();
        // Of the power skins only Blaze and Rockies are free: excluding one leaves the other.
        for (int i = 0; i < 5; i++)
            Assert.Equal("Rockies", UserProfile.Instance.GetRandomSkinInfo("Blaze", true, true).Name);
        Assert.Equal(PowerType.NonPower, UserProfile.Instance.GetRandomSkinInfo("Blue", false, false).Power);
    }

    [Fact]
    public void StoreListsTheProductsButAPurchaseFailsUnpaidAndRestoreIsRefused()
    {
        Rig.Fresh();
        bool? ready = null;
        IAPHandler.Instance.InitializePurchasing(ok => ready = ok);
        // The callback has run by the time InitializePurchasing returns, so ready is already set
        // here.
        Assert.True(ready);
        Assert.Equal(5, IAPHandler.GetStoreProducts().Length);

        bool paid = false;
        string failed = null, restore = null;
        IAPHandler.Instance.BuyProduct(IAPHandler.tier1, () => paid = true, e => failed = e);
        Assert.False(paid);
        Assert.Equal("pfailed", failed);
        Assert.Equal(0, UserProfile.Instance.GetGemsWon());
        IAPHandler.Instance.RestorePurchases(() => restore = "ok", e => restore = e);
        Assert.Equal("pfailed", restore);
    }

    [Fact]
    public void APaidNoAdsPurchaseMakesThePlayerPremiumWithGems()
    {
        Rig.Fresh();
        IAPHandler.Instance.InitializePurchasing(ok => { });
        bool paid = false;
        StandInStore.ApproveNextPurchaseForTest();
        IAPHandler.Instance.BuyProduct(IAPHandler.fullVersion_NoConsumable, () => paid = true, e => { });
        Assert.True(paid);
        Assert.True(UserProfile.Instance.IsPremium);
        // Besides the premium flag, the no-ads product adds 3000 gems to an empty profile.
        Assert.Equal(3000, UserProfile.Instance.GetGemsWon());
    }
}
