/*
 * Represents a longitude hemisphere as one of two static instances, East and West, each holding
 * one letter that ToString returns. Parse maps text to an instance regardless of case and throws
 * an ArgumentException on anything else. TryParse wraps Parse and turns any exception into false
 * with a null result.
 */
using System;
using System.Globalization;

namespace LanleDor.Sensors
{
    public sealed class LongitudeDirection
    {
        public static bool TryParse(string value, out LongitudeDirection direction)
        {
            try
            {
                direction = LongitudeDirection.Parse(value);
                return true;
            }
            catch
            {
                direction = null;
                return false;
            }
        }

        public static LongitudeDirection Parse(string value)
        {
            // Upper-casing with the invariant culture lets "w", "West" and "WEST" all match. A
            // null value throws here, and TryParse reports that as false too.
            switch (value.ToUpper(CultureInfo.InvariantCulture))
            {
                case "E":
                case "EAST":
                    return LongitudeDirection.East;
                case "W":
                case "WEST":
                    return LongitudeDirection.West;
                default:
                    throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, "The direction value {0} could not be parsed.", value));
            }
        }

        public static bool IsValid(string direction)
        {
            // Accepts only the single letters, so "East" passes Parse but fails here.
            return direction.ToUpper(CultureInfo.InvariantCulture) == "W" || direction.ToUpper(CultureInfo.InvariantCulture) == "E";
        }

        public static readonly LongitudeDirection East = new LongitudeDirection('E');

        public static readonly LongitudeDirection West = new LongitudeDirection('W');

        private char dirAsChar;

        private LongitudeDirection(char dirAsChar)
        {
            this.dirAsChar = dirAsChar;
        }

        public override string ToString()
        {
            return this.dirAsChar.ToString();
        }
    }
}
