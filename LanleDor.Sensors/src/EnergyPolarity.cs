/*
 * Represents energy polarity as one of two static instances, each holding a sign character that
 * ToString returns and the equality operators compare.
 */
using System;

namespace LanleDor.Sensors
{
    [Serializable]
    public class EnergyPolarity
    {
        public static readonly EnergyPolarity Positive = new EnergyPolarity('+');
        public static readonly EnergyPolarity Negative = new EnergyPolarity('-');

        private char polarityChar;

        private EnergyPolarity(char polarityChar)
        {
            this.polarityChar = polarityChar;
        }

        public override string ToString()
        {
            return this.polarityChar.ToString();
        }

        /// <summary>
        /// Reads each operand's character directly, so a null operand throws a
        /// NullReferenceException.
        /// </summary>
        public static bool operator ==(EnergyPolarity ep1, EnergyPolarity ep2)
        {
            return ep1.polarityChar == ep2.polarityChar;
        }

        public static bool operator !=(EnergyPolarity ep1, EnergyPolarity ep2)
        {
            return ep1.polarityChar != ep2.polarityChar;
        }
    }
}
