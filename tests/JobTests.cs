/*
 * Each test makes a Game, which has a fresh temporary working folder, and feeds the example a
 * script of commands such as wait, click, show, axis, press and select. It then checks the printed
 * output with Game.After, which cuts out what one command printed, and with Game.Shown, which
 * reads one property from a show line. Where the outcome depends on chance or saved data, the test
 * fixes it beforehand with UNITY_RANDOM_SEED or a prepared PlayerPrefs.json. Tests that play twice
 * reuse one Game, so the second run starts in the same folder the first run wrote to.
 */
using System.Linq;
using Xunit;

// One short test a job of the game, each through the example as a person plays it. Each class
// runs in parallel with the others; the games run in real time.

public class TrainingRaceJob
{
    [Fact]
    public void TrackThenTrainingRaceToResultsAndPrize()
    {
        // A fresh Game has an empty folder and so no saved progress; the race starts from default
        // wallet and energy.
        Game game = new Game();
        string output = game.Play("wait 1.2", "click Track1", "show Main Camera", "click GarageBtn", "click PlayTraining",
            "show Tank0(Clone)", "show Tank1(Clone)", "show Tank2(Clone)", "axis Horizontal 1", "wait 22", "click Collect",
            "click Exit", "show EnergyCell4", "show EnergyCell5");

        // After returns everything from the "> click Track1" echo up to the next "> ", so this
        // checks only what that click printed.
        Assert.Contains("Searching: Searching for players...", Game.After(output, "click Track1"));
        Assert.Equal("(0.00, 35.00, -25.00)", Game.Shown(output, "Main Camera", "position"));
        string start = Game.After(output, "click PlayTraining");
        Assert.Contains("panels: RaceHUD", start);
        Assert.Contains("StartTimer: 2", start);
        Assert.Contains("Lap: 1 / 3", start);
        // This counts matching lines across the whole output, not per show command, and expects
        // exactly four active tank clones in total.
        Assert.Equal(4, System.Text.RegularExpressions.Regex.Matches(output, @"Tank\d\(Clone\): active=True").Count);
        // wait 22 with the horizontal axis held at 1 is expected to be long enough for the three
        // laps to end on the results panel.
        string results = Game.After(output, "wait 22");
        Assert.Contains("panels: Results", results);
        Assert.Matches("FinalPlace: [1-4]/4", results);
        // The group captures only the digits after the plus sign; for "FinalPrize: +150" it gives
        // "150".
        string prize = System.Text.RegularExpressions.Regex.Match(results, "FinalPrize: \\+(\\d+)").Groups[1].Value;
        Assert.Contains("Gold: " + prize, Game.After(output, "click Exit"));
        Assert.Contains("panels: MainMenu, TopBar", Game.After(output, "click Exit"));
        // Cell 4 lit and cell 5 dark after one race is the energy the race is expected to have
        // spent.
        Assert.Equal("True", Game.Shown(output, "EnergyCell4", "active"));
        Assert.Equal("False", Game.Shown(output, "EnergyCell5", "active"));
    }
}

public class OnlineRaceJob
{
    /// <summary>
    /// Counts the tank show lines whose position lies more than 45 units from the origin in the x–z
    /// plane; height (p[1]) is ignored. For (40, 0, 30): 1600 + 900 = 2500 &gt; 2025, so it counts.
    /// </summary>
    private static int Far(string output)
    {
        int far = 0;
        foreach (System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(output, @"Tank\d\(Clone\): active=True position=(\([^)]*\))"))
        {
            float[] p = Game.Vector(m.Groups[1].Value);
            if (p[0] * p[0] + p[2] * p[2] > 45 * 45)
                far++;
        }
        return far;
    }

