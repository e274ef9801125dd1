// AdsManager marks ShowAds and its callbacks [Conditional("USE_AD")]: calls from this file need the symbol, as src/ has it.
#define USE_AD
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

// Records what the scripts send it: OnNotification by NotificationObserver and ExtensionMethods.Invoke.
public class PartsReceiver : MonoBehaviour
{
    /// <summary>
    /// Message of each notification received, in arrival order.
    /// </summary>
    public List<string> got = new List<string>();

    void OnNotification(Notification notification) { got.Add(notification.message); }
}

public class PartsTests : GameTest
{
    /// <summary>
    /// Keeps only the analytics lines, trimmed of the line ending, so a test can compare the event
    /// sequence alone.
    /// </summary>
    static string[] Events(string log)
    {
        return log.Split('\n').Where(l => l.StartsWith("FB.LogAppEvent")).Select(l => l.Trim()).ToArray();
    }

    // A round's analytics events with their stage strings.
    [Fact]
    public void RoundLogsStartFailRetryAndPerfectEvents()
    {
        Game();
        // A submit with no drag fails.
        Player.Click("SubmitButton");
        Player.Wait(6f);
        // The retried round logs the retry but no second start event.
        Player.Click("RetryButton");
        Player.Wait(4f);
        // The 400 px drag matches the target exactly, so success and perfect are both logged.
        Player.Press(540, 900);
        Player.Move(540, 1300);
        Player.Release();
        Player.Click("SubmitButton");
        Assert.Equal(new[]
        {
            "FB.LogAppEvent Game Start 1 stage=Easy_1",
            "FB.LogAppEvent Game Fail 1 stage=Easy_0",
            "FB.LogAppEvent Retry Button 1 stage=Easy_0",
            "FB.LogAppEvent Game Success 1 stage=Easy_0",
            "FB.LogAppEvent Game Perfect 1 stage=Easy_0",
        }, Events(Log));
    }

    [Fact]
    public void EventsInitFacebookOnceAndNameEachDifficulty()
    {
        EventTrackingManager events = new GameObject("Events").AddComponent<EventTrackingManager>();
        // Two managers each activate the app, but the init line is logged once for both.
        new GameObject("Events2").AddComponent<EventTrackingManager>();
        Assert.Single(Log.Split('\n'), l => l == "FB.Init");
        Assert.Equal(2, Log.Split('\n').Count(l => l == "FB.ActivateApp"));
        // The first argument names the difficulty: 1 is Normal, 2 is Hard, and 9, neither of
        // those, comes out as Easy. The second argument is the stage number as given.
        events.GameFail(1, 4);
        events.GameSuccess(2, 7);
        events.GamePerfect(9, 2);
        Assert.Equal(new[]
        {
            "FB.LogAppEvent Game Fail 1 stage=Normal_4",
            "FB.LogAppEvent Game Success 1 stage=Hard_7",
            "FB.LogAppEvent Game Perfect 1 stage=Easy_2",
        }, Events(Log));
    }

    // Placement table, load, readiness, show, reload after close, and the notifications.
    [Fact]
    public void AdLoadsShowsReloadsAndNotifiesTheScene()
    {
        Host.LoadScene(0);
        List<string> seen = new List<string>();
        // These observers attach to the title scene's NotificationCenter.
        NotificationCenter.Instance.AddObserver(n => seen.Add("request " + n.userInfo["state"] + " " + n.userInfo["zoneId"]), Message.AdsManager_Ads_RequestFinished);
        NotificationCenter.Instance.AddObserver(n => seen.Add("watch " + n.userInfo["result"] + " " + n.userInfo["zoneId"]), Message.AdsManager_Ads_WatchFinished);
        AdsManager ads = AdsManager.Instance;
        AdZoneIdType zone = ads.zoneIdDictByAdsPlatform["admob"]["GameStart"];
        Assert.Equal("YOUR_ADMOB_INTERSTITIAL_ID", zone.zoneId);
        Assert.Equal(EAdsType.Interstitial, zone.adType);
        // Ready before any frame has run, but the request notification is posted: it arrives
        // within seven steps, carrying an empty zone id.
        Assert.True(ads.IsReady("GameStart"));
        Assert.Empty(seen);
        Host.Step(7);
        Assert.Equal(new[] { "request Ready " }, seen);

        seen.Clear();
        // On the host the interstitial closes inside ShowAds, and the reload is logged after the
        // close, so it is ready again at once. The notifications still wait for steps.
        ads.ShowAds("GameStart");
        int closed = Log.IndexOf("InterstitialAd.Show YOUR_ADMOB_INTERSTITIAL_ID: closed");
        Assert.True(closed > 0);
        Assert.True(Log.LastIndexOf("InterstitialAd.LoadAd YOUR_ADMOB_INTERSTITIAL_ID: loaded") > closed);
        Assert.True(ads.IsReady("GameStart"));
        Assert.Empty(seen);
        Host.Step();
        // Skipped arrives one step later. The reload's request, now naming GameStart, follows
        // within six more steps.
        Assert.Equal(new[] { "watch Skipped GameStart" }, seen);
        Host.Step(6);
        Assert.Equal(new[] { "watch Skipped GameStart", "request Ready GameStart" }, seen);
    }

