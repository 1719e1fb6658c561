// Stand-in of Unity's immediate-mode GUI (no registry serves Unity): a button is pressed and a slider set by the host.
namespace UnityEngine
{
	public class GUILayoutOption { }
	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor;
	}
	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public static implicit operator GUIStyle(string styleName) { return new GUIStyle(); }
	}

	public static class GUI
	{
		public static bool Button(Rect position, string text) { return GUILayout.Button(text); }
	}

	public static class GUILayout
	{
		/// <summary>True in the pass where the host pressed the button with this label.</summary>
		public static bool Button(string text, params GUILayoutOption[] options)
		{
			Host.GuiDrawn.Add("button " + text);
			return Host.guiPresses.Remove(text);
		}
		public static void Label(string text, params GUILayoutOption[] options) { Host.GuiDrawn.Add("label " + text); }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { Label(text); }
		/// <summary>Sliders are counted in drawing order; one the host set returns that value, within its range.</summary>
		public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options)
		{
			int index = Host.sliderCount++;
			if (Host.guiSliders.TryGetValue(index, out float v))
				value = Mathf.Clamp(v, Mathf.Min(leftValue, rightValue), Mathf.Max(leftValue, rightValue));
			Host.GuiDrawn.Add("slider " + index + " = " + value);
			return value;
		}
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginArea(Rect screenRect, GUIStyle style) { }
		public static void EndArea() { }
		public static GUILayoutOption MinWidth(float w) { return new GUILayoutOption(); }
		public static GUILayoutOption MinHeight(float h) { return new GUILayoutOption(); }
		public static GUILayoutOption MaxWidth(float w) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float h) { return new GUILayoutOption(); }
	}
}
