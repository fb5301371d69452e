/*
 * Formats statistics for display. GetStatValue turns cases and opportunities into a percentage and
 * its text, and AddPrecedingZeroIfNeeded pads one-character text according to separate HUD and
 * popup settings.
 */
using Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using System;
using System.Globalization;

namespace ZenreVex.DataView
{
	public class StatValueHelper
	{
		public static string AddPrecedingZeroIfNeeded(string statValue, StatisticsViewContext context)
		{
			// Only one-character strings are padded, so "7" becomes "07" while "7.5" and "12" stay
			// unchanged.
			if (!context.IsHud && ConfigPopupDataView.I.AddLeadingZeroToSingleDigitStats && statValue.Length == 1)
			{
				return "0" + statValue;
			}
			if (context.IsHud && ConfigHudDataView.I.AddLeadingZeroToSingleDigitStats && statValue.Length == 1)
			{
				return "0" + statValue;
			}
			return statValue;
		}

		public static StatValue GetStatValue(int cases, int opps)
		{
			StatValue statValue = new StatValue
			{
				Cases = cases,
				Opps = opps
			};
			// With zero opportunities, Value is never assigned and the text is "--", which avoids
			// dividing by zero.
			if (opps == 0)
			{
				statValue.ValueString = "--";
			}
			else
			{
				statValue.Value = (double)cases / opps * 100.0;
				// A result that would round to 100 shows as "99" when configured, so "100" never
				// appears.
				if (ConfigDataViewGeneral.I.Display99InsteadOf100 && Math.Round(statValue.Value.Value).IsAlmostEqual(100.0))
				{
					statValue.ValueString = "99";
				}
				else if (statValue.Value <= ConfigDataViewGeneral.I.MaxValueToDisplayOneDecimal)
				{
					statValue.ValueString = Math.Round(statValue.Value.Value, 1).ToString(CultureInfo.InvariantCulture);
				}
				else
				{
					statValue.ValueString = Math.Round(statValue.Value.Value).ToString(CultureInfo.InvariantCulture);
				}
			}
			return statValue;
		}
	}
}
