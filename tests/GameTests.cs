// One short test for each job in ../shared/JOBS.md, played from a fresh start with the start's own
// commands and read off its screen, then the rules that those jobs rest on.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the program afresh in its constructor and drives it through Program.Run. The
/// engine keeps its state in static fields, such as Engine.quit and the trigger pairs, so the
/// assembly attribute runs the tests one at a time.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Waits out the main menu's 1.1 s fade-in, before which PLAY takes no clicks. It then waits
    /// 0.5 s for the panel swap that follows the click sound, leaving the map settings panel open.
    /// </summary>
    private const string Settings = "wait 1.1\nclick PLAY\nwait 0.5";
    /// <summary>
    /// One pistol click: press and release give a single frame of button-down, and the wait spaces
    /// shots apart.
    /// </summary>
    private const string Shot = "press Fire1\nrelease Fire1\nwait 0.3";
    private const string Buy = "press E\nrelease E\nwait 0.1";
    /// <summary>
    /// Walks left at full input for 1.2 s to stand at the machine gun crate, then lets go so the
    /// player stops.
    /// </summary>
    private const string AtMachineGunCrate = "axis Horizontal -1\nwait 1.2\naxis Horizontal 0";

    public GameTests()
    {
        // Debug.Log writes to standard error, so this keeps game logging out of the test output.
        Console.SetError(TextWriter.Null);
        GlobalGameSettings.changed = false;
        Program.Start();
    }

    private static string Play(string commands)
    {
        // Runs the lines one by one in order and returns all their outputs joined; callers read
        // only the output of a screen command.
        return string.Concat(commands.Split('\n').Select(Program.Run));
    }

    private static string Times(int count, string commands)
    {
        // Repeats a block count times, joined by newlines; for example, Times(2, Buy) gives six
        // command lines.
        return string.Join("\n", Enumerable.Repeat(commands, count));
    }

    private static void Map(string typed = "")
    {
        // typed holds extra settings commands that run before BEGIN. The 1.3 s wait covers the
        // fade-out, so the map scene is loaded on return.
        Play(Settings + "\n" + typed + "\nclick BEGIN\nwait 1.3");
    }

    /// <summary>
    /// The screen lines of the active objects of that name.
    /// </summary>
    private static string[] Lines(string name)
    {
        // Matches on the first word only, because a space is added after both sides.
        // Of("InputField") finds "InputField disabled" but not "InputField2 ...", and a line
        // holding only the name still matches.
        return Play("screen").Split('\n').Where(l => (l.Trim() + " ").StartsWith(name + " ")).ToArray();
    }

    private static string Of(string name)
    {
        return Lines(name).FirstOrDefault();
    }

    private static int Count(string name)
    {
        return Lines(name).Length;
    }

    private static string Text(string name)
    {
        // The text between the first pair of double quotes; it throws if the line has no quoted
        // text or the object is absent.
        return Of(name).Split('"')[1];
    }

    private static float After(string line, string key)
    {
        // Reads the number right after key, up to a comma, space or closing bracket. For example,
        // key "at (" in "at (4.5, 0.0, 1.0)" gives 4.5; the invariant culture keeps the dot as the
        // decimal point.
        return float.Parse(line.Split(key)[1].Split(',', ' ', ')')[0], CultureInfo.InvariantCulture);
    }

    private static float Z(string name)
    {
        // The third value of the object's "at (x, y, z)" position; for example, "at (0.0, 0.0,
        // 11.0)" gives 11.0.
        return float.Parse(Of(name).Split("at (")[1].Split(')')[0].Split(", ")[2], CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The mouse command that points at where this screen line's object shows.
    /// </summary>
    private static string Aim(string line)
    {
        // "pixel (412, 300)" becomes "mouse 412 300"; the pixel part must run to the line's end.
        return "mouse " + line.Split("pixel (")[1].TrimEnd(')').Replace(",", "");
    }

    /// <summary>
    /// Aims at the first zombie on the screen and clicks until none is left.
    /// </summary>
    private static void Hunt()
    {
        // Capped at 40 shots, so a zombie that is never hit ends the loop rather than hanging the
        // test. The screen is read afresh each time, so the aim follows a moving zombie and then
        // moves on to the next one.
        for (int i = 0; i < 40 && Of("Zombie(Clone)") is string zombie; i++)
        {
            Play(Aim(zombie) + "\nwait 0.1\n" + Shot);
        }
    }

    [Fact]
    public void MainMenuFadesInThenHoverEnlargesAndClickSwapsPanelsAfterItsSound()
    {
        // Until the 1.1 s fade-in ends, the button takes no clicks.
        Assert.Contains("PLAY disabled", Of("PLAY"));
        Play("wait 1.1\nhover PLAY");
        Assert.Contains("PLAY interactable playing scale 1.05", Of("PLAY"));
        Play("leave PLAY");
        Assert.DoesNotContain("scale", Of("PLAY"));
        Play("click PLAY\nwait 0.1");
        // The panels swap only after the click sound: 0.1 s after the click the settings panel is
        // still absent, and by 0.4 s the main menu is gone.
        Assert.Null(Of("SettingsMenu"));
        Play("wait 0.3");
        Assert.Null(Of("MainMenu"));
        Play("click BACK\nwait 0.4\nclick OPTIONS\nwait 0.4");
        Assert.NotNull(Of("OptionsMenu"));
    }

    [Fact]
    public void OptionsSetFullscreenAndMuteEverySoundIntoTheMap()
    {
        Play("wait 1.1\nclick OPTIONS\nwait 0.4\nclick FullscreenToggle\nclick SoundToggle\nwait 0.1");
        Assert.Contains("fullScreen True", Of("scene"));
        Assert.Contains("muted", Of("BACK"));
        Play("click BACK\nwait 0.4");
        Map();
        // A muted wall in the map shows that the sound setting carried over the scene load.
        Assert.Contains("muted", Of("EntryWall1"));
    }

    [Fact]
    public void MapChoiceWrapsBothWaysAndALockedMapKeepsBeginOff()
    {
        // PREVIOUS from the starting map wraps to FOREST, which is locked; NEXT from there wraps
        // back to CITY.
        Play(Settings + "\nclick PREVIOUS\nwait 0.1");
        Assert.Equal("FOREST", Text("MapNameText"));
        Assert.Contains("picture ForestPicture", Of("MapImage"));
        Assert.NotNull(Of("NotAvailableSet"));
        Assert.Contains("disabled", Of("BEGIN"));
        Play("click BEGIN\nwait 1.5\nclick NEXT\nwait 0.1");
        // Clicking the disabled BEGIN left the game in scene 0.
        Assert.Contains("scene 0", Of("scene"));
        Assert.Equal("CITY", Text("MapNameText"));
        Assert.Null(Of("NotAvailableSet"));
        Assert.Contains("interactable", Of("BEGIN"));
    }

    [Fact]
    public void WaveCountOfOneDisablesBeginAndAnEmptyFieldTakesItsDefault()
    {
        // A wave count of 1 disables BEGIN. Typing with no value empties the field, which then
        // falls back to its default and enables BEGIN again.
        Play(Settings + "\ntype InputField2 1\nwait 0.1");
        Assert.Contains("disabled", Of("BEGIN"));
        Play("type InputField2\nwait 0.1");
        Assert.Contains("interactable", Of("BEGIN"));
        Play("click AddZombiesToggle");
        Assert.Contains("disabled", Of("InputField3"));
    }

    [Fact]
    public void BeginLocksTheMenuFadesOutAndStartsTheMapAtWaveOne()
    {
        Play(Settings + "\nclick BEGIN\nwait 0.5");
        Assert.All(new[] { "BEGIN", "BACK", "NEXT", "InputField", "AddZombiesToggle" }, n => Assert.Contains("disabled", Of(n)));
        // An alpha between 0.3 and 0.7 shows the fade is only partly done 0.5 s after BEGIN.
        Assert.InRange(After(Of("FadeImage"), "alpha "), 0.3f, 0.7f);
        Play("wait 0.8");
        Assert.Contains("scene 1", Of("scene"));
        Assert.Null(Of("GameOverCanvas"));
        Assert.Null(Of("WinCanvas"));
        // Start values are wave 1, health 10 and points 500.
        Assert.Equal(new[] { "1", "10", "500" }, new[] { Text("WaveNumberText"), Text("CurrentHealthText"), Text("CurrentPointsText") });
        Play("wait 3");
        // With default settings, both zombies of the first wave are out 3 s into the map.
        Assert.Equal(2, Count("Zombie(Clone)"));
        Assert.True(After(Of("FadeImage"), "alpha ") <= 0f);
    }

    [Fact]
    public void PlayerMovesUpToMaxSpeedStopsAtOnceTurnsToTheMouseAndFire2TakesHealth()
    {
        Map();
        Play("axis Horizontal 1\nwait 1\naxis Horizontal 0\nwait 0.1");
        float x = After(Of("Player"), "at (");
        // One second of full input moves the player 4 to 5 units, which allows for the time spent
        // reaching top speed; the next check shows no drift once the input ends.
        Assert.InRange(x, 4f, 5f);
        Play("mouse 800 300\nwait 2");
        Assert.Equal(x, After(Of("Player"), "at ("));
        // With the mouse at the right edge and mid-height, the player turns to face about 90
        // degrees without moving.
        Assert.InRange(After(Of("Player"), "facing "), 80f, 95f);
        Assert.InRange(After(Of("Player"), "pixel ("), 395f, 420f);
        Play("press Fire2\nrelease Fire2\nwait 0.1");
        Assert.Equal("9", Text("CurrentHealthText"));
    }

    [Fact]
    public void PistolWaitsToEquipThenEachClickShotSpendsARoundAndKillsPay()
    {
        Map();
        Play("mouse 400 500\n" + Shot);
        // A shot made before the pistol is equipped fires nothing.
        Assert.Equal("EQUIPPING...", Text("StateText"));
        Assert.Null(Of("Bullet(Clone)"));
        Play("wait 2\npress Fire1\nrelease Fire1\nwait 0.1");
        Assert.Equal(new[] { "READY", "11" }, new[] { Text("StateText"), Text("AmmoText") });
        Assert.NotNull(Of("Bullet(Clone)"));
        Assert.NotNull(Of("Casing(Clone)"));
        Play("wait 1");
        // The casing is gone a second after the shot.
        Assert.Null(Of("Casing(Clone)"));
        Play(Shot);
        Assert.Equal("10", Text("AmmoText"));
        Play("wait 0.2");
        Hunt();
        Assert.Equal("550", Text("CurrentPointsText"));
    }

    [Fact]
    public void MachineGunFiresWhileHeldUntilEmptyAndShotgunFiresFourPelletsForOneRound()
    {
        Map();
        Play("wait 2\n" + AtMachineGunCrate + "\n" + Buy + "\nwait 2\nmouse 400 500\npress Fire1\nwait 0.5");
        // Held fire keeps shooting, so 4 or 5 bullets show after 0.5 s.
        Assert.InRange(Count("Bullet(Clone)"), 4, 5);
        Play("wait 4\nrelease Fire1\nwait 0.1");
        Assert.Equal("0", Text("AmmoText"));
        Play("press Fire1\nwait 1.6");
        // With an empty magazine, held fire makes no bullets.
        Assert.Null(Of("Bullet(Clone)"));
        Play("release Fire1\naxis Horizontal 1\naxis Vertical -1\nwait 1.2\naxis Horizontal 0\naxis Vertical 0\n" + Buy + "\nwait 2.1\n" + Shot);
        // One shotgun shot gives four bullets but spends one round, leaving 3.
        Assert.Equal(4, Count("Bullet(Clone)"));
        Assert.Equal("3", Text("AmmoText"));
    }

    [Fact]
    public void ReloadRefillsAfterReloadTimeAndSpendsOneSpare()
    {
        Map();
        Play("wait 2\n" + Shot + "\npress R\nrelease R\nwait 0.5");
        // At 0.5 s into the reload the fired round is still missing. By 1.1 s the magazine is full
        // and one of the two spares is gone.
        Assert.Equal(new[] { "RELOADING...", "11" }, new[] { Text("StateText"), Text("AmmoText") });
        Play("wait 0.6");
        Assert.Equal(new[] { "READY", "12", "/ 12", "1" }, new[] { Text("StateText"), Text("AmmoText"), Text("MaxAmmoText"), Text("MagsText") });
        // Fire held through a reload fires nothing, so the reload still takes its whole time.
        Play(AtMachineGunCrate + "\n" + Buy + "\nwait 2\npress Fire1\nwait 0.25\npress R\nrelease R\nwait 0.5");
        Assert.Equal(new[] { "RELOADING...", "28" }, new[] { Text("StateText"), Text("AmmoText") });
    }

    [Fact]
    public void AFullMagazineOrNoSpareLeftDoesNotReload()
    {
        Map();
        Play("wait 2\npress R\nrelease R\nwait 0.1");
        Assert.Equal(new[] { "READY", "2" }, new[] { Text("StateText"), Text("MagsText") });
        // Trace: shot 11, reload 12 with spares 1, shot 11; shot 10, reload 12 with spares 0, shot
        // 11; final shot 10. The last R finds no spare, so the state stays READY at 10 rounds.
        Play(Times(2, Shot + "\npress R\nrelease R\nwait 1.1\n" + Shot) + "\n" + Shot + "\npress R\nrelease R\nwait 0.1");
        Assert.Equal(new[] { "READY", "10", "0" }, new[] { Text("StateText"), Text("AmmoText"), Text("MagsText") });
    }

    [Fact]
    public void QSwapsTheTwoGunsButNotWhileEquippingOrReloading()
    {
        Map();
        Play("wait 2\n" + AtMachineGunCrate + "\n" + Buy + "\npress Q\nrelease Q\nwait 0.1");
        Assert.NotNull(Of("MACHINE GUN(Clone)"));
        Play("wait 2\npress Q\nrelease Q\nwait 0.1");
        Assert.Null(Of("MACHINE GUN(Clone)"));
        Assert.Equal("EQUIPPING...", Text("StateText"));
        Play("wait 2\n" + Shot + "\npress R\nrelease R\nwait 0.1\npress Q\nrelease Q\nwait 0.1");
        Assert.NotNull(Of("PISTOL"));
        Play("wait 1\npress Q\nrelease Q\nwait 0.1");
        Assert.NotNull(Of("MACHINE GUN(Clone)"));
    }

    [Fact]
    public void WeaponCrateSellsIntoTheFreeSlotThenInPlaceOfTheEquippedGunWhilePointsLast()
    {
        Map();
        Play("wait 2\n" + AtMachineGunCrate);
        Assert.Equal("PRESS ``E`` TO BUY MACHINE GUN FOR 200 POINTS!", Text("WarningText"));
        Play(Buy);
        Assert.NotNull(Of("MACHINE GUN(Clone)"));
        Assert.Null(Of("PISTOL"));
        Play("wait 2\naxis Horizontal 1\naxis Vertical -1\nwait 1.2\naxis Horizontal 0\naxis Vertical 0");
        Assert.StartsWith("PRESS ``E`` TO BUY AND TRADE YOUR EQUIPPED GUN TO GET A SHOTGUN", Text("WarningText"));
        Play(Buy);
        Assert.NotNull(Of("SHOTGUN(Clone)"));
        Assert.Null(Of("MACHINE GUN(Clone)"));
        Play("wait 2.1\n" + Buy);
        Assert.Equal("50", Text("CurrentPointsText"));
        Assert.Equal(1, Count("SHOTGUN(Clone)"));
    }

    [Fact]
    public void AmmoCrateSellsASpareMagazineWhilePointsLast()
    {
        Map();
        Play("axis Horizontal 1\nwait 1.2\naxis Horizontal 0\nwait 1");
        Assert.Equal("PRESS ``E`` TO BUY AMMO FOR 50 POINTS!", Text("WarningText"));
        Play(Buy);
        Assert.Equal(new[] { "450", "3" }, new[] { Text("CurrentPointsText"), Text("MagsText") });
        // Ten more tries, but 450 points buy only nine magazines at 50 each, so points end at 0
        // and spares at 3 + 9 = 12.
        Play(Times(10, Buy));
        Assert.Equal(new[] { "0", "12" }, new[] { Text("CurrentPointsText"), Text("MagsText") });
    }

    [Fact]
    public void NextWaveHasTheFirstCountPlusTheAddedOneWithFasterZombies()
    {
        Map("type InputField 1");
        Play("mouse 400 500\nwait 3");
        float z = Z("Zombie(Clone)");
        Play("wait 1");
        // Wave one zombies move 3 units along z per second; the wave two check below expects 5.
        Assert.Equal(3f, z - Z("Zombie(Clone)"), 1);
        Play("wait 2");
        Assert.Equal(1, Count("Zombie(Clone)"));
        Hunt();
        Assert.Equal("2", Text("WaveNumberText"));
        Play("wait 3.2");
        // Wave two brings the typed first count plus the added one, 1 + 1 = 2.
        Assert.Equal(2, Count("Zombie(Clone)"));
        z = Z("Zombie(Clone)");
        Play("wait 1");
        Assert.Equal(5f, z - Z("Zombie(Clone)"), 1);
    }

    [Fact]
    public void ZombieBreaksTheNearestWallClimbsThroughAndHitsThePlayerWhileTouching()
    {
        Map("type InputField 1");
        Play("axis Horizontal 1\nwait 1\naxis Horizontal 0\nwait 5.5");
        // The zombie halts at the wall, z 11, while it breaks planks; one plank is left after 5.5
        // s.
        Assert.Contains("at (0.0, 0.0, 11.0)", Of("Zombie(Clone)"));
        Assert.Equal(1, Count("Plank"));
        Play("wait 5.5");
        // Through the wall, it is within 2 units of z 0 and turned toward the player.
        Assert.InRange(Z("Zombie(Clone)"), 0f, 2f);
        Assert.InRange(After(Of("Zombie(Clone)"), "facing "), 120f, 135f);
        // A bullet that crosses the hit box leaves it, and the player is still touched.
        Play("mouse 336 365\nwait 0.1\n" + Shot);
        float health = float.Parse(Text("CurrentHealthText"));
        Play("wait 1");
        Assert.Equal(health - 2, float.Parse(Text("CurrentHealthText")));
        // A player waiting just inside the wall is touched during the climb and still hit after it.
        GlobalGameSettings.changed = false;
        Program.Start();
        Map("type InputField 1");
        Play("mouse 400 500\naxis Vertical 1\nwait 1.1\naxis Vertical 0\nwait 13");
        // The player who starts just inside the wall loses all 10 health by the end.
        Assert.Equal("0", Text("CurrentHealthText"));
    }

    [Fact]
    public void WallRepairWaitsForTheZombiesToLeaveThenPutsAPlankBackAndPays()
    {
        Map("type InputField 1");
        Play("axis Horizontal 1\nwait 0.3\naxis Horizontal 0\nwait 0.1\naxis Vertical 1\nwait 1.5\naxis Vertical 0\nwait 0.1");
        Assert.StartsWith("HOLD ``E`` TO FIX THE WALL PLANKS", Text("WarningText"));
        Play("wait 5.2\npress E\nwait 2.1");
        // Holding E while the zombie is still close puts no plank back and pays nothing. After 2.3
        // s more, a plank is back and 10 points are paid.
        Assert.Equal(1, Count("Plank"));
        Assert.Equal("500", Text("CurrentPointsText"));
        Play("wait 2.3");
        Assert.Equal(2, Count("Plank"));
        Assert.Equal("510", Text("CurrentPointsText"));
    }

    [Fact]
    public void AtZeroHealthTheWholeGameOverPanelShowsAndTheGamePauses()
    {
        Map();
        // Ten Fire2 presses take all 10 health.
        Play(Times(10, "press Fire2\nrelease Fire2\nwait 0.05") + "\nwait 3");
        Assert.Contains("timeScale 0", Of("scene"));
        Assert.Equal("GAME OVER", Text("Message"));
        Assert.NotNull(Of("RESTART"));
        Assert.NotNull(Of("MENU"));
        // Game over also removes every zombie.
        Assert.Equal(0, Count("Zombie(Clone)"));
    }

    [Fact]
    public void WinScreenShowsOnlyAfterTheLastWaveOfTwoWithTheAddedCountSwitchedOff()
    {
        // First wave 1, two waves and no added count, so wave two also has a single zombie.
        Map("type InputField 1\ntype InputField2 2\nclick AddZombiesToggle");
        Play("mouse 400 500\nwait 3");
        Hunt();
        // Killing wave one's zombie does not win, because a second wave remains.
        Assert.Null(Of("WinCanvas"));
        Assert.Equal("2", Text("WaveNumberText"));
        Play("wait 12");
        Assert.Equal(1, Count("Zombie(Clone)"));
        Play(Aim(Of("Zombie(Clone)")) + "\n" + Times(2, Shot));
        // This zombie still stands after two shots and falls to the third.
        Assert.NotNull(Of("Zombie(Clone)"));
        Play(Shot);
        Assert.Equal("YOU WIN", Text("Message"));
        Assert.Contains("timeScale 0", Of("scene"));
    }

    [Fact]
    public void EndScreenRestartsTheMapAndMenuGoesBackKeepingSoundAndFullscreen()
    {
        Play("wait 1.1\nclick OPTIONS\nwait 0.4\nclick FullscreenToggle\nclick SoundToggle\nwait 0.1\nclick BACK\nwait 0.4");
        Map("type InputField 1");
        string dead = Times(10, "press Fire2\nrelease Fire2\nwait 0.05");
        Play(dead + "\nwait 0.1\nclick RESTART\nwait 0.5");
        // RESTART locks the end panel's buttons while the map reloads.
        Assert.Contains("disabled", Of("MENU"));
        Play("wait 1");
        Assert.Equal(new[] { "1", "10" }, new[] { Text("WaveNumberText"), Text("CurrentHealthText") });
        Assert.Null(Of("GameOverCanvas"));
        Play("wait 3.5");
        Assert.Equal(1, Count("Zombie(Clone)"));
        Play(dead + "\nwait 0.1\nclick MENU\nwait 2.2\nclick OPTIONS\nwait 0.4");
        // Back in the menu, time runs again and the fullscreen and mute settings stay as chosen.
        Assert.Contains("scene 0 timeScale 1 fullScreen True", Of("scene"));
        Assert.Contains("interactable on", Of("FullscreenToggle"));
        Assert.Contains("interactable off", Of("SoundToggle"));
        Assert.Contains("muted", Of("BACK"));
    }

    [Fact]
    public void QuitFadesToBlackThenEndsTheProgram()
    {
        Play("wait 1.1\nclick QUIT\nwait 0.5");
        // Quitting waits for the fade: it has not happened 0.5 s after the click, and it has by
        // 1.5 s.
        Assert.False(Engine.quit);
        Play("wait 1");
        Assert.True(Engine.quit);
    }
}
