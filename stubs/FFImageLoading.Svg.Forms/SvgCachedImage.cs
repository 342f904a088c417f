/*
 * Stand-in for FFImageLoading.Svg.Forms: an SVG image is a plain Forms image, and the SVG
 * resolver is only handed on (drawing at the asked size is the renderer's part).
 */
namespace FFImageLoading.Svg.Forms
{
    public class SvgCachedImage : FFImageLoading.Forms.CachedImage
    {
    }
}

namespace FFImageLoading.Svg.Platform
{
    public class SvgDataResolver : FFImageLoading.Work.IDataResolver
    {
        public SvgDataResolver(int width, int height)
        {
        }
    }
}
