// The start: does Unity's part for the game's loading screen and for the handler behind its buttons.
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;

public static class Example
{
    public static void Main()
    {
        TextMesh loadingTxt;
        SpriteRenderer background;
        // LoadingScreen returns the transform of the object that carries loadRotater, so spinner
        // is that object's rotation; the text and background renderer come back through the out
        // parameters.
        Transform spinner = LoadingScreen(out loadingTxt, out background);
        // Six runs of 0.5 s cover 3 s of game time, and each run is 25 frames of 0.02 s, so the
        // log lines are stamped 0.5 s through 3 s.
        for (int i = 1; i <= 6; i++)
        {
            EngineLoop.Run(0.5f);
            Debug.Log(i * 0.5f + " s: " + loadingTxt.text + " spinner at " + spinner.eulerAngles.z + " background alpha " + background.color.a);
        }

        ExternalInterfaceHandler handler = Handler();
        ExternalInterfaceHandler.ExternalInterfaceCallBack callBack = (state, status) => Debug.Log("Callback: " + state + " \"" + status + "\"");
        foreach (eBUTTON_CALL_STATE state in new[] { eBUTTON_CALL_STATE.None, eBUTTON_CALL_STATE.SignIn, eBUTTON_CALL_STATE.PromoCode, eBUTTON_CALL_STATE.ShareIt, eBUTTON_CALL_STATE.MoreGames })
        {
            Press(handler, state, "", callBack);
        }
        // ShowFullScreenAds is pressed twice, once with eADS_STATE.GamePlay and once with the
        // default None, so both cases are printed.
        Press(handler, eBUTTON_CALL_STATE.ShowFullScreenAds, "", callBack, eACHIEVEMENTS_STATE.None, eADS_STATE.GamePlay);
        Press(handler, eBUTTON_CALL_STATE.ShowFullScreenAds, "", callBack);
        // The score travels as a string, so one numeric and one non-numeric value are sent.
        Press(handler, eBUTTON_CALL_STATE.SubmitScore, "1200", callBack);
        Press(handler, eBUTTON_CALL_STATE.SubmitScore, "abc", callBack);
        Press(handler, eBUTTON_CALL_STATE.SubmitAchievement, "", callBack, eACHIEVEMENTS_STATE.Achievement3);
        Press(handler, eBUTTON_CALL_STATE.SubmitAchievement, "", callBack);
        Press(handler, eBUTTON_CALL_STATE.RemoveAds, "level 3", callBack);
        Press(handler, eBUTTON_CALL_STATE.MegaPack, "coins", callBack);
        Debug.Log("Price of button 0: \"" + handler.getStringForBuyButtons(0) + "\", of button 9: \"" + handler.getStringForBuyButtons(9) + "\"");
    }

    // The loading screen as its scene holds it; its serialized fields are set as Unity's scene loader sets them.
    public static Transform LoadingScreen(out TextMesh loadingTxt, out SpriteRenderer background)
    {
        GameObject backgroundGo = new GameObject();
        background = backgroundGo.AddComponent<SpriteRenderer>();
        background.color = new Color(0.1f, 0.1f, 0.3f, 1);
        loadingTxt = new GameObject().AddComponent<TextMesh>();
        // In the stub engine, AddComponent only queues the rotater on EngineLoop.waking. Its Awake
        // therefore runs on the first frame of the next EngineLoop.Run, after the two fields below
        // are set.
        loadRotater rotater = new GameObject().AddComponent<loadRotater>();
        // The fields are private instance fields, hence NonPublic. If a field is renamed, GetField
        // gives null and SetValue then throws a NullReferenceException. background takes the
        // GameObject, not its renderer.
        typeof(loadRotater).GetField("background", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(rotater, backgroundGo);
        typeof(loadRotater).GetField("loadingTxt", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(rotater, loadingTxt);
        return rotater.transform;
    }

    // The store's console price list, then the handler, awoken by the next frame.
    public static ExternalInterfaceHandler Handler()
    {
        // The stub ConfigurationBuilder.AddProduct copies each price from this dictionary when a
        // product is added, and an id missing here gets an empty string. The indexer overwrites
        // existing keys, so calling Handler repeatedly, as the tests do, does not throw.
        StandardPurchasingModule.prices["com.example.noads"] = "$0.99";
        StandardPurchasingModule.prices["com.example.alllevels"] = "$1.99";
        StandardPurchasingModule.prices["com.example.megapack"] = "$4.99";
        ExternalInterfaceHandler handler = ExternalInterfaceHandler.Instance;
        // fixedDeltaTime rounds to exactly one frame, so any behaviour queued on waking gets its
        // Awake before the handler is used.
        EngineLoop.Run(EngineLoop.fixedDeltaTime);
        return handler;
    }

    static void Press(ExternalInterfaceHandler handler, eBUTTON_CALL_STATE state, string data, ExternalInterfaceHandler.ExternalInterfaceCallBack callBack, eACHIEVEMENTS_STATE achievement = eACHIEVEMENTS_STATE.None, eADS_STATE ads = eADS_STATE.None)
    {
        // For example, SubmitScore with "1200" logs > SubmitScore "1200", because empty data and
        // None values are left out.
        Debug.Log("> " + state + (data != "" ? " \"" + data + "\"" : "") + (achievement != eACHIEVEMENTS_STATE.None ? " " + achievement : "") + (ads != eADS_STATE.None ? " " + ads : ""));
        handler.OnExternalCallFromGame(state, data, callBack, achievement, ads);
    }
}
