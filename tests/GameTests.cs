/*
 * Runs xUnit checks on the example's loading screen and button handler by driving the stub frame
 * loop and capturing what Debug.Log writes to the console. Each Press builds a handler through
 * Example.Handler, which runs one frame, then captures only the output of its single
 * OnExternalCallFromGame call, while the callback stores the reported state and status in fields.
 * EngineLoop, Time.time, the price list, the pays flag and Console.Out are static, so each frame a
 * test runs also advances behaviours left by earlier tests, and game time is never reset.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

// The engine and the console are shared state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    eBUTTON_CALL_STATE calledState;
    string calledStatus;

    /// <summary>
    /// Console.Out is restored in finally even when act throws, so a failing assertion cannot leave
    /// later tests writing into a dead StringWriter.
    /// </summary>
    static string Output(Action act)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            act();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    string Press(eBUTTON_CALL_STATE state, string data = "", eACHIEVEMENTS_STATE achievement = eACHIEVEMENTS_STATE.None, eADS_STATE ads = eADS_STATE.None)
    {
        // The frame that Handler runs happens before capture starts, so anything printed during it
        // is not part of the returned string.
        ExternalInterfaceHandler handler = Example.Handler();
        return Output(() => handler.OnExternalCallFromGame(state, data, (s, d) => { calledState = s; calledStatus = d; }, achievement, ads));
    }

    [Fact]
    public void LoadingScreenCyclesTheTextTurnsTheSpinnerAndFadesInTheBackground()
    {
        TextMesh loadingTxt;
        SpriteRenderer background;
        Transform spinner = Example.LoadingScreen(out loadingTxt, out background);
        // One frame here plus 49 frames from the rounded 0.98 s below makes 50 frames, so the
        // second group of checks is at 1.0 s after the screen was built; the following runs bring
        // it to 1.5, 2.0 and 2.5 s.
        EngineLoop.Run(EngineLoop.fixedDeltaTime);
        Assert.Equal("Loading.", loadingTxt.text);
        Assert.Equal(0, background.color.a);
        Assert.Equal(357, spinner.eulerAngles.z);
        EngineLoop.Run(1 - EngineLoop.fixedDeltaTime);
        Assert.Equal("Loading..", loadingTxt.text);
        Assert.Equal(210, spinner.eulerAngles.z);
        EngineLoop.Run(0.5f);
        Assert.Equal("Loading...", loadingTxt.text);
        // Comparing to 3 decimal places absorbs the float error that piles up as 0.02 steps are
        // summed.
        Assert.Equal(0.5f, background.color.a, 3);
        EngineLoop.Run(0.5f);
        Assert.Equal("Loading.", loadingTxt.text);
        EngineLoop.Run(0.5f);
        Assert.Equal(1, background.color.a, 3);
    }

    [Fact]
    public void TestSignInAndPromoCodePrintTheirMessages()
    {
        Assert.Equal("Test call", Press(eBUTTON_CALL_STATE.None).Trim());
        Assert.Equal("Sign in", Press(eBUTTON_CALL_STATE.SignIn).Trim());
        Assert.Equal("Promo Code", Press(eBUTTON_CALL_STATE.PromoCode).Trim());
    }

    [Fact]
    public void ShareMoreGamesAndTheGameplayAdReachTheirServices()
    {
        Assert.Equal("Facebook share: \"\"", Press(eBUTTON_CALL_STATE.ShareIt).Trim());
        Assert.Equal("Ads: more games", Press(eBUTTON_CALL_STATE.MoreGames).Trim());
        Assert.Equal("Ads: full screen ad at InGame", Press(eBUTTON_CALL_STATE.ShowFullScreenAds, ads: eADS_STATE.GamePlay).Trim());
        Assert.Equal("No Ads", Press(eBUTTON_CALL_STATE.ShowFullScreenAds).Trim());
    }

    [Fact]
    public void SubmitScorePrintsTheParsedScore()
    {
        Assert.Equal("Score To Submit  : 1200", Press(eBUTTON_CALL_STATE.SubmitScore, "1200").Trim());
        Assert.Equal("Score To Submit  : 0", Press(eBUTTON_CALL_STATE.SubmitScore, "abc").Trim());
    }

    [Fact]
    public void SubmitAchievementPrintsItsIdAndNoneNothing()
    {
        // Only the start is checked, so the line ending and anything after the id do not matter.
        // The untrimmed empty string below requires that nothing at all is printed.
        Assert.StartsWith("Submit achievemetn call com.example.noads", Press(eBUTTON_CALL_STATE.SubmitAchievement, "", eACHIEVEMENTS_STATE.Achievement3));
        Assert.Equal("", Press(eBUTTON_CALL_STATE.SubmitAchievement));
    }

    [Fact]
    public void PurchaseCallsBackOnlyWhenPaid()
    {
        calledStatus = null;
        Assert.Equal("Purchase failed : com.example.noads PaymentDeclined", Press(eBUTTON_CALL_STATE.RemoveAds, "level 3").Trim());
        Assert.Null(calledStatus);
        // pays is static, so finally resets it even when the assertion fails; otherwise later
        // purchases would succeed.
        StandardPurchasingModule.pays = true;
        try
        {
            // When paid, the stub store calls ProcessPurchase instead of OnPurchaseFailed. The
            // test requires silent output, and the callback fields are checked afterwards.
            Assert.Equal("", Press(eBUTTON_CALL_STATE.MegaPack, "coins"));
        }
        finally
        {
            StandardPurchasingModule.pays = false;
        }
        Assert.Equal(eBUTTON_CALL_STATE.MegaPack, calledState);
        Assert.Equal("coins", calledStatus);
    }

    [Fact]
    public void BuyButtonsShowTheStorePrices()
    {
        ExternalInterfaceHandler handler = Example.Handler();
        Assert.Equal("$0.99", handler.getStringForBuyButtons(0));
        Assert.Equal("$4.99", handler.getStringForBuyButtons(8));
        // Index 9 is expected to give an empty label, while indexes 0 and 8 give the noads and
        // megapack prices set in Example.Handler.
        Assert.Equal("", handler.getStringForBuyButtons(9));
    }
}
