// Unity's part for the game's scripts: the scenes the code names, the script execution order of
// the project settings, the frame step and the player's input as typed lines. Program and the
// tests drive the game through this class alike.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
	public static class GameHost
	{
		/// <summary>Game time of one frame.</summary>
		public static float frameTime = 1f / 30f;
		/// <summary>Also show Debug.Log lines (errors and warnings always show).</summary>
		public static bool showLog;
		static readonly StringBuilder output = new StringBuilder();
		static int reported;
		static readonly CultureInfo inv = CultureInfo.InvariantCulture;

		/// <summary>Registers every scene the code names and the script execution order.</summary>
		public static void RegisterScenes()
		{
			PlayerLoop.RegisterScene("Loading", LoadingScene.Setup);
			PlayerLoop.RegisterScene("House_01", ShopScene.Setup);
			PlayerLoop.RegisterScene("MaterialGenerator", MaterialGeneratorScene.Setup);
			PlayerLoop.RegisterScene("DressDesigner", DressDesignerScene.Setup);
			// CameraManager.Awake fills the SC slots other Awakes read; wall cells, walls and rooms
			// are read in that order (WallInspector.cs:20, RoomInspector.cs:24).
			var order = PlayerLoop.executionOrder;
			order["CameraManager"] = -100;
			order["MaterialGenerator"] = -100;
			order["WallCellInspector"] = -30;
			order["WallInspector"] = -20;
			order["RoomInspector"] = -10;
			// HouseManager.Start loads the shop (Parser) into managers whose own Start must have run.
			order["HouseManager"] = 10;
		}

		/// <summary>Starts from nothing and loads the scene; saveDir is persistentDataPath, dataDir
		/// the folder holding Resources/.</summary>
		public static string Start(string scene, string saveDir = null, string dataDir = null)
		{
			PlayerLoop.Reset();
			Input.Reset();
			if (saveDir != null) Application.persistentDataPath = Path.GetFullPath(saveDir);
			if (dataDir != null) Application.dataPath = Path.GetFullPath(dataDir);
			ResetStatics();
			Directory.CreateDirectory(Application.persistentDataPath);
			Debug.sink = (t, m) => { if (t == LogType.Error || t == LogType.Warning || showLog && t == LogType.Log) output.AppendLine("[" + t + "] " + m); };
			RegisterScenes();
			reported = 0;
			PlayerLoop.LoadSceneNow(scene);
			return Flush();
		}

		/// <summary>The game's static fields as a new process has them (SC, GlobalVariables, the
		/// singletons, counters), so a start in the same process begins as the program's start does.</summary>
		static void ResetStatics()
		{
			if (initialStatics == null)
				initialStatics = typeof(GlobalVariables).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition && !t.Name.Contains("<"))
					.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					.Where(f => !f.IsLiteral && !f.IsInitOnly).ToDictionary(f => f, f => Copy(f.GetValue(null)));
			foreach (var kv in initialStatics) kv.Key.SetValue(null, Copy(kv.Value));
		}
		static Dictionary<FieldInfo, object> initialStatics;
		static object Copy(object v)
		{
			if (v is Array a) return a.Clone();
			if (v is System.Collections.ICollection) return Activator.CreateInstance(v.GetType(), v);
			return v;
		}

		/// <summary>Runs one frame with the input set for it, then clears the one-frame input.</summary>
		public static void Step()
		{
			PlayerLoop.Step(frameTime);
			Input.EndFrame();
			ReportExceptions();
		}

		static readonly Dictionary<string, int> seen = new Dictionary<string, int>();
		/// <summary>Prints each new exception once per command, then how often it repeated.</summary>
		static void ReportExceptions()
		{
			while (reported < PlayerLoop.exceptions.Count)
			{
				string[] lines = PlayerLoop.exceptions[reported++].ToString().Split('\n');
				string text = string.Join("\n  ", lines.Take(4).Select(l => l.TrimEnd()));
				if (seen.ContainsKey(text)) { seen[text]++; continue; }
				seen[text] = 1;
				output.AppendLine("EXCEPTION " + text);
			}
		}

		public static void Wait(int frames) { for (int i = 0; i < frames; i++) Step(); }
		public static void WaitSeconds(float seconds) { float end = Time.time + seconds; while (Time.time < end - 1e-4f) Step(); }

		static string Flush()
		{
			ReportExceptions();
			foreach (var kv in seen.Where(kv => kv.Value > 1)) output.AppendLine("(the exception at " + kv.Key.Split('\n')[1].Trim() + " repeated " + kv.Value + " times)");
			seen.Clear();
			string s = output.ToString(); output.Clear(); return s;
		}

		/// <summary>Runs one typed line (see README) and returns what it printed.</summary>
		public static string RunCommand(string line)
		{
			// Words split at blanks, up to a " #" comment; "double quotes" keep a path with blanks (an
			// order's name) in one.
			string[] a = Regex.Matches(Regex.Replace(line, "\\s#.*", ""), "\"[^\"]*\"|\\S+").Select(w => w.Value.Trim('"')).ToArray();
			if (a.Length == 0 || a[0].StartsWith("#")) return "";
			try
			{
				switch (a[0])
				{
					case "tap":
						Vector2 p = a.Length == 2 ? ScreenPointOf(a[1]) : new Vector2(F(a[1]), F(a[2]));
						Mouse(p, true, true, false); Step();
						Mouse(p, false, false, true); Step();
						break;
					case "drag":
						Vector2 from = new Vector2(F(a[1]), F(a[2])), to = new Vector2(F(a[3]), F(a[4]));
						int n = a.Length > 5 ? int.Parse(a[5]) : 10;
						Mouse(from, true, true, false); Step();
						for (int i = 1; i <= n; i++) { Mouse(Vector2.Lerp(from, to, i / (float)n), true, false, false); Step(); }
						Mouse(to, false, false, true); Step();
						break;
					case "touch2":
						// Two fingers from (a, b) to (a2, b2): a pinch or a twist.
						Vector2 a0 = new Vector2(F(a[1]), F(a[2])), b0 = new Vector2(F(a[3]), F(a[4])), a1 = new Vector2(F(a[5]), F(a[6])), b1 = new Vector2(F(a[7]), F(a[8]));
						int m = a.Length > 9 ? int.Parse(a[9]) : 10;
						for (int i = 0; i <= m; i++)
						{
							float f0 = Math.Max(0, i - 1) / (float)m, f1 = i / (float)m;
							TouchPhase ph = i == 0 ? TouchPhase.Began : i == m ? TouchPhase.Ended : TouchPhase.Moved;
							Input.touches.Clear();
							Input.touches.Add(new Touch { fingerId = 0, position = Vector2.Lerp(a0, a1, f1), deltaPosition = Vector2.Lerp(a0, a1, f1) - Vector2.Lerp(a0, a1, f0), phase = ph });
							Input.touches.Add(new Touch { fingerId = 1, position = Vector2.Lerp(b0, b1, f1), deltaPosition = Vector2.Lerp(b0, b1, f1) - Vector2.Lerp(b0, b1, f0), phase = ph });
							Step();
						}
						Input.touches.Clear(); Step();
						break;
					case "press": output.AppendLine(Press(a[1], a[2], a[3], a.Skip(4).ToArray())); Step(); break;
					case "key":
						var k = (KeyCode)Enum.Parse(typeof(KeyCode), a[1]);
						Input.keysDown.Add(k); Input.keysHeld.Add(k); Step();
						Input.keysHeld.Remove(k); Input.keysUp.Add(k); Step();
						break;
					case "wait":
						if (a.Length < 2) Step();
						else if (a[1].EndsWith("s")) WaitSeconds(F(a[1].TrimEnd('s')));
						else Wait(int.Parse(a[1]));
						break;
					case "state": output.Append(State()); break;
					case "tree": output.Append(Tree(a.Length > 1 ? Find(a[1]).transform : null, a.Length > 2 ? int.Parse(a[2]) : 2)); break;
					case "screen": Vector2 sp = ScreenPointOf(a[1]); output.AppendLine(sp.x.ToString("0", inv) + " " + sp.y.ToString("0", inv)); break;
					case "scene": PlayerLoop.LoadSceneNow(a[1]); Step(); break;
					case "quit": PlayerLoop.Quit(); output.AppendLine("quit: OnApplicationQuit sent"); break;
					default: output.AppendLine("unknown command: " + a[0]); break;
				}
			}
			catch (Exception e) when (!(e is OutOfMemoryException))
			{
				Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
				output.AppendLine("error: " + (inner is ArgumentException ? inner.Message : string.Join("\n  ", inner.ToString().Split('\n').Take(4).Select(l => l.TrimEnd()))));
			}
			return Flush();
		}

		static float F(string s) { return float.Parse(s, inv); }

		static void Mouse(Vector2 p, bool held, bool down, bool up)
		{
			Input.mousePosition = new Vector3(p.x, p.y, 0f);
			Input.mouseHeld[0] = held; Input.mouseDown[0] = down; Input.mouseUp[0] = up;
		}

		/// <summary>An object by path from a scene root, inactive objects included.</summary>
		public static GameObject Find(string path)
		{
			string[] parts = path.Trim('/').Split(new[] { '/' }, 2);
			foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects().Concat(UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.root.gameObject)).Distinct())
			{
				if (root.name != parts[0]) continue;
				Transform t = parts.Length == 1 ? root.transform : root.transform.Find(parts[1]);
				if (t != null) return t.gameObject;
			}
			throw new ArgumentException("no object " + path);
		}

		/// <summary>Where an object is on screen: a UI object's position, or a world object (its collider's
		/// centre, what a tap on it hits) seen by the main camera.</summary>
		static Vector2 ScreenPointOf(string path)
		{
			Transform t = Find(path).transform;
			if (t is RectTransform) return new Vector2(t.position.x, t.position.y);
			Collider c = t.GetComponent<Collider>();
			// The shop's main camera, else (the Dress Designer) the camera that renders the object's layer.
			Camera cam = SC.cameraManager != null ? SC.cameraManager.mainCamera : UnityEngine.Object.FindObjectsOfType<Camera>()
				.Where(k => k.enabled && (k.cullingMask & (1 << t.gameObject.layer)) != 0).OrderBy(k => k.cullingMask == -1).First();
			Vector3 s = cam.WorldToScreenPoint(c != null ? c.bounds.center : t.position);
			return new Vector2(s.x, s.y);
		}

		/// <summary>What a UI Button's OnClick does: calls the method of the component on the object with
		/// the argument converted to the parameter's type. A click ends with the mouse-up, and the
		/// method runs then: it sees Input.GetMouseButtonUp(0).</summary>
		static string Press(string path, string component, string method, string[] args)
		{
			GameObject go = Find(path);
			Component c = go.GetComponent(component);
			if (c == null) throw new ArgumentException(path + " has no " + component);
			MethodInfo m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
			if (m == null) throw new ArgumentException(component + " has no method " + method + " taking " + args.Length + " argument(s)");
			object[] values = m.GetParameters().Select((pi, i) => Convert(args[i], pi.ParameterType)).ToArray();
			bool held = Input.mouseHeld[0], up = Input.mouseUp[0];
			Input.mouseHeld[0] = false; Input.mouseUp[0] = true;
			object r;
			try { r = m.Invoke(c, values); }
			finally { Input.mouseHeld[0] = held; Input.mouseUp[0] = up; }
			return r == null || m.ReturnType == typeof(void) ? "" : "returned " + r;
		}

		static object Convert(string s, Type t)
		{
			if (t == typeof(string)) return s;
			if (t.IsEnum) return Enum.Parse(t, s);
			if (t == typeof(GameObject)) return Find(s);
			if (typeof(Component).IsAssignableFrom(t)) return Find(s).GetComponent(t);
			return System.Convert.ChangeType(s, t, inv);
		}

		static string State()
		{
			var sb = new StringBuilder();
			sb.AppendLine("scene " + SceneManager.GetActiveScene().name + ", frame " + Time.frameCount + ", time " + Time.time.ToString("0.0", inv) + "s");
			if (SceneManager.GetActiveScene().name != "House_01" || SC.questManager == null) return sb.ToString();
			sb.AppendLine("coins " + MoneyManager.Instance.Money + ", gems " + GemsManager.Instance.Gems + ", level " + ExperienceManager.Instance.Level + ", experience " + ExperienceManager.Instance.Experience);
			sb.AppendLine("tutorial " + SC.tutorialManager.ReturnCurrentState() + ", camera " + (SC.cameraManager.finishStartLerpingPos ? "in place" : "flying in") + ", menus open: "
				+ string.Join(" ", UnityEngine.Object.FindObjectsOfType<Menu>().Where(m => m.IsOpen).Select(m => m.name)));
			foreach (Quest q in SC.questManager.listOfActiveQuests ?? new List<Quest>())
				sb.AppendLine("quest " + q.id + " \"" + q.name + "\"" + (q.finished ? " finished" : "") + ": " + string.Join("; ", q.listOfSubQuests.Select(s => s.typeOfQuest + " " + s.countToBuyOrderLearn + " " + s.nameOfItem + (s.finished ? " (done)" : ""))));
			if (GlobalVariables.house != null && GlobalVariables.house.listOfFloors != null)
				foreach (Floor f in GlobalVariables.house.listOfFloors)
					foreach (ElementObject e in f.listOfElements.Concat(f.listOfWallElements))
					{
						Vector3 pos = e.refToModel != null ? e.refToModel.transform.position : Vector3.zero;
						string extra = e.refToRackManager != null && e.refToRackManager.currentOrder != null ? ", " + e.refToRackManager.countOfClothes + " x " + e.refToRackManager.currentOrder.nameOfOrder : "";
						extra += e.cashRegister ? ", cash " + e.amountOfCash : "";
						sb.AppendLine("element " + (e.refToModel != null ? e.refToModel.name : e.name) + " (" + e.category + " " + e.XML_ID + ") at " + pos.x.ToString("0", inv) + "," + pos.z.ToString("0", inv) + (e.finishCreation ? "" : " building") + extra);
					}
			StorageManager st = SC.storageManager;
			foreach (ClothesOrder o in st.listOfOrderedClothesInStorage ?? new List<ClothesOrder>())
				sb.AppendLine("storage ordered " + o.category + " " + o.XML_ID + " \"" + o.nameOfOrder + "\" x" + o.numberOfClothes + (o.arrived ? " arrived" : " on its way"));
			foreach (ClothesOrder o in st.listOfLearningClothesInStorage ?? new List<ClothesOrder>())
				sb.AppendLine("storage designing " + o.category + " " + o.XML_ID + " \"" + o.nameOfOrder + "\"" + (o.learned ? " learned" : ""));
			if (SC.customersManger != null) sb.AppendLine("customers " + SC.customersManger.createdCustomers.Count(c => c != null));
			return sb.ToString();
		}

		static string Tree(Transform root, int depth)
		{
			var sb = new StringBuilder();
			IEnumerable<Transform> start = root != null ? new[] { root } : SceneManager.GetActiveScene().GetRootGameObjects().Select(g => g.transform);
			foreach (Transform t in start) TreeLine(sb, t, 0, depth);
			return sb.ToString();
		}
		static void TreeLine(StringBuilder sb, Transform t, int level, int depth)
		{
			var comps = t.gameObject.GetComponents<Component>().Where(c => !(c is Transform)).Select(c => c.GetType().Name);
			sb.AppendLine(new string(' ', level * 2) + t.name + (t.gameObject.activeSelf ? "" : " (inactive)") + " [" + string.Join(",", comps) + "]");
			if (level < depth) foreach (Transform c in t) TreeLine(sb, c, level + 1, depth);
		}
	}
}
