using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using Tao.FreeGlut;
using Xunit;
using schwein.models;
using schwein.scenegraph;

namespace schwein.Tests
{
    /// <summary>
    /// The game in this process: a GLUT window and a World built the way Program builds them,
    /// driven on one thread that owns the GL context, as GLUT's main loop would.
    /// </summary>
    public sealed class Game
    {
        private readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        public World World;

        public Game()
        {
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            new Thread(() => { foreach (Action a in work.GetConsumingEnumerable()) a(); }) { IsBackground = true }.Start();
            Run(() =>
            {
                // Program's constructor, up to glutMainLoop.
                Util.init();
                object program = FormatterServices.GetUninitializedObject(typeof(Program));
                Reflect.Call(program, "initGL", false);
                World = new World((int)Reflect.Get(program, "window"));
            });
        }

        public void Run(Action action)
        {
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                work.Add(() => { try { action(); } catch (Exception e) { error = e; } done.Set(); });
                done.Wait();
            }
            if (error != null) throw new TargetInvocationException(error);
        }

        public T Run<T>(Func<T> f)
        {
            T result = default(T);
            Run(() => { result = f(); });
            return result;
        }

        /// <summary>Draws frames as GLUT's idle and display callbacks do.</summary>
        public void Frames(int count)
        {
            Run(() =>
            {
                for (int i = 0; i < count; i++)
                {
                    World.paintScene();
                    Glut.glutMainLoopEvent();
                }
            });
        }

        /// <summary>Draws frames until the condition holds, at most for the given milliseconds.</summary>
        public bool FramesUntil(Func<bool> condition, int millis)
        {
            DateTime end = DateTime.Now.AddMilliseconds(millis);
            while (DateTime.Now < end)
            {
                Frames(1);
                if (Run(condition)) return true;
            }
            return false;
        }

        /// <summary>Ordinary keys, as GLUT's keyboard callback hands them on.</summary>
        public void Keys(params char[] keys)
        {
            Run(() => { foreach (char key in keys) World.keyPressed((byte)key, 0, 0); });
        }

        /// <summary>Special keys, as GLUT's special-key callback hands them on.</summary>
        public void Special(params int[] codes)
        {
            Run(() => { foreach (int code in codes) World.keyPressed(code, 0, 0); });
        }

        /// <summary>A fresh game in the main menu, as after start-up.</summary>
        public void Reset()
        {
            Run(() =>
            {
                World.status.initialize();
                World.status.setRunning(false);
                World.machine.reInit();
                foreach (string turn in new[] { "millisPassed", "millisPassedOpen" }) Reflect.Set(World.machine, turn, 0);
                foreach (string turn in new[] { "rotation", "rotation2", "animation", "animation2" }) Reflect.Set(World.machine, turn, 0.0);
                MainMenu.highscoreShown = false;
                MainMenu.starten.setLabel("Spiel starten");
                Menu menu = (Menu)Reflect.Get(World, "mainmenu");
                while ((int)Reflect.Get(menu, "active") != 0) menu.selectionChange(Menu.UP);
            });
            // Takes up the time since the last frame, so that the next frames measure their own.
            Frames(2);
        }

        internal Box Box(int index)
        {
            return ((Box[])Reflect.Get(World.machine, "boxes"))[index];
        }

        public string Label(MenuEntry entry) { return (string)Reflect.Get(entry, "label"); }
    }

    [CollectionDefinition("game")]
    public class GameCollection : ICollectionFixture<Game> { }

    /// <summary>Reads and writes the private state that the player sees on screen.</summary>
    public static class Reflect
    {
        private const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        private static FieldInfo Field(Type type, string name)
        {
            for (; type != null; type = type.BaseType)
            {
                FieldInfo f = type.GetField(name, All);
                if (f != null) return f;
            }
            throw new MissingFieldException(name);
        }

        public static object Get(object o, string name) { return Field(o.GetType(), name).GetValue(o); }
        public static object Get(Type t, string name) { return Field(t, name).GetValue(null); }
        public static void Set(object o, string name, object value) { Field(o.GetType(), name).SetValue(o, value); }

        public static object Call(object o, string name, params object[] args)
        {
            try { return o.GetType().GetMethod(name, All).Invoke(o, args); }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }
    }
}
