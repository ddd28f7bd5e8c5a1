using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>Plays Unity's part: loads the village, runs frames for each command and prints what
    /// the screen shows.</summary>
    public class Game
    {
        public Game(int seed)
        {
            Engine.Reset(seed);
            Time.step = 1f / 30;
            Village.Setup();
            Engine.sceneBuilder = Village.Build;
            Engine.sceneBuilder();
            Engine.Frame();
        }

        public void Frames(float seconds)
        {
            for (int i = 0, n = Math.Max(1, (int)Math.Round(seconds / Time.step)); i < n && !Engine.quit; i++)
                Engine.Frame();
        }

        static float Number(string[] words, int index, float otherwise)
        {
            return words.Length > index ? float.Parse(words[index], CultureInfo.InvariantCulture) : otherwise;
        }

        static GameObject Find(string name)
        {
            return UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == name);
        }

        /// <summary>Runs one command; false once the game has ended.</summary>
        public bool Run(string line)
        {
            var words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return true;
            var target = words.Length > 1 ? line.Trim().Substring(words[0].Length).Trim() : "";
            try
            {
                switch (words[0])
                {
                    case "wait":
                        Frames(Number(words, 1, 0));
                        break;
                    case "click":
                        Click(target);
                        break;
                    case "hover":
                    case "leave":
                        Pointer(target, words[0] == "hover" ? EventTriggerType.PointerEnter : EventTriggerType.PointerExit);
                        break;
                    case "key":
                    case "press":
                        var keys = words[1].Split('+').Select(k => words[0] == "key" ? (KeyCode)Enum.Parse(typeof(KeyCode), k) : KeyCode.Mouse0 + int.Parse(k)).ToList();
                        Input.held.UnionWith(keys);
                        Frames(Number(words, 2, 0));
                        Input.held.ExceptWith(keys);
                        Frames(0);
                        break;
                    case "mouse":
                        Input.mousePosition = new Vector3(Number(words, 1, 0), Number(words, 2, 0), 0);
                        break;
                    case "point":
                        var go = Find(target);
                        if (go == null)
                            Console.WriteLine("no " + target);
                        else
                            Input.mousePosition = Camera.main.WorldToScreenPoint(go.transform.position);
                        break;
                    case "scroll":
                        Input.mouseScrollDelta = new Vector2(0, Number(words, 1, 0));
                        Frames(0);
                        break;
                    case "look":
                        Look();
                        break;
                    case "quit":
                        return false;
                    default:
                        Console.WriteLine("commands: wait S, click NAME, hover NAME, leave NAME, key KEY [S], mouse X Y, point NAME, press 0|1 [S], scroll N, look, quit");
                        break;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.GetType().Name + ": " + e.Message);
            }
            return !Engine.quit;
        }

        void Click(string name)
        {
            var button = UnityEngine.Object.FindObjectsOfType<Selectable>().FirstOrDefault(s => s.gameObject.name == name && s.interactable && (s is Button || s is Toggle));
            if (button == null)
            {
                Console.WriteLine("no clickable " + name);
                return;
            }
            if (button is Toggle)
                ((Toggle)button).isOn = !((Toggle)button).isOn;
            else
                ((Button)button).onClick.Invoke();
            Frames(0);
        }

        void Pointer(string name, EventTriggerType type)
        {
            var trigger = UnityEngine.Object.FindObjectsOfType<EventTrigger>().FirstOrDefault(t => t.gameObject.name == name);
            if (trigger != null)
            {
                foreach (var entry in trigger.triggers.Where(e => e.eventID == type))
                    entry.callback.Invoke(new BaseEventData());
            }
            Frames(0);
        }

        static string Fade(Graphic g)
        {
            return g.crossFadeAlpha < 1 ? string.Format(CultureInfo.InvariantCulture, " alpha {0:F2}", g.crossFadeAlpha) : "";
        }

        static string Tint(Color color)
        {
            return color.ToString() == Color.white.ToString() ? "" : " " + color;
        }

        static string At(Vector3 p)
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F0}, {1:F0})", p.x, p.y);
        }

        /// <summary>Prints the shown canvases, then the villagers and stations of the world.</summary>
        public void Look()
        {
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "time {0:F1} day {1:F2} timescale {2}",
                Time.time, TimeManager.Instance.CurrentTimeOfDayScalar, Time.timeScale));
            foreach (var canvas in UnityEngine.Object.FindObjectsOfType<InstantiatableCanvas>())
            {
                Console.WriteLine("[" + canvas.GetType().Name + "]");
                foreach (var c in canvas.GetComponentsInChildren<Component>())
                {
                    var name = c.gameObject.name;
                    var marker = c as DiseaseTracker;
                    var location = c as LocationTracker;
                    if (c is Text && c.GetComponentInParent<LocationTracker>() == null)
                        Console.WriteLine("  text " + name + " \"" + ((Text)c).text + "\"" + Fade((Graphic)c));
                    else if (c is Button || c is Toggle)
                        Console.WriteLine("  button " + name + (c is Toggle ? ((Toggle)c).isOn ? " on" : " off" : "") + (((Selectable)c).interactable ? "" : " (not interactable)")
                            + (c.GetComponent<Image>() != null ? Tint(c.GetComponent<Image>().color) : ""));
                    else if (c is Slider)
                        Console.WriteLine("  slider " + name + " " + ((Slider)c).value);
                    else if (marker != null)
                        Console.WriteLine("  marker " + name + " " + At(marker.rectT.position) + " " + string.Join(" ", marker.images.Where(i => i.enabled).Select(i => i.color)));
                    else if (location != null)
                        Console.WriteLine("  marker " + name + " " + At(location.rectT.position) + " time left " + location.timeLeftImage.fillAmount.ToString("F2", CultureInfo.InvariantCulture) + Fade(location.timeLeftImage));
                    else if (c is Image && c.GetComponent<Selectable>() == null && c.GetComponentInParent<DiseaseTracker>() == null && c.GetComponentInParent<LocationTracker>() == null)
                        Console.WriteLine("  image " + name + " fill " + ((Image)c).fillAmount.ToString("F2", CultureInfo.InvariantCulture) + " " + ((Image)c).color + Fade((Graphic)c));
                }
            }
            foreach (var agent in AgentTracker.Instance.GetEnumerator())
            {
                var shown = agent.agentRenderer.enabled && agent.agentRenderer.gameObject.activeSelf;
                Console.WriteLine("villager " + agent.name + " " + agent.transform.position + (agent.gameObject.activeSelf ? shown ? " shown" : " hidden" : " dead")
                    + " mask " + agent.DiseaseIdMask + Tint(agent.agentRenderer.sharedMaterial.color));
            }
            foreach (var station in UnityEngine.Object.FindObjectsOfType<AgentStation>())
            {
                var slot = station as AgentSlotStation;
                Console.WriteLine("station " + station.Id + " disease " + station.diseaseId
                    + (slot != null && slot.IsSelfDestructing ? " self-destructing " + slot.SelfDestructTimeLeft.ToString("F0", CultureInfo.InvariantCulture) + "s" : ""));
            }
        }
    }
}
