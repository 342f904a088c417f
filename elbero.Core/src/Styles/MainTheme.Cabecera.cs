/*
 * Builds a horizontal layout wrapping a framed label whose text binds to "Texto", each element
 * styled from this theme's resource entries.
 */
using Xamarin.Forms;

namespace elbero.Core.Styles {

    public partial class MainTheme {

        private View CreateNumeroPreguntaView() {
            var label = new Label {
                Style = (Style)this["NumeroPreguntaTextStyle"]
            };
            // The path resolves against the binding context the returned layout inherits from its
            // parent.
            label.SetBinding(Label.TextProperty, "Texto");

            var frame = new Frame {
                Style = (Style)this["NumeroPreguntaFrameStyle"],
                Content = label
            };

            var layout = new StackLayout {
                Orientation = StackOrientation.Horizontal,
                Style = (Style)this["NumeroPreguntaLayoutStyle"]
            };
            layout.Children.Add(frame);
            return layout;
        }
    }
}
