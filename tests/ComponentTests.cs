/*
 * Builds single components on small scenes through the host's Engine and Village helpers, drives
 * them by setting Input state and stepping frames, and reads back the results from transforms,
 * captured console output, audio sources, materials and private fields. Scene creates a node named
 * after the type, adds the component and sets its fields by name. Frames steps the engine, and
 * Call reaches non-public methods by reflection. Tests that capture output with Console.SetOut
 * change it for the whole process, so they rely on the assembly's disabled parallelization.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Host;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>Components that a scene holds or a button calls, each on a small scene of its own.</summary>
    public class ComponentTests
    {
        /// <summary>
        /// Fields come as alternating name and value pairs, so an odd count throws
        /// IndexOutOfRangeException on the last name. Values are set right after AddComponent, and
        /// the object is not activated here, so callers can attach more components before calling
        /// SetActive themselves.
        /// </summary>
        static T Scene<T>(params object[] fields) where T : Component
        {
            Engine.Reset(1);
            var go = Village.Node(typeof(T).Name, null);
            var component = go.AddComponent<T>();
            for (int i = 0; i < fields.Length; i += 2)
                Village.Set(component, (string)fields[i], fields[i + 1]);
            return component;
        }

        static void Frames(int n)
        {
            for (int i = 0; i < n; i++)
                Engine.Frame();
        }

        /// <summary>
        /// Only non-public instance methods without parameters are found. For a public or unknown
        /// name, GetMethod returns null and Invoke then throws NullReferenceException.
        /// </summary>
        static void Call(object target, string method)
        {
            target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, null);
        }

        [Fact]
        public void CameraPannerMovesWithTheAxesAndTheWheel()
        {
            var panner = Scene<CameraPanner>();
            panner.gameObject.SetActive(true);
            // D is held for 30 frames and released before the wheel frame, so that last step moves
            // the panner only through the wheel. Thirty frames of D give x 5, and one frame with a
            // wheel delta of 2 gives y -2, so the wheel moves y against the scroll direction.
            Input.held.Add(KeyCode.D);
            Frames(30);
            Input.held.Clear();
            Input.mouseScrollDelta = new Vector2(0, 2);
            Frames(1);
            Assert.Equal(5, panner.transform.position.x, 2);
            Assert.Equal(-2, panner.transform.position.y, 2);
        }

        [Fact]
        public void NameGeneratorPrintsFiftyNamesWithCausesOfDeath()
        {
            var output = new StringWriter();
            Console.SetOut(output);
            Scene<NameGenerator>("firstName", new[] { "Ada", "Bo" }, "surname", new[] { "Smith" }, "causeOfDeath", new[] { "plague", "cough" })
                .gameObject.SetActive(true);
            Frames(1);
            // Dropping empty entries keeps the trailing newline from counting as a 51st line. Two
            // first names, one surname and two causes allow four distinct lines, and more than two
            // distinct lines means the choices actually vary.
            var lines = output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(50, lines.Length);
            Assert.All(lines, l => Assert.Matches("^(Ada|Bo) Smith (plague|cough)$", l));
            Assert.True(lines.Distinct().Count() > 2);
        }

        [Fact]
        public void OpenLinkOpensItsLink()
        {
            var output = new StringWriter();
            Console.SetOut(output);
            Scene<OpenURL>("link", "https://example.org/plague").OpenLink();
            Assert.Equal("OpenURL https://example.org/plague", output.ToString().Trim());
        }

        [Fact]
        public void SoundControllerPlaysEachClipAtItsVolume()
        {
            var clips = new[] { "click", "infect", "physical", "behavioural" }.Select(n => new AudioClip(n)).ToArray();
            var sounds = Scene<UISoundController>("clickClip", clips[0], "infectClip", clips[1], "physicalUpgradeClip", clips[2], "behaviouralUpgradeClip", clips[3],
                "clickVolume", 0.1f, "infectVolume", 0.2f, "upgradeVolume", 0.3f);
            // Physical and behavioural upgrades share upgradeVolume, so the expected volumes
            // repeat 0.3. lastOneShot and lastVolumeScale hold only the latest call on this
            // source, so each Play method is checked right after it is called.
            var source = sounds.gameObject.AddComponent<AudioSource>();
            sounds.gameObject.SetActive(true);
            Frames(1);
            var played = new List<Action> { sounds.PlayClickSound, sounds.PlayInfectSound, sounds.PlayPhysicalSound, sounds.PlayBehaviouralSound };
            var volumes = new[] { 0.1f, 0.2f, 0.3f, 0.3f };
            for (int i = 0; i < 4; i++)
            {
                played[i]();
                Assert.Same(clips[i], source.lastOneShot);
                Assert.Equal(volumes[i], source.lastVolumeScale);
            }
        }

        [Fact]
        public void WheelSpinsWithTheArrowsAndShowsItsMotion()
        {
            var wheel = Scene<ExampleWheelController>();
            var body = wheel.gameObject.AddComponent<Rigidbody>();
            wheel.acceleration = 30;
            wheel.motionVectorRenderer = Village.Node("Blur", wheel.transform).AddComponent<Renderer>();
            wheel.motionVectorRenderer.sharedMaterial = new Material(new Shader());
            wheel.gameObject.SetActive(true);
            int motion = Shader.PropertyToID("_MotionAmount");

            // With acceleration 30, holding Up lowers angular velocity x by 1 per frame here.
            // Seven frames give -7 and a motion amount of 0.07, one hundredth of the speed. After
            // 120 more frames the speed is capped at -100 and the motion amount at 0.25, and 30
            // frames of Down then bring it back to -70.
            Input.held.Add(KeyCode.UpArrow);
            Frames(7);
            Assert.Equal(-7, body.angularVelocity.x, 1);
            Assert.Equal(0.07f, wheel.motionVectorRenderer.material.GetFloat(motion), 2);
            Frames(120);
            Assert.Equal(-100, body.angularVelocity.x, 1);
            Assert.Equal(0.25f, wheel.motionVectorRenderer.material.GetFloat(motion));
            Input.held.Clear();
            Input.held.Add(KeyCode.DownArrow);
            Frames(30);
            Assert.Equal(-70, body.angularVelocity.x, 1);
        }

        [Fact]
        public void MainMenuControllerBuildsAHiddenMenuThatLogsStartAndDeath()
        {
            var output = new StringWriter();
            Console.SetOut(output);
            Engine.Reset(1);
            Village.Setup();
            var controller = Village.Node("Menu", null).AddComponent<MainMenuController>();
            controller.gameObject.SetActive(true);
            Frames(1);
            // FindObjectsOfType skips inactive objects, so an empty result after a frame means the
            // controller built its MainMenuCanvas hidden.
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<MainMenuCanvas>());

            var menu = (MainMenuUI)controller.GetType().GetField("mainMenuUi", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(controller);
            menu.Show();
            UnityEngine.Object.FindObjectsOfType<Button>().Single(b => b.name == "newGameButton").onClick.Invoke();
            Assert.Equal("START", output.ToString().Trim());
            // Destroy takes effect at the end of the frame, so "DED" is printed, after "START",
            // only once the next frame has run.
            UnityEngine.Object.Destroy(UnityEngine.Object.FindObjectsOfType<MainMenuCanvas>().Single().gameObject);
            Frames(1);
            Assert.Equal("START\nDED", output.ToString().Trim());
        }

        [Fact]
        public void MaterialFactoryMakesOneMaterialPerShaderAndDisposesThem()
        {
            Engine.Reset(1);
            Shader.names.Add("Hidden/Post FX/Uber Shader");
            var factory = new MaterialFactory();
            var material = factory.Get("Hidden/Post FX/Uber Shader");
            // The shader "Hidden/Post FX/Uber Shader" yields a material named "PostFX - Uber
            // Shader". A second Get with the same name returns the same instance, and a name
            // missing from Shader.names throws ArgumentException with the name in its message.
            Assert.Equal("PostFX - Uber Shader", material.name);
            Assert.Same(material, factory.Get("Hidden/Post FX/Uber Shader"));
            Assert.Equal("Shader not found (Missing)", Assert.Throws<ArgumentException>(() => factory.Get("Missing")).Message);

            // After Dispose and one frame, the old material compares false as a destroyed Unity
            // object, and the next Get builds a new one, so Dispose also empties the cache.
            factory.Dispose();
            Frames(1);
            Assert.False(material);
            Assert.NotSame(material, factory.Get("Hidden/Post FX/Uber Shader"));
        }

        static AgentSleepStation Home(string name, float scale)
        {
            var home = Village.Node(name, null).AddComponent<AgentSleepStation>();
            home.transform.localScale = Vector3.one * scale;
            Village.Set(home, "id", "Home");
            Village.Set(home, "additionalEnterancePoints", new Transform[0]);
            Village.Set(home, "enterancePoint", home.transform);
            return home;
        }

        [Fact]
        public void EditorCommandsCopyEntrancesCleanLinksAndPickAHome()
        {
            Engine.Reset(1);
            var first = Home("House 1", 2);
            var oldEntrance = Village.Node("Door", first.transform, 2, 0, 4).transform;
            Village.Set(first, "enterancePoint", oldEntrance);
            var second = Home("House 2", 3);
            var barn = Home("Barn", 1);
            foreach (var s in new[] { first, second, barn })
                s.gameObject.SetActive(true);

            // The private command on the first house destroys its Door and gives it an "Enterance"
            // child at the door's local (2, 0, 4). The second house, scaled 3 instead of 2, gets
            // (3, 0, 6), the same position scaled by 3/2, while the Barn gets no entrance.
            Call(first, "CheatyMcCheatFace");
            Assert.False(oldEntrance);
            Assert.Equal(new Vector3(2, 0, 4).ToString(), first.transform.Find("Enterance").localPosition.ToString());
            Assert.Equal(new Vector3(3, 0, 6).ToString(), second.transform.Find("Enterance").localPosition.ToString());
            Assert.Null(barn.transform.Find("Enterance"));

            var node = Village.Node("Node", null).AddComponent<Pathnode>();
            var links = typeof(Pathnode).GetField("m_AdjacentNodes", BindingFlags.Instance | BindingFlags.NonPublic);
            // The link list holds a null and the node itself before activation, and another null
            // is added afterwards. CheckAll must therefore drop the nulls from both moments and
            // keep the self-link.
            links.SetValue(node, new List<Pathnode> { null, node });
            node.gameObject.SetActive(true);
            ((List<Pathnode>)links.GetValue(node)).Add(null);
            Call(node, "CheckAll");
            Assert.Equal(new[] { node }, (List<Pathnode>)links.GetValue(node));

            var agent = Village.Node("Agent", null).AddComponent<AgentBehaviour>();
            // Reset on a new agent is expected to choose one of the three "Home" stations as its
            // home.
            Call(agent, "Reset");
            Assert.Contains(agent.home, new[] { first, second, barn });
        }
    }
}
