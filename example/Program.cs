/*
 * Runs the game's menu and level scripts from a console. BuildMenu and BuildLevel create each
 * scene's objects and fill in the scripts' fields and buttons by hand. Main reads one typed
 * command per line, and Do turns it into a button click, a key press, a wait of whole frames, a
 * trigger or collision message, or a printout of the active objects. Each handled command ends
 * with Step, which runs one extra frame when a scene builder ran during the frame; it detects this
 * through the shared loads counter. Find and OnScreen resolve command words against Engine.Objects
 * by name and prefer active objects.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part for the game's scripts: builds scene 0 (the menu) and scene 1 (a level)
/// as the scripts' fields expect, runs frames, and takes a typed command a line where a player
/// would click, press a key or drive into something.
/// </summary>
public static class Host
{
    /// <summary>
    /// Printed when the game starts and again after any command that cannot be parsed.
    /// </summary>
    public const string Commands = "click NAME | key Escape | wait SECONDS | enter TRIGGER OBJECT | exit TRIGGER OBJECT | hit OBJECT | show | quit";
    /// <summary>
    /// Each scene builder increments this, so Step can compare it before and after a frame to see
    /// that a scene load happened inside that frame.
    /// </summary>
    static int loads;

    public static void Main()
    {
        Start();
        Console.WriteLine("Menu loaded. Commands: " + Commands);
        string line;
        // The loop ends on end of input, on a "quit" line, or once a script has called
        // Application.Quit, which sets Engine.Ended.
        while (!Engine.Ended && (line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            try
            {
                // A missing word raises IndexOutOfRangeException, a bad number raises
                // FormatException, and an unknown key name or command raises ArgumentException;
                // each of these prints the command list and keeps the loop going. Exceptions
                // thrown by scripts never reach here, because Engine.Call prints them itself.
                Do(line);
            }
            catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
            {
                Console.WriteLine("Commands: " + Commands);
            }
        }
        if (Engine.Ended)
        {
            Console.WriteLine("The game quit.");
        }
    }

    /// <summary>
    /// Registers the build list and loads scene 0, as the game starts.
    /// </summary>
    public static void Start()
    {
        // The position in this list is the build index, so Application.LoadLevel(0) rebuilds the
        // menu and LoadLevel(1) builds the level.
        Engine.Scenes = new List<Action> { BuildMenu, BuildLevel };
        // Engine and Time are static and outlive one game, so an earlier quit or a paused time
        // scale would otherwise carry into this one.
        Engine.Ended = false;
        Time.timeScale = 1;
        Engine.Load(0);
        // Load only creates objects; this frame runs the menu's Awake and Start before the first
        // command arrives.
        Engine.Frame();
    }

    /// <summary>
    /// Runs one command, then a frame (the last of them, for wait).
    /// </summary>
    public static void Do(string line)
    {
        // Both names are resolved before the switch for every command. Each is null when the word
        // is missing or its object is inactive, which lets the guarded cases below fall through to
        // the "not on screen" messages.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        GameObject target = words.Length > 1 ? OnScreen(words[1]) : null;
        GameObject other = words.Length > 2 ? OnScreen(words[2]) : null;
        // FirstOrDefault gives null for a blank line, which does nothing and runs no frame.
        switch (words.FirstOrDefault())
        {
            case null:
                return;
            case "show":
                Show();
                return;
            case "key":
                // Press only marks the key. Input.GetKeyDown sees it during the Step frame after
                // the switch, and Frame clears it at the end of that frame.
                Engine.Press(Enum.Parse<KeyCode>(words[1]));
                break;
            case "wait":
                // Seconds become 0.02 s frames, rounded. This loop runs all but one of them, and
                // the Step after the switch runs the last. For example, "wait 1" gives 50 frames:
                // 49 here plus one. "wait 0.01" gives 0.5, which rounds to even 0, yet one frame
                // still runs. Frames are counted in real frames, so with Time.timeScale at 0 they
                // still run while scaled time and Invoke timers stand still.
                for (int frames = (int)Math.Round(double.Parse(words[1], CultureInfo.InvariantCulture) / 0.02); frames > 1; frames--)
                {
                    Step();
                }
                break;
            // Only an active object with an enabled Button can be clicked, so buttons disabled by
            // Locked and buttons under inactive panels print the message instead. The frame that
            // follows lets the handler's Destroy and LoadLevel calls take effect.
            case "click" when target && target.GetComponent<Button>() is Button button && button.enabled:
                button.onClick.Invoke();
                break;
            case "click":
                Console.WriteLine(words[1] + " is not a button on screen that can be clicked");
                return;
            case "enter" when target && other:
            case "exit" when target && other:
                // Each of the two objects gets the message with the other's collider. For example,
                // "enter Passenger0 Truck0" sends OnTriggerEnter to the passenger with the truck's
                // collider, and to the truck with the passenger's collider.
                string message = words[0] == "enter" ? "OnTriggerEnter" : "OnTriggerExit";
                target.SendMessage(message, other.GetComponent<Collider>());
                other.SendMessage(message, target.GetComponent<Collider>());
                break;
            case "hit" when target:
                // Enter and exit are sent together with an empty Collision, so each hit command
                // counts as one complete contact.
                target.SendMessage("OnCollisionEnter", new Collision());
                target.SendMessage("OnCollisionExit", new Collision());
                break;
            case "enter":
            case "exit":
            case "hit":
                // Reached when either name is missing or its object is not active.
                Console.WriteLine("not on screen: " + string.Join(" ", words.Skip(1)));
                return;
            default:
                // Main catches this and prints the command list.
                throw new ArgumentException(line);
        }
        // This frame runs after every handled command except a blank line, show, a failed click or
        // a name that is not on screen.
        Step();
    }

    /// <summary>
    /// The scene's object of that name, an active one first.
    /// </summary>
    public static GameObject Find(string name)
    {
        // Ordering by the bool puts true first, and LINQ ordering is stable, so among active
        // objects the earliest created wins. This matters for "Restart" and "Menu", which exist in
        // three level panels. An inactive match is returned only when no active object has the
        // name, and null when no object has it at all.
        return Engine.Objects.Where(o => o.name == name).OrderByDescending(o => o.activeInHierarchy).FirstOrDefault();
    }

    static GameObject OnScreen(string name)
    {
        GameObject found = Find(name);
        // The bool conversion is false for null or destroyed objects, so both give null, as does
        // an object that is hidden through its parent.
        return found && found.activeInHierarchy ? found : null;
    }

    /// <summary>
    /// One frame, and one more after a scene load so the new scene's Start has run.
    /// </summary>
    static void Step()
    {
        // Engine.Load runs at the end of Frame, after that frame's Awake and Start passes. The
        // second frame therefore gives the new scene's behaviours Awake, Start and one Update
        // before the next command.
        int before = loads;
        Engine.Frame();
        if (loads != before)
        {
            Engine.Frame();
        }
    }

    /// <summary>
    /// The screen: each active object, indented under its parent, with what it shows.
    /// </summary>
    public static void Show()
    {
        // The accelerometer flag is checked first, so when both flags are set the screen reports
        // "accelerometer".
        string steering = RCC_Settings.instance.useAccelerometerForSteering ? "accelerometer" : RCC_Settings.instance.useSteeringWheelForSteering ? "steering wheel" : "buttons";
        // Cash comes from the file-backed PlayerPrefs and reads 0 if it was never set.
        Console.WriteLine("Cash " + PlayerPrefs.GetInt("Cash") + ", time scale " + Time.timeScale + ", scene " + Application.loadedLevel + ", steering " + steering);
        // Only root objects start a walk, because children are printed under their parents. ToList
        // takes a snapshot of the object list before the walk.
        foreach (GameObject root in Engine.Objects.Where(o => o.transform.parent == null).ToList())
        {
            Show(root.transform, "");
        }
    }

    static void Show(Transform transform, string indent)
    {
        // An inactive object hides its whole subtree, which matches activeInHierarchy.
        if (!transform.gameObject.activeSelf)
        {
            return;
        }
        // Only the yaw is shown, rounded to whole degrees.
        string place = "at " + transform.position + " facing " + transform.eulerAngles.y.ToString("0");
        // Each component becomes a short phrase in the order it was added. Transform, unlisted
        // components and a disabled Pedestrianmove all give "" and are dropped.
        List<string> parts = transform.gameObject.GetComponents<Component>().Select(component => component switch
        {
            Text text => "\"" + text.text + "\"",
            Button button => button.enabled ? "button" : "button disabled",
            Image image => "image " + image.sprite?.name,
            Slider slider => "slider " + slider.value,
            Rigidbody body => (body.isKinematic ? "frozen " : "free ") + place,
            AudioListener listener => "camera " + place + (listener.enabled ? ", listener on" : ", listener off"),
            Animator animator => (animator.enabled ? "animator on" : "animator off") + (animator.GetBool("walk") ? ", walk" : ""),
            bl_MiniMapItem marker => marker.enabled ? "minimap marker on" : "minimap marker off",
            Pedestrianmove walk => walk.enabled ? "walking " + place : "",
            _ => ""
        }).Where(part => part != "").ToList();
        Console.WriteLine(indent + transform.gameObject.name + (parts.Any() ? ": " + string.Join(", ", parts) : ""));
        for (int i = 0; i < transform.childCount; i++)
        {
            Show(transform.GetChild(i), indent + "  ");
        }
    }

    /// <summary>
    /// Inactive objects still stay in Engine.Objects, so Find can return them and scripts can turn
    /// them on later.
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null, bool active = true, string tag = "Untagged")
    {
        GameObject o = new GameObject(name) { tag = tag };
        o.transform.parent = parent?.transform;
        o.SetActive(active);
        return o;
    }

    /// <summary>
    /// Each component gets its own child object named after it, so Find("Time") or Find("Damage")
    /// reaches that exact component.
    /// </summary>
    static T Add<T>(string name, GameObject parent) where T : Component, new()
    {
        return Obj(name, parent).AddComponent<T>();
    }

    /// <summary>
    /// A button wired, as in the editor, to the named handler with its argument.
    /// </summary>
    static GameObject Btn(string name, GameObject parent, MonoBehaviour handler, string method, params object[] args)
    {
        GameObject o = Obj(name, parent);
        // The lambda captures args. Engine.Call passes them only when the handler's method takes
        // parameters, and it does nothing when no method has that name. For example, Controls1
        // calls Conrols(1).
        o.AddComponent<Button>().onClick.AddListener(() => Engine.Call(handler, method, args));
        return o;
    }

    /// <summary>
    /// Buttons named after their handlers.
    /// </summary>
    static void Buttons(GameObject parent, MonoBehaviour handler, params string[] methods)
    {
        foreach (string method in methods)
        {
            // The button is named after its method, so "click Play" calls the handler's Play.
            Btn(method, parent, handler, method);
        }
    }

    /// <summary>
    /// A button in its locked state: disabled, with its lock shown as child 0.
    /// </summary>
    static GameObject Locked(GameObject button)
    {
        // Do refuses to click a disabled Button. Obj has just created the button with no children,
        // so the Lock is always its child 0.
        button.GetComponent<Button>().enabled = false;
        Obj("Lock", button);
        return button;
    }

    static GameObject[] Panels(params string[] names)
    {
        // Every panel starts inactive; each builder then switches on the ones that show at load.
        return names.Select(name => Obj(name, null, false)).ToArray();
    }

    static GameObject Sounds()
    {
        GameObject sounds = Obj("Sounds");
        // A played AudioSource prints "[sound] Click", but only while this object is active.
        Add<AudioSource>("Click", sounds);
        return sounds;
    }

    static void BuildMenu()
    {
        // Incremented first, so Step sees that this load happened.
        loads++;
        MenuManager menu = Obj("MenuManager").AddComponent<MenuManager>();
        Obj("AdManager").AddComponent<AdManager>();
        // Panel positions in this list are what the p[...] indexes below refer to: 0 main, 1
        // garage, 2 levels, 4 exit, 5 settings and 6 maps.
        GameObject[] p = menu.Panels = Panels("MainPanel", "GaragePanel", "LevelsPanel", "LoadingPanel", "ExitPanel", "SettingsPanel", "MapsPanel");
        p[0].SetActive(true);
        menu.Coinstext = Add<Text>("Coins", null);
        menu.Soundobj = Sounds();
        // Index 0 is the sprite named SoundOn and index 1 is SoundOff.
        menu.SoundsImage = new[] { new Sprite { name = "SoundOn" }, new Sprite { name = "SoundOff" } };

        Buttons(p[0], menu, "Play", "Setting", "RateUs", "More", "Exit");
        menu.Soundbtn = Btn("Sound", p[5], menu, "Sound");
        menu.Soundbtn.AddComponent<Image>();
        // Controls0, Controls1 and Controls2 pass 0, 1 and 2 to the same handler.
        for (int i = 0; i < 3; i++)
        {
            Btn("Controls" + i, p[5], menu, "Conrols", i);
        }
        Buttons(p[5], menu, "Settingback");

        // Only Vehicle0 is active at load; prices below follow the same index, so vehicle 0 costs
        // 0.
        menu.Vehicles = Enumerable.Range(0, 3).Select(i => Obj("Vehicle" + i, p[1], i == 0)).ToArray();
        menu.Vehicleprice = new[] { 0, 1500, 3000 };
        menu.VehiclePricetext = Add<Text>("VehiclePrice", p[1]);
        Buttons(p[1], menu, "Previousveh", "Nextveh", "PlayVehicle");
        menu.Buybtn = Btn("Buy", p[1], menu, "BuyVehicle");
        // Buy starts hidden, while Select starts shown.
        menu.Buybtn.SetActive(false);
        menu.Selectbtn = Btn("Select", p[1], menu, "SelectVehicle");

        // Three map buttons and six level buttons all start locked.
        menu.Maps = Enumerable.Range(0, 3).Select(i => Locked(Btn("Map" + i, p[6], menu, "SelectMode", i))).ToArray();
        Buttons(p[6], menu, "PlayMode");
        menu.Levels = Enumerable.Range(0, 6).Select(i => Locked(Btn("Level" + i, p[2], menu, "SelectLevel", i))).ToArray();
        Buttons(p[2], menu, "PlayLevel");
        Buttons(p[4], menu, "Exityes", "ExitNo");
    }

    static void BuildLevel()
    {
        // Incremented first, so Step sees that this load happened.
        loads++;
        GameController game = Obj("GameController").AddComponent<GameController>();
        Obj("AdManager").AddComponent<AdManager>();
        // The order fixes the indexes: HUD 0, pause 1, complete 2, fail 3, start 4 and reward 5.
        // All panels start inactive.
        GameObject[] p = game.Panels = Panels("HUD", "PausePanel", "CompletePanel", "FailPanel", "StartPanel", "RewardPanel");
        Buttons(p[0], game, "Pause");
        game.Timetext = Add<Text>("Time", p[0]);
        game.Damage = Add<Slider>("Damage", p[0]);
        // The damage bar starts full at 3.
        game.Damage.value = 3;
        Buttons(p[1], game, "Resume", "Restart", "Menu");
        Buttons(p[2], game, "Next", "Restart", "Menu");
        Buttons(p[3], game, "Restart", "Menu");
        Buttons(p[4], game, "StartGame");
        // The order is coin, bonus, total.
        game.Completetxt = new[] { Add<Text>("Coin", p[5]), Add<Text>("Bonus", p[5]), Add<Text>("Total", p[5]) };
        game.CashDelivered = Obj("CashDelivered", p[5], false);

        game.Environments = Enumerable.Range(0, 3).Select(i => Obj("Environment" + i, null, false)).ToArray();
        game.Skyboxmat = Enumerable.Range(0, 3).Select(i => new Material { name = "Skybox" + i }).ToArray();
        // One entry per level, in the same order as Levels.
        game.LevelsTime = new[] { 60, 70, 80, 90, 100, 120 };
        game.TruckStartPosition = new GameObject[6];
        game.Levels = new GameObject[6];
        game.Destination = new GameObject[6];
        for (int i = 0; i < 6; i++)
        {
            // Level i starts at (100i, 0, 50i) facing 60i degrees; for example, level 1 starts at
            // (100, 0, 50) with yaw 60.
            GameObject start = game.TruckStartPosition[i] = Obj("Start" + i);
            start.transform.position = new Vector3(100 * i, 0, 50 * i);
            start.transform.rotation = Quaternion.Euler(0, 60 * i, 0);
            game.Levels[i] = Obj("Level" + i, null, false);
            Obj("Intro" + i, game.Levels[i], false);
            // The passenger sits 6 units along x from the start. As a child of its level object,
            // it shows only while both the level and the passenger itself are active.
            GameObject passenger = Obj("Passenger" + i, game.Levels[i], false, "Passenger");
            passenger.transform.position = start.transform.position + new Vector3(6, 0, 0);
            passenger.AddComponent<Pedestrianmove>().enabled = false;
            passenger.AddComponent<Animator>();
            game.Destination[i] = Obj("Destination" + i, null, false, "Destination");
            game.Destination[i].transform.position = start.transform.position + new Vector3(0, 0, 300);
            // The tag on the passenger or destination decides whether DestinationTrigger raises
            // pick or Comp. Their minimap markers all start off.
            foreach (GameObject trigger in new[] { passenger, game.Destination[i] })
            {
                trigger.AddComponent<Collider>();
                trigger.AddComponent<DestinationTrigger>();
                trigger.AddComponent<bl_MiniMapItem>().enabled = false;
            }
        }
        game.Trucks = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            // The trucks carry the Player tag, which both DestinationTrigger and Pedestrianmove
            // look for; Pedestrianmove takes the first active object with that tag.
            game.Trucks[i] = Obj("Truck" + i, null, false, "Player");
            game.Trucks[i].AddComponent<Rigidbody>();
            game.Trucks[i].AddComponent<Collider>();
            game.Trucks[i].AddComponent<VehicleCollissions>();
        }
        // Index 0 is the cutscene camera and index 1 is the follow camera.
        game.Cameras = new[] { Obj("CutsceneCamera", null, false), Obj("FollowCamera", null, false) };
        game.Cameras[0].AddComponent<AudioListener>();
        game.Cameras[1].AddComponent<AudioListener>();
        game.Cameras[1].AddComponent<SmoothFollow>();
        game.Map = new[] { Obj("Minimap", null, false) };
        game.Map[0].AddComponent<Animator>().enabled = false;
        // Mapinst and Map[0] are the same object.
        game.Mapinst = game.Map[0];
        game.Searching = Obj("Searching", null, false);
        game.Soundobj = Sounds();

        GameObject car = Obj("TrafficCar");
        car.AddComponent<Rigidbody>();
        // The collider sits on a child tagged Car, while the Rigidbody stays on the parent
        // TrafficCar. Trigger commands therefore name TrafficCarBody, and the freeze state is read
        // from TrafficCar.
        Obj("TrafficCarBody", car, true, "Car").AddComponent<Collider>();
        GameObject zone = Obj("StopZone");
        zone.AddComponent<Collider>();
        zone.AddComponent<VehicleStoper>();
    }
}
