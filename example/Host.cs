// The host that does the engine's part: starts the Boot scene, runs the frames (60 a second) and
// reads the player's commands from standard input until its end.
using System;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    const string Commands = "commands: wait S | tap | press NAME (a public method of GameManager or StageManager, e.g. press Launch) | show";

    public static void Main()
    {
        Start();
        string line;
        // The loop ends only when ReadLine returns null at the end of input; blank lines and
        // unknown commands just print the usage text.
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Parsing with the invariant culture makes "0.5" mean half a second on any system
            // locale; a wait with an unparsable number falls through to the usage line.
            if (words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
                Wait(seconds);
            else if (words.Length == 1 && words[0] == "tap")
                Engine.Tap();
            else if (words.Length == 1 && words[0] == "show")
                Console.Write(Show());
            else if (words.Length != 2 || words[0] != "press" || !Press(words[1]))
                Console.WriteLine(Commands);
        }
    }

    // Loads Boot, whose Launch loads MainScene in the next frame.
    public static void Start()
    {
        Engine.RegisterScene("Boot", Scenes.Boot);
        Engine.RegisterScene("MainScene", Scenes.MainScene);
        SceneManager.LoadScene("Boot");
        // Two frames run before the first command is read, so the scene change that Launch starts
        // has already happened.
        Engine.Frame();
        Engine.Frame();
    }

    public static void Wait(float seconds)
    {
        // The frame count is seconds times 60, rounded: "wait 0.5" runs 30 frames, "wait 0.01"
        // gives 0.6, which rounds to 1 frame, and a negative time runs none.
        for (int i = 0; i < Math.Round(seconds * 60); i++)
        {
            Engine.Frame();
        }
    }

    // A UI button: a public method of GameManager or StageManager, the buttons' targets.
    public static bool Press(string name)
    {
        // DeclaredOnly limits presses to methods written in the class itself, not ones inherited
        // from MonoBehaviour or Object.
        BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
        MethodInfo method = typeof(GameManager).GetMethod(name, flags);
        object target = GameManager.gm;
        if (method == null)
        {
            // StageManager is searched only when GameManager has no such method, so a name found
            // in both classes goes to GameManager.
            method = typeof(StageManager).GetMethod(name, flags);
            target = StageManager.sm;
        }
        // Methods that take parameters are refused because Invoke passes no arguments; the false
        // result makes Main print the usage line.
        if (method == null || method.GetParameters().Length > 0)
            return false;

        // DoNotWrapExceptions lets an exception from the pressed method surface as itself, not
        // wrapped in a TargetInvocationException.
        method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
        return true;
    }

    public static string Show()
    {
        StringBuilder screen = new StringBuilder();
        foreach (GameObject g in Engine.Objects)
        {
            Vector3 p = g.transform.position;
            // Positions print with two decimals and a dot, so (1.5, -2) becomes "(1.50, -2.00)".
            string at = string.Format(CultureInfo.InvariantCulture, "({0:0.00}, {1:0.00})", p.x, p.y);
            if (g.GetComponent<Text>() != null)
                screen.AppendLine(g.name + ": " + g.GetComponent<Text>().text);
            if (g.GetComponent<Image>() != null)
                screen.AppendLine(g.name + " fill " + g.GetComponent<Image>().fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
            if (g.GetComponent<Player>() != null)
                screen.AppendLine("cannon angle " + g.transform.eulerAngles.z.ToString("0", CultureInfo.InvariantCulture));
            if (g.GetComponent<Ennemy>() != null)
                screen.AppendLine("asteroid life " + g.GetComponent<Ennemy>().life + " at " + at);
            // A moon can still meet an asteroid until it passes the ring where they spawn.
            if (g.GetComponent<Projectile>() != null && g.GetComponent<Projectile>().thrown && p.magnitude < 9)
                screen.AppendLine("moon at " + at);
        }
        return screen.ToString();
    }
}
