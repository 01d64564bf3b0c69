/*
 * Calls the scripts in this test process instead of through Game. SavedFolder is a fixture of the
 * "in process" collection: it moves the process's current folder to a fresh temporary one, where
 * PlayerPrefs.txt is written, before the collection's tests run, and moves back and deletes it
 * after. The scripts' statics (listeners, saved values, pools, platform names) are shared, so each
 * test uses event names of its own, clears PlayerPrefs before reading them, or undoes its changes
 * in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Gives the in-process tests a fresh current folder, where PlayerPrefs.txt is written.</summary>
public class SavedFolder : IDisposable
{
    readonly string home = Directory.GetCurrentDirectory();
    readonly string folder = Path.Combine(Path.GetTempPath(), "rules-" + Guid.NewGuid().ToString("N"));

    public SavedFolder()
    {
        Directory.CreateDirectory(folder);
        // The current folder is process-wide, which is why the collection turns off running in
        // parallel with other collections.
        Directory.SetCurrentDirectory(folder);
    }

    public void Dispose()
    {
        // Moving back first means the folder is no longer the current one when it is deleted.
        Directory.SetCurrentDirectory(home);
        Directory.Delete(folder, true);
    }
}

[CollectionDefinition("in process", DisableParallelization = true)]
public class InProcess : ICollectionFixture<SavedFolder> { }

/// <summary>The game's rules, called in this process. The scripts' statics are shared by every test.</summary>
[Collection("in process")]
public class RuleTests
{
    [Fact]
    public void MessengerRunsAListenerOncePerAddAndPassesArguments()
    {
        int calls = 0;
        Callback count = () => calls++;
        Messenger.AddListener("Rules_Plain", count);
        // The same delegate added twice is called twice per broadcast, and each remove takes off
        // one of the two: 2 calls, then 3, then still 3.
        Messenger.AddListener("Rules_Plain", count);
        Messenger.Broadcast("Rules_Plain");
        Assert.Equal(2, calls);
        Messenger.RemoveListener("Rules_Plain", count);
        Messenger.Broadcast("Rules_Plain");
        Assert.Equal(3, calls);
        Messenger.RemoveListener("Rules_Plain", count);
        Messenger.Broadcast("Rules_Plain");
        // A broadcast with arguments to a name nobody listens on must not throw or reach the plain
        // listener.
        Messenger.Broadcast("Rules_Nobody", 1, "a", 2f);
        Assert.Equal(3, calls);

        List<string> heard = new List<string>();
        Callback<int> one = a => heard.Add("" + a);
        Callback<int, string> two = (a, b) => heard.Add(a + b);
        Callback<int, string, bool> three = (a, b, c) => heard.Add(a + b + c);
        Messenger.AddListener("Rules_One", one);
        Messenger.AddListener("Rules_Two", two);
        Messenger.AddListener("Rules_Three", three);
        Messenger.Broadcast("Rules_One", 1);
        Messenger.Broadcast("Rules_Two", 2, "b");
        Messenger.Broadcast("Rules_Three", 3, "c", true);
        Messenger.RemoveListener("Rules_One", one);
        Messenger.RemoveListener("Rules_Two", two);
        Messenger.RemoveListener("Rules_Three", three);
        Assert.Equal(new[] { "1", "2b", "3cTrue" }, heard);
    }

    [Fact]
    public void SpawnPoolHandsOutWaitingInstancesAndTakesEachBackOnce()
    {
        // Registers a factory for the path that Resources.Load is then called with.
        Host.Prefabs["Rules/Pool/Cube"] = () => new GameObject();
        PoolManager manager = new GameObject("PoolManager").AddComponent<PoolManager>();
        SpawnPool pool = manager.Create("RulesPool");
        Assert.Same(pool, PoolManager.Pools["RulesPool"]);
        pool.CreatePrefabPool(new PrefabPool(Resources.Load("Rules/Pool/Cube", typeof(Transform)) as Transform));
        // Adding the prefab pool leaves one instance under the pool, which the first spawn hands
        // out.
        Transform preloaded = pool.transform.GetChild(0);

        Transform first = pool.Spawn("Cube");
        Assert.Same(preloaded, first);
        Assert.True(first.gameObject.activeSelf);
        Transform second = pool.Spawn("Cube");
        Assert.NotSame(first, second);

        // Despawning the same instance twice leaves it waiting once: the next spawn gives it back
        // and the one after makes a new instance.
        pool.Despawn(second);
        Assert.False(second.gameObject.activeSelf);
        pool.Despawn(second);
        Assert.Same(second, pool.Spawn("Cube"));
        Transform fourth = pool.Spawn("Cube");
        Assert.NotSame(second, fourth);
        Assert.NotSame(first, fourth);

        // Despawned after being taken out of the pool, the instance is put back under the pool's
        // transform.
        fourth.SetParent(null);
        pool.Despawn(fourth, true);
        Assert.Same(pool.transform, fourth.parent);
    }

    [Fact]
    public void DataManagerReadsEveryTable()
    {
        // Counts and values are those of the example's data tables, so editing the tables changes
        // these.
        Assert.Equal(6, DataManager.GetStageStoryCount());
        Assert.Equal(4, DataManager.GetStageStoryNewCount());
        Assert.Equal(8, DataManager.GetStageStoryByID(1).count);
        Assert.Equal(1, DataManager.GetStageStoryByID(1).veryHardCount);
        Assert.Equal(15f, DataManager.GetStageStoryByID(1).startHeight);
        Assert.Equal(17.5f, DataManager.GetStageStoryNewByID(1).middleHeight);

        Assert.Equal(3, DataManager.GetStageEndlessCount());
        Assert.Equal(15, DataManager.GetStageEndlessByID(2).count);
        Assert.Equal(1, DataManager.GetStageEndlessByID(2).startCount);

        Assert.Equal(6, DataManager.GetBallSkinDataDict().Count);
        BallSkin login = DataManager.GetBallSkinByID(3);
        Assert.Equal(new[] { BallSkin.Enum_Condition.LoginDay }, login.GetConditions());
        Assert.Equal(2, login.value);
        Assert.Equal("Ball_03", login.prefab);

        Assert.Equal("Ode to Joy", DataManager.GetMusicNameByID(2));
        int[] notes = DataManager.GetMusicNotesByID(2);
        Assert.Equal(30, notes.Length);
        Assert.Equal(new[] { 3, 3, 4, 5 }, notes.Take(4));
        // A music id with no table row gives null, not an empty array.
        Assert.Null(DataManager.GetMusicNotesByID(99));
    }

    [Fact]
    public void BestScoresOnlyRiseAndAnnounceEachRise()
    {
        // Clears best scores that earlier tests may have saved, since the store is shared.
        PlayerPrefs.DeleteAll();
        List<string> heard = new List<string>();
        Callback<BallSkin.Enum_Condition, int> listener = (c, n) => heard.Add(c + " " + n);
        Messenger.AddListener("Messenger_CheckBallSkin", listener);
        try
        {
            PlayerPrefsManger.SetBestScore_story(30);
            // 20 is below the saved 30, so it changes nothing and announces nothing; only the
            // three rises reach the listener.
            PlayerPrefsManger.SetBestScore_story(20);
            Assert.Equal(30, PlayerPrefsManger.BESTSCORE_STORY);
            PlayerPrefsManger.SetBestScore_story(40);
            PlayerPrefsManger.SetBestScore_Endless(10);
            PlayerPrefsManger.SetBestScore_Endless(5);
            Assert.Equal(40, PlayerPrefsManger.BESTSCORE_STORY);
            Assert.Equal(10, PlayerPrefsManger.BESTSCORE_Endless);
            Assert.Equal(new[] { "BestScore_Story 30", "BestScore_Story 40", "BestScore_Endless 10" }, heard);
        }
        finally
        {
            Messenger.RemoveListener("Messenger_CheckBallSkin", listener);
        }
    }

    [Fact]
    public void ABTestTakesTheSavedGroupElseThePlatformsAnswer()
    {
        PlayerPrefs.DeleteAll();
        // A saved type of 1 picks group B, which reads the new story data and uses the new story
        // logic and platform path but has no endless mode.
        PlayerPrefs.SetInt("ABTest_CurrType", 1);
        ABTest.InitABType();
        Assert.Equal("B", ABTest.GetCurrABTypeStr());
        Assert.True(ABTest.IsReadNewStoryData());
        Assert.True(ABTest.IsUseNewStoryLogic());
        Assert.True(ABTest.IsUseNewPlatformPath());
        Assert.False(ABTest.IsEndlessEnable());

        // With nothing saved, the group comes from the platform, which in this host answers A.
        PlayerPrefs.DeleteAll();
        ABTest.InitABType();
        Assert.Equal("A", ABTest.GetCurrABTypeStr());
        Assert.False(ABTest.IsReadNewStoryData());
    }

    [Fact]
    public void PlatformPathListsTheFoldersInTheirOrder()
    {
        // The resource root is a shared static, so it is saved and put back, and the stored names
        // cleared, in finally.
        string saved = ConstantVar.ResourcePath_Platform;
        string root = "Rules/Platforms/";
        Func<string[], string[]> paths = names => names.Select(n => root + n).ToArray();
        foreach (string name in new[] { "1begin/b2", "1begin/b1", "2easy/e1", "3normal/n1", "4hard/h1",
                                        "5veryhard/v1", "zStart/s1", "zSuccess/w1", "zCylinder/c2" })
        {
            Host.Prefabs[root + name] = () => new GameObject();
        }
        try
        {
            ConstantVar.ResourcePath_Platform = root;
            // Clears the stored names so the next GetAllPath reads the new root and prefabs.
            PlatformPath.ClearAllPlatformName();
            // Folders come in a fixed order, not an alphabetical one (zCylinder last), and names
            // are sorted within each folder.
            Assert.Equal(paths(new[] { "1begin/b1", "1begin/b2", "2easy/e1", "3normal/n1", "4hard/h1",
                                       "5veryhard/v1", "zStart/s1", "zSuccess/w1", "zCylinder/c2" }),
                         PlatformPath.GetAllPath());
            Assert.Contains(PlatformPath.GetStartPath(), paths(new[] { "1begin/b1", "1begin/b2" }));

            foreach (string name in new[] { "zCylinder/c4", "zCylinder/c1", "zCylinder/c3" })
            {
                Host.Prefabs[root + name] = () => new GameObject();
            }
            PlatformPath.ClearAllPlatformName();
            string[] all = PlatformPath.GetAllPath();
            // The 9 paths plus 3 more cylinders make 12; the four cylinders come last, sorted.
            Assert.Equal(12, all.Length);
            Assert.Equal(paths(new[] { "zCylinder/c1", "zCylinder/c2", "zCylinder/c3", "zCylinder/c4" }), all.Skip(8));
            // height17 picks c3, the third of the sorted cylinders.
            Assert.Equal(root + "zCylinder/c3", PlatformPath.GetCylinderPath(PlatformPath.CylinderHeightType.height17));
        }
        finally
        {
            ConstantVar.ResourcePath_Platform = saved;
            PlatformPath.ClearAllPlatformName();
        }
    }

    [Fact]
    public void APlatformListsEachOfItsRotatorsOnce()
    {
        GameObject platform = new GameObject("RulesPlatform");
        platform.AddComponent<PlatformRotate>();
        GameObject part = new GameObject("RulesPart");
        part.transform.SetParent(platform.transform);
        part.AddComponent<PlatformRotate>();
        // The rotator on the platform and the one on its child are each listed once, 2 in all.
        Assert.Equal(2, platform.AddComponent<PlatformEntity>().platformRotateList.Count);
    }

    [Fact]
    public void BallsManagerKeepsProgressAndCompletesSkins()
    {
        PlayerPrefs.DeleteAll();
        // The manager is created so it listens for the skin checks broadcast below.
        new GameObject("RulesBalls").AddComponent<BallsManager>();
        List<int> newBalls = new List<int>();
        List<string> changes = new List<string>();
        Callback<int> onNewBall = id => newBalls.Add(id);
        Callback<int, BallData> onChange = (id, data) => changes.Add(id + ":" + data.process + ":" + data.isCompleted);
        Messenger.AddListener("Messenger_GetNewBall", onNewBall);
        Messenger.AddListener("Messenger_BallSkinDataChange", onChange);
        try
        {
            // Skin 4 needs a story best of 100; skin 3 needs 2 login days.
            Messenger.Broadcast("Messenger_CheckBallSkin", BallSkin.Enum_Condition.BestScore_Story, 50);
            // After 50, a lower 30 keeps progress at 50 and brings no second change, so only
            // "4:50:False" is heard; 100 is needed to complete.
            Messenger.Broadcast("Messenger_CheckBallSkin", BallSkin.Enum_Condition.BestScore_Story, 30);
            Assert.Equal(50, PlayerPrefsManger.GetBallData(4).process);
            Assert.False(PlayerPrefsManger.GetBallData(4).isCompleted);

            Messenger.Broadcast("Messenger_CheckBallSkin", BallSkin.Enum_Condition.LoginDay, 1);
            Assert.Empty(newBalls);
            // Each login day adds 1: the first gives 1 of 2, the second completes skin 3, which is
            // then announced as a new ball.
            Messenger.Broadcast("Messenger_CheckBallSkin", BallSkin.Enum_Condition.LoginDay, 1);
            Assert.Equal(2, PlayerPrefsManger.GetBallData(3).process);
            Assert.True(PlayerPrefsManger.GetBallData(3).isCompleted);
            Assert.Equal(new[] { 3 }, newBalls);
            Assert.Equal(new[] { "4:50:False", "3:1:False", "3:2:True" }, changes);
        }
        finally
        {
            Messenger.RemoveListener("Messenger_GetNewBall", onNewBall);
            Messenger.RemoveListener("Messenger_BallSkinDataChange", onChange);
        }
    }
}
