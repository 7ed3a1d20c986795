// Stand-in for Unity's immediate-mode GUI: nothing is drawn; each call of a frame is recorded with
// its rect mapped through GUI.matrix to screen pixels, and a Button or slider answers a click (or
// tap) that was pressed and released inside its rect.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }
	public enum TextAnchor { UpperLeft, MiddleCenter }
	public enum FontStyle { Normal, Bold }

	public class RectOffset
	{
		public int top, bottom, left, right;
	}

	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public RectOffset border = new RectOffset();
		public int fontSize;
		public TextAnchor alignment;
		public FontStyle fontStyle;
	}

	public class GUISkin : Object
	{
		// Every skin made, newest last, so a custom style's index can be shown.
		internal static readonly List<GUISkin> made = new List<GUISkin>();
		public GUISkin() { made.Add(this); }
		public GUIStyle label = new GUIStyle();
		public GUIStyle horizontalSlider = new GUIStyle();
		public GUIStyle horizontalSliderThumb = new GUIStyle();
		public GUIStyle[] customStyles = new GUIStyle[0];
	}

	public class Event
	{
		public static Event current { get { return new Event(); } }
		// The mouse's, or the first touch's, position in GUI coordinates.
		public Vector2 mousePosition
		{
			get { Vector2 p = Input.pointer; return GUIUtility.ScreenToGUIPoint(new Vector2(p.x, Screen.height - p.y)); }
		}
	}

	public static class GUIUtility
	{
		public static Vector2 ScreenToGUIPoint(Vector2 p) { return GUI.Unmap(p); }
	}

	public static class GUI
	{
		public struct Call
		{
			public string kind, text, texture;
			public Rect screen;
			public int style;
			public override string ToString()
			{
				return kind + " " + screen + (text == null ? "" : " \"" + text + "\"") + (style >= 0 ? " style " + style : "")
					+ (texture == null ? "" : " texture " + texture);
			}
		}

		// The calls of the last frame, for the player's "show".
		public static List<Call> calls = new List<Call>();
		private static GUISkin m_Skin, builtIn;
		// Unset, it is the built-in skin, as in Unity.
		public static GUISkin skin
		{
			get { return m_Skin ?? (builtIn ?? (builtIn = new GUISkin())); }
			set { m_Skin = value; }
		}
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static int depth;
		private static readonly Stack<Vector2> offsets = new Stack<Vector2>();
		private static bool used;

		internal static void BeginFrame()
		{
			calls = new List<Call>();
			offsets.Clear();
			used = false;
		}

		// Each OnGUI starts with the built-in skin and no matrix.
		internal static void BeginCall()
		{
			m_Skin = null;
			matrix = Matrix4x4.identity;
			offsets.Clear();
		}

		private static Vector2 Offset() { return offsets.Count > 0 ? offsets.Peek() : Vector2.zero; }

		private static Rect Map(Rect r)
		{
			Vector2 o = Offset();
			Vector3 a = matrix.MultiplyPoint(new Vector3(r.x + o.x, r.y + o.y, 0));
			Vector3 b = matrix.MultiplyPoint(new Vector3(r.xMax + o.x, r.yMax + o.y, 0));
			return new Rect(System.Math.Min(a.x, b.x), System.Math.Min(a.y, b.y), System.Math.Abs(b.x - a.x), System.Math.Abs(b.y - a.y));
		}

		internal static Vector2 Unmap(Vector2 p)
		{
			Vector3 o = matrix.MultiplyPoint(Vector3.zero), x = matrix.MultiplyPoint(new Vector3(1, 0, 0)) - o, y = matrix.MultiplyPoint(Vector3.up) - o;
			float det = x.x * y.y - x.y * y.x;
			if (det == 0) return p;
			float dx = p.x - o.x, dy = p.y - o.y;
			return new Vector2((dx * y.y - dy * y.x) / det, (x.x * dy - x.y * dx) / det);
		}

		private static Rect Record(string kind, Rect r, string text, GUIStyle style, Texture texture)
		{
			Rect screen = Map(r);
			int index = -1;
			for (int i = GUISkin.made.Count - 1; i >= 0 && index < 0 && style != null; i--) index = System.Array.IndexOf(GUISkin.made[i].customStyles, style);
			calls.Add(new Call { kind = kind, screen = screen, text = text, style = index, texture = texture == null ? null : texture.name });
			return screen;
		}

		// A click or tap that was pressed and released inside the rect, not yet taken by an earlier control.
		private static bool Clicked(Rect screen, out Vector2 at)
		{
			Vector2 down, up;
			at = Vector2.zero;
			if (used || !Input.Released(out down, out up)) return false;
			down.y = Screen.height - down.y;
			up.y = Screen.height - up.y;
			if (!screen.Contains(down) || !screen.Contains(up)) return false;
			used = true;
			at = up;
			return true;
		}

		public static void Box(Rect r, string text) { Record("Box", r, text, null, null); }
		public static void Box(Rect r, string text, GUIStyle style) { Record("Box", r, text, style, style == null ? null : style.normal.background); }
		public static void Label(Rect r, string text) { Record("Label", r, text, null, null); }
		public static void Label(Rect r, string text, GUIStyle style) { Record("Label", r, text, style, null); }
		public static bool Button(Rect r, string text) { return Button(r, text, null); }
		public static bool Button(Rect r, string text, GUIStyle style)
		{
			Vector2 at;
			return Clicked(Record("Button", r, text, style, style == null ? null : style.normal.background), out at);
		}
		public static void DrawTexture(Rect r, Texture t) { Record("Texture", r, null, null, t); }
		public static void DrawTexture(Rect r, Texture t, ScaleMode mode) { Record("Texture", r, null, null, t); }
		public static void DrawTexture(Rect r, Texture t, ScaleMode mode, bool alphaBlend, float aspect) { Record("Texture", r, null, null, t); }
		public static void DrawTextureWithTexCoords(Rect r, Texture t, Rect coords)
		{
			Record("Texture", r, string.Format("coords {0:0.##},{1:0.##} {2:0.##}x{3:0.##}", coords.x, coords.y, coords.width, coords.height), null, t);
		}

		// A click on the slider sets the value under it.
		public static float HorizontalSlider(Rect r, float value, float left, float right, GUIStyle slider, GUIStyle thumb)
		{
			Rect screen = Record("Slider", r, value.ToString("0.##"), null, null);
			Vector2 at;
			if (Clicked(screen, out at)) value = left + (at.x - screen.x) / screen.width * (right - left);
			return value;
		}

		// Inside a scroll view, content rects are moved by the view's place less the scroll position.
		public static Vector2 BeginScrollView(Rect position, Vector2 scroll, Rect view, bool horizontal, bool vertical)
		{
			Record("ScrollView", position, null, null, null);
			Vector2 o = Offset();
			offsets.Push(new Vector2(o.x + position.x - view.x - scroll.x, o.y + position.y - view.y - scroll.y));
			return scroll;
		}
		public static void EndScrollView() { if (offsets.Count > 0) offsets.Pop(); }
	}
}