    [Fact]
    public void AdsRefuseUnreadyShowsDropAFailedPlatformAndStaySingle()
    {
        // A center of its own, since no scene is loaded in this test.
        new GameObject("NotificationCenter").AddComponent<NotificationCenter>();
        List<object> states = new List<object>();
        NotificationCenter.Instance.AddObserver(n => states.Add(n.userInfo["state"]), Message.AdsManager_Ads_RequestFinished);
        AdsManager ads = AdsManager.Instance;
        Assert.True(ads.IsReady("GameStart"));
        Assert.False(ads.IsReady("NoSuchZone"));
        // Refused with a warning in this first frame even though IsReady already answers true;
        // nothing is shown.
        ads.ShowAds("GameStart");
        Assert.Contains("Warning: AdPlatformNotReady", Log);
        Assert.DoesNotContain("InterstitialAd.Show", Log);

        AdsAdMob admob = ads.GetComponent<AdsAdMob>();
        // A failed load marks the platform not ready. Seven steps later the posted states are the
        // first Ready, then this NotReady.
        admob.HandleOnAdFailedToLoad(null, new GoogleMobileAds.Api.AdFailedToLoadEventArgs { Message = "no fill" });
        Assert.False(ads.IsReady("GameStart"));
        Host.Step(7);
        Assert.Equal(new object[] { EAdsReadyState.Ready, EAdsReadyState.NotReady }, states);
        // AdsLoadComplete makes it ready again without a step.
        ads.AdsLoadComplete(admob);
        Assert.True(ads.IsReady("GameStart"));

        // A second AdsManager removes itself, and Instance stays the first.
        new GameObject("Copy").AddComponent<AdsManager>();
        Assert.Single(Object.FindObjectsOfType<AdsManager>());
        Assert.Same(ads, AdsManager.Instance);

        // With no NotificationCenter in the scene, a failed load and a closed ad post nothing.
        Object.DestroyImmediate(NotificationCenter.Instance.gameObject);
        admob.HandleOnAdFailedToLoad(null, new GoogleMobileAds.Api.AdFailedToLoadEventArgs { Message = "no fill" });
        Assert.False(ads.IsReady("GameStart"));
        ads.AdsLoadComplete(admob);
        Assert.True(ads.IsReady("GameStart"));
        ads.ShowAds("GameStart");
        Assert.Contains("InterstitialAd.Show YOUR_ADMOB_INTERSTITIAL_ID: closed", Log);
    }

    // A scene's NotificationCenter feeding Localization, NotificationObserver and NotificationQueue.
    [Fact]
    public void SceneNotificationsReachLocalizationObserverAndQueue()
    {
        Title();
        Text prompt = Find<Text>("TouchToStart");
        Assert.Equal("터치하여 시작", prompt.text);
        GameObject listener = new GameObject("Listener");
        // Built inactive so that NotificationObserver has its message before the object is
        // enabled.
        listener.SetActive(false);
        PartsReceiver receiver = listener.AddComponent<PartsReceiver>();
        listener.AddComponent<NotificationObserver>().message = "Hello";
        listener.SetActive(true);
        NotificationQueue queue = new GameObject("Queue").AddComponent<NotificationQueue>();
        Notification hello = Pool<Notification>.Instantiate();
        hello.message = "Hello";
        // Queued, not sent: the receiver stays empty until Dequeue.
        queue.Enqueue(hello);

        // Localization reads the language from OptionManager, so it is set before the post.
        Singleton<OptionManager>.Instance.language = "English";
        // Posted, so the prompt keeps its old text until the next step.
        NotificationCenter.Instance.PostNotification(Message.Change_Language_Option);
        Assert.Equal("터치하여 시작", prompt.text);
        Host.Step();
        Assert.Equal("Touch to start", prompt.text);
        Assert.Empty(receiver.got);
        // Dequeue sends Hello, and NotificationObserver passes it on to the receiver's
        // OnNotification.
        Assert.True(queue.Dequeue());
        Assert.Equal(new[] { "Hello" }, receiver.got);

        Object.DestroyImmediate(listener);
        // Once the listener is destroyed, a sent Hello reaches no one.
        NotificationCenter.Instance.SendNotification("Hello");
        Assert.Single(receiver.got);
    }

