using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using MainApplication.Views.Game;
using MainApplication.Views.Progress;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
    /// <summary>
    /// Unity's part at run time: loads the first scene, runs frames and carries out the typed commands.
    /// </summary>
    public class Game
    {
        public const float Step = 1f / 30f;

        public Game()
        {
            Scenes.Register();
            SceneManager.LoadScene(Scenes.Load);
            // The loading screen at each step of its progress, until the main scene takes over.
            for (var loading = ""; SceneManager.GetActiveScene().name != Scenes.Main; Runtime.Frame(Step))
                if (SceneManager.GetActiveScene().name == Scenes.Load && Screen() != loading)
                    Runtime.Log(loading = Screen());
            Wait(3f);
            // The towns' play buttons, by town key, so that "click rome" tells them apart.
            foreach (var town in Object.FindObjectsOfType<TownView>(true).Where(t => t.Town != null))
                town.PlayButton.name = town.Town.Key;
        }

        public void Wait(float seconds)
        {
            for (var t = 0f; t < seconds; t += Step)
                Runtime.Frame(Step);
        }

        /// <summary>Carries out one typed command; false for quit.</summary>
        public bool Command(string line)
        {
            var parts = line.Trim().Split(new[] {' '}, 2);
            var argument = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts[0])
            {
                case "screen":
                    Runtime.Log(Screen());
                    break;
                case "click":
                    if (!Click(argument))
                        Runtime.Log("[host] no active button " + argument);
                    break;
                case "swipe":
                    Swipe(argument);
                    break;
                case "key":
                    Runtime.PressKey(argument == "escape" ? KeyCode.Escape : (KeyCode) Enum.Parse(typeof(KeyCode), argument, true));
                    Wait(0.5f);
                    break;
                case "scroll":
                    // A drag on the named list; a list shown to its end asks for more.
                    var list = Visible().FirstOrDefault(go => go.name == argument && go.GetComponent<ScrollRect>() != null);
                    foreach (var kind in list == null ? new string[0] : new[] {"beginDrag", "drag", "endDrag"})
                        Runtime.Pointer(list, kind);
                    Wait(1f);
                    break;
                case "wait":
                    Wait(float.Parse(argument, CultureInfo.InvariantCulture));
                    break;
                case "quit":
                    // The player leaves the app: it goes to the background before it ends.
                    Runtime.Pause(true);
                    return false;
                case "":
                    break;
                default:
                    Runtime.Log("[host] commands: screen, click NAME, swipe WORD, scroll NAME, key escape, wait SECONDS, quit");
                    break;
            }
            return true;
        }

        /// <summary>Presses the active, enabled button of that name; a disabled one does nothing.</summary>
        public bool Click(string name)
        {
            var buttons = Visible().Select(go => go.GetComponent<Button>()).Where(b => b != null && b.name == name && b.enabled && b.interactable).ToList();
            // A dialog covers what is drawn before it: the press lands in the last-drawn dialog that has such a button.
            var top = buttons.LastOrDefault()?.GetComponentInParent<MainApplication.Views.Dialogs.Dialog>();
            var button = buttons.FirstOrDefault(b => b.GetComponentInParent<MainApplication.Views.Dialogs.Dialog>() == top);
            if (button == null)
                return false;
            foreach (var wire in button.GetComponents<Wire>().Where(w => w.Source == null))
                wire.Click();
            button.onClick.Invoke();
            Wait(0.5f);
            return true;
        }

        /// <summary>Presses on the platter, moves over the letter tiles that spell the word, releases.</summary>
        public void Swipe(string word)
        {
            var letters = Visible().Select(go => go.GetComponent<Letter>()).Where(l => l != null).ToList();
            var path = new List<Letter>();
            foreach (var c in word.ToUpperInvariant())
            {
                var letter = letters.FirstOrDefault(l => char.ToUpperInvariant(l.Character) == c && !path.Contains(l));
                if (letter == null)
                {
                    Runtime.Log("[host] no letter " + c + " on the platter");
                    return;
                }
                path.Add(letter);
            }
            Runtime.SetMouse(path[0].transform.position, true);
            Runtime.Frame(Step);
            foreach (var letter in path)
            {
                Runtime.SetMouse(letter.transform.position, true);
                Runtime.Pointer(letter.gameObject, "enter");
                Runtime.Frame(Step);
            }
            Runtime.SetMouse(path[path.Count - 1].transform.position, false);
            Wait(1f);
        }

        private static IEnumerable<GameObject> Visible()
        {
            var stack = new Stack<GameObject>(Runtime.Roots().Where(r => r.activeSelf).Reverse());
            while (stack.Count > 0)
            {
                var go = stack.Pop();
                yield return go;
                for (var i = go.transform.childCount - 1; i >= 0; i--)
                    if (go.transform.GetChild(i).gameObject.activeSelf && !(go.transform.GetChild(i).GetComponent<CanvasGroup>()?.alpha <= 0f))
                        stack.Push(go.transform.GetChild(i).gameObject);
            }
        }

        /// <summary>What is visible, as text: active objects with their texts, sprites and buttons; the platter's letters and the table's words.</summary>
        public static string Screen()
        {
            var screen = new StringBuilder("[screen]\n");
            var visible = Visible().ToList();
            foreach (var go in visible)
            {
                // Platter letters and table cells show as one line each: letters clockwise from the top, words with "_" for unfound letters.
                if (go.GetComponentInParent<Letter>() != null || go.GetComponentInParent<TablePanel>() != null)
                    continue;
                var ring = go.GetComponent<Platter>() == null ? "" : string.Concat(visible.Select(v => v.GetComponent<Letter>()).Where(l => l != null)
                    .OrderBy(l => (Math.Atan2(l.LetterRectTransform.anchoredPosition.x, l.LetterRectTransform.anchoredPosition.y) + 2 * Math.PI) % (2 * Math.PI)).Select(l => l.Character));
                var cells = go.GetComponent<Podnos>() is Podnos podnos
                    ? (List<BoxLetter>) typeof(Podnos).GetField("_tableWrapLettersView", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(podnos) : new List<BoxLetter>();
                var text = go.GetComponent<TMP_Text>();
                var image = go.GetComponent<Image>();
                var button = go.GetComponent<Button>();
                var line = (button != null ? "[" + go.name + (button.enabled && button.interactable ? "]" : " (disabled)]") : "")
                    + (text != null && text.enabled && text.color.a > 0 && !string.IsNullOrEmpty(text.text) ? " " + go.name + ": \"" + text.text + "\"" : "")
                    + (image != null && image.enabled && image.color.a > 0 && image.sprite != null ? " " + go.name + " <" + image.sprite.name + ">" : "") + (ring != "" ? " Platter: " + ring : "")
                    + (cells.Count > 0 ? " Table:" + string.Concat(cells.Select(c => (c.FirstLetter ? " " : "") + (c.LetterShow || c.LetterCanvasGroup.alpha > 0 ? c.Character : '_'))) : "");
                if (line != "")
                    screen.Append(new string(' ', Depth(go.transform) * 2)).AppendLine(line.Trim());
            }
            return screen.ToString().TrimEnd();
        }

        private static int Depth(Transform t)
        {
            var depth = 0;
            for (; t.parent != null; t = t.parent)
                depth++;
            return depth;
        }
    }
}
