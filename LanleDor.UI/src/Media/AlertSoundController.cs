using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.Windows.Threading;
using LanleDor.Sensors;

namespace LanleDor.UI.Media
{
    public class AlertSound
    {
        #region Properties

        public LightningAlert Alert { get; set; }

        public bool IsEnabled { get; set; }

        public Uri SoundFileUri { get; set; }

        public bool RepeatIndefinitely { get; set; }

        public int RepeatCount { get; set; }

        #endregion
    }

    /// <summary>
    /// Thread-affine to the thread that creates it. The media player is also driven on that thread.
    /// </summary>
    public sealed class AlertSoundController : DispatcherObject, IDisposable
    {
        #region Constants

        /// <summary>
        /// The reset value for previouslyPlayedAlert. Play(Unknown) only does anything when another
        /// alert was played last.
        /// </summary>
        private const LightningAlert DefaultAlert = LightningAlert.Unknown;

        #endregion

        #region Fields

        // Played alert
        readonly RepeatMediaPlayer player = new RepeatMediaPlayer();

        // Synchronization
        readonly object SynchronizingObject = new object();

        // Alert playback monitoring
        readonly System.Timers.Timer playbackMonitorTimer = new System.Timers.Timer(60 * 1000);

        // Alert previously played
        LightningAlert previouslyPlayedAlert = LightningAlert.Unknown;

        // Whether or not alert playing is enabled
        bool isEnabled = true;

        #endregion

        #region Constructors

        public AlertSoundController()
        {
            Sounds = new List<AlertSound>();
            AllowedTimes = new List<DaySpan>();
            playbackMonitorTimer.Elapsed += playbackMonitorTimer_Elapsed;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Runs on a thread-pool thread about once a minute. Outside every allowed span it resets
        /// the last alert and queues a stop on the player's dispatcher, since MediaPlayer is
        /// thread-affine; it does not wait for it under the lock that Play takes on that thread.
        /// </summary>
        private void playbackMonitorTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            lock (SynchronizingObject)
            {
                // An empty AllowedTimes list means no time is allowed, so playback always stops.
                if (!AllowedTimes.Any(t => t.IsTimeWithin(DateTime.Now)))
                {
                    previouslyPlayedAlert = DefaultAlert;
                    player.Dispatcher.BeginInvoke(new Action(Stop));
                }
            }
        }

        #endregion

        #region Public Methods

        public void Play(LightningAlert alert)
        {
            lock (SynchronizingObject)
            {
                // While disabled, or with no allowed span matching now, nothing plays, even for a
                // new alert.
                if (isEnabled && AllowedTimes.Any(t => t.IsTimeWithin(DateTime.Now)))
                {

                    // Start tracking if alert is currently playing
                    this.playbackMonitorTimer.Start();

                    // Change alert?
                    if (alert != previouslyPlayedAlert)
                    {
                        // SingleOrDefault throws InvalidOperationException if two sounds share one
                        // Alert value.
                        AlertSound sound = Sounds.SingleOrDefault(s => s.Alert == alert);

                        // If sound exists and is enabled, play it by
                        // stopping any playing sound, opening the
                        // sound, and playing it
                        if (sound != null && sound.IsEnabled)
                        {
                            Stop();
                            player.Open(sound.SoundFileUri);
                            // RepeatIndefinitely passes 0, which RepeatMediaPlayer loops forever;
                            // a RepeatCount of zero or less also loops forever.
                            player.Play(sound.RepeatIndefinitely ? 0 : sound.RepeatCount);
                            previouslyPlayedAlert = alert;
                        }
                        else
                        {
                            previouslyPlayedAlert = DefaultAlert;
                            Stop();
                        }
                    }
                }
                else
                {
                    previouslyPlayedAlert = DefaultAlert;
                    Stop();
                }
            }
        }

        public void Stop()
        {
            this.playbackMonitorTimer.Stop();
            // Must run on the player's thread; the timer handler marshals it there.
            player.Stop();
        }

        public void Dispose()
        {
            // The timer is released and the media player closed, which stops its playback.
            playbackMonitorTimer.Dispose();
            player.Close();
        }

        #endregion

        #region Properties

        public bool IsEnabled
        {
            get
            {
                return isEnabled;
            }
            set
            {
                // Disabling stops playback and resets the last alert, so the next different alert
                // reopens its sound.
                isEnabled = value;
                if (!isEnabled)
                {
                    Stop();
                    previouslyPlayedAlert = DefaultAlert;
                }
            }
        }

        public List<AlertSound> Sounds { get; }

        public List<DaySpan> AllowedTimes { get; private set; }

        #endregion
    }
}
