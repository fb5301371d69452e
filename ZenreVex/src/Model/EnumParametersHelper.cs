/*
 * Base for enum-keyed parameter helpers: holds the supplied dictionary and converts its double
 * values into nullable bools, ranges or doubles, returning null when a key is absent.
 */
namespace ZenreVex.Model
{
	using System;
	using System.Collections.Generic;

	using Common;
	using global::Common;

	public class EnumParametersHelper<T>
	{
		protected readonly Dictionary<T, double> Pars;

		public EnumParametersHelper(Dictionary<T, double> pars)
		{
			this.Pars = pars;
		}

		protected bool? GetBool(T par)
		{
			if (this.Pars.TryGetValue(par, out var value))
			{
				return value.IsAlmostEqual(1, 1e-6);
			}

			return null;
		}

		protected Range GetRange(T parLeft, T parRight)
		{
			if (!this.Pars.ContainsKey(parLeft) && !this.Pars.ContainsKey(parRight))
			{
				return null;
			}

			// Example: only Right = 5 present gives Range(0, 5).
			return new Range(this.GetDouble(parLeft) ?? 0, this.GetDouble(parRight) ?? double.PositiveInfinity);
		}

		protected double? GetDouble(T par)
		{
			if (this.Pars.TryGetValue(par, out var value))
			{
				return value;
			}

			return null;
		}
	}
}