    [Fact]
    public void CenterOrdersByPriorityPrefersMessageAndPostsInLaterUnscaledUpdates()
    {
        NotificationCenter center = new GameObject("NotificationCenter").AddComponent<NotificationCenter>();
        GameObject sender = new GameObject("Sender");
        List<string> calls = new List<string>();
        // A lower priority runs first, and an unset one orders between -1 and 5.
        center.AddObserver(n => calls.Add("late"), "M", null, 5);
        center.AddObserver(n => calls.Add("early"), "M", null, -1);
        center.AddObserver(n => calls.Add("middle"), "M");
        NotificationCenter.Observer bySender = n => calls.Add("sender");
        // Observes a sender with no message.
        center.AddObserver(bySender, null, sender);
        // An empty message with no sender is refused with a warning.
        center.AddObserver(n => calls.Add("nobody"), "", null);
        Assert.Contains("Warning: Failed to AddObserver", Log);

        Notification both = Pool<Notification>.Instantiate();
        both.message = "M";
        both.sender = sender;
        // With both a message and a sender, only the message's observers run; the sender observer
        // is skipped.
        center.SendNotification(both);
        Assert.Equal(new[] { "early", "middle", "late" }, calls);
        calls.Clear();
        Notification other = Pool<Notification>.Instantiate();
        other.message = "Other";
        other.sender = sender;
        // No observer listens for Other, so it goes to the sender observer instead.
        center.SendNotification(other);
        Assert.Equal(new[] { "sender" }, calls);
        center.RemoveObserver(bySender);
        Notification again = Pool<Notification>.Instantiate();
        again.sender = sender;
        // After RemoveObserver, a sender-only notification reaches no one, and calls keeps its
        // single entry.
        center.SendNotification(again);
        Assert.Single(calls);

        calls.Clear();
        // With time stopped, delivery still runs on unscaled time.
        Time.timeScale = 0f;
        center.PostNotification("M");
        center.PostNotification("M", 0.5f);
        Assert.Empty(calls);
        Host.Step();
        // The first step delivers the immediate post to all three M observers. At 1/60 s a step,
        // the 0.5 s post is due around step 30: nothing by step 29, all three calls by step 31.
        Assert.Equal(3, calls.Count);
        Host.Step(28);
        Assert.Equal(3, calls.Count);
        Host.Step(2);
        Assert.Equal(6, calls.Count);
        center.PostNotification("M");
        // Purge drops the pending post before it is delivered.
        center.PurgeAllNotifications();
        Host.Step();
        Assert.Equal(6, calls.Count);
    }

