using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using DraroNor.Core;
using DraroNor.Core.Character;

namespace DraroNor.Example
{
    /// <summary>
    /// Plays Unity's part: builds the project's scenes and prefabs, starts the menu scene and runs
    /// frames at 60 a second. Each line of standard input is what the player does: the name of a
    /// UI handler to click, "key Escape", "button Start2", "axis NAME VALUE", "hold NAME",
    /// "release NAME", "set NAME VALUE", "wait N" (seconds) or "quit"; or what physics would report:
    /// "touch NAME", "hit TARGET". After each line one line tells what the player would see.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            World.Start(Application.persistentDataPath);
            BlockingCollection<string> lines = new BlockingCollection<string>();
            Thread reader = new Thread(() =>
            {
                string l;
                while ((l = Console.ReadLine()) != null)
                {
                    lines.Add(l);
                }
                lines.CompleteAdding();
            });
            reader.IsBackground = true;
            reader.Start();

            Stopwatch clock = Stopwatch.StartNew();
            long frames = 0;
            float waitLeft = 0;
            bool report = false;
            while (!Application.isQuitRequested)
            {
                if (waitLeft <= 0)
                {
                    if (report)
                    {
                        Console.WriteLine(Status());
                        report = false;
                    }
                    string line;
                    if (lines.TryTake(out line))
                    {
                        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                        if (words.Length == 0)
                        {
                            continue;
                        }
                        if (words[0] == "quit")
                        {
                            break;
                        }
                        waitLeft = Do(words);
                        report = true;
                    }
                    else if (lines.IsCompleted)
                    {
                        break;
                    }
                }
                EngineHost.RunFrame();
                waitLeft -= EngineHost.FrameTime;
                frames++;
                int ahead = (int)(frames * EngineHost.FrameTime * 1000 - clock.ElapsedMilliseconds);
                if (ahead > 0)
                {
                    Thread.Sleep(ahead);
                }
            }
        }

        /// <summary>Does what a line says; returns how long to let the game run before the next.</summary>
        static float Do(string[] words)
        {
            switch (words[0])
            {
                case "wait":
                    return float.Parse(words[1], CultureInfo.InvariantCulture);
                case "key":
                    Input.TapKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
                    return 0;
                case "button":
                    Input.TapButton(words[1]);
                    return 0;
                case "axis":
                    Input.SetAxis(string.Join(" ", words, 1, words.Length - 2), float.Parse(words[words.Length - 1], CultureInfo.InvariantCulture));
                    return 0;
                case "hold":
                case "release":
                    Input.SetButton(words[1], words[0] == "hold");
                    return 0;
                case "set":
                    GameObject control = Named(words[1]);
                    if (control != null && control.GetComponent<Slider>() != null)
                    {
                        control.GetComponent<Slider>().value = float.Parse(words[2], CultureInfo.InvariantCulture);
                    }
                    else if (control != null)
                    {
                        control.GetComponent<Toggle>().isOn = bool.Parse(words[2]);
                    }
                    return 0;
                case "touch":
                case "hit":
                    Touch(words[0] == "hit", words[1]);
                    return 0;
                default:
                    Click(words[0]);
                    return 0;
            }
        }

        /// <summary>Calls the handler on the first live object that has it, UI scripts first.</summary>
        static void Click(string handler)
        {
            List<MonoBehaviour> all = new List<MonoBehaviour>(EngineHost.Behaviours());
            all.Sort((a, b) => IsUi(b).CompareTo(IsUi(a)));
            foreach (MonoBehaviour b in all)
            {
                MethodInfo m = b.GetType().GetMethod(handler, Type.EmptyTypes);
                if (m != null && b.gameObject.activeInHierarchy)
                {
                    try
                    {
                        m.Invoke(b, null);
                    }
                    catch (TargetInvocationException e)
                    {
                        // As Unity's event system: the error is logged and the game goes on.
                        Console.Error.WriteLine(e.InnerException);
                    }
                    return;
                }
            }
            Console.WriteLine("nothing to click: " + handler);
        }

        /// <summary>The local fighter enters the trigger of a named object or, for a hit, its
        /// held weapon's hit box (its right fist's when it holds none) meets it.</summary>
        static void Touch(bool hit, string name)
        {
            GameObject target = Named(name);
            if (target == null)
            {
                return;
            }
            SubCharacterShell me = null;
            foreach (GameObject p in GameObject.FindGameObjectsWithTag("Player"))
            {
                GamePlayer gp = p.GetComponent<GamePlayer>();
                if (gp != null && gp.isLocalPlayer)
                {
                    me = gp.GetMainCharacter();
                }
            }
            MixedCharacter body = me.GetCharacter();
            if (!hit)
            {
                EngineHost.SendTriggerEnter(target, body.GetComponent<Collider>());
                return;
            }
            int weapon = WeaponId(me);
            Component box = weapon == 0 ? body.upperPart.fistRight.cbox : GameScene.GetGameSceneSingleton().gameManager.GetWeaponById(weapon).cbox;
            EngineHost.SendTriggerEnter(box.gameObject, target.GetComponent<Collider>());
        }

        /// <summary>The fighter of a seat number, else the first live object of that name.</summary>
        static GameObject Named(string name)
        {
            foreach (GameObject c in GameObject.FindGameObjectsWithTag("Characters"))
            {
                if (c.GetComponent<MixedCharacter>().playerCode.ToString() == name)
                {
                    return c;
                }
            }
            foreach (MonoBehaviour b in EngineHost.Behaviours())
            {
                if (b.gameObject.name == name && b.gameObject.activeInHierarchy)
                {
                    return b.gameObject;
                }
            }
            Console.WriteLine("nothing named " + name);
            return null;
        }

        /// <summary>The id of the weapon a fighter holds, 0 for none, from its sync string.</summary>
        static int WeaponId(SubCharacterShell fighter)
        {
            return int.Parse(fighter.GetSyncString1().Split(',')[7]);
        }

        /// <summary>Where a fighter stands and what it holds; nothing while it has no body.</summary>
        static string Place(SubCharacterShell fighter)
        {
            if (fighter == null)
            {
                return "";
            }
            Vector3 p = fighter.GetCharacterTransform().position;
            return string.Format(CultureInfo.InvariantCulture, " at {0:0.0},{1:0.0} weapon {2}", p.x, p.z, WeaponId(fighter));
        }

        static bool IsUi(MonoBehaviour b)
        {
            return b.GetType().Name.StartsWith("GUI") || b.GetType().Name.StartsWith("UI");
        }

        /// <summary>The panels shown and, in a match, the round and each fighter.</summary>
        static string Status()
        {
            List<string> panels = new List<string>();
            foreach (MonoBehaviour b in EngineHost.Behaviours())
            {
                if (!b.GetType().Name.EndsWith("Hook") || !b.gameObject.activeInHierarchy)
                {
                    continue;
                }
                foreach (FieldInfo f in b.GetType().GetFields())
                {
                    if (!typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType))
                    {
                        continue;
                    }
                    GameObject go = f.GetValue(b) as GameObject ?? (f.GetValue(b) as Component)?.gameObject;
                    if (go != null && go != b.gameObject && f.Name != "mainCanvas" && go.activeInHierarchy)
                    {
                        panels.Add(f.Name);
                    }
                }
            }
            string s = "panels: " + (panels.Count == 0 ? "none" : string.Join(", ", panels));
            GameScene scene = GameScene.GetGameSceneSingleton();
            if (scene == null || scene.gameManager == null)
            {
                return s;
            }
            if (scene.loadingPanel != null)
            {
                s += ", loading";
            }
            if (scene.scorePanel != null && scene.scorePanel.gameObject.activeInHierarchy)
            {
                s += ", scoreboard";
            }
            s += " | status " + scene.gameManager.GetGameStatus() + " arena " + scene.gameManager.GetCurrentSceneModuleCode();
            foreach (GameObject p in GameObject.FindGameObjectsWithTag("Player"))
            {
                GamePlayer gp = p.GetComponent<GamePlayer>();
                AiPlayer ai = p.GetComponent<AiPlayer>();
                if (gp != null)
                {
                    s += " | seat " + gp.GetSiteCode() + " " + gp.GetType().Name + " hp " + gp.GetHp() + " kills " + gp.GetKilled() + " wins " + gp.GetWin() + Place(gp.GetMainCharacter());
                }
                else if (ai != null)
                {
                    s += " | seat " + ai.GetSiteCode() + " AiPlayer hp " + ai.GetHp() + " kills " + ai.GetKilled() + " wins " + ai.GetWin() + Place(ai.GetMainCharacter());
                }
            }
            return s;
        }
    }
}
