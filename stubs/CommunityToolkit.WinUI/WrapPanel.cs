// Small local replacement of CommunityToolkit.WinUI.UI.Controls.Layout's WrapPanel (not available
// here): lays children out in lines, wrapping when a line is full.
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Windows.Foundation;

namespace CommunityToolkit.WinUI.UI.Controls
{
    public enum StretchChild { None, Last }

    public class WrapPanel : Panel
    {
        public static readonly DependencyProperty OrientationProperty = Register(nameof(Orientation), Orientation.Horizontal);
        public static readonly DependencyProperty HorizontalSpacingProperty = Register(nameof(HorizontalSpacing), 0d);
        public static readonly DependencyProperty VerticalSpacingProperty = Register(nameof(VerticalSpacing), 0d);
        public static readonly DependencyProperty PaddingProperty = Register(nameof(Padding), default(Thickness));
        public static readonly DependencyProperty StretchChildProperty = Register(nameof(StretchChild), StretchChild.None);

        private static DependencyProperty Register<T>(string name, T value)
            => DependencyProperty.Register(name, typeof(T), typeof(WrapPanel), new PropertyMetadata(value, (d, _) => ((WrapPanel)d).InvalidateMeasure()));

        public Orientation Orientation { get => (Orientation)GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }
        public double HorizontalSpacing { get => (double)GetValue(HorizontalSpacingProperty); set => SetValue(HorizontalSpacingProperty, value); }
        public double VerticalSpacing { get => (double)GetValue(VerticalSpacingProperty); set => SetValue(VerticalSpacingProperty, value); }
        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
        public StretchChild StretchChild { get => (StretchChild)GetValue(StretchChildProperty); set => SetValue(StretchChildProperty, value); }

        private bool Horizontal => Orientation == Orientation.Horizontal;
        // u runs along a line, v across lines.
        private (double U, double V) Uv(Size s) => Horizontal ? (s.Width, s.Height) : (s.Height, s.Width);
        private Size Size(double u, double v) => Horizontal ? new Size(u, v) : new Size(v, u);
        private (double U, double V) Spacing => Horizontal ? (HorizontalSpacing, VerticalSpacing) : (VerticalSpacing, HorizontalSpacing);

        protected override Size MeasureOverride(Size availableSize)
        {
            var p = Padding;
            var inner = new Size(Math.Max(0, availableSize.Width - p.Left - p.Right), Math.Max(0, availableSize.Height - p.Top - p.Bottom));
            foreach (var child in Children) child.Measure(inner);
            var (u, v) = Layout(Uv(inner).U, null);
            var size = Size(u, v);
            return new Size(size.Width + p.Left + p.Right, size.Height + p.Top + p.Bottom);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            var p = Padding;
            Layout(Uv(new Size(Math.Max(0, finalSize.Width - p.Left - p.Right), Math.Max(0, finalSize.Height - p.Top - p.Bottom))).U, p);
            return finalSize;
        }

        /// <summary>Places the children in lines at most lineLength long (arranging them when padding is given); returns the extent used.</summary>
        private (double U, double V) Layout(double lineLength, Thickness? padding)
        {
            var (su, sv) = Spacing;
            double u = 0, v = 0, lineV = 0, maxU = 0;
            var visible = Children.Where(c => c.Visibility == Visibility.Visible).ToList();
            for (int i = 0; i < visible.Count; i++)
            {
                var (cu, cv) = Uv(visible[i].DesiredSize);
                if (u > 0 && u + cu > lineLength)
                {
                    v += lineV + sv;
                    u = lineV = 0;
                }
                if (i == visible.Count - 1 && StretchChild == StretchChild.Last && !double.IsInfinity(lineLength)) cu = Math.Max(cu, lineLength - u);
                if (padding is { } p)
                {
                    var at = Size(u, v);
                    var size = Size(cu, cv);
                    visible[i].Arrange(new Rect(p.Left + at.Width, p.Top + at.Height, size.Width, size.Height));
                }
                u += cu + su;
                lineV = Math.Max(lineV, cv);
                maxU = Math.Max(maxU, u - su);
            }
            return (maxU, visible.Count == 0 ? 0 : v + lineV);
        }
    }
}
