/*
 * Stand-in for Telerik UI for Xamarin's DataVisualization gauges, which no registry here serves:
 * a horizontal gauge is a plain Forms view that keeps its axis and ranges and hands them its
 * binding context, so their bound values follow the data. Drawing them is the platform's part.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace Telerik.XamarinForms.DataVisualization.Gauges
{
    public class RadHorizontalGauge : View
    {
        public GaugeLinearAxis Axis { get; set; }

        public List<GaugeRangesDefinition> Ranges { get; } = new List<GaugeRangesDefinition>();

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (Axis != null)
                SetInheritedBindingContext(Axis, BindingContext);
            foreach (var definition in Ranges)
                foreach (var range in definition.Ranges)
                    SetInheritedBindingContext(range, BindingContext);
        }
    }

    public class GaugeLinearAxis : BindableObject
    {
        public static readonly BindableProperty MaximumProperty = BindableProperty.Create(nameof(Maximum), typeof(double), typeof(GaugeLinearAxis), 0d);
        public static readonly BindableProperty MinimumProperty = BindableProperty.Create(nameof(Minimum), typeof(double), typeof(GaugeLinearAxis), 0d);

        public double Maximum { get => (double)GetValue(MaximumProperty); set => SetValue(MaximumProperty, value); }
        public double Minimum { get => (double)GetValue(MinimumProperty); set => SetValue(MinimumProperty, value); }
        /// <summary>
        /// These three are only stored, and nothing here reads them; in Telerik's axis they set the
        /// tick step, whether labels show and the line width.
        /// </summary>
        public double Step { get; set; }
        public bool ShowLabels { get; set; }
        public double StrokeThickness { get; set; }
    }

    [ContentProperty(nameof(Ranges))]
    public class GaugeRangesDefinition
    {
        public double StartThickness { get; set; }
        public double EndThickness { get; set; }
        public List<GaugeRange> Ranges { get; } = new List<GaugeRange>();
    }

    public class GaugeRange : BindableObject
    {
        public static readonly BindableProperty FromProperty = BindableProperty.Create(nameof(From), typeof(double), typeof(GaugeRange), 0d);
        public static readonly BindableProperty ToProperty = BindableProperty.Create(nameof(To), typeof(double), typeof(GaugeRange), 0d);

        public Color Color { get; set; }
        public double From { get => (double)GetValue(FromProperty); set => SetValue(FromProperty, value); }
        public double To { get => (double)GetValue(ToProperty); set => SetValue(ToProperty, value); }
    }
}
