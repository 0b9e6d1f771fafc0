/*
 * An aspect-fit image with 4-unit side margins. Its source is either the fixed source value or,
 * when dynamicSource is non-empty, a binding to that property path on the binding context.
 */
using Xamarin.Forms;

namespace GARVADEX.BrokerApp.Views.Components
{
	public class BrokerImage:Image
    {
        public BrokerImage(string source,string dynamicSource = "")
        {
            IsVisible = true;
            Aspect = Aspect.AspectFit;
            Margin = new Thickness(4, 0, 4, 0);

            if(string.IsNullOrEmpty(dynamicSource))
            {
                Source = source;
            }
            else
            {
                this.SetBinding(Image.SourceProperty,dynamicSource);
            }
        }
    }
}
