/*
 * Plays the game through the host's simulated player and checks what each screen shows and what
 * lands in the save folder: stage select's progress and grid, paging by swipe and dots, starting
 * stages, scoring, the result buttons, the hints, options and persistence across a restart. Each
 * test reaches a screen with GameTest's helpers, acts through Player, then reads objects by name,
 * the log, and files in the save folder. The private helpers share one field, target: Play fills
 * it while the target is still visible, and Submit later scales the player's copy against it.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameFlowTests : GameTest
{
    // Progress per difficulty, a grid of pages with locked, open, checked and starred
    // cells, the back button and the options panel.
    [Fact]
    public void StageSelectShowsProgressAndTheGridOfCells()
    {
        // The files are written before the title loads so stage select reads them. Entries are
        // difficulty;stage, each ending with a comma.
        Save("ClearStageData", "Easy;1,");
        Save("StarStageData", "Easy;1,Hard;1,");
        StageSelect();
        Assert.Equal("<color=#9AD510>1</color> / 27", Find<Text>("EasyProgress").text);
        Assert.Equal("<color=#31A2EA>0</color> / 3", Find<Text>("NormalProgress").text);
        // Hard has only a star entry and no clear, yet it shows 1 of 3.
        Assert.Equal("<color=#E36949>1</color> / 3", Find<Text>("HardProgress").text);
        Assert.True(Player.Click("EasyButton"));
        // 27 Easy stages at 25 a page make two pages, hence two dots; Normal's 3 fit on one page.
        Assert.Equal(2, Dots().Length);
        StageCellButton[] cells = Cells();
        Assert.Equal(27, cells.Length);
        // Stage 1 is cleared and starred, so both marks show. Stage 2 is open but unplayed, and
        // stage 3 is still locked.
        Assert.True(Shown(cells[0], 1) && Shown(cells[0], 2));
        Assert.Equal("ui_stage_0", cells[1].GetComponent<Image>().sprite.name);
        Assert.False(Shown(cells[1], 1) || Shown(cells[1], 2));
        Assert.Equal("ui_stage_off", cells[2].GetComponent<Image>().sprite.name);
        Assert.True(Player.Click("BackButton"));
        Player.Wait(0.1f);
        Assert.NotNull(GameObject.Find("LevelSelectPanel"));
        Assert.Null(GameObject.Find("StageSelectPanel"));
        Player.Click("NormalButton");
        Assert.Equal(3, Cells().Length);
        Assert.Single(Dots());
        Player.Click("BackButton");
        Assert.True(Player.Click("SettingButton"));
        Assert.NotNull(GameObject.Find("SettingPanel"));
        Assert.True(Player.Click("CloseButton"));
        Assert.Null(GameObject.Find("SettingPanel"));
    }

    [Fact]
    public void EscapeClosesTheSettingsThenLeavesTheGridThenQuits()
    {
        StageSelect();
        Player.Click("EasyButton");
        Player.Click("SettingButton");
        // Escape backs out one level at a time: first the settings, then the grid. It quits only
        // from the difficulty list.
        Player.Key(KeyCode.Escape);
        Assert.Null(GameObject.Find("SettingPanel"));
        Assert.NotNull(GameObject.Find("StageSelectPanel"));
        Player.Key(KeyCode.Escape);
        Assert.Null(GameObject.Find("StageSelectPanel"));
        Assert.NotNull(GameObject.Find("LevelSelectPanel"));
        Assert.DoesNotContain("Application.Quit", Log);
        Player.Key(KeyCode.Escape);
        Assert.Contains("Application.Quit", Log);
    }

    // A swipe turns the page, a dot moves to its page, the current dot is coloured.
    [Fact]
    public void SwipeAndPageDotsMoveBetweenPages()
    {
        StageSelect();
        Player.Click("EasyButton");
        Assert.Equal(new[] { 0 }, ColouredDots());
        // A 400 px leftward swipe is past the threshold and moves to page 1, one page width of
        // 1080 px.
        Player.Swipe("StageScrollView", -400f);
        Player.Wait(0.5f);
        Assert.Equal(-1080f, ContentX());
        Assert.Equal(new[] { 1 }, ColouredDots());
        // Player.Click counts from 1, so dot 1 is page 0.
        Assert.True(Player.Click("PageDot", 1));
        Player.Wait(0.5f);
        Assert.Equal(0f, ContentX());
        Assert.Equal(new[] { 0 }, ColouredDots());
    }

    // A fifth of 1080 px is 216 px: from there a swipe turns the page either way, below it snaps
    // back; past the first or the last page it snaps back too.
    [Theory]
    [InlineData(0, -216f, 1)]
    [InlineData(0, -215f, 0)]
    [InlineData(1, 216f, 0)]
    [InlineData(0, 216f, 0)]
    [InlineData(1, -216f, 1)]
    public void SwipeTurnsThePageFromAFifthOfTheScreen(int from, float dx, int page)
    {
        StageSelect();
        Player.Click("EasyButton");
        // Dot from + 1 is page from, the page the swipe starts on.
        Player.Click("PageDot", from + 1);
        Player.Wait(0.5f);
        Player.Swipe("StageScrollView", dx);
        Player.Wait(0.5f);
        // Row 4 starts on page 0, the first page, and swipes right, so it snaps back. Row 5 swipes
        // left from page 1, the last page, and stays.
        Assert.Equal(-1080f * page, ContentX());
        Assert.Equal(new[] { page }, ColouredDots());
    }

    // A locked cell does nothing; an open one starts its stage.
    [Fact]
    public void OpenCellStartsItsStageLockedCellDoesNothing()
    {
        Save("ClearStageData", "Normal;1,");
        StageSelect();
        Player.Click("NormalButton");
        // Only stage 1 is cleared, so cell 3 is locked: the click lands, but no stage starts and
        // no start event is logged.
        Assert.True(Player.Click("StageCell", 3));
        Player.Wait(0.5f);
        Assert.NotNull(Object.FindObjectOfType<StageSceneManager>());
        Assert.DoesNotContain("Game Start", Log);
        // Cell 2 is open; its start event names Normal_2, while its target sprite is Normal_1.
        Assert.True(Player.Click("StageCell", 2));
        Player.Wait(0.5f);
        Assert.Contains("FB.LogAppEvent Game Start 1 stage=Normal_2", Log);
        Assert.Contains("sound: bgm_1 (loop)", Log);
        Assert.Equal("Normal_1", Find<SpriteRenderer>("Original").sprite.name);
    }

    // The score mirrors overshoot (1.1x scores 90, near 2x is floored to 0); 90 clears, only 100
    // stars.
    [Theory]
    [InlineData(1.1f, "90%", true)]
    [InlineData(0.99f, "99%", true)]
    [InlineData(0.89f, "89%", false)]
    [InlineData(1.995f, "0%", false)]
    public void ScoreDecidesClearOrFail(float ratio, string shown, bool clears)
    {
        Game();
        // For example, 0.99 scores 99%, which clears without a star. 0.89 scores 89%, below the 90
        // needed.
        Submit(ratio);
        Assert.Equal(shown, Find<Text>("Accuracy").text);
        Assert.Contains(clears ? "Game Success 1 stage=Easy_0" : "Game Fail 1 stage=Easy_0", Log);
        Assert.Contains(clears ? "sound: sfx_2" : "sound: sfx_7", Log);
        Assert.Equal(clears ? "icon_check02" : "icon_check", Find<Image>("CheckIcon").sprite.name);
        Assert.Equal(clears ? "좋아요!" : "", Find<Text>("AccuracyInfo").text);
        Assert.Equal(clears, File.Exists(Path.Combine(save, "ClearStageData")));
        // No ratio here scores 100, so the star file is never written.
        Assert.False(File.Exists(Path.Combine(save, "StarStageData")));
    }

    // Share, then Escape back to stage select, where the played cell plays its check and
    // star.
    [Fact]
    public void AfterAPerfectResultShareThenEscapeShowsTheCheckAndStar()
    {
        Game();
        Submit(1f);
        // Vibration is on by default, so a perfect result vibrates.
        Assert.Contains("Handheld.Vibrate", Log);
        Assert.True(Player.Click("ShareButton"));
        Player.Wait(0.5f);
        Assert.Contains("setType(image/png)", Log);
        Assert.Contains("startActivity", Log);
        // Later checks read only the log written after this mark, which is after the Escape.
        int mark = Log.Length;
        Player.Key(KeyCode.Escape);
        Player.Wait(2f);
        StageCellButton[] cells = Cells();
        Assert.Equal(27, cells.Length);
        Assert.True(Shown(cells[0], 1) && Shown(cells[0], 2));
        Assert.Equal(2, Since(mark).Split('\n').Count(l => l.Trim() == "sound: sfx_0"));
        Assert.Contains("sound: bgm_0 (loop)", Since(mark));
    }

    // Retry shows the interstitial and restarts the stage when it closes, without the tutorial;
    // clearing the stage again saves no second entry.
    [Fact]
    public void RetryShowsAnAdThenRestartsWithoutTheTutorial()
    {
        Game();
        Submit(1f);
        Assert.True(Player.Click("RetryButton"));
        Assert.Contains("Retry Button 1 stage=Easy_0", Log);
        // On the host the interstitial closes at once, so the countdown is back at 3 straight
        // after the click.
        Assert.Contains("InterstitialAd.Show YOUR_ADMOB_INTERSTITIAL_ID: closed", Log);
        Assert.Equal("3", Find<Text>("Countdown").text);
        Assert.Null(GameObject.Find("ResultButtons"));
        // 4 s is long enough for the 3 s countdown.
        Player.Wait(4f);
        Assert.NotNull(GameObject.Find("SubmitButton"));
        Assert.Null(GameObject.Find("DragHint"));
        Submit(1f);
        Assert.Equal("Easy;1,", File.ReadAllText(Path.Combine(save, "ClearStageData")));
        Assert.Equal("Easy;1,", File.ReadAllText(Path.Combine(save, "StarStageData")));
    }

    // Normal has 3 stages: next goes from 2 to 3, and from 3 back to Normal's grid.
    [Fact]
    public void NextPlaysTheNextStageAndLeavesAfterTheLast()
    {
        Save("ClearStageData", "Normal;1,");
        // Only Normal 1 is cleared, so cell 2 is the furthest open stage.
        Play("NormalButton", 2);
        Submit(1f);
        Assert.True(Player.Click("NextButton"));
        // Next swaps the target at once: stage 3 shows sprite Normal_2.
        Assert.Equal("Normal_2", Find<SpriteRenderer>("Original").sprite.name);
        Player.Wait(3f);
        Submit(1f);
        Assert.True(Player.Click("NextButton"));
        Player.Wait(1f);
        // Image is null once no ImageManager is left, so the stage scene has gone.
        Assert.Null(Image);
        Assert.Equal(3, Cells().Length);
        // Normal;1 was already saved; stages 2 and 3 are appended in the order they were played.
        Assert.Equal("Normal;1,Normal;2,Normal;3,", File.ReadAllText(Path.Combine(save, "ClearStageData")));
    }

    // Back from a stage, the grid opens on a page from 25 a page: the played stage's page after a
    // check or for an uncleared stage, the next stage's page for a stage cleared before.
    [Theory]
    [InlineData(24, 25, true, 0)]
    [InlineData(25, 25, false, 1)]
    [InlineData(24, 25, false, 0)]
    public void BackFromAStageOpensItsPage(int cleared, int cell, bool perfect, int page)
    {
        // Builds Easy;1,Easy;2,… up to cleared, e.g. 24 entries for rows 1 and 3.
        Save("ClearStageData", string.Concat(Enumerable.Range(1, cleared).Select(i => "Easy;" + i + ",")));
        Play("EasyButton", cell);
        // Row 1: a perfect stage 25 returns to its own page 0, the last cell of that page. Row 2:
        // stage 25 was cleared before, so the grid opens on stage 26's page 1. Row 3: stage 25 is
        // uncleared, so page 0.
        if (perfect)
        {
            Submit(1f);
            Player.Key(KeyCode.Escape);
        }
        else
        {
            Assert.True(Player.Click("BackButton"));
        }
        Player.Wait(2f);
        Assert.Equal(-1080f * page, ContentX());
        Assert.Equal(new[] { page }, ColouredDots());
        // The star shows only after a perfect submit.
        Assert.Equal(perfect, Shown(Cells()[cell - 1], 2));
    }

    // The drag hint goes after a drag past 100 px, the pinch hint after a pinch.
    [Fact]
    public void DragAndPinchRemoveTheirHints()
    {
        Game();
        Assert.NotNull(GameObject.Find("DragHint"));
        Assert.NotNull(GameObject.Find("PinchHint"));
        Player.Press(540, 900);
        // A 150 px drag is past 100, so the drag hint goes.
        Player.Move(540, 1050);
        Player.Release();
        Assert.Null(GameObject.Find("DragHint"));
        Assert.NotNull(GameObject.Find("PinchHint"));
        Player.Pinch(200f, 400f);
        Assert.Null(GameObject.Find("PinchHint"));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void TapAndShortDragKeepTheDragHintPinchOrSubmitEndBoth(bool pinch)
    {
        Game();
        Player.Press(540, 900);
        Player.Release();
        Player.Press(540, 900);
        // The tap and this 100 px drag are not past 100 px, so both leave the drag hint.
        Player.Move(540, 1000);
        Player.Release();
        Assert.NotNull(GameObject.Find("DragHint"));
        if (pinch) Player.Pinch(200f, 300f);
        else Player.Click("SubmitButton");
        // Either a pinch or a submit ends both hints.
        Player.Wait(0.1f);
        Assert.Null(GameObject.Find("DragHint"));
        Assert.Null(GameObject.Find("PinchHint"));
    }

    // The sound toggle mutes and is saved; a language cell re-texts everything.
    [Fact]
    public void SoundToggleAndLanguageChoiceAreAppliedAndSaved()
    {
        StageSelect();
        Player.Click("SettingButton");
        // The default language is Korean, as the saved option below shows.
        Assert.Equal(new[] { "한국어", "영어" }, Texts("LanguageName"));
        Assert.Equal("언어", Find<Text>("LanguageTitle").text);
        int mark = Log.Length;
        // The click plays sfx_1 as it mutes effects.
        Assert.True(Player.Click("SFXButton"));
        Assert.Contains("sound: sfx_1", Since(mark));
        // OptionFile holds comma-ended fields: sound effects, music, vibration, language. The SFX
        // button flips the first field; the next test flips the second and third.
        Assert.Equal("False,True,True,Korean,", File.ReadAllText(Path.Combine(save, "OptionFile")));
        Assert.Equal("bt_sfx_off", Find<Image>("SFXButton").sprite.name);
        mark = Log.Length;
        Assert.True(Player.Click("LanguageCell", 2));
        // Effects are now off, so the language cell's click makes no sound.
        Assert.DoesNotContain("sound: sfx_1", Since(mark));
        Assert.Equal("False,True,True,English,", File.ReadAllText(Path.Combine(save, "OptionFile")));
        Assert.Equal("Language", Find<Text>("LanguageTitle").text);
        Assert.Equal(new[] { "Korean", "English" }, Texts("LanguageName"));
        Assert.Equal(new[] { "bt_language_off", "bt_language" },
            Object.FindObjectsOfType<LanguageCellButton>().Select(c => c.GetComponent<Image>().sprite.name));
    }

    [Fact]
    public void MusicAndVibrationTogglesMuteTheMusicAndStopVibration()
    {
        StageSelect();
        Player.Click("SettingButton");
        Player.Click("BGMButton");
        Player.Click("VIBEButton");
        Assert.Equal("True,False,False,Korean,", File.ReadAllText(Path.Combine(save, "OptionFile")));
        Assert.Equal("bt_bgm_off", Find<Image>("BGMButton").sprite.name);
        Assert.Equal("bt_vibe_off", Find<Image>("VIBEButton").sprite.name);
        Player.Click("CloseButton");
        Player.Click("EasyButton");
        Player.Click("StageCell");
        Player.Wait(4f);
        Submit(1f);
        // Effects still play, while the muted music never starts the stage's bgm_1 and the
        // vibration toggle blocks Handheld.Vibrate.
        Assert.Contains("sound: sfx_3", Log);
        Assert.DoesNotContain("sound: bgm_1", Log);
        Assert.DoesNotContain("Handheld.Vibrate", Log);
    }

    // Clears, stars and options survive a restart.
    [Fact]
    public void ProgressAndOptionsSurviveARestart()
    {
        Game();
        Submit(1f);
        Player.Key(KeyCode.Escape);
        Player.Wait(2f);
        Player.Click("SettingButton");
        Player.Click("SFXButton");
        Player.Click("LanguageCell", 2);
        // Resetting with the same save folder restarts the world but keeps the files.
        Host.Reset(save);
        int mark = Log.Length;
        Title();
        Assert.Equal("Touch to start", Find<Text>("TouchToStart").text);
        // Effects stay muted after the restart, so the title plays no sfx_0.
        Assert.DoesNotContain("sound: sfx_0", Since(mark));
        Player.Click("StartButton");
        Player.Wait(0.1f);
        Assert.Equal("<color=#9AD510>1</color> / 27", Find<Text>("EasyProgress").text);
        Player.Click("EasyButton");
        StageCellButton[] cells = Cells();
        Assert.True(Shown(cells[0], 1) && Shown(cells[0], 2));
        Assert.Equal("ui_stage_0", cells[1].GetComponent<Image>().sprite.name);
        Player.Click("SettingButton");
        Assert.Equal("bt_sfx_off", Find<Image>("SFXButton").sprite.name);
    }

    // The target hides after the countdown (except on Easy 1), so Play notes it while it shows.
    SpriteRenderer target;

    /// <summary>
    /// Waits 0.5 s to catch the target while it is visible, then 3.5 s more so the countdown is
    /// over: 4 s in all, as in Game.
    /// </summary>
    void Play(string difficulty, int cell)
    {
        StageSelect();
        Player.Click(difficulty);
        Player.Click("StageCell", cell);
        Player.Wait(0.5f);
        target = Find<SpriteRenderer>("Original");
        Player.Wait(3.5f);
    }

    // Sets the player's copy to ratio times the target, submits and lets the result play out.
    void Submit(float ratio)
    {
        // Falls back to a live lookup after Game, whose Easy 1 target stays visible.
        SpriteRenderer original = target != null ? target : Find<SpriteRenderer>("Original");
        Find<SpriteRenderer>("Player").transform.localScale = original.transform.localScale * ratio;
        Assert.True(Player.Click("SubmitButton"));
        Player.Wait(6f);
    }

    void Save(string file, string text)
    {
        File.WriteAllText(Path.Combine(save, file), text);
    }

    string Since(int mark)
    {
        return Log.Substring(mark);
    }

    // The cells in stage order; child 1 is the check, child 2 the star.
    static StageCellButton[] Cells()
    {
        return Object.FindObjectsOfType<StageCellButton>();
    }

    static bool Shown(StageCellButton cell, int child)
    {
        return cell.transform.GetChild(child).gameObject.activeSelf;
    }

    static Image[] Dots()
    {
        // Sorted by page, so index i is page i.
        return Object.FindObjectsOfType<PageDotButton>().OrderBy(d => d.page).Select(d => d.GetComponent<Image>()).ToArray();
    }

    static int[] ColouredDots()
    {
        Image[] dots = Dots();
        // A dot counts as coloured when its colour is anything other than gray.
        return Enumerable.Range(0, dots.Length).Where(i => !dots[i].color.Equals(Color.gray)).ToArray();
    }

    static float ContentX()
    {
        // 0 on page 0, then 1080 px further left for each page after.
        return Find<ScrollRect>("StageScrollView").content.localPosition.x;
    }

    static string[] Texts(string name)
    {
        return Object.FindObjectsOfType<Text>().Where(t => t.name == name).Select(t => t.text).ToArray();
    }
}