    [Fact]
    public void QueueSendsOldestMatchFirstAndPoolTakesEachItemBackOnceCleared()
    {
        NotificationCenter center = new GameObject("NotificationCenter").AddComponent<NotificationCenter>();
        NotificationQueue queue = new GameObject("Queue").AddComponent<NotificationQueue>();
        GameObject sender = new GameObject("Sender");
        List<string> got = new List<string>();
        NotificationCenter.Observer record = n => got.Add(n.message + n.userInfo["n"]);
        center.AddObserver(record, "A");
        center.AddObserver(record, "B");
        foreach (string item in new[] { "A1", "B2", "A3", "A4" })
        {
            Notification n = Pool<Notification>.Instantiate();
            n.message = item.Substring(0, 1);
            n.userInfo = new Hashtable { { "n", item.Substring(1) } };
            n.sender = item == "A3" ? sender : null;
            queue.Enqueue(n);
        }
        // By message, the oldest B (B2) is sent; by sender, A3, the one carrying it; with no
        // filter, the oldest left (A1). A4 stays queued.
        Assert.True(queue.Dequeue("B"));
        Assert.True(queue.Dequeue(sender));
        Assert.True(queue.Dequeue());
        Assert.Equal(new[] { "B2", "A3", "A1" }, got);
        // No B is left in the queue.
        Assert.False(queue.Dequeue("B"));

        Notification left = Pool<Notification>.Instantiate();
        left.message = "Left";
        queue.Enqueue(left);
        // Clear gives queued items back to the pool, which empties their fields.
        queue.Clear();
        Assert.Null(left.message);
        Assert.False(queue.Dequeue());

        Notification note = Pool<Notification>.Instantiate();
        note.message = "x";
        note.sender = sender;
        note.userInfo = new Hashtable();
        // Destroyed twice but pooled once: the next Instantiate returns it with its fields
        // cleared, and the one after is a new object.
        Pool<Notification>.Destroy(note);
        Pool<Notification>.Destroy(note);
        Assert.Null(note.message);
        Assert.Null(note.sender);
        Assert.Null(note.userInfo);
        Assert.Same(note, Pool<Notification>.Instantiate());
        Assert.NotSame(note, Pool<Notification>.Instantiate());
    }

    // Schedule, cancel one, cancel all.
    [Fact]
    public void LocalNotificationsAreSavedScheduledAndCancelled()
    {
        string file = LocalNotification.LOCAL_NOTIFICATION_FILE_NAME;
        string plugin = "Java static call com.pribezo.utility.LocalNotificationManager.";
        // Both are due 60.5 s ahead; the plugin calls carry this as 60000 ms.
        LocalNotification.AddPushNotification(DateTime.Now.AddSeconds(60.5), "Size", "Come back");
        LocalNotification.AddPushNotification(DateTime.Now.AddSeconds(60.5), "Size", "Stars wait");
        // The saved file maps each message to the id used in the plugin calls, and cancelling
        // looks the id up there.
        Dictionary<string, string> ids = Utility.loadDictionary<string, string>(file);
        Assert.Equal(new[] { "Come back", "Stars wait" }, ids.Keys);
        Assert.Contains(plugin + "SetNotification(" + ids["Come back"] + ", 60000, Size, Come back, Come back, 1, 1, 1, , noti_icon, 0, 0, com.unity3d.player.UnityPlayerActivity)", Log);

        // Cancelling by message sends that id and drops the entry; cancelling all sends every id
        // and deletes the file.
        LocalNotification.RemovePushNotification("Come back");
        Assert.Contains(plugin + "CancelNotification(" + ids["Come back"] + ")", Log);
        Assert.Equal(new[] { "Stars wait" }, Utility.loadDictionary<string, string>(file).Keys);
        LocalNotification.RemoveAllPushNotification();
        Assert.Contains(plugin + "CancelNotification(" + ids["Stars wait"] + ")", Log);
        Assert.False(File.Exists(Path.Combine(save, file)));
    }

    [Fact]
    public void LocalNotificationRefusesADuplicateAndIgnoresAnUnknownCancel()
    {
        LocalNotification.AddPushNotification(DateTime.Now.AddHours(1), "Size", "Once");
        // A second notification with the same message throws, and no second SetNotification is
        // made.
        Assert.Throws<ArgumentException>(() => LocalNotification.AddPushNotification(DateTime.Now.AddHours(2), "Size", "Once"));
        Assert.Single(Log.Split('\n'), l => l.Contains(".SetNotification("));
        // An unknown message makes no cancel call and leaves the one saved entry.
        LocalNotification.RemovePushNotification("Never scheduled");
        Assert.DoesNotContain("CancelNotification(", Log);
        Assert.Single(Utility.loadDictionary<string, string>(LocalNotification.LOCAL_NOTIFICATION_FILE_NAME));
    }

