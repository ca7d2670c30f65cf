/*
 * Checks game rules in this process: a shared fixture builds MenuManager and EnergyManager
 * singletons with their labels, objects and panels wired into private fields by reflection, and
 * each test class drives rule methods and reads private fields back. Every class joins the "In
 * process" collection, so they run one after another and share PlayerPrefs and the singletons;
 * many tests call PlayerPrefs.DeleteAll first to start from empty saved state. Frames steps the
 * engine loop so timers, fades and destroys take effect, and Printed captures console output so
 * logged messages can be checked.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Advertise;
using Core;
using Core.Race;
using Core.Tank;
using GALMEZA;
using GALMEZA.Services.InApp;
using GameUI.RateUs;
using UnityEngine;
using UnityEngine.UI;
using UnityThreading;
using Xunit;

// The rules and error paths the jobs rest on, run in this process on the engine stand-in. They
// share the engine's statics (PlayerPrefs.json in the working folder, the singletons), so they run
// one after another.
[CollectionDefinition("In process", DisableParallelization = true)]
public class InProcess : ICollectionFixture<InProcess>
{
    /// <summary>
    /// The scene's singletons with the labels and objects their rules write to, made before any
    /// rule asks for their Instance.
    /// </summary>
    public InProcess()
    {
        // Saved values from an earlier run would change the defaults the rules start from, so they
        // are cleared before any singleton reads them.
        PlayerPrefs.DeleteAll();
        Menu = new GameObject("MenuManager").AddComponent<MenuManager>();
        // Each name is used as the private field name as it stands, so it must keep MenuManager's
        // spelling.
        foreach (string name in new[] { "textTime", "textRound", "_finalTime", "_finalAccuracy", "_finalFrags", "_finalPlace", "_finalPrize", "_startTime" })
            Set(Menu, name, Label());
        // The place test expects index 2 to be active for third place, so the index is the place
        // minus one.
        Set(Menu, "_finalPlaceGO", Enumerable.Range(0, 4).Select(i => new GameObject("Place" + i)).ToArray());
        Set(Menu, "_powerUpsBtns", Enumerable.Range(0, 5).Select(i => new GameObject("PowerUp" + i)).ToArray());
        Set(Menu, "_healtBar", new GameObject("HealthBar", typeof(RectTransform)).GetComponent<RectTransform>());
        // Fourteen menu units, where indexes 6 and up are pop-ups; the panel test relies on 1 and
        // 5 being panels and 10 being a pop-up, and the gold test on 6 being a pop-up.
        MenuManager.MenuUnit[] units = Enumerable.Range(0, 14).Select(i => new MenuManager.MenuUnit()).ToArray();
        for (int i = 0; i < units.Length; i++)
            Set(Set(units[i], "_menuGO", new GameObject("Panel" + i)), "_isPopUp", i >= 6);
        Set(Menu, "_menuUnits", units);
        Energy = new GameObject("EnergyManager").AddComponent<EnergyManager>();
        Set(Energy, "textTime", Label());
        Set(Energy, "fullCells", Enumerable.Range(0, 5).Select(i => new GameObject("Cell" + i)).ToArray());
    }

    /// <summary>
    /// These are static so that every test class reaches the instances without having the fixture
    /// injected; they are set once, when xUnit builds the fixture.
    /// </summary>
    public static MenuManager Menu { get; private set; }
    public static EnergyManager Energy { get; private set; }

    /// <summary>
    /// Returns the target so calls can be chained, as the menu units and the RaceManager setup do.
    /// </summary>
    public static T Set<T>(T target, string field, object value)
    {
        return Example.Build.Set(target, field, value);
    }

    public static object Get(object target, string field)
    {
        // Only private instance fields are found; for any other name GetField gives null and
        // GetValue throws NullReferenceException.
        return target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
    }

    public static Text Label()
    {
        // The label starts with empty text, so any text a test reads was written by the rule under
        // test.
        return Example.Build.Label("Label", null, string.Empty);
    }

    public static void Frames(int count)
    {
        // Tests use this to let per-frame work run, for example timers counting, fades finishing,
        // or Destroy taking effect.
        for (int i = 0; i < count; i++)
            PlayerLoop.Step();
    }

    /// <summary>
    /// What the game prints, the analytics hits among it, while the action runs.
    /// </summary>
    public static string Printed(Action action)
    {
        // The previous writer is kept and put back in finally, so an action that throws does not
        // leave later tests writing into this buffer.
        TextWriter console = Console.Out;
        StringWriter printed = new StringWriter();
        Console.SetOut(printed);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return printed.ToString();
    }
}

[Collection("In process")]
public class MenuManagerRules
{
    private static string Text(string field)
    {
        // Reads the current text of one of the menu labels wired in by the fixture.
        return ((Text)InProcess.Get(InProcess.Menu, field)).text;
    }

    /// <summary>
    /// Others holds flat triples (id, checkpoints passed, time). The boxed int literals are unboxed
    /// as int before narrowing to byte, because unboxing straight to byte would throw.
    /// </summary>
    private static void Race(byte player, params object[] others)
    {
        MenuManager menu = InProcess.Menu;
        // Fresh tables, so entries from an earlier race do not count toward this one.
        InProcess.Set(menu, "placesOfID", new Dictionary<byte, int>());
        InProcess.Set(menu, "timesOfID", new Dictionary<byte, float>());
        for (int i = 0; i < others.Length; i += 3)
            menu.SetPlace((byte)(int)others[i], (int)others[i + 1], (float)others[i + 2]);
        menu.GetPlace(player);
    }

    [Fact]
    public void PlaceCountsCheckpointsThenTime()
    {
        // Trace: 33 leads with 12 checkpoints, 11 and 22 tie at 10 and 22 is ahead on time (48
        // against 50), and 44 has only 9, so 11 is third of four.
        Race(11, 11, 10, 50f, 22, 10, 48f, 33, 12, 60f, 44, 9, 30f);
        Assert.Equal(3, InProcess.Menu.RacePlace);
        Assert.Equal("3/4", Text("_finalPlace"));
        Assert.True(((GameObject[])InProcess.Get(InProcess.Menu, "_finalPlaceGO"))[2].activeSelf);
        // Player 99 has no entry, and the expected place stays at 3 from the previous race.
        Race(99, 11, 10, 50f);
        Assert.Equal(3, InProcess.Menu.RacePlace);
    }

    [Fact]
    public void PrizeByPlaceFragsAndHitsTrainingPaysLess()
    {
        MenuManager menu = InProcess.Menu;
        // 11 is second of two because 22 has passed 12 checkpoints. The expected prize breaks down
        // as 165 for second place, plus 3 frags at 10, plus 10 hits at 2; in training it is 60,
        // plus 5 per frag, plus 1 per hit.
        Race(11, 11, 10, 50f, 22, 12, 48f);
        InProcess.Set(menu, "_fragsSum", 3);
        InProcess.Set(menu, "_inTargetSum", 10);
        Assert.Equal(165 + 30 + 20, menu.GetPrize(false));
        Assert.Equal(60 + 15 + 10, menu.GetPrize(true));
        // 11 is last of five with the fewest checkpoints, so only the 50 from the frags and hits
        // set above remains.
        Race(11, 11, 1, 1f, 22, 2, 1f, 33, 3, 1f, 44, 4, 1f, 55, 5, 1f);
        Assert.Equal(30 + 20, menu.GetPrize(false));
    }

    [Fact]
    public void AccuracyAndLapsRoundDown()
    {
        MenuManager menu = InProcess.Menu;
        InProcess.Set(menu, "_shootSum", 0);
        InProcess.Set(menu, "_inTargetSum", 0);
        // With no shots the expected result is 0% rather than a division by zero.
        menu.AddAccuracy(0, 0);
        Assert.Equal("0%", Text("_finalAccuracy"));
        // The sums add to 3 shots and 2 hits, which is 66.67%, shown as 66%.
        menu.AddAccuracy(3, 0);
        menu.AddAccuracy(0, 2);
        Assert.Equal("66%", Text("_finalAccuracy"));

        GameObject track = new GameObject("RaceManager");
        // The expected texts fit 18 checkpoints split over three laps of six: 5 checkpoints is
        // still lap 1 and 6 starts lap 2.
        RaceManager race = InProcess.Set(track.AddComponent<RaceManager>(), "_targetCheckPoints", 18);
        InProcess.Set(menu, "_raceManager", race);
        menu.SetRoundNum(5);
        Assert.Equal("1 / 3", Text("textRound"));
        menu.SetRoundNum(6);
        Assert.Equal("2 / 3", Text("textRound"));
        // Removes the track so later tests do not meet a stray RaceManager.
        UnityEngine.Object.Destroy(track);
    }

    [Fact]
    public void PopUpKeepsOtherPanelsAPanelHidesThem()
    {
        MenuManager menu = InProcess.Menu;
        // Panel 1 is shown and then pop-up 10, which must leave panel 1 visible. Showing panel 5
        // afterwards must hide both.
        menu.ShowMenu(1);
        menu.ShowMenu(10);
        MenuManager.MenuUnit[] units = (MenuManager.MenuUnit[])InProcess.Get(menu, "_menuUnits");
        Func<int, bool> shown = i => ((GameObject)InProcess.Get(units[i], "_menuGO")).activeSelf;
        Assert.True(shown(1) && shown(10));
        menu.ShowMenu(5);
        Assert.True(shown(5));
        Assert.False(shown(1) || shown(10));
    }
}

[Collection("In process")]
public class BalanceRules
{
    [Fact]
    public void DefaultsAndClampsPerTank()
    {
        PlayerPrefs.DeleteAll();
        // With empty prefs only tank 0 is unlocked, and tank 1 starts at control 1, damage 2 and
        // health 0.
        Assert.True(Balance.GetIsActive(0));
        Assert.False(Balance.GetIsActive(1));
        Assert.Equal(1, Balance.GetControl(1));
        Assert.Equal(2, Balance.GetDamage(1));
        Assert.Equal(0, Balance.GetHealth(1));
        // Each setter is expected to keep the value in range for its tank: control 0 on tank 1
        // stays at 1, speed 5 on tank 2 becomes 1, damage 9 on tank 1 becomes 4, and health 3 on
        // tank 0 becomes 1.
        Balance.SetControl(1, 0);
        Assert.Equal(1, Balance.GetControl(1));
        Balance.SetSpeed(2, 5);
        Assert.Equal(1, Balance.GetSpeed(2));
        Balance.SetDamage(1, 9);
        Assert.Equal(4, Balance.GetDamage(1));
        Balance.SetHealth(0, 3);
        Assert.Equal(1, Balance.GetHealth(0));
    }

    [Fact]
    public void StatSumAddsAdLevelsThatClearingRemoves()
    {
        PlayerPrefs.DeleteAll();
        // A base level of 1 plus an ad level of 1 with the ad flag on gives a sum of 2. CleadAds
        // is expected to drop both the ad level and the flag.
        Balance.SetAxel(2, 1);
        Balance.SetAxelAdd(2, 1);
        Balance.SetIsActiveAdd(2, true);
        Assert.Equal(2, Balance.GetStatSum(2, StatType.Axeleration));
        Balance.CleadAds(2);
        Assert.Equal(1, Balance.GetStatSum(2, StatType.Axeleration));
        Assert.False(Balance.GetIsActiveAdd(2));
    }
}

[Collection("In process")]
public class PodiumRules
{
    private static PodiumManager.Stat Stat(StatType type)
    {
        // Builds one stat row: its type, cost label, buy button, and five cells. Each cell has
        // Cell_Blue and Cell_Green children that the row finds by name.
        PodiumManager.Stat stat = new PodiumManager.Stat();
        InProcess.Set(stat, "_type", type);
        InProcess.Set(stat, "_costText", InProcess.Label());
        InProcess.Set(stat, "_costButton", new GameObject("Buy", typeof(RectTransform), typeof(Button)).GetComponent<Button>());
        InProcess.Set(stat, "_cellsEmpty", Enumerable.Range(0, 5).Select(i =>
        {
            GameObject cell = new GameObject("Cell" + i);
            new GameObject("Cell_Blue").transform.SetParent(cell.transform, false);
            new GameObject("Cell_Green", typeof(RectTransform), typeof(Image)).transform.SetParent(cell.transform, false);
            return cell;
        }).ToArray());
        return stat;
    }

    private static bool[] Cells(PodiumManager.Stat stat, string child)
    {
        // A null child reads whether the cell itself is shown.
        return ((GameObject[])InProcess.Get(stat, "_cellsEmpty")).Select(c => (child == null ? c : c.transform.FindChild(child).gameObject).activeSelf).ToArray();
    }

    [Fact]
    public void CostsDoubleAndCapsAndCellsFollowTheLevels()
    {
        PlayerPrefs.DeleteAll();
        PodiumManager.Stat control = Stat(StatType.Control);
        // Control 3 with no ad level is tank 1's cap, so the label reads MAX while the stored cost
        // is still expected to be 4000.
        Balance.SetControl(1, 3);
        Balance.SetControlAdd(1, 0);
        control.StartSettings(1);
        control.ResetCost();
        Assert.Equal(3, control.GetMaxValue());
        Assert.Equal("MAX", ((Text)InProcess.Get(control, "_costText")).text);
        Assert.Equal(4000, (int)InProcess.Get(control, "_cost"));

        PodiumManager.Stat health = Stat(StatType.Health);
        // An ad level of 1 on tank 2's health is expected to show one blue cell, one green cell
        // after it, four cells in all, a cost of 600, and a buy button that cannot be pressed.
        Balance.SetHealthAdd(2, 1);
        health.StartSettings(2);
        health.ResetCost();
        Assert.Equal(3, health.GetMaxValue());
        Assert.Equal("600", ((Text)InProcess.Get(health, "_costText")).text);
        Assert.Equal(new[] { true, false, false, false, false }, Cells(health, "Cell_Blue"));
        Assert.Equal(new[] { false, true, false, false, false }, Cells(health, "Cell_Green"));
        Assert.Equal(new[] { true, true, true, true, false }, Cells(health, null));
        Assert.False(((Button)InProcess.Get(health, "_costButton")).interactable);
    }

    [Fact]
    public void ChangeTankHandsTheShownLevelsToTheRaceAndPicksTheWindows()
    {
        PlayerPrefs.DeleteAll();
        // Unity delays Awake for a component added to an inactive object, so the fields below are
        // filled before activation runs it.
        GameObject go = new GameObject("Podium");
        go.SetActive(false);
        PodiumManager podium = go.AddComponent<PodiumManager>();
        InProcess.Set(podium, "_locks", Enumerable.Range(0, 3).Select(i => new GameObject("Lock" + i)).ToArray());
        InProcess.Set(podium, "_tanks", Enumerable.Range(0, 3).Select(i =>
        {
            GameObject tank = new GameObject("Podium" + i);
            new GameObject("Podium_Rot").transform.SetParent(tank.transform, false);
            return tank;
        }).ToArray());
        InProcess.Set(podium, "_stats", Enumerable.Range(0, 5).Select(i => Stat((StatType)i)).ToArray());
        InProcess.Set(podium, "_tankCostText", InProcess.Label());
        GameObject start = new GameObject("Start"), watch = new GameObject("Watch"), after = new GameObject("After");
        InProcess.Set(podium, "_startRaceWindow", start);
        InProcess.Set(podium, "_startRaceForWatchWindow", watch);
        InProcess.Set(podium, "_startRaceAfterWatchingBtn", after);
        // Tank 1 gets health 2 and an active control ad level of 1. The race should then receive
        // health 2, control 2 (the default 1 plus the ad level), and the default damage of 2.
        Balance.SetHealth(1, 2);
        Balance.SetControlAdd(1, 1);
        Balance.SetIsActiveAdd(1, true);
        go.SetActive(true);
        podium.ChangeTank(1);

        Assert.Equal(2, SocketConnect_Scr.Instance.GetHealthLevel());
        Assert.Equal(2, SocketConnect_Scr.Instance.GetControlLevel());
        Assert.Equal(2, SocketConnect_Scr.Instance.GetDamageLevel());
        Assert.False(start.activeSelf);
        Assert.True(watch.activeSelf && after.activeSelf);
        Assert.Equal("25000", ((Text)InProcess.Get(podium, "_tankCostText")).text);
        UnityEngine.Object.Destroy(go);
        // One frame lets the Destroy take effect before the next test.
        InProcess.Frames(1);
    }

    [Fact]
    public void BuyStatRefusesAtTheCapAndWithoutGold()
    {
        PlayerPrefs.DeleteAll();
        // Panel 1 hides the pop-ups, so pop-up 6 being shown at the end comes from the refused
        // purchase.
        InProcess.Menu.ShowMenu(1);
        PodiumManager.Stat speed = Stat(StatType.Speed);
        // Speed 1 is tank 2's cap, so buying is refused even with 5000 gold, and the gold stays
        // the same.
        Balance.SetSpeed(2, 1);
        speed.StartSettings(2);
        speed.ResetCost();
        Wallet.AddGold(5000);
        Assert.False(speed.BuyStat(2));
        Assert.Equal(5000, Wallet.Gold);
        // Tank 0's speed of 2 plus an ad level of 1 reaches MAX, so buying is refused as well.
        Balance.SetSpeed(0, 2);
        Balance.SetSpeedAdd(0, 1);
        speed.StartSettings(0);
        speed.ResetCost();
        Assert.Equal("MAX", ((Text)InProcess.Get(speed, "_costText")).text);
        Assert.False(speed.BuyStat(0));
        Assert.Equal(5000, Wallet.Gold);

        PodiumManager.Stat damage = Stat(StatType.Damage);
        damage.StartSettings(0);
        damage.ResetCost();
        // Damage on tank 0 starts at 0. Buying raises it to 1 and takes 600, so 5000 becomes 4400.
        Assert.True(damage.BuyStat(0));
        Assert.Equal(1, Balance.GetDamage(0));
        Assert.Equal(4400, Wallet.Gold);
        // With prefs cleared the wallet is expected to be empty, so the purchase is refused and
        // pop-up 6 opens.
        PlayerPrefs.DeleteAll();
        MenuManager.MenuUnit[] units = (MenuManager.MenuUnit[])InProcess.Get(InProcess.Menu, "_menuUnits");
        Assert.False(damage.BuyStat(0));
        Assert.True(((GameObject)InProcess.Get(units[6], "_menuGO")).activeSelf);
    }
}

[Collection("In process")]
public class FaderRules
{
    [Fact]
    public void FadesEndWhileTheGameIsPaused()
    {
        Text view = InProcess.Label();
        GameUI.Misc.AutoUIFader fader = new GameObject("Fader").AddComponent<GameUI.Misc.AutoUIFader>();
        InProcess.Set(fader, "_fadeTime", 0.2f);
        InProcess.Set(fader, "_targetViews", new Graphic[] { view });
        // Zero time scale pauses scaled time. Twenty frames each way must still finish a 0.2 s
        // fade, and the finally block restores the scale so later tests are not frozen.
        Time.timeScale = 0;
        try
        {
            fader.Hide();
            InProcess.Frames(20);
            fader.Show();
            InProcess.Frames(20);
        }
        finally
        {
            Time.timeScale = 1;
        }
        // After Show, the view is expected to be fully opaque and to catch clicks again.
        Assert.True(view.raycastTarget);
        Assert.Equal(1f, view.canvasRenderer.GetAlpha());
        UnityEngine.Object.Destroy(fader.gameObject);
        InProcess.Frames(1);
    }
}

[Collection("In process")]
public class WalletRules
{
    [Fact]
    public void RefusesNegativeGoldAndPurchasesBeyondTheBalance()
    {
        PlayerPrefs.DeleteAll();
        int changes = 0;
        Action changed = () => changes++;
        Wallet.OnGoldChanged += changed;
        // The negative add is expected to be ignored without raising the event. The 300 add and
        // the 300 buy raise it, and the refused 301 buy does not, which gives 2 changes.
        Wallet.AddGold(-50);
        Wallet.AddGold(300);
        Assert.False(Wallet.Buy(301));
        Assert.True(Wallet.Buy(300));
        // Unsubscribed so that gold changes in later tests do not reach this counter.
        Wallet.OnGoldChanged -= changed;
        Assert.Equal(0, Wallet.Gold);
        Assert.Equal(2, changes);
    }
}

[Collection("In process")]
public class EnergyRules
{
    [Fact]
    public void RefillsWithTimeAwayClampsAndRefusesARaceWithoutEnergy()
    {
        PlayerPrefs.DeleteAll();
        // Saved energy of 100 with a last time 60 seconds ago. The expected 160 to 162 is the 60
        // seconds away, added one per second, with room for the frames' own time.
        Settings.SetEnergy(100);
        Settings.SetRealTime(DateTime.UtcNow.AddSeconds(-60));
        EnergyManager energy = InProcess.Energy;
        // The timer is restarted so that only the frames below count as time passed in the game.
        InProcess.Set(energy, "_timer", Time.time);
        InProcess.Frames(55);
        Assert.InRange(Settings.GetEnergy(0), 160, 162);
        // A race takes 900 (4500 becomes 3600 below), so 160 is refused and left unchanged.
        Assert.False(energy.SetEnergy());
        Assert.InRange(Settings.GetEnergy(0), 160, 162);

        Settings.SetEnergy(4400);
        InProcess.Set(energy, "_timer", Time.time);
        InProcess.Frames(55);
        // AddEnergy is expected to give 900 on top of 4400, going past the 4500 top. The next
        // frames clamp it back to 4500.
        energy.AddEnergy();
        Assert.InRange(Settings.GetEnergy(0), 5300, 5302);
        InProcess.Set(energy, "_timer", Time.time);
        InProcess.Frames(55);
        Assert.Equal(4500, Settings.GetEnergy(0));
        Assert.True(energy.SetEnergy());
        Assert.Equal(3600, Settings.GetEnergy(0));
    }
}

[Collection("In process")]
public class WireFormatRules
{
    [Fact]
    public void StateAndNumbersSurviveTheRoundTrip()
    {
        // The values sit at or near the ends of the short range, and include negative values and
        // both flags set.
        MasterObject state = new MasterObject
        {
            PositionX = -1234, RotationY = 3599, VelocityZ = -1, AngularVelocityX = 32767, TargetPositionZ = -32768,
            InputAxisX = -10, Type = 2, IsShoot = true, IsGhost = true, PowerUpType = 4, MaxHealt = 1400, Damage = 280, Health = -5
        };
        byte[] bytes = Conversion.MaterObjectToBytes(state);
        // Four leading bytes and offset 4 show that decoding starts at the given offset. Every
        // public field is then compared by reflection.
        MasterObject back = Conversion.BytesToMasterObject(new byte[] { 1, 22, 0, 46 }.Concat(bytes).ToArray(), 4);
        foreach (FieldInfo field in typeof(MasterObject).GetFields())
            Assert.Equal(field.GetValue(state), field.GetValue(back));
        Assert.Equal(-9876543210L, Conversion.bytesToLong(Conversion.longToBytes(-9876543210L)));
        Assert.Equal(-70000, Conversion.bytesToInt(Conversion.intToBytes(-70000)));
        Assert.Equal(-300, Conversion.bytesToShort(Conversion.shortToBytes(-300)));
    }

    [Fact]
    public void RoomReplyOffsetsAndEncryptedLines()
    {
        // A reply laid out as one leading byte, an 8-byte room id of 77, a player id of 22, and a
        // track number of 255.
        byte[] reply = new byte[] { 3 }.Concat(Conversion.longToBytes(77)).Concat(new byte[] { 22, 255 }).ToArray();
        byte[] line = Encrypt.EncryptCommand(reply);
        // An encrypted command ends in a newline, which is stripped before decrypting.
        Assert.Equal((byte)'\n', line[line.Length - 1]);
        byte[] decrypted = Encrypt.DecryptCommand(line.Take(line.Length - 1).ToArray());
        Assert.Equal(reply, decrypted);
        Assert.Equal(77, Conversion.bytesToLong(Conversion.GetRoomID(decrypted)));
        Assert.Equal(22, Conversion.GetPlayerID(decrypted));
        // 255 must come back as 255 and not as -1, so the track byte is read unsigned.
        Assert.Equal(255, Conversion.GetTrassaNum(decrypted));
    }

    [Fact]
    public void ShortStateCountsAFailureAndGivesFullHealth()
    {
        int before = (int)InProcess.Get(SocketConnect_Scr.Instance, "_failNum");
        // Offset 4 leaves only one byte of state. That is expected to give full health of 100 and
        // to raise the socket's fail count by one.
        MasterObject state = Conversion.BytesToMasterObject(new byte[] { 1, 22, 0, 46, 5 }, 4);
        Assert.Equal(100, state.Health);
        Assert.Equal(before + 1, (int)InProcess.Get(SocketConnect_Scr.Instance, "_failNum"));
    }
}

[Collection("In process")]
public class RaceManagerRules
{
    [Fact]
    public void PointsWrapRoundTheLap()
    {
        GameObject go = new GameObject("RaceManager");
        // Six checkpoints as children, present before RaceManager is added so it can find them.
        for (int i = 0; i < 6; i++)
            new GameObject("CheckPoint_" + i).transform.SetParent(go.transform, false);
        RaceManager race = go.AddComponent<RaceManager>();
        // Numbers wrap modulo 6: 6 gives 0, 13 gives 1, 5 stays 5, 7 picks CheckPoint_1, and 12
        // picks CheckPoint_0.
        Assert.Equal(0, race.GetNum(6));
        Assert.Equal(1, race.GetNum(13));
        Assert.Equal(5, race.GetNum(5));
        Assert.Equal("CheckPoint_1", race.GetPoint(7).name);
        Assert.Equal("CheckPoint_0", race.GetPoint(12).name);
        UnityEngine.Object.Destroy(go);
        InProcess.Frames(1);
    }
}

[Collection("In process")]
public class RewardRules
{
    [Fact]
    public void RewardTypesPayInOrderOnceEachVideo()
    {
        PlayerPrefs.DeleteAll();
        AdvertiseService ads = AdvertiseService.Instance;
        EnergyManager energy = InProcess.Energy;
        // Energy starts at 0, so the 900 checked below comes only from the Energy reward.
        InProcess.Set(energy, "_energy", 0f);
        List<AdvertiseService.RewardType> received = new List<AdvertiseService.RewardType>();
        ads.OnRewardRecieved += received.Add;
        // A first frame runs before any video is asked for.
        InProcess.Frames(1);
        string printed = InProcess.Printed(() =>
        {
            foreach (AdvertiseService.RewardType type in new[] { AdvertiseService.RewardType.NONE, AdvertiseService.RewardType.CoinsByAD,
                AdvertiseService.RewardType.Upgrade, AdvertiseService.RewardType.Energy })
            {
                ads.ShowRewardedVideo(type);
                // A second request right after each first one is refused, and the "not loaded or
                // already showing" message is counted four times below.
                ads.ShowRewardedVideo(AdvertiseService.RewardType.CoinsByAD);
                InProcess.Frames(1);
            }
        });
        Assert.Equal(new[] { AdvertiseService.RewardType.NONE, AdvertiseService.RewardType.CoinsByAD,
            AdvertiseService.RewardType.Upgrade, AdvertiseService.RewardType.Energy }, received);
        // Only one CoinsByAD reward is received, paying 100, so none of the refused second
        // requests paid anything.
        Assert.Equal(100, Wallet.Gold);
        Assert.Equal(900f, (float)InProcess.Get(energy, "_energy"));
        Assert.Contains("No reward!", printed);
        Assert.Contains("Called upgrade event", printed);
        Assert.Equal(4, printed.Split("not loaded or already showing").Length - 1);
    }
}

[Collection("In process")]
public class RateUsRules
{
    [Fact]
    public void OnlyUnansweredOrLaterAllowsThePrompt()
    {
        PlayerPrefs.DeleteAll();
        RateUsUIController rateUs = RateUsUIController.Instance;
        // With no saved answer the prompt is allowed. Later keeps it allowed, while No and Yes
        // each turn it off.
        Assert.True(rateUs.IsAvailable);
        rateUs.SetState(RateUsState.Later);
        Assert.True(rateUs.IsAvailable);
        rateUs.SetState(RateUsState.No);
        Assert.False(rateUs.IsAvailable);
        rateUs.SetState(RateUsState.Yes);
        Assert.False(rateUs.IsAvailable);
        // The Yes answer is expected to be saved as 1 under this key.
        Assert.Equal(1, PlayerPrefs.GetInt("RateUsWindowState", 0));
    }
}

[Collection("In process")]
public class PaidPurchaseRules
{
    [Fact]
    public void PaidPackAddsItsCoinsAndLogsTheBuy()
    {
        PlayerPrefs.DeleteAll();
        InAppListener listener = InAppListener.Instance;
        UM_InAppProduct pack = new UM_InAppProduct { id = "coins_5000", Title = "5000 Coins (Tank Race 2)" };
        // Only a test makes a purchase paid: it raises the billing client's event itself.
        Delegate finished = (Delegate)typeof(UM_BillingClient).GetField("OnPurchaseFinished", BindingFlags.Instance | BindingFlags.NonPublic)
            .GetValue(UM_InAppPurchaseManager.Client);
        // The raised event carries a successful result for the 5000 pack, which should credit 5000
        // coins and print the analytics line.
        string printed = InProcess.Printed(() => finished.DynamicInvoke(new UM_PurchaseResult { isSuccess = true, product = pack }));
        Assert.Equal(5000, Wallet.Gold);
        Assert.Contains("category=Buy action=Coins label=BuyCoins 5000 Pack coins_5000", printed);

        // Asking the client to buy does not add coins on its own here, so the gold stays at 5000.
        UM_InAppPurchaseManager.Client.Purchase(pack);
        Assert.Equal(5000, Wallet.Gold);
    }

    [Fact]
    public void CoinsComeFromTheTitleBeforeTheId()
    {
        // Without a title the number comes from the id. A title containing a number wins over the
        // id, and a title with no number gives 0 without falling back to the id.
        Assert.Equal(1000, InAppHelper.GetValue(new UM_InAppProduct { id = "coins_1000" }));
        Assert.Equal(1200, InAppHelper.GetValue(new UM_InAppProduct { id = "coins_1000", Title = "1200 Coins (Bonus 20%)" }));
        Assert.Equal(0, InAppHelper.GetValue(new UM_InAppProduct { id = "coins_1000", Title = "Coins" }));
    }
}

[Collection("In process")]
public class HelperJob
{
    [Fact]
    public void ListsTextAndTasksHelpers()
    {
        List<int> list = new List<int> { 7 };
        // With one item both peek and pop return it. Once the list is empty, peek gives the
        // default 0.
        Assert.Equal(7, list.PeekRandomItem());
        Assert.Equal(7, list.PopRandomItem());
        Assert.True(list.IsNullOrEmpty());
        Assert.Equal(0, list.PeekRandomItem());
        Assert.Equal(3, new HashSet<int> { 3 }.PeekRandomItem());

        // Every bracketed group and the trailing space are removed.
        Assert.Equal("Tank", Utils.RemoveBracketsInText("Tank (Clone) (1) "));
        GameObject go = new GameObject("Bullet(Clone)");
        Utils.RemoveBracketsFromName(go);
        Assert.Equal("Bullet", go.name);
        // 75.999 s truncated to whole seconds gives 75 s, not 76.
        Assert.Equal(TimeSpan.FromSeconds(75), TimeSpan.FromMilliseconds(75999).Truncate(TimeSpan.TicksPerSecond));

        int thread = Environment.CurrentManagedThreadId, worker = 0;
        Action work = () => worker = Environment.CurrentManagedThreadId;
        // RunAsync is expected to run the work on another thread.
        work.RunAsync().Wait();
        Assert.NotEqual(thread, worker);
        Func<int> answer = () => 42;
        Assert.Equal(42, answer.RunAsync().Result);
        UnityThreading.Task later = work.AsTask();
        // Worker is reset after AsTask, so a match after Run shows that the task ran only when Run
        // was called, on the calling thread.
        worker = 0;
        later.Run();
        Assert.Equal(thread, worker);
        Task<int> computed = answer.AsTask();
        computed.Run();
        Assert.Equal(42, computed.Result);
    }
}
