using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using GoogleMobileAds.Api;
using UnityEngine;

/// <summary>
/// Does the engine host's part: runs the frames, 1/30 s each, and turns typed commands into the
/// player's input. A finger that is down stays down, Stationary, until it ends.
/// </summary>
public class Host
{
    public const float frameTime = 1.0f / 30.0f;

    /// <summary>
    /// Printed for an unknown command, a wrong word count, an unknown touch phase or a number that
    /// fails to parse.
    /// </summary>
    const string usage = "? wait S | click X Y | touch F began|moved|stationary|ended|canceled X Y | key escape | screen W H | show";

    readonly TextWriter output;
    /// <summary>
    /// Last position of each finger not yet ended or canceled, keyed by finger id.
    /// </summary>
    readonly Dictionary<int, Vector2> fingersDown = new Dictionary<int, Vector2>();

    public Host(TextWriter output)
    {
        this.output = output;
    }

    /// <summary>
    /// Runs one command: wait S, click X Y, touch F PHASE X Y, key escape, screen W H or show.
    /// </summary>
    public void Run(string line)
    {
        // Empty entries are dropped so that repeated spaces do not change the word count that
        // Command keys on.
        string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }

        // A number that does not parse gets the usage line, as an unknown command does.
        try
        {
            Command(words);
        }
        catch (Exception e) when (e is FormatException || e is OverflowException)
        {
            output.WriteLine(usage);
        }

        if (Application.quitRequested)
        {
            output.WriteLine("The game asked to quit.");
        }
    }

    void Command(string[] words)
    {
        // Keys on name and word count together: "click 540 960" gives "click/3", while "click 540"
        // gives "click/2" and falls to the usage line.
        switch (words[0] + "/" + words.Length)
        {
            case "wait/2":
                // Seconds become whole frames by rounding: wait 1 gives 30 frames, and wait 0.01
                // gives 0.3, which rounds to none; a quit stops the loop early.
                for (int frames = (int)Math.Round(Number(words[1]) / frameTime); frames > 0 && !Application.quitRequested; frames--)
                {
                    Frame(new List<Touch>());
                }
                break;
            case "click/3":
                Input.mousePosition = new Vector3(Number(words[1]), Number(words[2]));
                // Press and release each last one frame, since Engine.Step clears both flags after
                // a frame; the press frame lets GUI.Button record the pressed button, which the
                // release frame then matches.
                Input.mouseWentDown = true;
                Frame(new List<Touch>());
                Input.mouseWentUp = true;
                Frame(new List<Touch>());
                break;
            case "touch/5":
                TouchPhase phase;
                // Phase names are matched ignoring case; a phase that does not parse goes to the
                // usage line.
                if (Enum.TryParse(words[2], true, out phase))
                {
                    Touch(int.Parse(words[1]), phase, new Vector2(Number(words[3]), Number(words[4])));
                    break;
                }
                goto default;
            case "key/2" when words[1] == "escape":
                Input.keyReleased = KeyCode.Escape;
                Frame(new List<Touch>());
                break;
            case "screen/3":
                Vector2 size = new Vector2(Number(words[1]), Number(words[2]));
                // The casts truncate, so "screen 1080.9 1920" sets a width of 1080.
                Screen.width = (int)size.x;
                Screen.height = (int)size.y;
                break;
            case "show/1":
                Show();
                break;
            default:
                output.WriteLine(usage);
                break;
        }
    }

    void Touch(int fingerId, TouchPhase phase, Vector2 position)
    {
        Vector2 lastPosition;
        // Delta against the finger's previous position, or zero for a finger not down: down at
        // (100, 200) then moved to (130, 180) gives (30, -20).
        Vector2 delta = fingersDown.TryGetValue(fingerId, out lastPosition) ? position - lastPosition : new Vector2(0.0f, 0.0f);
        List<Touch> touches = new List<Touch>();
        touches.Add(new Touch { fingerId = fingerId, phase = phase, position = position, deltaPosition = delta });
        // Removed before Frame so that Frame does not add a second, Stationary touch for the same
        // finger.
        fingersDown.Remove(fingerId);
        Frame(touches);
        // Stored only after the frame, and not at all for an ended or canceled touch, so later
        // frames see the finger as Stationary or not at all.
        if (phase != TouchPhase.Ended && phase != TouchPhase.Canceled)
        {
            fingersDown[fingerId] = position;
        }
    }

    public void Frame(List<Touch> touches)
    {
        // Adds to the caller's list, so every held finger appears in each frame, wait frames
        // included.
        foreach (KeyValuePair<int, Vector2> finger in fingersDown)
        {
            touches.Add(new Touch { fingerId = finger.Key, phase = TouchPhase.Stationary, position = finger.Value });
        }

        Input.touches = touches.ToArray();
        Engine.Step(frameTime);
        Input.touches = new Touch[0];
    }

    static float Number(string word)
    {
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Prints what the screen shows: the active objects, the camera, the GUI of the last frame
    /// with each button's centre in mouse pixels, the ads asked for and the PlayerPrefs.
    /// </summary>
    void Show()
    {
        output.WriteLine("time {0:0.00} s, screen {1}x{2}", Time.time, Screen.width, Screen.height);
        foreach (GameObject gameObject in Engine.gameObjects)
        {
            if (!gameObject.activeInHierarchy)
            {
                continue;
            }

            string line = "  " + gameObject.name + " at " + gameObject.transform.position + " scale " + gameObject.transform.localScale;
            SpriteRenderer spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
            if (spriteRenderer != null)
            {
                // Hidden is reported ahead of a missing sprite; only an enabled renderer with a
                // sprite shows its name and order.
                line += !spriteRenderer.enabled ? ", hidden" : spriteRenderer.sprite == null ? ", no sprite" : ", sprite " + spriteRenderer.sprite.name + " order " + spriteRenderer.sortingOrder;
            }

            Animator animator = gameObject.GetComponent<Animator>();
            if (animator != null)
            {
                line += ", animation " + (animator.enabled ? animator.stateName ?? "none" : "off");
            }

            AudioSource audioSource = gameObject.GetComponent<AudioSource>();
            if (audioSource != null)
            {
                line += (audioSource.isPlaying ? ", playing" : ", silent") + string.Format(" (pan {0:0.##}, pitch {1:0.##}, volume {2:0.##})", audioSource.pan, audioSource.pitch, audioSource.volume);
                line += audioSource.lastClipPlayed == null ? "" : ", last clip " + audioSource.lastClipPlayed.name;
            }

            Camera camera = gameObject.GetComponent<Camera>();
            if (camera != null)
            {
                line += ", orthographicSize " + camera.orthographicSize + ", background " + camera.backgroundColor;
            }

            output.WriteLine(line);
        }

        foreach (KeyValuePair<string, Rect> drawn in GUI.drawn)
        {
            // GUI rects count y from the top, so the centre is flipped to give mouse coordinates:
            // with height 1920, a centre at y 1800 prints 120.
            output.WriteLine("  gui {0}, centre at mouse {1:0} {2:0}", drawn.Key, drawn.Value.center.x, Screen.height - drawn.Value.center.y);
        }

        // Every banner asked for since the scene was built, destroyed ones included.
        foreach (BannerView banner in BannerView.asked)
        {
            output.WriteLine("  ad " + banner);
        }

        foreach (KeyValuePair<string, int> pref in PlayerPrefs.Values())
        {
            output.WriteLine("  pref {0} = {1}", pref.Key, pref.Value);
        }
    }
}