    // The confetti of a perfect round goes back to its pool when its particles stop.
    [Fact]
    public void ConfettiOfAPerfectRoundReturnsToItsPoolAndIsReused()
    {
        Game();
        Player.Press(540, 900);
        Player.Move(540, 1300);
        Player.Release();
        Player.Click("SubmitButton");
        HashSet<ConfettiEffect> seen = new HashSet<ConfettiEffect>();
        bool returned = false;
        // 600 steps is 10 s at 1/60 s a step, enough for the confetti to finish. A seen copy
        // counts as returned once it turns inactive.
        for (int i = 0; i < 600; i++)
        {
            Host.Step();
            seen.UnionWith(Object.FindObjectsOfType<ConfettiEffect>());
            returned |= seen.Any(c => c && !c.gameObject.activeSelf);
        }
        Assert.True(returned);
        // Two or three objects against more sfx_8 plays than objects: the same confetti objects
        // were played again.
        Assert.InRange(seen.Count, 2, 3);
        // Every copy is named Confetti.
        Assert.All(seen, c => Assert.True(c && c.name == "Confetti"));
        Assert.True(Log.Split('\n').Count(l => l == "sound: sfx_8") > seen.Count);
    }

    [Fact]
    public void GameObjectPoolReusesByNameOnceAndClearsOnlyWhatItHolds()
    {
        // The pool is static, so it is emptied before the test builds on it.
        GameObjectPool.Clear();
        GameObject prefab = new GameObject("Crate");
        prefab.AddComponent<AudioSource>();
        GameObject a = GameObjectPool.Instantiate(prefab, new Vector3(1f, 2f, 0f), Quaternion.identity);
        // Copies keep the prefab's name, which is the key the pool reuses by.
        Assert.Equal("Crate", a.name);
        GameObjectPool.Destroy(a);
        // Destroying twice deactivates it and pools it once.
        GameObjectPool.Destroy(a);
        Assert.False(a.activeSelf);
        // Reused, reactivated, and moved to the new position.
        Assert.Same(a, GameObjectPool.Instantiate(prefab, new Vector3(3f, 4f, 0f), Quaternion.identity));
        Assert.True(a.activeSelf);
        Assert.Equal(new Vector3(3f, 4f, 0f), a.transform.position);
        // a is out again, so b is a new object.
        GameObject b = GameObjectPool.Instantiate(prefab);
        Assert.NotSame(a, b);

        GameObjectPool.Destroy(b);
        // Instantiate<T> reuses the pooled b and returns its component. A component the prefab
        // lacks gives null and logs an error.
        Assert.Same(b.GetComponent<AudioSource>(), GameObjectPool.Instantiate<AudioSource>(prefab));
        Assert.Null(GameObjectPool.Instantiate<Camera>(prefab));
        Assert.Contains("Error: is not contain Componet : UnityEngine.Camera", Log);

        GameObjectPool.Destroy(b);
        GameObjectPool.Destroy(a);
        // b is destroyed while pooled, so the next Instantiate skips it and returns a.
        Object.DestroyImmediate(b);
        Assert.Same(a, GameObjectPool.Instantiate(prefab));

        GameObject spare = new GameObject("Spare");
        // spare, added twice under Crate, is handed out once; the next Instantiate builds c.
        GameObjectPool.AddToPool("Crate", new List<GameObject> { spare, spare });
        Assert.Same(spare, GameObjectPool.Instantiate(prefab));
        GameObject c = GameObjectPool.Instantiate(prefab);
        Assert.NotSame(spare, c);
        GameObjectPool.Destroy(c);
        // Clear destroys what the pool holds, here c, and the destruction shows after the step. a
        // was out, so it survives.
        GameObjectPool.Clear();
        Host.Step();
        Assert.False(c);
        Assert.True(a);
        // With the pool cleared, Destroy leaves a active this step, and it is gone after the next.
        GameObjectPool.Destroy(a);
        Assert.True(a.activeSelf);
        Host.Step();
        Assert.False(a);
    }

