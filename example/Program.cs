// The start: a console program that does the Unity player's part and no more. It builds the scene,
// runs the frames and hands a person's taps and key presses to the game, one command a line:
//   click NAME | select NAME INDEX | axis NAME VALUE | press NAME | wait SECONDS | show NAME
// After each it prints what a person would see: the active panels and the visible labels that
// changed. Log lines print as they happen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

namespace Example
{
    /// <summary>
    /// Drives the player loop from console input. The scene, the printed label texts and the
    /// printed screen text persist between commands, so each printout after the first shows only
    /// what changed.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// The game time a tap, a selection or a press takes.
        /// </summary>
        private const float TAP_TIME = 0.1f;

        /// <summary>
        /// The single menu scene. Its Build is registered as scene 0, and the commands read its
        /// panels, mixer, finger events and power-up buttons.
        /// </summary>
        private static readonly MenuScene _scene = new MenuScene();
        /// <summary>
        /// Holds the last text printed for each visible label, so PrintScreen reports a label only
        /// when it is new or its text changed.
        /// </summary>
        private static readonly Dictionary<Text, string> _shown = new Dictionary<Text, string>();
        /// <summary>
        /// The screen text already printed, so only newly appended rows are shown.
        /// </summary>
        private static string _screenLabel = string.Empty;

        public static void Main()
        {
            // The coin packs, as the billing plug-in's settings list them.
            foreach (string[] pack in new[] { new[] { "1000", "$0.99" }, new[] { "5000", "$3.99" }, new[] { "20000", "$9.99" } })
                UM_InAppPurchaseManager.InAppProducts.Add(new UM_InAppProduct
                {
                    id = "coins_" + pack[0],
                    Title = pack[0] + " Coins (Tank Race)",
                    DisplayName = pack[0] + " Coins",
                    LocalizedPrice = pack[1],
                    Texture = new Texture2D(128, 128) { name = "Coins" + pack[0] }
                });
            // The products are registered before scene 0 is loaded.
            SceneManager.Register(0, _scene.Build);
            // Scenes 1 to 3 build the tracks; track is copied so each closure keeps its own
            // number.
            for (int i = 1; i <= 3; i++)
            {
                int track = i;
                SceneManager.Register(track, () => TrackScene.Build(track));
            }
            SceneManager.LoadScene(0);
            // One frame step runs before the first printout.
            PlayerLoop.Step();
            PrintScreen();

            string line;
            // Reads until input ends; blank lines are skipped with no echo and no frame.
            while ((line = Console.ReadLine()) != null)
            {
                string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                    continue;
                Console.WriteLine("> " + line.Trim());
                // The first word is the command and the rest is its argument, with runs of spaces
                // collapsed to one.
                Execute(words[0], string.Join(" ", words.Skip(1)));
                PrintScreen();
            }
        }

        private static void Execute(string command, string argument)
        {
            // name is everything before the last word and value is the last word, so "select
            // Language 1" gives name Language and value 1. A one-word argument serves as both,
            // because LastIndexOf returns -1 and Substring(0) takes the whole string.
            string name = argument.Contains(' ') ? argument.Substring(0, argument.LastIndexOf(' ')) : argument;
            string value = argument.Substring(argument.LastIndexOf(' ') + 1);
            switch (command)
            {
                case "click":
                    Click(argument);
                    break;
                case "select":
                    // FindObjectsOfType skips inactive objects, so only a dropdown on screen can
                    // be selected; setting value raises onValueChanged when the index changes.
                    Dropdown dropdown = UnityEngine.Object.FindObjectsOfType<Dropdown>().FirstOrDefault(d => d.name == name);
                    if (dropdown == null)
                        Console.WriteLine("no dropdown " + name + " on screen");
                    else
                        dropdown.value = int.Parse(value);
                    break;
                case "axis":
                    Axis(name, float.Parse(value, CultureInfo.InvariantCulture));
                    break;
                case "press":
                    Press(argument);
                    break;
                // wait runs the given seconds and returns, as show and unknown commands also do,
                // so these skip the tap time added below.
                case "wait":
                    PlayerLoop.Run(float.Parse(argument, CultureInfo.InvariantCulture));
                    return;
                case "show":
                    Show(argument);
                    return;
                default:
                    Console.WriteLine("commands: click NAME, select NAME INDEX, axis NAME VALUE, press NAME, wait SECONDS, show NAME");
                    return;
            }
            // Clicks, selections, presses and axis changes are each followed by TAP_TIME of game
            // time.
            PlayerLoop.Run(TAP_TIME);
        }

