/*
 * Turns an EMFValue into header text for WPF binding, adding the device type and serial when a
 * device is set.
 */
using System;
using System.Windows.Data;

namespace Agilent.InstrDiag.LcAddon.LcScreens.EMF
{
	public class EMFValueToHeaderConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (value == null) return "";
			if (value is EMFValue)
			{
				EMFValue emf = value as EMFValue;
				// Example: Title "Flow", Type "G1312B" and Serial "S1" give "Flow on G1312B ( # S1
				// )".
				if (emf.Device != null) return $"{emf.Title} on {emf.Device.Type} ( # {emf.Device.Serial} )";
				else return emf.Title;
			}
			else
			{
				// Any other type yields a visible marker naming that type rather than an
				// exception.
				return "INVALID TYPE " + value.GetType().ToString();
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