    [Fact]
    public void TwoPlayersRaceThroughTheServerAndLeave()
    {
        Game first = new Game(), second = new Game();
        // No server is running yet, so this first run checks that going online fails into the
        // ConnectionLost panel without an exception.
        string refused = first.Play("wait 1.2", "click GarageBtn", "click PlayOnline", "click LostClose");
        Assert.Contains("panels: MainMenu, TopBar, ConnectionLost", Game.After(refused, "click PlayOnline"));
        Assert.DoesNotContain("[Exception]", refused);
        // The server runs in the first game's folder with its environment; the first line it
        // prints is read synchronously to be sure it is listening before either game connects.
        using (System.Diagnostics.Process server = Game.Start("GameServer.dll", first.Folder, first.Environment))
        {
            try
            {
                Assert.StartsWith("game server on 127.0.0.1:8090", server.StandardOutput.ReadLine());
                // The rest of the server log is read in the background, so its pipe keeps draining
                // while both games play.
                System.Threading.Tasks.Task<string> serverLog = server.StandardOutput.ReadToEndAsync();
                string[] shows = { "show Tank0(Clone)", "show Tank1(Clone)", "show Tank2(Clone)" };
                // The first game plays on a pool thread while the second plays on this one, so
                // both are connected together. Their shows line up in time: 1.2 + 11 and 3 + 9.2
                // both come to 12.2 seconds after start.
                System.Threading.Tasks.Task<string> one = System.Threading.Tasks.Task.Run(() => first.Play(new[] { "wait 1.2",
                    "click GarageBtn", "click PlayOnline", "wait 11" }.Concat(shows).Concat(new[] { "click PauseBtn", "click LeaveRace", "wait 1", "show Gold" }).ToArray()));
                string two = second.Play(new[] { "wait 3", "click GarageBtn", "click PlayOnline", "wait 9.2" }
                    .Concat(shows).Concat(new[] { "click PauseBtn", "click LeaveRace", "wait 1", "show Gold" }).ToArray());
                string output = one.Result;
                // Killing the server closes its output, which lets serverLog complete; without it
                // serverLog.Result would wait forever.
                server.Kill();
                // Whichever game's process reaches the server first is player 11.
                string[] games = { output, two };
                // Sorting the two IDs makes the check independent of which game connected first.
                Assert.Equal(new[] { "11", "22" }, games.Select(g => System.Text.RegularExpressions.Regex.Match(g, @"Your playerID = (\d+)").Groups[1].Value).OrderBy(id => id));
                Assert.Contains("player 22 joined room", serverLog.Result);
                foreach (string game in games)
                {
                    Assert.Equal(4, System.Text.RegularExpressions.Regex.Matches(game, @"\(Clone\): active=True").Count);
                    // Each game is expected to see exactly two tanks outside the radius that Far
                    // checks, at the same moment in the race.
                    Assert.Equal(2, Far(game));
                    Assert.Contains("panels: MainMenu, TopBar", Game.After(game, "click LeaveRace"));
                    Assert.DoesNotContain("[Exception]", game);
                    Assert.Contains("Gold: active=True", Game.After(game, "show Gold"));
                }
            }
            finally
            {
                // This also stops the server when an assertion above throws before the kill on the
                // success path.
                if (!server.HasExited)
                    server.Kill();
            }
        }
    }
}

