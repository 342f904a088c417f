/*
 * Rectangle is a struct, so each helper returns the changed copy and leaves its argument as it was.
 */
using Xamarin.Forms;

namespace XamarinFormsLibrary.Extensions
{
    public static class RectangleExtensions
    {
        public static Rectangle Clone(this Rectangle rect) => new Rectangle(rect.X, rect.Y, rect.Width, rect.Height);

        /// <summary>
        /// Sets only the values given.
        /// </summary>
        public static Rectangle Set(this Rectangle rect, double? x = null, double? y = null, double? width = null, double? height = null)
            => new Rectangle(x ?? rect.X, y ?? rect.Y, width ?? rect.Width, height ?? rect.Height);

        /// <summary>
        /// Adds the values given to those of the rectangle.
        /// </summary>
        public static Rectangle Add(this Rectangle rect, double x = 0, double y = 0, double width = 0, double height = 0)
            => new Rectangle(rect.X + x, rect.Y + y, rect.Width + width, rect.Height + height);

        public static Rectangle AddY(this Rectangle rect, double y) => rect.Add(y: y);

        public static Rectangle SetY(this Rectangle rect, double y) => rect.Set(y: y);

        public static Rectangle SetHeight(this Rectangle rect, double height) => rect.Set(height: height);

        /// <summary>
        /// Stretches the rectangle from its Y down to totalHeight.
        /// </summary>
        public static Rectangle RemainingHeight(this Rectangle rect, double totalHeight) => rect.Set(height: totalHeight - rect.Y);
    }
}
