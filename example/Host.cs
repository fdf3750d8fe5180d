// The Unity host's part: it passes the typed commands to the scene's controls, runs the frames and
// prints the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public class Host
{
    private readonly Scene _scene;
    private readonly TextWriter _output;

    public Host(Scene scene, TextWriter output)
    {
        _scene = scene;
        _output = output;
    }

    private static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    /// <summary>Runs one command; those that press a control run one frame after it.</summary>
    public void Command(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case null:
                return;
            case "tap":
                Tap(words[1], words.Length > 2 ? Number(words[2]) : (float?)null);
                break;
            case "yes":
                _scene.yes_button.onClick.Invoke();
                break;
            case "key":
                Input.Press(Enum.Parse<KeyCode>(words[1], true));
                break;
            case "stick":
                if (Number(words[1]) == 0)
                {
                    Touch<joystick>()?.On_move_end();
                }
                else
                {
                    Touch<joystick>()?.On_move(Number(words[1]));
                }
                break;
            case "leap":
                Touch<leap_button>()?.On_down();
                break;
            case "unleap":
                Touch<leap_button>()?.On_up();
                break;
            case "attack":
                Touch<attack_botton>()?.On_down();
                break;
            case "skill":
                Touch<skill_button>()?.On_down();
                break;
            case "wait":
                Engine.Run(Number(words[1]));
                return;
            case "show":
                Show();
                return;
            default:
                _output.WriteLine("unknown command: " + line);
                return;
        }
        Engine.Step();
    }

    /// <summary>Clicks the control wired to a handler of button_controller or SettingsPopup; a slider passes its value.</summary>
    private void Tap(string name, float? value)
    {
        foreach (MonoBehaviour target in new MonoBehaviour[] { _scene.buttons, _scene.settings })
        {
            MethodInfo handler = target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
            ParameterInfo[] parameters = handler?.GetParameters();
            if (handler != null && handler.ReturnType == typeof(void)
                && (parameters.Length == 0 || parameters.Length == 1 && parameters[0].ParameterType == typeof(float) && value != null))
            {
                try
                {
                    handler.Invoke(target, parameters.Length == 0 ? null : new object[] { value.Value });
                }
                catch (TargetInvocationException e)
                {
                    _output.WriteLine(e.InnerException);
                }
                return;
            }
        }
        _output.WriteLine("no control is wired to " + name);
    }

    private T Touch<T>() where T : Component
    {
        T control = GameObject.Find("EasyTouchControlsCanvas")?.GetComponentInChildren<T>();
        if (control == null)
        {
            _output.WriteLine("no touch controls: no round is on");
        }
        return control;
    }

    private static string Path(GameObject o, GameObject top) => o.transform.parent == null || o.transform.parent.gameObject == top
        ? o.name : Path(o.transform.parent.gameObject, top) + "/" + o.name;

    private static IEnumerable<GameObject> Children(GameObject o) => Enumerable.Range(0, o.transform.childCount).Select(i => o.transform.GetChild(i).gameObject);

    private static IEnumerable<GameObject> Descendants(GameObject o) => new[] { o }.Concat(Children(o).SelectMany(Descendants));

    public void Show()
    {
        GameObject canvas = _scene.canvas;
        _output.WriteLine("screen: " + string.Join(", ", Children(canvas).Where(o => o.activeSelf && o.GetComponent<CanvasGroup>() != null).Select(o => o.name)));
        _output.WriteLine("windows: " + string.Join(", ", Children(canvas).Where(o => o.GetComponent<PlayMakerFSM>() != null)
            .Select(o => o.name + " " + (o.GetComponent<PlayMakerFSM>().Fsm.LastEvent ?? "-"))));
        foreach (Text text in Children(canvas).SelectMany(Descendants).Select(o => o.GetComponent<Text>()).Where(t => t != null))
        {
            _output.WriteLine("  " + Path(text.gameObject, canvas) + ": " + text.text + (text.gameObject.activeInHierarchy ? "" : " (hidden)"));
        }
        _output.WriteLine("role: " + _scene.buttons.player_selective + " selected; owned: " + Roles(i => _scene.data.players[i] != 0)
            + "; bought markers: " + Roles(i => _scene.buttons._select_role_goumaiwanbi[i].activeSelf));
        _output.WriteLine(string.Format(CultureInfo.InvariantCulture,
            "sound: volume {0:0.00}{1}, music {2} at {3:0.00}{4}, effects at {5:0.00}, buttons {6} / {7}",
            AudioListener.volume, AudioListener.pause ? " (muted)" : "", _scene.music.clip?.name, _scene.music.volume,
            _scene.music.isPlaying ? "" : " (stopped)", _scene.effects.volume, _scene.sound_button.sprite?.name, _scene.game_sound_button.sprite?.name));
        GameObject game = GameObject.Find("Game");
        if (game == null)
        {
            return;
        }
        game_controller round = game.GetComponent<game_controller>();
        _output.WriteLine(string.Format(CultureInfo.InvariantCulture, "round: mode {0}, time {1:0.0} s, score {2}, clue {3}",
            round.game_mode, round.Game_time, _scene.data.score, game.GetComponentInChildren<TextMesh>().text));
        GameObject player = GameObject.Find("player");
        if (player != null)
        {
            player_move p = player.GetComponent<player_move>();
            _output.WriteLine(string.Format(CultureInfo.InvariantCulture,
                "player: {0} at {1} facing {2}, life {3}, speed {4:0.00}, power {5:0.00}, jump {6:0}, gravity {7:0.0}{8}{9}",
                p.Player_ID, (Vector2)p.transform.position, p.transform.rotation.y == 0 ? "right" : "left", p.life_time,
                p.move_speed, p.arms_power, p.leap_size, p.gravity_size, p.GOD_bool ? ", invincible" : "", p.is_live ? "" : ", dead"));
        }
        _output.WriteLine("blocks: " + Count(GameObject.FindGameObjectsWithTag("cube").Select(o => o.GetComponent<cube>().cube_ID.ToString())));
        _output.WriteLine("coins: " + GameObject.FindGameObjectsWithTag("gold").Length);
        _output.WriteLine("labels: " + string.Join(", ", game.GetComponentsInChildren<grade>().Select(g => g.GetComponent<TextMesh>().text)
            .Concat(game.GetComponentsInChildren<evaluate>().Select(e => e.GetComponent<TextMesh>().text))));
        _output.WriteLine("props: " + Count(GameObject.FindGameObjectsWithTag("prop").Select(o => o.GetComponent<Prop>().prop_ID.ToString())));
    }

    private static string Roles(Func<int, bool> which) => string.Join(" ", Enumerable.Range(0, 4).Where(which).Select(i => i + 1));

    private static string Count(IEnumerable<string> kinds)
    {
        string[] all = kinds.ToArray();
        return all.Length + (all.Length == 0 ? "" : " (" + string.Join(", ", all.GroupBy(k => k).OrderBy(g => g.Key).Select(g => g.Key + " " + g.Count())) + ")");
    }
}
