/*
 * Represents a latitude hemisphere as one of two static instances, North and South, each holding
 * one letter that ToString returns. Parse maps text to an instance regardless of case and throws
 * an ArgumentException on anything else. TryParse wraps Parse and turns any exception into false
 * with a null result.
 */
using System;
using System.Globalization;

namespace LanleDor.Sensors
{
    public sealed class LatitudeDirection
    {
        public static bool TryParse(string value, out LatitudeDirection direction)
        {
            try
            {
                direction = LatitudeDirection.Parse(value);
                return true;
            }
            catch
            {
                direction = null;
                return false;
            }
        }

        public static LatitudeDirection Parse(string value)
        {
            // Upper-casing with the invariant culture lets "n", "North" and "NORTH" all match. A
            // null value throws here, and TryParse reports that as false too.
            switch (value.ToUpper(CultureInfo.InvariantCulture))
            {
                case "N":
                case "NORTH":
                    return LatitudeDirection.North;
                case "S":
                case "SOUTH":
                    return LatitudeDirection.South;
                default:
                    throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, "The direction value {0} could not be parsed.", value));
            }
        }

        public static bool IsValid(string direction)
        {
            // Accepts only the single letters, so "North" passes Parse but fails here.
            return direction.ToUpper(CultureInfo.InvariantCulture) == "N" || direction.ToUpper(CultureInfo.InvariantCulture) == "S";
        }

        public static readonly LatitudeDirection North = new LatitudeDirection('N');

        public static readonly LatitudeDirection South = new LatitudeDirection('S');

        private char dirAsChar;

        private LatitudeDirection(char dirAsChar)
        {
            this.dirAsChar = dirAsChar;
        }

        public override string ToString()
        {
            return this.dirAsChar.ToString();
        }
    }
}
