// Stand-in for the maker's photometry renderer (Dial.PhotometrySuite): not a renderer. The parser
// keeps the file's bytes and the chart is a blank PNG of the asked size.
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Dial.PhotometrySuite.Charts.DataInterface;
using Dial.PhotometrySuite.Core.Public;
using Dial.PhotometrySuite.Gfx.Factory;

namespace Dial.PhotometrySuite.Core.Public
{
    public enum LorReturnMode
    {
        Off
    }
}

namespace Dial.PhotometrySuite.Charts.DataInterface
{
    public struct CanvasSize
    {
        public CanvasSize(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; }

        public int Height { get; }
    }
}

namespace Dial.PhotometrySuite.Gfx.Factory
{
    public enum GfxFormat
    {
        Png
    }

    public class GfxFactory
    {
        public GfxFactory(GfxFormat format)
        {
        }

        public byte[] SaveToByteArray(Image image)
        {
            using (var stream = new MemoryStream())
            {
                image.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }
    }
}

namespace Dial.PhotometrySuite.Import
{
    public static class Module
    {
        public static PhotometryParser CreatePhotometryParser(LorReturnMode lorReturnMode)
        {
            return new PhotometryParser();
        }
    }

    public class PhotometryParser
    {
        public byte[] Parse(Stream stream, bool strict)
        {
            var memoryStream = new MemoryStream();
            stream.CopyTo(memoryStream);
            return memoryStream.ToArray();
        }
    }
}

namespace Dial.PhotometrySuite.Charts
{
    public static class Module
    {
        public class ChartSettings
        {
            public bool ShowPlanesLegend { get; set; }

            public bool ShowEfficacy { get; set; }

            public bool ShowEfficiency { get; set; }

            public bool ShowAngles { get; set; }

            public bool ShowIntensities { get; set; }

            public bool ShowLegend { get; set; }

            public bool DrawFrame { get; set; }

            public CanvasSize Dimensions { get; set; }

            public static ChartSettings CreateForPolarLdc()
            {
                return new ChartSettings();
            }
        }

        public static class Charts
        {
            public static PolarLdcChart CreatePolarLdcChart(byte[] photometry, ChartSettings settings)
            {
                return new PolarLdcChart(settings.Dimensions);
            }
        }

        public class PolarLdcChart
        {
            private readonly CanvasSize _size;

            public PolarLdcChart(CanvasSize size)
            {
                _size = size;
            }

            public Image Create(GfxFormat format)
            {
                return new Bitmap(_size.Width, _size.Height);
            }
        }
    }
}