    // Save and load of lists, dictionaries, values, JSON and textures.
    [Fact]
    public void UtilitySavesAndLoadsListsDictionariesValuesJsonAndTextures()
    {
        Assert.True(Utility.saveList("list", new List<int> { 3, 1, 2 }));
        Assert.Equal(new[] { 3, 1, 2 }, Utility.loadList<int>("list"));
        Utility.saveDictionary("dict", new Dictionary<string, int> { { "a", 1 }, { "b", 2 } });
        Assert.Equal(new Dictionary<string, int> { { "a", 1 }, { "b", 2 } }, Utility.loadDictionary<string, int>("dict"));
        Utility.saveValue("level", Define.EDifficultyLevel.HARD);
        Assert.Equal(Define.EDifficultyLevel.HARD, Utility.loadValue<Define.EDifficultyLevel>("level"));
        Assert.True(Utility.SaveDataToJSON("json", new Dictionary<string, int> { { "x", 5 } }));
        Assert.Equal(5, Utility.LoadDataFromJSON<Dictionary<string, int>>("json")["x"]);

        Assert.True(Utility.isValueStored("list"));
        // resetSavedData deletes the file; every loader then returns its empty list, empty
        // dictionary or default value.
        Utility.resetSavedData("list");
        Assert.False(File.Exists(Path.Combine(save, "list")));
        Assert.False(Utility.isValueStored("list"));
        Assert.Empty(Utility.loadList<int>("list"));
        Assert.Empty(Utility.loadDictionary<string, int>("list"));
        Assert.Equal(0, Utility.loadValue<int>("list"));

        Utility.SaveTexture(new Texture2D(4, 2), "tex.png");
        string path = Path.Combine(save, "tex.png");
        // Loading the saved PNG and encoding it again gives the same bytes; a missing file loads
        // as null.
        Assert.Equal(File.ReadAllBytes(path), Utility.LoadTexture(path).EncodeToPNG());
        Assert.Null(Utility.LoadTexture(Path.Combine(save, "none.png")));
    }

    [Fact]
    public void UtilityParsersKeepTheirDefaultsOrderAndSkips()
    {
        // One i element holding an int, a float, two bool candidates and a string.
        XmlNode node = Utility.GetXmlNodeListWithString("<r><i><n>7</n><f>1.5</f><yes>1</yes><word>true</word><s>hi</s></i></r>", "i")[0];
        // A device whose decimal mark is a comma reads the XML's dot the same.
        System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
        // Comma decimals with dot grouping, yet the float still reads as 1.5. The culture is
        // restored in finally so later code sees the old one.
        System.Globalization.CultureInfo comma = (System.Globalization.CultureInfo)System.Globalization.CultureInfo.InvariantCulture.Clone();
        comma.NumberFormat.NumberDecimalSeparator = ",";
        comma.NumberFormat.NumberGroupSeparator = ".";
        System.Globalization.CultureInfo.CurrentCulture = comma;
        try { Assert.Equal(1.5f, Utility.XmlParseFloat(node, "f")); }
        finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
        Assert.Equal(7, Utility.XmlParseInt(node, "n"));
        // A missing or non-numeric value gives 0.
        Assert.Equal(0, Utility.XmlParseInt(node, "missing"));
        Assert.Equal(0, Utility.XmlParseInt(node, "s"));
        Assert.Equal(0f, Utility.XmlParseFloat(node, "missing"));
        // True for 1, false for the word true and for a missing child; a missing string comes back
        // as -.
        Assert.True(Utility.XmlParseBool(node, "yes"));
        Assert.False(Utility.XmlParseBool(node, "word"));
        Assert.False(Utility.XmlParseBool(node, "missing"));
        Assert.Equal("hi", Utility.XmlParseString(node, "s"));
        Assert.Equal("-", Utility.XmlParseString(node, "missing"));
        // A null node gives 0 and logs Error: Wrong Value; its string result fails
        // isParsedStringValid.
        Assert.Equal(0, Utility.XmlParseInt(null, "n"));
        Assert.Contains("Error: Wrong Value", Log);
        Assert.False(Utility.isParsedStringValid(Utility.XmlParseString(null, "s")));

        // abcdef as three chunks of two in reverse order: ef, cd, ab. The input - gives null.
        Assert.Equal("efcdab", new string(Utility.CharListFromString("abcdef", 2, 3)));
        Assert.Null(Utility.CharListFromString("-", 2, 3));
        // Non-numbers and empty parts are skipped; 2 and 0 become Check and Ready.
        Assert.Equal(new[] { EGameState.Check, EGameState.Ready }, Utility.EnumListFromString<EGameState>("2,x,,0"));
        // Minutes and zero-padded seconds: 125 s is 2:05, 130 s is 2:10.
        Assert.Equal("2:05", Utility.SecondString(125));
        Assert.Equal("2:10", Utility.SecondString(130));

        Utility.saveList("mixed", new List<string> { "1", "x", "3" });
        // Saved as strings, loaded as ints, with x dropped.
        Assert.Equal(new[] { 1, 3 }, Utility.loadList<int>("mixed"));
        List<int> cards = Enumerable.Range(0, 20).ToList();
        // Both shuffles keep the same twenty values.
        cards.Shuffle();
        Utility.ShuffleList(cards);
        Assert.Equal(Enumerable.Range(0, 20), cards.OrderBy(i => i));
    }

