/*
 * Label variants that either show fixed or formatted text or bind text and font size to binding
 * context property paths. Only the constructors taking plain text, formatted text or a formatting
 * string apply the Light Roboto Condensed face; the rest keep the default font.
 */
using System;
using Xamarin.Forms;

namespace GARVADEX.BrokerApp.Views.Components
{
	public class BrokerLabel: Label
	{
		public BrokerLabel(string value)
		{
			Text = value;
			FontFamily = Device.RuntimePlatform == Device.iOS ? "RobotoCondensed-Light" : Device.RuntimePlatform == Device.Android ? "RobotoCondensed-Light.ttf#RobotoCondensed-Light" : null;
		}

		public BrokerLabel(FormattedString formattedString)
		{
			FormattedText = formattedString;
			FontFamily = Device.RuntimePlatform == Device.iOS ? "RobotoCondensed-Light" : Device.RuntimePlatform == Device.Android ? "RobotoCondensed-Light.ttf#RobotoCondensed-Light" : null;
		}

		public BrokerLabel(string value, string textproperty)
		{
			Text = value;
			// The literal value is assigned first and the binding is attached after it, so once
			// the binding context resolves the path, the bound property governs the text.
			this.SetBinding(Label.TextProperty, textproperty);
		}

		/// <summary>
		/// Shows textForFormatting as a single span with line height 1.8; if that string is null or
		/// empty, no text is set at all.
		/// </summary>
		public BrokerLabel(string value, string textproperty, string textForFormatting)
		{
			FontFamily = Device.RuntimePlatform == Device.iOS ? "RobotoCondensed-Light" : Device.RuntimePlatform == Device.Android ? "RobotoCondensed-Light.ttf#RobotoCondensed-Light" : null;

			if(!string.IsNullOrEmpty(textForFormatting))
			{
				var formattedText = new FormattedString();
				formattedText.Spans.Add(new Span { Text = textForFormatting, LineHeight = 1.8 });
				FormattedText = formattedText;
			}
		}

		/// <summary>
		/// Sets a fixed font size and applies no custom font family.
		/// </summary>
		public BrokerLabel(string value, int fontSize)
		{
			Text = value;
			FontSize = fontSize;
		}

		public BrokerLabel(string value,string textproperty, Color textcolorproperty)
		{
			Text = value;
			this.SetBinding(Label.TextProperty, textproperty);
			TextColor = textcolorproperty;
		}

		/// <summary>
		/// fontsize is a binding path, so the size follows a numeric property on the binding
		/// context instead of a literal value.
		/// </summary>
		public BrokerLabel(string value, string textproperty, Color textcolorproperty, string fontsize)
		{
			Text = value;
			this.SetBinding(Label.TextProperty, textproperty);
			TextColor = textcolorproperty;
			this.SetBinding(Label.FontSizeProperty, fontsize);
		}
	}
}
