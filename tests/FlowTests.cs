/*
 * Plays the game end to end through the host's simulated player: the title's intro has to finish
 * before its start button exists, and on Easy stage 1 a drag from 900 to 1300 px matches the
 * target exactly. That exact match gives a 100% result, and its screenshot and star are saved into
 * the test's folder.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FlowTests : GameTest
{
    [Fact]
    public void TitleAnimatesThenStartOpensStageSelect()
    {
        Host.LoadScene(0);
        Host.Step();
        // Right after the load the start button does not exist yet; it shows once the 4 s intro
        // has played.
        Assert.Null(GameObject.Find("StartButton"));
        Player.Wait(4f);
        Assert.Equal(Vector3.one, GameObject.Find("s").transform.localScale);
        Assert.Contains("sound: bgm_0", Log);
        Assert.True(Player.Click("StartButton"));
        Assert.NotNull(Object.FindObjectOfType<StageSceneManager>());
        // Stage counts per difficulty: 27 Easy, 3 Normal, 3 Hard.
        Assert.Equal(new[] { 27, 3, 3 }, UserDataManager.Instance.MapCountList);
    }

    [Fact]
    public void DragToTheTargetSizeGivesAStarAndSavesIt()
    {
        Game();
        Player.Press(540, 900);
        Player.Move(540, 1300);
        Player.Release();
        Player.Click("SubmitButton");
        Player.Wait(6f);
        Assert.Equal("100%", Find<Text>("Accuracy").text);
        Assert.NotNull(GameObject.Find("RetryButton"));
        Assert.Contains("Game Perfect", Log);
        Assert.True(File.Exists(System.IO.Path.Combine(save, "screenshot.png")));
        Assert.Equal("Easy;1,", File.ReadAllText(System.IO.Path.Combine(save, "StarStageData")));
    }
}
