/*
 * Button variants that share a font, a font size and a corner radius of 22, and differ in how
 * text, command, colour and click handler are supplied. Some constructors set fixed values, while
 * others bind text, command or background colour to property paths on the binding context, so
 * those values appear only once a matching context is set. The text-only and bound-text
 * constructors use the Light face of Roboto Condensed; the rest that set a font use Regular.
 */
using System;
using Xamarin.Forms;

namespace GARVADEX.BrokerApp.Views.Components
{
	public class BrokerButton: Button
    {
        public BrokerButton()
        {
			// iOS uses the font's registered name, Android uses the asset file name with the
			// family after '#', and any other platform gets null, which leaves the default font.
			FontFamily = Device.RuntimePlatform == Device.iOS ? "RobotoCondensed-Regular" : Device.RuntimePlatform == Device.Android ? "RobotoCondensed-Regular.ttf#RobotoCondensed-Regular" : null;
			// Size is 16 on Android and 20 on iOS and every other platform.
			FontSize = Device.RuntimePlatform == Device.iOS ? 20 : Device.RuntimePlatform == Device.Android ? 16 : 20;
            CornerRadius = 22;
        }

        public BrokerButton(string text)
        {
            Text = text;
			FontFamily = Device.RuntimePlatform == Device.iOS ? "RobotoCondensed-Light" : Device.RuntimePlatform == Device.Android ? "RobotoCondensed-Light.ttf#RobotoCondensed-Light" : null;
			FontSize = Device.RuntimePlatform == Device.iOS ? 20 : Device.RuntimePlatform == Device.Android ? 16 : 20;
            CornerRadius = 22;
        }

        /// <summary>
        /// The text comes from the binding context property named by textproperty, but the handler
        /// is attached directly, so Clicked fires whether or not a binding context is set.
        /// </summary>
        public BrokerButton(EventHandler buttonEvent, string textproperty)
        {
            this.SetBinding(Button.TextProperty, textproperty);
            Clicked += buttonEvent;
			FontFamily = Device.RuntimePlatform == Device.iOS ? "RobotoCondensed-Light" : Device.RuntimePlatform == Device.Android ? "RobotoCondensed-Light.ttf#RobotoCondensed-Light" : null;
			FontSize = Device.RuntimePlatform == Device.iOS ? 20 : Device.RuntimePlatform == Device.Android ? 16 : 20;
			CornerRadius = 22;
		}

        /// <summary>
        /// The second argument is a binding path for Command, not a command object; until the
        /// binding context supplies that property, Command stays unset.
        /// </summary>
        public BrokerButton(string text, string command)
        {
			this.SetBinding(Button.CommandProperty, command);
            FontFamily = Device.RuntimePlatform == Device.iOS ? "RobotoCondensed-Regular" : Device.RuntimePlatform == Device.Android ? "RobotoCondensed-Regular.ttf#RobotoCondensed-Regular" : null;
            Text = text;         
			FontSize = Device.RuntimePlatform == Device.iOS ? 20 : Device.RuntimePlatform == Device.Android ? 16 : 20;
            CornerRadius = 22;
        }

        /// <summary>
        /// The handler is attached directly and nothing here depends on a binding context.
        /// </summary>
        public BrokerButton(string text, EventHandler buttonEvent)
        {
            FontFamily = Device.RuntimePlatform == Device.iOS ? "RobotoCondensed-Regular" : Device.RuntimePlatform == Device.Android ? "RobotoCondensed-Regular.ttf#RobotoCondensed-Regular" : null;
            Text = text;     
			FontSize = Device.RuntimePlatform == Device.iOS ? 20 : Device.RuntimePlatform == Device.Android ? 16 : 20;
			CornerRadius = 22;
			Clicked += buttonEvent;
        }

        /// <summary>
        /// Both command and backgroundColorProperty are binding paths, so the background colour
        /// follows the bound property rather than a fixed value.
        /// </summary>
        public BrokerButton(string text, string command, string backgroundColorProperty)
        {
            this.SetBinding(Button.CommandProperty, command);
            this.SetBinding(Button.BackgroundColorProperty, backgroundColorProperty);
            FontFamily = Device.RuntimePlatform == Device.iOS ? "RobotoCondensed-Regular" : Device.RuntimePlatform == Device.Android ? "RobotoCondensed-Regular.ttf#RobotoCondensed-Regular" : null;
            Text = text;    
			FontSize = Device.RuntimePlatform == Device.iOS ? 20 : Device.RuntimePlatform == Device.Android ? 16 : 20;
			CornerRadius = 22;
        }

        /// <summary>
        /// The colours are fixed values here, while the command is still resolved from the binding
        /// path.
        /// </summary>
        public BrokerButton(string text, Color backgroundColor, Color textColor, string command)
        {
            Text = text;
			FontFamily = Device.RuntimePlatform == Device.iOS ? "RobotoCondensed-Regular" : Device.RuntimePlatform == Device.Android ? "RobotoCondensed-Regular.ttf#RobotoCondensed-Regular" : null;
            BackgroundColor = backgroundColor;
            TextColor = textColor;
			this.SetBinding(Button.CommandProperty, command);
			FontSize = Device.RuntimePlatform == Device.iOS ? 20 : Device.RuntimePlatform == Device.Android ? 16 : 20;
			CornerRadius = 22;
        }

        /// <summary>
        /// Takes the same inputs as the previous constructor in a different order, but sets only
        /// command, text and colours, leaving font family, size and corner radius at Button
        /// defaults.
        /// </summary>
        public BrokerButton(string text, string command,Color backgroundColor, Color textColor)
        {
            this.SetBinding(Button.CommandProperty, command);
            Text = text;
            BackgroundColor = backgroundColor;
            TextColor = textColor;
        }
    }
}