    [Fact]
    public void UtilityDeviceChecksFollowModelAndScreen()
    {
        GameObject camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        Assert.False(Utility.IsAmazonDevice);
        Assert.False(Utility.IsIPhoneXDevice());
        Assert.False(Utility.IsBigDevicePort());
        // 1125 x 2436 counts as a big portrait screen; 1242 x 1800 does not.
        Host.SetScreen(1125, 2436);
        Assert.True(Utility.IsBigDevicePort());
        Host.SetScreen(1242, 1800);
        Assert.False(Utility.IsBigDevicePort());
    }

    // Config.Init from Resources/CSV/Config.csv.
    [Fact]
    public void ConfigInitSetsIntFloatAndStringFieldsFromTheCsv()
    {
        // Each field is set to a value Init should replace. WALL_HP_COUNT still reads 9
        // afterwards, so Init leaves it alone.
        Config.CLIENT_VERSION = null;
        Config.GAME_LIFE_COUNT = 0;
        Config.TOWER_ATTACK_SPEED_SKILL_DURATION = 0f;
        Config.WALL_HP_COUNT = 9;
        Config.Init();
        Assert.Equal("1.0.0", Config.CLIENT_VERSION);
        Assert.Equal(3, Config.GAME_LIFE_COUNT);
        Assert.Equal(2.5f, Config.TOWER_ATTACK_SPEED_SKILL_DURATION);
        Assert.Equal(9, Config.WALL_HP_COUNT);
    }

    // The small parts that run frame by frame.
    [Fact]
    public void SmallPartsWorkFrameByFrame()
    {
        GameObject first = new GameObject("First");
        first.AddComponent<TransformComponent>();
        first.AddComponent<PreemptiveObject>();
        // Twin carries the same components as First; Other differs by one. After a step Twin is
        // gone, while First and Other remain.
        GameObject twin = new GameObject("Twin");
        twin.AddComponent<TransformComponent>();
        twin.AddComponent<PreemptiveObject>();
        GameObject other = new GameObject("Other");
        other.AddComponent<PartsReceiver>();
        other.AddComponent<PreemptiveObject>();

        Camera camera = other.AddComponent<Camera>();
        camera.orthographicSize = 3f;
        OrthographicSizeFollower follower = first.AddComponent<OrthographicSizeFollower>();
        // The follower copies the camera's orthographic size into First's scale, giving 3.
        follower.camera = camera;
        TrailRenderer trail = first.AddComponent<TrailRenderer>();
        PartsReceiver receiver = first.AddComponent<PartsReceiver>();
        // Reset zeroes the trail time; one step later it reads 5.
        trail.Reset(receiver);
        Assert.Equal(0f, trail.time);
        Notification late = new Notification { message = "late" };
        // Due 0.5 s of game time later. At time scale 0.5 and 1/60 s a step that is 60 steps: not
        // there after 59, there after 61.
        receiver.Invoke("OnNotification", late, 0.5f);
        // Returns the existing component, or adds one when there is none.
        Assert.Same(receiver, first.transform.GetOrAddComponent<PartsReceiver>());
        AudioSource added = first.transform.GetOrAddComponent<AudioSource>();
        Assert.Same(added, first.GetComponent<AudioSource>());

        // The load takes effect at the end of the frame, so there is no IntroManager until the
        // step.
        Singleton<SceneControlManager>.Instance.DoLoadScene(0);
        Assert.Null(Object.FindObjectOfType<IntroManager>());
        Time.timeScale = 0.5f;
        float start = RealTime.time;
        Host.Step();
        // RealTime advances a full 1/60 s per step whatever the time scale.
        Assert.Equal(start + 1f / 60f, RealTime.time, 4);
        Assert.NotNull(Object.FindObjectOfType<IntroManager>());
        Assert.True(first && other);
        Assert.False(twin);
        Assert.Equal(Vector3.one * 3f, first.transform.localScale);
        Assert.Equal(5f, trail.time);
        Host.Step(58);
        Assert.Empty(receiver.got);
        Host.Step(2);
        Assert.Equal(new[] { "late" }, receiver.got);
        // A size of 0 is ignored, and the scale stays 3.
        camera.orthographicSize = 0f;
        Host.Step();
        Assert.Equal(Vector3.one * 3f, first.transform.localScale);
    }

