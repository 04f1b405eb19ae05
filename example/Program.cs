/*
 * Runs the simulation headless: Main reads up to six integers over its defaults, Host.Load empties
 * the shared scene list, configures a ControllerScript and invokes its private Start by
 * reflection, and each later Host.Frame invokes its private Update. R is added to Input.HeldKeys
 * only around the chosen frame's Update call. Load must come first, because Start is invoked only
 * there. Print reports the scene size and up to three sprites every 20th frame and on the R frame.
 */
using System.Reflection;
using UnityEngine;

// Does the engine's part: sets up what the scene would hold, calls Start once, then Update once a
// frame, and holds R during one frame.
public static class Host
{
    public static ControllerScript Load(int types, int mapSize, int divisions, int particles)
    {
        // Scene.Objects is static, so clearing it keeps objects from an earlier Load out of the
        // counts that Print and the tests read.
        Scene.Objects.Clear();
        ControllerScript controller = new ControllerScript();
        controller.ParticleTypeAmount = types;
        controller.MapSize = mapSize;
        controller.MapDivisionSize = divisions;
        controller.ParticleCount = particles;
        // The two prefabs, blank art.
        controller.prefa = new GameObject();
        // Each prefab carries a SpriteRenderer so its Instantiate copies get one too; GetComponent
        // returns null on an object without it.
        controller.prefa.AddComponent<SpriteRenderer>();
        controller.Borders = new GameObject();
        controller.Borders.AddComponent<SpriteRenderer>();
        Call(controller, "Start");
        return controller;
    }
    public static void Frame(ControllerScript controller, bool holdR)
    {
        if (holdR)
        {
            Input.HeldKeys.Add(KeyCode.R);
        }
        Call(controller, "Update");
        // R is removed after every frame, so it is held for exactly one Update; removing an absent
        // key does nothing.
        Input.HeldKeys.Remove(KeyCode.R);
    }
    static void Call(ControllerScript controller, string method)
    {
        // Start and Update are searched for among non-public instance methods only and are invoked
        // with no arguments.
        typeof(ControllerScript).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(controller, null);
    }
}

public static class Program
{
    // Arguments: particle types, map size, section size, particles, frames, frame on which R is held.
    public static void Main(string[] args)
    {
        // Defaults: 4 types, map size 100, section size 10, 300 particles, 120 frames, and R held
        // on frame 60. Arguments past the sixth are ignored, and int.Parse throws on non-numeric
        // text.
        int[] values = { 4, 100, 10, 300, 120, 60 };
        for (int i = 0; i < args.Length && i < values.Length; i++)
        {
            values[i] = int.Parse(args[i]);
        }
        ControllerScript controller = Host.Load(values[0], values[1], values[2], values[3]);
        Print(0, controller);
        for (int frame = 1; frame <= values[4]; frame++)
        {
            Host.Frame(controller, frame == values[5]);
            // With the defaults this prints at frames 20, 40, 60, 80, 100 and 120, and frame 60
            // prints only once although both conditions hold.
            if (frame % 20 == 0 || frame == values[5])
            {
                Print(frame, controller);
            }
        }
    }
    static void Print(int frame, ControllerScript controller)
    {
        System.Console.WriteLine("frame " + frame + ": " + Scene.Objects.Count + " objects in the scene");
        for (int i = 0; i < 3 && i < controller.Visible.Length; i++)
        {
            Vector2 p = controller.Visible[i].transform.position;
            Color c = controller.Visible[i].GetComponent<SpriteRenderer>().color;
            System.Console.WriteLine(string.Format("  sprite {0} at ({1:0.00}, {2:0.00}) colour ({3:0.00}, {4:0.00}, {5:0.00})", i, p.x, p.y, c.r, c.g, c.b));
        }
    }
}
