/*
 * Scales a font size by screen magnitude and by the running app's ApplicationType. On small
 * screens of other app types it also scales by the system font scale. Display and font services
 * are resolved once in the constructor, while SettingsType is read from the current application on
 * every call. A true converter parameter selects lower factors.
 */
using System;
using Brironix.LumberTrack.Common.Enums;
using Brironix.LumberTrack.Common.Interfaces;
using Brironix.LumberTrack.Common.UI.Interfaces;
using Brironix.LumberTrack.Common.UI.Utils;
using Xamarin.Forms;
using XLabs.Forms.Services;
using XLabs.Ioc;
using XLabs.Platform.Device;

namespace Brironix.LumberTrack.Common.UI.Converters
{
	public class TextFontSizeScreenConverter : IValueConverter
	{
		private IDisplay display;
		private IFontManager fontManager;

		private IDependencyAccessibility dependencyAccessibility;

		public TextFontSizeScreenConverter()
		{
			display = Resolver.Resolve<IDisplay>();
			fontManager = Resolver.Resolve<IFontManager>();

			dependencyAccessibility = DependencyService.Get<IDependencyAccessibility>();
		}

		/// <summary>
		/// Requires Application.Current to implement ILumberTrackApp; otherwise the cast fails.
		/// </summary>
		public ApplicationType SettingsType => ((ILumberTrackApp)Xamarin.Forms.Application.Current).SettingsType;

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// A parameter of true or "True" selects the small factors; null or anything
			// unparseable counts as false.
			bool isSmall = bool.TryParse(parameter?.ToString(), out isSmall) ? isSmall : false;

			double result = double.TryParse(value.ToString(), out result) ? result : display.HeightRequestInInches(fontManager.GetHeight(Font.SystemFontOfSize(NamedSize.Default)));
			// A size of zero is replaced by 20 before scaling.
			result = result == 0 ? 20 : result;

			double ydpi = display.Height / display.Ydpi;
			double xdpi = display.Width / display.Xdpi;

			Util.ScreenMagnitude magnitude = Util.GetScreenMagnitude();
			switch (magnitude)
			{
				case Util.ScreenMagnitude.TABLET:
				case Util.ScreenMagnitude.BIG:
				case Util.ScreenMagnitude.MEDIUM:
					// For example, 10 on a MEDIUM screen becomes 16 for ScanForce, or 14 for other
					// app types when the parameter is not small.
					if (SettingsType == ApplicationType.ScanForce)
					{
						result = isSmall ? result * 1.4 : result * 1.6;
					}
					else
					{
						result = isSmall ? result * 1.2 : result * 1.4;
					}
					break;
				case Util.ScreenMagnitude.SMALL:
					if (SettingsType == ApplicationType.ScanForce)
					{
						result = result * 1.4;
					}
					else if (SettingsType == ApplicationType.LT)
					{
						result = result * 1.2;
					}
					else
					{
						// A font scale above 1 shrinks normal text to 80%; small text is halved
						// either way.
						if (dependencyAccessibility.FontScale > 1)
						{
							result = isSmall ? result * 0.5 : result * 0.8;
						}
						else
						{
							result = isSmall ? result * 0.5 : result;
						}
					}
					break;
				default:
					if (SettingsType == ApplicationType.ScanForce)
					{
						result = result * 1.4;
					}
					break;
			}

			return result;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