    // The plain-data small parts.
    [Fact]
    public void TicketMachineBandsAndAsyncListStaging()
    {
        TicketMachine<string> machine = new TicketMachine<string>();
        // An empty machine gives null.
        Assert.Null(machine.GetItem());
        machine.AddItem(1f, "a");
        machine.AddItem(3f, "b");
        // Bands are cumulative: weight 1 covers 0 to 1, weight 3 covers 1 to 4.
        Assert.Equal(new[] { 0f, 1f, 1f, 4f }, machine.dataList.SelectMany(d => new[] { d.min, d.max }));
        Random.InitState(7);
        // a holds a quarter of the range, so about 1000 of 4000 draws; seed 7 makes the count
        // repeatable.
        int a = Enumerable.Range(0, 4000).Count(i => machine.GetItem() == "a");
        Assert.InRange(a, 850, 1150);

        AsyncList<string> list = new AsyncList<string>();
        // Adds and removes are staged until Synchronize.
        list.Add("x");
        list.Add("y");
        Assert.Empty(list);
        list.Synchronize();
        // Removing then adding x before syncing moves it to the end: y, x.
        list.Remove("x");
        list.Add("x");
        Assert.Equal(new[] { "x", "y" }, list);
        list.Synchronize();
        Assert.Equal(new[] { "y", "x" }, list);
        // Adding z and then removing it cancels out; RemoveAll of y applies at the sync.
        list.Add("z");
        list.Remove("z");
        list.RemoveAll(s => s == "y");
        list.Synchronize();
        Assert.Equal(new[] { "x" }, list);
    }

    [Fact]
    public void TransformDataCurvesAndPools()
    {
        // EaseOutBack overshoots its end value of 1 and reaches 1.5 here.
        Assert.Equal(1.5f, new TransformData<float>(0f, 1f, 2f, TransformMethod.EaseOutBack).Evaluate(1f), 4);
        Assert.Equal(1f, new TransformData<float>(0f, 1f, 1f, TransformMethod.EaseOutElastic).Evaluate(0.5f), 4);
        TransformData<float> bounce = new TransformData<float>(0f, 1f, 1f, TransformMethod.Bounce);
        Assert.Equal(1f, bounce.Evaluate(0.5f), 4);
        Assert.Equal(0f, bounce.Evaluate(1f), 4);
        // Setting time back to 0 lets the same data be evaluated from the start again.
        bounce.time = 0f;
        Assert.Equal(1f, bounce.Evaluate(0f));
        Assert.Equal(1.5f, TransformData<Vector3, float>.Init(Vector3.zero, 1f, 0.5f, TransformMethod.EaseOutBack).Evaluate(0.25f), 4);

        Queue<TransformData<float>> pool = TransformData<float>.pool;
        pool.Clear();
        // With the pool emptied, Init fills it to 512 and takes one, leaving 511.
        TransformData<float> data = TransformData<float>.Init(1f, 2f, 3f, new GameObject("Target"), TransformMethod.EaseIn);
        Assert.Equal(511, pool.Count);
        // Released twice but pooled once, reset to time 0, no target and the linear curve.
        data.Release();
        data.Release();
        Assert.Equal(512, pool.Count);
        Assert.Same(data, pool.Last());
        Assert.True(data.time == 0f && data.target == null && data.curve == TransformData.linearCurve);
        // Releasing bounce, built with new, leaves the count at 512.
        bounce.Release();
        Assert.Equal(512, pool.Count);
        TransformData<float>.Init();
        Assert.Equal(511, pool.Count);

        // The two-type variant pools the same way: a double release adds one.
        TransformData<int, int> pair = TransformData<int, int>.Init(1, 2, 1f);
        int count = TransformData<int, int>.pool.Count;
        pair.Release();
        pair.Release();
        Assert.Equal(count + 1, TransformData<int, int>.pool.Count);
    }
}