        /// <summary>
        /// Taps the button of that name that is on screen and can be tapped.
        /// </summary>
        private static void Click(string name)
        {
            // FindObjectsOfTypeAll includes inactive buttons, so the filter keeps only active,
            // enabled and interactable ones; if several share the name, the first to pass is
            // tapped.
            Button button = Resources.FindObjectsOfTypeAll<Button>()
                .FirstOrDefault(b => b.name == name && b.gameObject.activeInHierarchy && b.enabled && b.interactable);
            if (button == null)
            {
                Console.WriteLine(name + " cannot be tapped now");
                return;
            }
            try
            {
                // An exception from a listener is logged instead of ending the input loop.
                button.onClick.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// PowerUp is the power-up button on screen, which takes a press only while it can be
        /// tapped.
        /// </summary>
        private static void Press(string name)
        {
            // Any other name goes straight to the input manager as a button press.
            if (name == "PowerUp" && !_scene.PowerUpButtons.Any(b => b.gameObject.activeInHierarchy && b.interactable))
                Console.WriteLine("PowerUp cannot be pressed now");
            else
                CrossPlatformInputManager.SetButtonDown(name);
        }

        /// <summary>
        /// Horizontal is the on-screen steering, Mouse X a drag over the podium, Tilt the device's
        /// tilt.
        /// </summary>
        private static void Axis(string name, float value)
        {
            // Horizontal goes to the cross-platform axis, and Tilt sets only the x component of
            // acceleration, leaving y and z at zero.
            if (name == "Horizontal")
                CrossPlatformInputManager.SetAxis(name, value);
            else if (name == "Tilt")
                Input.acceleration = new Vector3(value, 0f, 0f);
            else
            {
                // Any other name, such as Mouse X, sets the plain Input axis and raises FingerDown
                // for a non-zero value or FingerUp for zero, so "axis Mouse X 0" ends a drag.
                Input.SetAxis(name, value);
                if (value != 0f)
                    _scene.FingerDown.Invoke();
                else
                    _scene.FingerUp.Invoke();
            }
        }

        private static void Show(string name)
        {
            // show Mixer prints four mixer levels in decibels instead of showing an object.
            if (name == _scene.Mixer.name)
            {
                foreach (string level in new[] { "AllMusic", "MenuMusicLevel", "RaceMusicLevel", "SoundLevel" })
                {
                    float db;
                    _scene.Mixer.GetFloat(level, out db);
                    Console.WriteLine("  " + level + ": " + db.ToString("F1", CultureInfo.InvariantCulture) + " dB");
                }
                return;
            }
            // PARENT/CHILD names a child whose name is not unique, such as ControlCell1/Cell_Blue.
            string[] path = name.Split('/');
            // Finds every object named like the first part, active or not, and follows the rest of
            // the path child by child, dropping a chain at the first missing child. Active matches
            // are listed first.
            GameObject[] found = Resources.FindObjectsOfTypeAll<GameObject>().Where(g => g.name == path[0])
                .Select(g => path.Skip(1).Aggregate(g.transform, (t, child) => t != null ? t.FindChild(child) : null))
                .Where(t => t != null).Select(t => t.gameObject).OrderByDescending(g => g.activeInHierarchy).ToArray();
            if (found.Length == 0)
                Console.WriteLine("no object " + name);
            // Every match is printed, so a duplicated name shows several lines.
            foreach (GameObject go in found)
                Show(go);
        }

        /// <summary>
        /// Prints the transform, then whichever of Text, Graphic, Image, Button and MeshRenderer
        /// the object has; Text and Image are both Graphics, so they also get the color line.
        /// </summary>
        private static void Show(GameObject go)
        {
            Transform t = go.transform;
            List<string> parts = new List<string>
            {
                "active=" + go.activeInHierarchy,
                "position=" + t.position,
                "rotation=" + t.eulerAngles,
                "scale=" + t.localScale
            };
            Text text = go.GetComponent<Text>();
            if (text != null)
                parts.Add("text=\"" + text.text + "\"");
            Graphic graphic = go.GetComponent<Graphic>();
            // alpha is read from the CanvasRenderer and printed next to the color's own alpha.
            if (graphic != null)
                parts.Add("color=" + graphic.color + " alpha=" + graphic.canvasRenderer.GetAlpha().ToString("F2", CultureInfo.InvariantCulture));
            Image image = go.GetComponent<Image>();
            if (image != null)
                parts.Add("fill=" + image.fillAmount.ToString("F2", CultureInfo.InvariantCulture) + " sprite=" + (image.sprite != null ? image.sprite.name : "none"));
            Button button = go.GetComponent<Button>();
            if (button != null)
                parts.Add("interactable=" + button.interactable);
            // Only the first material's main texture offset is printed.
            MeshRenderer renderer = go.GetComponent<MeshRenderer>();
            if (renderer != null)
                parts.Add("offset=" + renderer.materials[0].GetTextureOffset("_MainTex"));
            Console.WriteLine("  " + go.name + ": " + string.Join(" ", parts));
        }

        private static void PrintScreen()
        {
            // Uses activeSelf, so a panel counts as open by its own flag regardless of its parent.
            Console.WriteLine("panels: " + string.Join(", ", MenuScene.PanelNames.Where((n, i) => _scene.Panels[i].activeSelf)));
            // FindObjectsOfType returns active labels only. Labels no longer found are dropped
            // from _shown, so they print again when they reappear.
            Text[] visible = UnityEngine.Object.FindObjectsOfType<Text>();
            foreach (Text gone in _shown.Keys.Except(visible).ToList())
                _shown.Remove(gone);
            foreach (Text label in visible)
            {
                string old;
                // A label prints when it is first seen or when its text has changed since it was
                // last printed.
                if (_shown.TryGetValue(label, out old) && old == label.text)
                    continue;
                _shown[label] = label.text;
                Console.WriteLine("  " + label.name + ": " + label.text);
            }
            string screenLabel = string.Join("\n", GUI.labels);
            if (screenLabel != _screenLabel)
            {
                // When the new screen text extends the old one, only the appended part prints;
                // otherwise all of it prints again. Blank rows are skipped.
                string added = screenLabel.StartsWith(_screenLabel) ? screenLabel.Substring(_screenLabel.Length) : screenLabel;
                foreach (string row in added.Split('\n').Where(r => r.Trim().Length > 0))
                    Console.WriteLine("  screen: " + row);
                _screenLabel = screenLabel;
            }
        }
    }
}
