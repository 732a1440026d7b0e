/*
 * Drives the game from text commands. The constructor registers the scene and prefab builders and
 * the server's finish-bonus hook. Start resets the engine and GameSparks state and loads a scene,
 * and Execute parses one command line, finds live components by reflection to act on, then runs
 * the frames for the settle time. Screen walks the live object tree, describes what each component
 * shows, collapses table cells to one line, and adds the board state and drawn labels. Screen
 * reads whatever state the last frames left, so commands and Screen are meant to alternate.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using GameSparks.Core;
using GameSparks.Server;
using Prinovio;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	/// Plays the engine's part: starts the game at its first scene, carries out the user's acts
	/// (press, click, type, tap, wait, photo), runs the frames after each, and prints the screen.
	public class Host
	{
		/// Game time that passes after each act before the screen is printed.
		public const float SettleSeconds = 0.5f;

		/// <summary>
		/// Pairs each GameManager bonus bit with the server's bonus type name, so FinishBonus can
		/// name a bonus that the single-game rules computed.
		/// </summary>
		static readonly Dictionary<int, string> BonusTypes = new Dictionary<int, string>
		{
			{ GameManager.GameBonus_DOUBLE_OUT, GameSparkInGameBonus.TYPE_DOUBLE_OUT },
			{ GameManager.GameBonus_TRIBLE_OUT, GameSparkInGameBonus.TYPE_TRIPLE_OUT },
			{ GameManager.GameBonus_MASTER_OUT, GameSparkInGameBonus.TYPE_MASTER_OUT },
			{ GameManager.GameBonus_STRIGHT, GameSparkInGameBonus.TYPE_STRAIGHT },
			{ GameManager.GameBonus_SINGLE_FLUSH, GameSparkInGameBonus.TYPE_SINGLE_FLUSH },
			{ GameManager.GameBonus_DOUBLE_FLUSH, GameSparkInGameBonus.TYPE_DOUBLE_FLUSH },
			{ GameManager.GameBonus_TRIBLE_FLUSH, GameSparkInGameBonus.TYPE_TRIPLE_FLUSH },
		};

		/// <summary>
		/// Static, so registration and the server hook happen once per process, however many Hosts
		/// are made.
		/// </summary>
		static bool _registered;

		public Host()
		{
			if (_registered) return;
			_registered = true;
			Scenes.Register();
			Prefabs.Register();
			GameSparksServer.FinishBonus = FinishBonus;
		}

		/// The versus game's finish bonus is the single game's rule, GameManager.BonusAtRound.
		static (string type, long value) FinishBonus(string[] types)
		{
			// Builds a throwaway rule object holding only round 0, whose fields carry the given
			// types, and asks it for that round's bonus, so versus scoring reuses the single
			// game's rule.
			GameManager rules = new GameManager { gameSet = new GameSet() };
			rules.gameSet.gameHistory[0] = new GameRound();
			// Each field gets the type string both as its id and as its type.
			for (int i = 0; i < types.Length; i++) rules.gameSet.gameHistory[0].fieldData[i] = new BoardField(types[i], 0, types[i]);
			GameBonus bonus = rules.BonusAtRound(0);
			// The type is the first table entry whose bit is set in the bitmask, or null when none
			// is; the value is passed on as the rules give it.
			return (BonusTypes.Where(b => (bonus.bounsBitmask & b.Key) != 0).Select(b => b.Value).FirstOrDefault(), bonus.value);
		}

		/// Starts the game afresh at its first scene, the menu, or at the scene named.
		public void Start(string scene = "MenuScene")
		{
			Engine.Reset();
			GS.Reset();
			Engine.LoadScene(scene);
			// Runs the first half second of frames, so the scene's scripts have started before the
			// first Screen is printed.
			Engine.Run(SettleSeconds);
		}

		/// Carries out one command; gives a note for the user when it cannot be done.
		public string Execute(string line)
		{
			// Splits into at most two parts, the command and the rest kept whole, so "type X.f
			// hello world" passes "X.f hello world" as one argument; a blank line gives no words.
			string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
			string note = null;
			float settle = SettleSeconds;
			try
			{
				// A blank line takes the empty case: no act, but the frames below still run, so it
				// works as a wait of SettleSeconds.
				switch (words.Length == 0 ? string.Empty : words[0])
				{
					case "": break;
					case "press": note = Press(Argument(words)); break;
					case "click": note = Click(Argument(words)); break;
					case "type": note = Type(Argument(words)); break;
					case "tap": note = Tap(Argument(words)); break;
					// Changes only how long the frames below run: "wait 3" runs three seconds
					// instead of half a second. A number that does not parse throws, and its
					// message becomes the note.
					case "wait": settle = float.Parse(Argument(words), System.Globalization.CultureInfo.InvariantCulture); break;
					case "photo": note = Photo(Argument(words)); break;
					default: note = "unknown command: " + words[0] + " (press, click, type, tap, wait, photo)"; break;
				}
			}
			catch (Exception e)
			{
				// Any failure of the act, such as a bad argument or a missing target, is returned
				// as the note instead of ending the program.
				note = e.Message;
			}
			// Frames run whether or not the act succeeded, so time advances by the settle time
			// after every line.
			Engine.Run(settle);
			return note;
		}

		static string Argument(string[] words)
		{
			// Reached only when a command is present, so words[0] exists; the exception ends up as
			// Execute's note.
			if (words.Length < 2) throw new ArgumentException(words[0] + " needs an argument");
			return words[1].Trim();
		}

		static IEnumerable<Component> Active(Type type)
		{
			return Engine.LiveObjects(false).SelectMany(g => g.GetComponents<Component>()).Where(type.IsInstanceOfType);
		}

		static Type ComponentType(string name)
		{
			// Searches the game's assembly and the engine's by short type name and takes the first
			// match that derives from Component.
			Type type = new[] { typeof(GameManager).Assembly, typeof(Engine).Assembly }.SelectMany(a => a.GetTypes())
				.FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
			if (type == null) throw new ArgumentException("no component type " + name);
			return type;
		}

		/// Type.Method: the newest active component of that type; Type[n].Method: the n-th in
		/// hierarchy order.
		static Component Target(string typeName, string index)
		{
			List<Component> found = Active(ComponentType(typeName)).ToList();
			if (found.Count == 0) throw new ArgumentException("no active " + typeName + " on the screen");
			// With no index, the component with the highest instance ID wins. With an index, the
			// list is read in the order Active yields, and an index past the end throws into the
			// note.
			return index.Length == 0 ? found.OrderBy(c => c.GetInstanceID()).Last() : found[int.Parse(index)];
		}

		static string Press(string argument)
		{
			// Groups: 1 is the type, 2 the optional bracketed index, 3 the method;
			// "ProfileUIScript[1].OnStat" gives ProfileUIScript, 1 and OnStat.
			Match m = Regex.Match(argument, @"^(\w+)(?:\[(\d+)\])?\.(\w+)$");
			if (!m.Success) return "press Type.Method or Type[n].Method";
			Component target = Target(m.Groups[1].Value, m.Groups[2].Value);
			MethodInfo method = target.GetType().GetMethod(m.Groups[3].Value, BindingFlags.Public | BindingFlags.Instance);
			if (method == null) return "no public method " + argument;
			// Each parameter gets its declared default, else null, which reflection passes as zero
			// for value types. An exception thrown by the method itself is logged, not returned,
			// so the command still counts as done.
			try { method.Invoke(target, method.GetParameters().Select(p => p.HasDefaultValue ? p.DefaultValue : null).ToArray()); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			return null;
		}

		static string Click(string name)
		{
			// Matches the object's name, which Build.Button sets to the method name; when several
			// match, the one with the highest instance ID is clicked.
			Button button = Active(typeof(Button)).Cast<Button>().Where(b => b.gameObject.name == name).OrderBy(b => b.GetInstanceID()).LastOrDefault();
			if (button == null) return "no active button " + name;
			button.onClick.Invoke();
			return null;
		}

		static string Type(string argument)
		{
			// Press's pattern plus optional text after a space; with no text, group 4 is empty and
			// the field is cleared.
			Match m = Regex.Match(argument, @"^(\w+)(?:\[(\d+)\])?\.(\w+)(?: (.*))?$");
			if (!m.Success) return "type Type.field text";
			Component target = Target(m.Groups[1].Value, m.Groups[2].Value);
			// GetField without flags finds only public fields; a missing field and a field that is
			// not an InputField give the same note.
			FieldInfo field = target.GetType().GetField(m.Groups[3].Value);
			if (!(field?.GetValue(target) is InputField input)) return "no input field " + m.Groups[3].Value;
			input.text = m.Groups[4].Value;
			return null;
		}

		static string Tap(string fieldId)
		{
			// When ids repeat, the last matching piece that Active yields is tapped.
			BoardPiece piece = Active(typeof(BoardPiece)).Cast<BoardPiece>().LastOrDefault(p => p.FieldData != null && p.FieldData.id == fieldId);
			if (piece == null) return "no field " + fieldId + " on the board";
			Vector3 world = piece.transform.position;
			// Maps world units to pixels at 100 per unit from the screen centre: a piece at world
			// (0, 1.5) on a 1080 by 1920 screen is tapped at (540, 1110). The halving is integer
			// division.
			Engine.Tap(piece.gameObject, new Vector2(UnityEngine.Screen.width / 2 + world.x * 100, UnityEngine.Screen.height / 2 + world.y * 100));
			return null;
		}

		/// The phone's photo picker hands the picture to the native interface, as its plug-in does.
		static string Photo(string file)
		{
			GameObject receiver = GameObject.Find("SLUnityNativeInterface");
			if (receiver == null) return "nothing is waiting for a photo";
			// The whole file goes as Base64 text in the message; a missing file throws and its
			// message becomes the note.
			receiver.SendMessage("SULPluginCallbackOnImagePathReceived", Convert.ToBase64String(File.ReadAllBytes(file)));
			return null;
		}

		// ---- the screen ----

		static bool IsButtonLabel(Text text)
		{
			// Only a child named "Text" under a Button counts, which is the label Build.Button and
			// Build.Fill create, so Describe shows it once, on the button's line, and not again as
			// a text.
			return text.transform.parent != null && text.transform.parent.GetComponent<Button>() != null && text.gameObject.name == "Text";
		}

		/// What a component shows: a text, a button with its label, an input field, a visible picture
		/// (name and size), or a pager's page; else null.
		static string Describe(Component c)
		{
			// The checks run in order and the first match wins.
			if (c is Button button && button.enabled)
			{
				Text label = c.GetComponentInChildren<Text>();
				return "[button]" + (label == null ? string.Empty : " " + label.text);
			}
			if (c is Text text && text.enabled && text.text.Length > 0 && !IsButtonLabel(text))
				return ": " + text.text.Replace("\n", " | ").TrimEnd(' ', '|');
			if (c is InputField input) return "[input] " + input.text;
			// A disabled image, or one with zero alpha, counts as hidden; an override sprite is
			// shown in place of the base sprite.
			Sprite sprite = c is Image image && image.enabled && image.color.a > 0 ? image.overrideSprite ?? image.sprite : null;
			if (sprite != null) return string.Format("<{0} {1}x{2}>", sprite.name ?? "picture", sprite.rect.width, sprite.rect.height);
			if (c is VSIngameEmojiScript emoji && emoji.show) return "[flying from " + emoji.fromPos + " at " + emoji.image.transform.position + "]";
			if (c is RawImage raw && raw.texture != null) return string.Format("<{0} {1}x{2}>", raw.texture.name, raw.texture.width, raw.texture.height);
			if (c is ParticleSystem particles && (particles.isPlaying || particles.particleCount > 0))
				return string.Format("[particles at {0}{1}, {2} emitted]", c.transform.position, particles.isPlaying ? " playing" : string.Empty, particles.particleCount);
			if (c is ScrollRect scroll && (scroll.horizontalNormalizedPosition != 0 || scroll.verticalNormalizedPosition != 0))
				return string.Format(System.Globalization.CultureInfo.InvariantCulture, "[scrolled to x={0:0.00} y={1:0.00}]", scroll.horizontalNormalizedPosition, scroll.verticalNormalizedPosition);
			// Pages are the children of the pager's scroll content and index counts from zero, so
			// index 1 with two pages prints "[page 2 of 2]".
			if (c is PagingScript paging) return string.Format("[page {0} of {1}]", paging.index + 1, paging.GetComponent<ScrollRect>().content.childCount);
			return null;
		}

		/// Every active non-empty text, every active button, every active picture (name and size),
		/// each with the path of its object, a table's row on one line; the board's state; the
		/// labels drawn this frame.
		public string Screen()
		{
			StringBuilder screen = new StringBuilder();
			screen.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "--- {0} at {1:0.0} s ---", Engine.ActiveScene, Time.time));
			foreach (GameObject root in Engine.LiveObjects(false).Where(g => g.transform.parent == null))
				foreach (string line in Lines(root, root.name)) screen.AppendLine(line);
			List<BoardPiece> pieces = Engine.LiveObjects(true).SelectMany(g => g.GetComponents<BoardPiece>())
				.Where(p => p.FieldData != null && p.transform.parent.gameObject.activeInHierarchy).ToList();
			if (pieces.Count > 0)
			{
				// A piece counts as selected only while its own object is active; it counts as
				// broken when its own object is inactive but its area is shown.
				screen.AppendLine("board: selected " + string.Join(" ", pieces.Where(p => p.IsSelected && p.gameObject.activeSelf).Select(p => p.FieldData.id))
					+ "; broken " + string.Join(" ", pieces.Where(p => !p.gameObject.activeSelf).Select(p => p.FieldData.id)));
				foreach (BonusFishScript fish in Active(typeof(BonusFishScript)).Cast<BonusFishScript>())
					screen.AppendLine(string.Format("board: {0} at {1}", fish.FishData == null ? fish.name : fish.FishData.id, fish.Position));
			}
			foreach (string label in GUI.labels) screen.AppendLine("label: " + label.Replace("\n", " | "));
			return screen.ToString();
		}

		static IEnumerable<string> Lines(GameObject go, string path)
		{
			// A table cell becomes one line. Its subtree is listed again with an empty path, which
			// the Length check keeps from matching the cell twice, and each line loses its leading
			// slashes, colons and spaces before the lines are joined with " | ". A cell at
			// Canvas/Cell whose child Name shows "Bob" prints "Canvas/Cell: Name: Bob".
			if (path.Length > 0 && go.GetComponent<TableViewCell>() != null)
			{
				yield return path + ": " + string.Join(" | ", Lines(go, string.Empty).Select(l => l.TrimStart('/', ':', ' ')));
				yield break;
			}
			foreach (string shown in go.GetComponents<Component>().Select(Describe).Where(d => d != null))
				yield return path + (shown.StartsWith(":") ? shown : " " + shown);
			// The walk enters only children that are active themselves, so an inactive object
			// hides its whole subtree.
			foreach (Transform child in go.transform)
				if (child.gameObject.activeSelf)
					foreach (string line in Lines(child.gameObject, path + "/" + child.name)) yield return line;
		}
	}
}
