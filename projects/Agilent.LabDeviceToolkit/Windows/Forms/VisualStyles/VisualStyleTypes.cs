/*
 * Declares the shared vocabulary of the visual-style layer. Enums cover theme and layout choices,
 * and small rendering contracts each paint one kind of element onto a supplied Graphics surface,
 * bounded by the area they are given.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using Microsoft.Win32;

namespace Agilent.LabDeviceToolkit.Windows.Forms.VisualStyles
{
	public enum PredefinedThemes
	{
		Classic,
		Modern,
		LabAdvisor,
		Agilent,
		None
	}

	/// <summary>
	/// Turns a begin and end color into a background renderer, so callers can choose how a
	/// two-color tint is drawn.
	/// </summary>
	public delegate IBackgroundRenderer TintProviderDelegate(Color begin, Color end);

	public interface IBackgroundRenderer
	{
		/// <summary>
		/// The topOffset parameter lets a background be positioned relative to a vertical offset
		/// within the control area.
		/// </summary>
		void Render(Rectangle controlArea, Rectangle clipArea, int topOffset, Graphics surface);
	}

	public interface IButtonRenderer
	{
		void Render(Rectangle controlArea, Rectangle clipArea, PushButtonState state, Graphics surface);
	}

	public interface ITabRenderer
	{
		void Render(Rectangle tabArea, Graphics surface, TabItemState state);
	}

	public interface ITextRenderer
	{
		void Render(Rectangle textArea, string text, Font font, Color color,
			System.Drawing.ContentAlignment textAlign, Graphics surface);
	}

	public enum TestResultHeaderPosition
	{
		AboveTabs,
		BelowTabs
	}

	public enum ProductInfoAlignment
	{
		TextCentered,
		ContentCenteredOffset
	}

	public enum AgilentLogoColor
	{
		FullColor,
		Black,
		White
	}

	/// <summary>
	/// Lets a visual style be pushed to any implementer through one call, whatever its concrete
	/// control type.
	/// </summary>
	public interface ILdtVisualStyleSupport
	{
		void ApplyVisualStyle(LdtVisualStyle visualStyle);
	}
}
