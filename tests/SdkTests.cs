/*
 * Exercises the SDK bridges after boot: rewarded ads, the web page token round trip and its
 * messages, video recording and sharing, analytics events, and calls to the Android side. Results
 * are read from the event, call, shared-path and console records that those classes keep. Lists
 * are cleared before the action under test, so only its entries are matched.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

/// <summary>
/// The SDK bridges through the booted game: ads, the web event page, video record and share,
/// analytics and the Android side.
/// </summary>
public class SdkTests
{
    [Fact]
    public void AdsManager_InitialisesReportsReady_AndOnlyAFinishedRewardedAdCallsBack()
    {
        TestGame.Boot();
        AdsManager ads = AdsManager.instance;
        Assert.True(ads.GetRewardedUnityAdsReady());
        int results = 0;
        ads.onAdResult = () => results++;
        string log = TestGame.CaptureLog(() =>
        {
            ads.ShowRewardedAds();
            ads.ShowRewardedAds(() => results += 10);
            // A skipped or failed ad gives no reward.
            Advertisement.NextResult = ShowResult.Skipped;
            ads.ShowRewardedAds();
            Advertisement.NextResult = ShowResult.Failed;
            ads.ShowRewardedAds(() => results += 10);
        });
        // The first show has no callback and fires onAdResult for +1, and the second fires only
        // its own callback for +10, giving 11. The skipped and failed shows add nothing, yet all
        // four shows are logged.
        Assert.Equal(11, results);
        Assert.Equal(4, Regex.Matches(log, @"Advertisement\.Show\(rewardedVideo\)").Count);
    }

    [Fact]
    public void WebPage_TokenRoundTrips_GetGemUpdatesCounts_CloseCallsBackWithThem()
    {
        TestGame.Boot();
        Global.gPlayerData.iAdCoin = 7;
        UniWebViewMgr mgr = UniWebViewMgr.GetInstance();
        string url = mgr.GetURL();
        // The token runs from just after "token=" (6 characters) to the end. Decrypted with the
        // manager's key, it carries the device id, the package, chip_count from iAdCoin (7) and
        // join_count.
        string token = url.Substring(url.IndexOf("token=") + 6);
        string query = AESHelper.AesDecrypt(token, mgr.Key);
        Assert.StartsWith("user_id=" + SystemInfo.deviceUniqueIdentifier + "&package_name=", query);
        Assert.EndsWith("&chip_count=7&join_count=" + Global.gPlayerData.join_count, query);

        RectTransform rect = new GameObject("UIRoot").AddComponent<RectTransform>();
        int[] closed = null;
        UniWebView view = mgr.LoadWeb(url, rect, (join, chip, diamond) => closed = new[] { join, chip, diamond });
        TestGame.Run(2);
        Assert.Equal(url, view.Url);
        Assert.True(view.IsShowing);

        mgr.AddScript(view, "function f(a,b){}", "f", "1");
        // AddScript first adds the function text, then a call of the named function with the
        // argument and that text.
        Assert.Equal(new[] { "function f(a,b){}", "f(1,function f(a,b){});" }, view.Scripts);

        string gemToken = AESHelper.AesEncrypt("join_count=2&chip_count=30&diamond_count=5", mgr.Key);
        view.DeliverMessage("uniwebview://get-gem?token=" + gemToken);
        // The get-gem message only holds the decrypted counts. Closing passes them to the
        // callback, and a frame later the view is destroyed.
        Assert.Null(closed);
        view.DeliverMessage("uniwebview://close_webview");
        Assert.Equal(new[] { 2, 30, 5 }, closed);
        TestGame.Run(1);
        Assert.True(view == null);
    }

    [Fact]
    public void Video_RecordedFileIsShared_AndShareWithoutGoodRecordingIsRefused()
    {
        TestGame.Boot();
        DouYinShareMgr mgr = DouYinShareMgr.GetInstance();
        int shared = VideoShareSdk.SharedPaths.Count;
        mgr.EndRecordVideo();
        mgr.ShareVideoToDouYin();
        // Sharing without a finished recording adds no shared path. A 5-frame recording adds one
        // path, and that file exists.
        Assert.Equal(shared, VideoShareSdk.SharedPaths.Count);

        Assert.True(mgr.StartRecordVideo());
        TestGame.Run(5);
        mgr.EndRecordVideo();
        mgr.ShareVideoToDouYin();
        Assert.Equal(shared + 1, VideoShareSdk.SharedPaths.Count);
        Assert.True(File.Exists(VideoShareSdk.SharedPaths.Last()));
    }

    [Fact]
    public void Analytics_BootAndCarModelEventsReachTalkingDataAndAppLog()
    {
        // Clearing before Boot lets the boot's own events and calls be matched.
        TalkingDataGA.Events.Clear();
        AndroidJavaObject.Calls.Clear();
        TestGame.Boot();
        Assert.Contains(TalkingDataGA.Events, e => e.Key == "first_start_loading");
        Assert.Contains(AndroidJavaObject.Calls, c => c.Contains(".InitAppLog(0, ") && c.EndsWith(", Main)"));
        Assert.Contains(AndroidJavaObject.Calls, c => c.Contains("OnAppLogEvent(first_start_loading"));

        CarModelMgr models = CarModelMgr.GetInstance();
        TalkingDataGA.Events.Clear();
        AndroidJavaObject.Calls.Clear();
        int owned = Global.gPlayerData.CarModelDataDic.Count;
        // Player level 5 is set so that open type Type06 unlocks one more model. Exactly one
        // car_model_num event follows, carrying the new count, plus a get_item app log event with
        // the same num.
        Global.gPlayerData.iPlayerLv = 5;
        Assert.True(models.JudgeOpenCarModel(CarModelOpenType.Type06));
        Assert.Equal(owned + 1, Global.gPlayerData.CarModelDataDic.Count);
        KeyValuePair<string, Dictionary<string, object>> num = Assert.Single(TalkingDataGA.Events);
        Assert.Equal("car_model_num", num.Key);
        Assert.Equal(owned + 1, num.Value["num"]);
        Assert.Contains(AndroidJavaObject.Calls, c => c.Contains("OnAppLogEvent(get_item") && Regex.Unescape(c).Contains("其他方式解锁") && c.Contains("\"num\":" + (owned + 1)));
    }

    [Fact]
    public void AndroidSide_ResumeIsReportedAsResume_AndCopyCarriesItsText()
    {
        TestGame.Boot();
        AndroidJavaObject.Calls.Clear();
        AppLog.OnResume();
        Assert.Contains(AndroidJavaObject.Calls, c => c.Contains("OnAppLogResume"));
        // Resume must be reported as resume and never as pause, and the clipboard call must carry
        // the copied text.
        Assert.DoesNotContain(AndroidJavaObject.Calls, c => c.Contains("OnAppLogPause"));
        CommonUtils.CopyToClipboard("invite-42");
        Assert.Contains(AndroidJavaObject.Calls, c => c.Contains("copyTextToClipboard(invite-42)"));
    }
}
