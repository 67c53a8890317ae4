namespace MIVEFEN.Notifications.Internal
{
    /// <summary>
    /// Class containing all notification channel information
    /// </summary>
    public class NotificationChannel
    {
        public enum ChannelImportance
        {
            None = 0,
            Min = 1,
            Low = 2,
            Default = 3,
            High = 4,
        }

        private ChannelImportance importance = ChannelImportance.Default;

        /// <summary>
        /// ID of the channel
        /// </summary>
        public string Id { get; private set; }

        /// <summary>
        /// Importance level of the channel
        /// </summary>
        public ChannelImportance Importance
        {
            get { return importance; }
            set { importance = value; }
        }

        /// <summary>
        /// Display name of the channel
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Description of the channel
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Name of the custom sound to be played
        /// </summary>
        public string CustomSoundName { get; set; }
        
        /// <summary>
        /// Whether allow vibration for the notification for the channel
        /// </summary>
        public bool VibrationEnabled { get; set; }

        /// <summary>
        /// Channel constructor
        /// </summary>
        /// <param name="id">Channel id</param>
        public NotificationChannel(string id)
        {
            Id = id;
        }

        /// <summary>
        /// Whether the set channel importance level allows for sounds in the notification
        /// </summary>
        /// <returns>True if the level allows for sound, otherwise false</returns>
        public bool DoesImportanceAllowSounds()
        {
            return Importance >= ChannelImportance.Default;
        }
    }
}
