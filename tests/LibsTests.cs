/*
 * Checks tween timing while Host.Frame steps the game one frame at a time, and checks achievement
 * recording through SteamScript. Each test starts from a new, empty data folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DG.Tweening;
using UnityEngine;
using Xunit;

public class LibsTests
{
    static void Fresh()
    {
        // A unique temp folder for each test keeps data written by other tests out, and
        // GAME_DATA_PATH points the game data at it.
        var dir = Path.Combine(Path.GetTempPath(), "kg-libs-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", dir);
        Host.Reset();
    }

    [Fact]
    public void SequenceWithDelayCallsBackInOrderAtTheRightFrameAndEndsOnItsValues()
    {
        Fresh();
        var t = new GameObject("Tweened").transform;
        var log = new List<string>();
        int frame = 0;
        DOTween.Sequence().SetDelay(0.5f)
            .Append(t.DOLocalMoveX(3f, 1f).SetEase(Ease.OutBack).OnComplete(() => log.Add("move@" + frame)))
            .AppendCallback(() => log.Add("callback@" + frame))
            .Append(t.DOScale(2f, 0.5f))
            .OnComplete(() => log.Add("done@" + frame));
        // The asserted frames fit steps of 1/60 s. The 0.5 s delay plus the 1 s move ends at frame
        // 90, and the 0.5 s scale after it ends at frame 120. At frame 89 nothing has completed
        // yet.
        while (frame < 89) { frame++; Host.Frame(); }
        Assert.Empty(log);
        Assert.NotEqual(3f, t.localPosition.x);
        while (frame < 130) { frame++; Host.Frame(); }
        Assert.Equal(new[] { "move@90", "callback@90", "done@120" }, log);
        Assert.Equal(3f, t.localPosition.x);
        Assert.Equal(new Vector3(2f, 2f, 2f), t.localScale);
    }

    [Fact]
    public void AchievementUnlockedThroughSteamScriptIsRecordedOnce()
    {
        Fresh();
        Steamworks.SteamUserStats.Reset();
        // Unlocking the same achievement twice must store it once, count one store call and log it
        // once.
        SteamScript.UnlockAchievement("FirstDay");
        SteamScript.UnlockAchievement("FirstDay");
        Assert.Equal(new[] { "FirstDay" }, Steamworks.SteamUserStats.Achievements);
        Assert.Equal(1, Steamworks.SteamUserStats.StoreCount);
        Assert.Single(Host.Log, l => l.Contains("FirstDay"));
    }
}