public class CombatJob
{
    [Fact]
    public void BulletsHitBotsFireAndTanksComeBack()
    {
        Game game = new Game();
        // The fixed seed makes the bots' behaviour repeatable, so the frag and health dip below
        // happen on every run.
        game.Environment["UNITY_RANDOM_SEED"] = "37";
        System.Collections.Generic.List<string> commands = new System.Collections.Generic.List<string>
        {
            "wait 1.2", "click Track1", "click GarageBtn", "click PlayTraining", "axis Horizontal 1", "wait 5"
        };
        // 34 rounds of fire, wait 0.4 and show take about 13.6 seconds of race time after the
        // first 5 seconds.
        for (int i = 0; i < 34; i++)
            commands.AddRange(new[] { "press Fire", "wait 0.4", "show HealthBar" });
        string output = game.Play(commands.ToArray());

        Assert.True(int.Parse(System.Text.RegularExpressions.Regex.Match(output, @"FinalAccuracy: (\d+)%").Groups[1].Value) > 0);
        Assert.Contains("FinalFrags: 1", output);
        // The group takes the first component of the HealthBar scale, as in "scale=(0.45" giving
        // 0.45.
        float[] health = System.Text.RegularExpressions.Regex.Matches(output, @"HealthBar: .* scale=\(([0-9.]+)")
            .Select(m => float.Parse(m.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
        // IndexOf gives the first occurrence of the lowest value, so the later check looks only
        // from the deepest dip onwards.
        int lowest = System.Array.IndexOf(health, health.Min());
        Assert.True(health[lowest] < 0.1f);
        // The sequence from the dip must contain a later value more than half a bar higher. For a
        // dip of 0.05 that means some later value above 0.55, the bar refilling after the tank
        // comes back.
        Assert.True(health.Skip(lowest).Max() > health[lowest] + 0.5f);
    }
}

public class PowerUpJob
{
    [Fact]
    public void PickupGivesAPowerUpThatRefillsAndIsUsed()
    {
        Game game = new Game();
        game.Environment["UNITY_RANDOM_SEED"] = "1";
        string output = game.Play("wait 1.2", "click Track1", "click GarageBtn", "click PlayTraining", "axis Horizontal 1",
            "wait 6.9", "show PowerUpBomb", "show GrayBomb", "show PowerUp120", "press PowerUp", "wait 8.2", "show PowerUp120",
            "show PowerUpShield", "show GrayShield", "press PowerUp", "show Shield", "show PowerUpNone", "wait 5", "show Shield");

        // With seed 1, at 6.9 seconds the bomb is expected to be held but not usable yet: a
        // disabled button, a grey overlay at quarter alpha and the 120 marker hidden.
        Assert.Equal("False", Game.Shown(output, "PowerUpBomb", "interactable"));
        Assert.Contains("RGBA(1.00, 1.00, 1.00, 0.25)", Game.After(output, "show GrayBomb"));
        Assert.Equal("False", Game.Shown(output, "PowerUp120", "active"));
        Assert.Contains("PowerUp cannot be pressed now", Game.After(output, "press PowerUp"));
        // The occurrence counts show lines of that name over the whole output, so 2 here is the
        // show after the 8.2-second wait.
        Assert.Equal("True", Game.Shown(output, "PowerUp120", "active", 2));
        Assert.Equal("True", Game.Shown(output, "PowerUpShield", "interactable"));
        Assert.Contains("RGBA(1.00, 1.00, 1.00, 1.00)", Game.After(output, "show GrayShield"));
        Assert.Contains("Shield: active=True", Game.After(output, "show Shield"));
        Assert.Equal("True", Game.Shown(output, "PowerUpNone", "active"));
        // The second show Shield comes after a 5-second wait, by which the shield is expected to
        // be gone.
        Assert.DoesNotContain("Shield: active=True", Game.After(output, "show Shield", 2));
    }
}

public class GarageJob
{
    [Fact]
    public void BuyTankAndUpgradesWatchAdsDragAndReset()
    {
        Game game = new Game();
        // Starting gold of 16100 less the tank cost of 15000 leaves the 1100 checked below.
        // BuyControl then brings it to 600, and BuyDamage to 0.
        System.IO.File.WriteAllText(System.IO.Path.Combine(game.Folder, "PlayerPrefs.json"), "{\"GOLD\":16100}");
        string output = game.Play("wait 0.1", "click GarageBtn", "show Lock2", "click Tank2Btn", "show Lock2",
            "click BuyTank", "show Lock2", "click BuyControl", "show ControlCell1/Cell_Blue", "click BuyDamage", "click BuyHealth",
            "click WatchStatAd", "click Tank1Btn", "click WatchTankAd", "show StartRaceAfterWatching",
            "show Podium_Rot", "axis Mouse X 5", "wait 0.5", "axis Mouse X 0", "show Podium_Rot", "click ResetProgress", "show Lock2");

        Assert.Equal("True", Game.Shown(output, "Lock2", "active"));
        Assert.Contains("TankCost: 15000", Game.After(output, "click Tank2Btn"));
        string bought = Game.After(output, "click BuyTank");
        Assert.Contains("Gold: 1100", bought);
        Assert.Contains("label=BuyTank 2", bought);
        // The third Lock2 show is the one after BuyTank, where the lock should be gone.
        Assert.Equal("False", Game.Shown(output, "Lock2", "active", 3));
        Assert.Contains("Gold: 600", Game.After(output, "click BuyControl"));
        Assert.Contains("ControlCost: 1000", Game.After(output, "click BuyControl"));
        // The show command names the path ControlCell1/Cell_Blue, but the printed line carries the
        // object's own name, which is what Shown matches.
        Assert.Equal("True", Game.Shown(output, "Cell_Blue", "active"));
        Assert.Contains("Gold: 0", Game.After(output, "click BuyDamage"));
        // With no gold left, the health upgrade is expected to open the NoGold panel instead of
        // buying.
        Assert.Contains("panels: Garage, NoGold, TopBar", Game.After(output, "click BuyHealth"));
        Assert.Matches("label=WatchAdsForUpgrade \\w+ in Tank 2", Game.After(output, "click WatchStatAd"));
        Assert.Contains("TankCost: 25000", Game.After(output, "click Tank1Btn"));
        Assert.Contains("label=WatchAdsForTank 1", Game.After(output, "click WatchTankAd"));
        Assert.Equal("True", Game.Shown(output, "StartRaceAfterWatching", "active"));
        // The first Podium_Rot line is compared with the fourth, both counted over the whole
        // output; a mouse drag of 5 for half a second is expected to have turned the podium.
        Assert.NotEqual(Game.Shown(output, "Podium_Rot", "rotation"), Game.Shown(output, "Podium_Rot", "rotation", 4));
        // After ResetProgress, the bought tank is expected to be locked again.
        Assert.Equal("True", Game.Shown(output, "Lock2", "active", 4));
    }
}

public class GoldJob
{
    [Fact]
    public void WalletIsKeptBetweenRuns()
    {
        Game game = new Game();
        // Both plays share one folder, so what the first run saves is what the second run loads.
        string first = game.Play("wait 0.5", "click ShopBtn", "wait 0.1", "click CoinsAd");
        string second = game.Play("wait 0.1");

        Assert.Contains("Gold: 0", first);
        Assert.Contains("Gold: 100", Game.After(first, "click CoinsAd"));
        // The text before the first "> wait" echo is what the game printed on start-up, before any
        // command ran.
        Assert.Contains("Gold: 100", second.Substring(0, second.IndexOf("> wait")));
    }
}

public class EnergyJob
{
    private static int Seconds(string output, int occurrence)
    {
        // The index is zero-based. The two groups are minutes and seconds, so "14:05" gives 14 *
        // 60 + 5 = 845.
        System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Matches(output, @"EnergyTime: (\d\d):(\d\d)")[occurrence];
        return int.Parse(m.Groups[1].Value) * 60 + int.Parse(m.Groups[2].Value);
    }

    [Fact]
    public void RaceSpendsEnergyThatRefillsAndIsKept()
    {
        // The device's language changes between the runs.
        Game game = new Game();
        game.Environment["LC_ALL"] = "de_DE.UTF-8";
        string first = game.Play("wait 1.2", "click Track1", "click GarageBtn", "click PlayTraining", "click PauseBtn", "click LeaveRace",
            "wait 1", "show EnergyCell4", "show EnergyCell5", "click EnergyBtn", "show Lit", "show BatteryTime");
        System.Threading.Thread.Sleep(3000);
        game.Environment["LC_ALL"] = "en_US.UTF-8";
        string second = game.Play("wait 1.2");

        Assert.Equal("True", Game.Shown(first, "EnergyCell4", "active"));
        Assert.Equal("False", Game.Shown(first, "EnergyCell5", "active"));
        Assert.DoesNotContain("active=False", Game.After(first, "show Lit"));
        Assert.Equal("00:00", Game.Shown(first, "BatteryTime", "text"));
        // The last EnergyTime line of the first run is the countdown after the race spent one
        // energy cell.
        int left = Seconds(first, System.Text.RegularExpressions.Regex.Matches(first, "EnergyTime").Count - 1);
        Assert.InRange(left, 840, 899);
        // The second run starts at least the 3-second sleep later, so the countdown must have gone
        // down by 3 to 20 seconds. If it reset or failed to parse the saved time, it would fall
        // outside this range.
        Assert.InRange(Seconds(second, 1), left - 20, left - 3);
        Assert.DoesNotContain("[Exception]", second);
    }
}

public class ShopJob
{
    [Fact]
    public void ProductsShowAndPurchaseIsNotPaid()
    {
        Game game = new Game();
        string output = game.Play("wait 0.5", "click ShopBtn", "show Coins5000Image", "click BuyCoins5000");

        string shop = Game.After(output, "click ShopBtn");
        Assert.Contains("Coins5000Name: 5000 Coins", shop);
        Assert.Contains("Coins5000Price: $3.99", shop);
        Assert.Contains("Coins5000Count: 5000", shop);
        // The sprite property prints the sprite's name, which this check expects to match the
        // product.
        Assert.Equal("Coins5000", Game.Shown(output, "Coins5000Image", "sprite"));
        Assert.Contains("coins_5000 was not paid", Game.After(output, "click BuyCoins5000"));
        Assert.DoesNotContain("Gold:", Game.After(output, "click BuyCoins5000"));
    }
}

public class AdsJob
{
    [Fact]
    public void RewardsAndAdKinds()
    {
        Game game = new Game();
        // Energy 0 with a save time of now means no energy has refilled, so PlayTraining is
        // expected to open NoEnergy. The time is written with the test process's own culture
        // formatting.
        System.IO.File.WriteAllText(System.IO.Path.Combine(game.Folder, "PlayerPrefs.json"),
            "{\"energy\":0.0,\"realTime\":\"" + System.DateTime.UtcNow + "\"}");
        string output = game.Play("wait 1.2", "click ShopBtn", "wait 0.1", "show CoinsAd", "click CoinsAd", "click SkippableAd",
            "click NonSkippableAd", "click ShopBack", "click Track1", "click GarageBtn", "click PlayTraining", "click EnergyAd", "wait 1",
            "click PlayTraining");

        Assert.Contains("[Ads] initialize", output);
        Assert.Equal("True", Game.Shown(output, "CoinsAd", "interactable"));
        Assert.Contains("Gold: 100", Game.After(output, "click CoinsAd"));
        Assert.Contains("[Ads] show interstitial", Game.After(output, "click SkippableAd"));
        Assert.Contains("[Ads] show rewarded video", Game.After(output, "click NonSkippableAd"));
        Assert.Contains("No reward!", Game.After(output, "click NonSkippableAd"));
        Assert.DoesNotContain("Gold:", Game.After(output, "click NonSkippableAd"));
        // After gives the first PlayTraining here; the second, checked below, comes after the
        // energy ad and must reach the race.
        Assert.Contains("panels: Garage, NoEnergy, TopBar", Game.After(output, "click PlayTraining"));
        Assert.Contains("Called energy event", Game.After(output, "click EnergyAd"));
        Assert.Contains("panels: RaceHUD", Game.After(output, "click PlayTraining", 2));
    }

    [Fact]
    public void TestFileInStorageShowsAnAdAtStart()
    {
        // The folder is made under /storage with a random name so parallel runs don't share it;
        // the test needs write access there.
        string folder = "/storage/tankrace-" + System.Guid.NewGuid().ToString("N");
        System.IO.Directory.CreateDirectory(folder);
        try
        {
            System.IO.File.WriteAllText(System.IO.Path.Combine(folder, "test123"), "");
            string output = new Game().Play("wait 0.2");
            Assert.Contains("fileName.Contains " + folder + "/test123", output);
            Assert.Contains("[Ads] show interstitial", output);
        }
        finally
        {
            // Deleting the folder in finally keeps the test file from making later starts show an
            // ad.
            System.IO.Directory.Delete(folder, true);
        }
    }
}

public class RateUsJob
{
    [Fact]
    public void FirstPlaceOpensRateUsAndYesOpensTheStore()
    {
        Game game = new Game();
        // Seed 2 is expected to give first place, which is what opens RateUs.
        game.Environment["UNITY_RANDOM_SEED"] = "2";
        string output = game.Play("wait 1.2", "click Track1", "click GarageBtn", "click PlayTraining", "axis Horizontal 1",
            "wait 22", "click Collect", "wait 1.2", "click Yes", "click Exit", "click SettingsBtn", "click RateUsBtn", "click Later");

        Assert.Contains("FinalPlace: 1/4", Game.After(output, "wait 22"));
        Assert.DoesNotContain("RateUs", Game.After(output, "click Collect"));
        // RateUs is not shown right after Collect; it is expected in what the second wait 1.2
        // printed.
        Assert.Contains("panels: RateUs, Results", Game.After(output, "wait 1.2", 2));
        string yes = Game.After(output, "click Yes");
        Assert.Contains("[Open URL] market://details?id=com.renreZa.wtr", yes);
        Assert.Contains("label=RateUs onClick Yes", yes);
        Assert.Contains("label=RateUs PlayerOpen", Game.After(output, "click RateUsBtn"));
        Assert.Contains("panels: Settings, RateUs", Game.After(output, "click RateUsBtn"));
        // Opening RateUs from Settings and closing it are each expected to be logged with their
        // own label.
        Assert.Contains("label=RateUs onClick Later", Game.After(output, "click Later"));
    }
}

public class SoundJob
{
    [Fact]
    public void TogglesStoreLogAndFadeTheMixer()
    {
        Game game = new Game();
        // Turning sound and music off, then waiting 3 seconds, is expected to lower the mixer
        // groups into the -70 dB range. In a race the menu music is expected to be lowered while
        // race music stays at 0 dB.
        string first = game.Play("wait 0.1", "click SettingsBtn", "click SoundBtn", "click MusicBtn", "wait 3", "show Mixer",
            "click SettingsBack", "click Track1", "click GarageBtn", "click PlayTraining", "wait 2", "show Mixer");
        string second = game.Play("click SettingsBtn", "show SoundOff");

        Assert.Contains("label=SoundButton toggleOff", Game.After(first, "click SoundBtn"));
        Assert.Contains("label=MusicButton toggleOff", Game.After(first, "click MusicBtn"));
        string mixer = Game.After(first, "show Mixer");
        Assert.Matches("AllMusic: -7\\d\\.\\d dB", mixer);
        Assert.Matches("SoundLevel: -7\\d\\.\\d dB", mixer);
        Assert.Contains("MenuMusicLevel: 0.0 dB", mixer);
        string race = Game.After(first, "show Mixer", 2);
        Assert.Matches("MenuMusicLevel: -[67]\\d\\.\\d dB", race);
        Assert.Contains("RaceMusicLevel: 0.0 dB", race);
        // The second run opens Settings straight away and expects the sound toggle to be off, read
        // back from the saved state.
        Assert.Equal("True", Game.Shown(second, "SoundOff", "active"));
    }
}

public class LanguageJob
{
    [Fact]
    public void DropdownLoadsTheLanguageAndTheNextRunStartsInIt()
    {
        Game game = new Game();
        // Selecting option 1 is expected to load that language at once and to be saved for the
        // next start in the same folder.
        string first = game.Play("wait 0.1", "select Language 1");
        string second = game.Play("wait 0.1");

        string picked = Game.After(first, "select Language 1");
        Assert.Contains("PlayCaption: Играть", picked);
        Assert.Contains("action=language 1", picked);
        Assert.Contains("PlayCaption: Играть", second);
        // The second run must not show the default caption at any point, not even briefly before
        // the saved language loads.
        Assert.DoesNotContain("PlayCaption: Play", second);
    }
}

public class ControlSchemeJob
{
    [Fact]
    public void GyroSchemeGrowsItsButtonSwapsPanelsAndSteersByTilt()
    {
        Game game = new Game();
        // The horizontal axis is held at -1 while tilt is 1; reaching lap 2 within 10 seconds is
        // expected only if the gyro scheme steers by tilt.
        string output = game.Play("wait 1.2", "click SettingsBtn", "click ControlsBtn", "click ControlGyro", "wait 1",
            "show ControlGyro", "show ControlButtons", "click ControlsClose", "click SettingsBack", "click Track1",
            "click GarageBtn", "click PlayTraining", "show GyroGUI", "show ButtonGUI", "axis Horizontal -1", "axis Tilt 1", "wait 10");

        // The chosen scheme's button is expected to be scaled up to 1.25 while the other stays at
        // 1.
        Assert.Equal("(1.25, 1.25, 1.25)", Game.Shown(output, "ControlGyro", "scale"));
        Assert.Equal("(1.00, 1.00, 1.00)", Game.Shown(output, "ControlButtons", "scale"));
        Assert.Equal("False", Game.Shown(output, "GyroGUI", "active"));
        Assert.Equal("True", Game.Shown(output, "ButtonGUI", "active"));
        Assert.Contains("Lap: 2 / 3", Game.After(output, "wait 10"));
    }
}

public class PauseJob
{
    [Fact]
    public void PauseStopsTheRaceUntilClosed()
    {
        Game game = new Game();
        string output = game.Play("wait 1.2", "click Track1", "click GarageBtn", "click PlayTraining", "wait 1", "click PauseBtn",
            "show RaceTime", "wait 2", "show RaceTime", "click Resume", "show RaceTime");

        Assert.Contains("panels: Pause, RaceHUD", Game.After(output, "click PauseBtn"));
        // The first two RaceTime shows bracket a 2-second wait while paused, so the text must not
        // change.
        Assert.Equal(Game.Shown(output, "RaceTime", "text"), Game.Shown(output, "RaceTime", "text", 2));
        // The third show comes right after Resume, with no wait between, and is still expected to
        // differ from the paused value.
        Assert.NotEqual(Game.Shown(output, "RaceTime", "text", 2), Game.Shown(output, "RaceTime", "text", 3));
    }
}

public class AnalyticsJob
{
    [Fact]
    public void EventsTimingsAndLabelsReachTheClient()
    {
        Game game = new Game();
        string output = game.Play("wait 0.1", "click ShopBtn", "click ShopBack", "click SettingsBtn", "click SettingsBack",
            "click GarageBtn", "click Tank1Btn");

        Assert.Contains("[Analytics] session start", output);
        Assert.Contains("[Analytics] event category=Interface action=MainMenu label=GPconnection value=1", output);
        Assert.Contains("[Analytics] event category=Interface action=MainMenu label=onClick Shop value=1", output);
        // The time is only required to be digits, so any duration passes.
        Assert.Matches(@"\[Analytics\] timing category=Timer variable=Settings time=\d+ label=SettingsOpen", output);
        Assert.Contains("label=GarageOpen 1 min", output);
        Assert.Contains("[Analytics] event category=Interface action=Tank label=EquipTank 1", output);
    }
}

public class CrashReportJob
{
    [Fact]
    public void AndroidBindingForwardsTheCrashOfSplunkTest()
    {
        Game game = new Game();
        // With the platform set to Android, the crash-report binding is expected to go through the
        // Java calls logged below; the crash is expected within the first 5.5 seconds.
        game.Environment["UNITY_PLATFORM"] = "Android";
        string output = game.Play("wait 5.5");

        Assert.Contains("[Java] com.splunk.mint.Mint.initAndStartSession(com.unity3d.player.UnityPlayer.currentActivity.getApplicationContext(), YOUR_SPLUNK_API_KEY)", output);
        Assert.Contains("[Java] com.splunk.mint.Mint.setUserIdentifier(John Doe)", output);
        string crash = Game.After(output, "wait 5.5");
        Assert.Contains("[Exception] NullReferenceException", crash);
        Assert.Contains("[Java] com.splunk.mint.Mint.logException(java.lang.Exception)", crash);
        Assert.Contains("screen: LEVEL:Exception, CONDITION:NullReferenceException", crash);
    }
}

public class GooglePlayJob
{
    [Fact]
    public void ConnectsAtStartAndShowsThePlayerIcon()
    {
        // The only command is a show, so the connection and icon are expected to be ready as soon
        // as the first command runs.
        string output = new Game().Play("show GPIcon");

        Assert.Contains("label=GPconnection", output);
        Assert.Equal("PlayerIcon", Game.Shown(output, "GPIcon", "sprite"));
    }
}

public class CameraJob
{
    [Fact]
    public void RaceCameraFollowsAndLowersUnderTheBridgeTopCameraFollows()
    {
        Game game = new Game();
        // With seed 1 the race path is expected to pass under the bridge during the sampled
        // window.
        game.Environment["UNITY_RANDOM_SEED"] = "1";
        System.Collections.Generic.List<string> commands = new System.Collections.Generic.List<string>
        {
            "wait 1.2", "click Track1", "click GarageBtn", "click PlayTraining", "axis Horizontal 1", "wait 3.2"
        };
        // 32 samples, one every 0.25 seconds, cover 8 seconds after the first 3.2.
        for (int i = 0; i < 32; i++)
            commands.AddRange(new[] { "wait 0.25", "show Main Camera" });
        commands.AddRange(new[] { "click TopCameraBtn", "wait 2", "show TopCamera", "show Tank0(Clone)" });
        string output = game.Play(commands.ToArray());

        float[] heights = System.Text.RegularExpressions.Regex.Matches(output, @"Main Camera: active=True position=(\([^)]*\))")
            .Select(m => Game.Vector(m.Groups[1].Value)[1]).ToArray();
        Assert.InRange(heights.Max(), 4.9f, 5.1f);
        Assert.InRange(heights.Min(), 3f, 4f);
        float[] top = Game.Vector(Game.Shown(output, "TopCamera", "position"));
        float[] tank = Game.Vector(Game.Shown(output, "Tank0(Clone)", "position"));
        Assert.InRange(top[1], 25f, 31f);
        // The x and z distances are added, so a top camera offset by (2, 0, 1.5) from the tank
        // gives 3.5, which is within range.
        Assert.InRange(System.Math.Abs(top[0] - tank[0]) + System.Math.Abs(top[2] - tank[2]), 0f, 4f);
    }
}

public class EffectsJob
{
    [Fact]
    public void FadersBackgroundsAndTexturesMove()
    {
        Game game = new Game();
        // EnergyBtn is opened, closed and opened again, so the second opening starts a fade that
        // is expected to be at 0.20 alpha at once and at 1.00 half a second later.
        string output = game.Play("click EnergyBtn", "click BatteryClose", "click EnergyBtn", "show BatteryTime", "wait 0.5",
            "show BatteryTime", "show Background2", "click BatteryClose", "click Track1", "wait 4", "show Water", "show Billboard",
            "wait 1", "show Water", "show Billboard");

        Assert.Contains("alpha=0.20", Game.After(output, "show BatteryTime"));
        Assert.Contains("alpha=1.00", Game.After(output, "show BatteryTime", 2));
        Assert.DoesNotContain("RGBA(1.00, 1.00, 1.00, 1.00)", Game.After(output, "show Background2"));
        // The Water and Billboard offsets are read before and after a 1-second wait and are
        // expected to differ, as their textures move over time.
        Assert.NotEqual(Game.Shown(output, "Water", "offset"), Game.Shown(output, "Water", "offset", 2));
        Assert.NotEqual(Game.Shown(output, "Billboard", "offset"), Game.Shown(output, "Billboard", "offset", 2));
    }
}

public class OpenUrlJob
{
    [Fact]
    public void SiteButtonOpensItsPage()
    {
        string output = new Game().Play("click SettingsBtn", "click SiteBtn");

        Assert.Contains("[Open URL] https://example.com/tank-race", Game.After(output, "click SiteBtn"));
    }
}
