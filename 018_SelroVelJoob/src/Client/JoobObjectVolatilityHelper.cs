/*
 * Converts between the integer volatility codes 0, 4 and 8 stored in the database and
 * JoobObjectVolatility values. The two switches mirror each other, so converting one way and then
 * back returns the starting value. Any other code or enum value throws NotSupportedException.
 */
using System;

namespace SelroVel.Joob.Client
{
	internal static class JoobObjectVolatilityHelper 
	{
		internal static JoobObjectVolatility ToJoobObjectVolatility(int databaseValue)
		{
			switch (databaseValue)
			{
				case 0:
					return JoobObjectVolatility.Volatile;
				case 4:
					return JoobObjectVolatility.Frozen;
				case 8:
					return JoobObjectVolatility.Stable;
				default:
					throw new NotSupportedException("Unrecognized Volatility");
			}
		}

		internal static int FromJoobObjectVolatility(this JoobObjectVolatility value)
		{
			switch (value)
			{
				case JoobObjectVolatility.Volatile:
					return 0;
				case JoobObjectVolatility.Frozen:
					return 4;
				case JoobObjectVolatility.Stable:
					return 8;
				default:
					throw new NotSupportedException("Unrecognized Volatility");
			}
		}
	}
}
