// Stand-in for XLabs (XLabs.Ioc, XLabs.Platform.Device, XLabs.Forms.Services): the resolver, container, device, display and font manager members the code calls.
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace XLabs.Ioc
{
    public interface IResolver
    {
        T Resolve<T>() where T : class;
    }

    public interface IDependencyContainer
    {
        IDependencyContainer Register<T>(Func<IResolver, T> func) where T : class;
        IResolver GetResolver();
    }

    public class SimpleContainer : IDependencyContainer, IResolver
    {
        private readonly Dictionary<Type, Func<IResolver, object>> factories = new Dictionary<Type, Func<IResolver, object>>();

        public IDependencyContainer Register<T>(Func<IResolver, T> func) where T : class
        {
            factories[typeof(T)] = r => func(r);
            return this;
        }

        public IResolver GetResolver() => this;

        public T Resolve<T>() where T : class
        {
            return factories.TryGetValue(typeof(T), out var f) ? (T)f(this) : null;
        }
    }

    public static class Resolver
    {
        private static IResolver resolver;

        public static bool IsSet => resolver != null;

        public static void SetResolver(IResolver r) => resolver = r;

        public static T Resolve<T>() where T : class
        {
            if (resolver == null) throw new InvalidOperationException("Resolver not set");
            return resolver.Resolve<T>();
        }
    }
}

namespace XLabs.Platform.Device
{
    public interface IDisplay
    {
        int Height { get; }
        int Width { get; }
        double Xdpi { get; }
        double Ydpi { get; }
        double Scale { get; }
    }

    public interface IDevice
    {
        IDisplay Display { get; }
    }

    public class Display : IDisplay
    {
        public Display(int height, int width, double xdpi, double ydpi, double scale)
        {
            Height = height; Width = width; Xdpi = xdpi; Ydpi = ydpi; Scale = scale;
        }
        public int Height { get; }
        public int Width { get; }
        public double Xdpi { get; }
        public double Ydpi { get; }
        public double Scale { get; }
    }

    public static class DisplayExtensions
    {
        // Device-independent units that span the given physical height.
        public static double HeightRequestInInches(this IDisplay display, double inches) => inches * display.Ydpi / display.Scale;
    }

    public class AndroidDevice : IDevice
    {
        public AndroidDevice(IDisplay display) { Display = display; }

        public IDisplay Display { get; }

        // The played handheld: a 480x800 screen at 240 dpi (scale 1.5); the device program may set another.
        public static IDevice CurrentDevice { get; set; } = new AndroidDevice(new Display(800, 480, 240, 240, 1.5));
    }
}

namespace XLabs.Forms.Services
{
    using XLabs.Platform.Device;

    public interface IFontManager
    {
        // Height of the font in inches on this display.
        double GetHeight(Font font);
    }

    public class FontManager : IFontManager
    {
        private readonly IDisplay display;

        public FontManager(IDisplay display) { this.display = display; }

        public double GetHeight(Font font)
        {
            var size = font.FontSize > 0 ? font.FontSize : Device.GetNamedSize(font.NamedSize, typeof(Label));
            return size * display.Scale / display.Ydpi;
        }
    }
}
