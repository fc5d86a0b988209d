/*
 * A MediaPlayer that plays the opened media a set number of times, or forever, by seeking back to
 * the start each time playback ends.
 */
using System.Windows.Media;

namespace LanleDor.UI.Media
{
    public class RepeatMediaPlayer : MediaPlayer
    {
        #region Fields

        private int repeatCounter;
        private int repeatMaximum;

        #endregion

        #region Constructors

        public RepeatMediaPlayer()
        {
            MediaOpened += (d, e) =>
            {
                this.repeatCounter = 0;
            };

            MediaEnded += (d, e) =>
            {
                this.Repeat();
            };
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// With a maximum of 3, the first two ends raise the counter to 1 and 2 and restart; the
        /// third reaches 3 and playback stops. Zero or less loops forever.
        /// </summary>
        private void Repeat()
        {
            if (this.repeatMaximum <= 0)
                Position = new System.TimeSpan(0);
            else if (++this.repeatCounter < this.repeatMaximum)
                Position = new System.TimeSpan(0);
        }

        #endregion

        #region Public Methods

        public void Play(int repeatMaximum)
        {
            repeatCounter = 0;
            this.repeatMaximum = repeatMaximum;
            Play();
        }

        #endregion
    }
}
