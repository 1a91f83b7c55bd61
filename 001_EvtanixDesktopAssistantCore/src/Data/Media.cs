using System;
using System.Collections.Generic;
using EnumsNET;
using PropertyChanged;
using Realms;

#nullable enable

namespace Evtanix.DesktopAssistant.Core.Data
{
    /// <summary>
    /// Media that can be added to assistant messages.
    /// </summary>
    [MapTo("DA_Media")]
    public partial class Media : IRealmObject
    {
        /// <summary>
        /// The hash of the file.
        /// </summary>
        [MapTo("_id"), PrimaryKey, DoNotNotify]
        public string Hash { get; set; } = null!;
        /// <summary>
        /// When the media is created.
        /// Defaults to the current timestamp including timezone.
        /// </summary>
        [DoNotNotify]
        public DateTimeOffset Creation { get; set; } = DateTimeOffset.Now;
        /// <summary>
        /// The attachment name that comes along with the media.
        /// </summary>
        [DoNotNotify]
        public string? Name { get; set; }
        /// <summary>
        /// The media type of the attachment.
        /// </summary>
        [DoNotNotify]
        private string TypeString { get; set; } = Enums.AsString(MediaType.Text)!;
        /// <summary>
        /// Not persisted; the stored value is TypeString, which keeps the enum as its member name.
        /// </summary>
        [Ignored]
        public MediaType Type
        {
            // Throws if the stored name no longer matches a MediaType member.
            get => Enums.Parse<MediaType>(TypeString);
            set
            {
                // Skips the write and the notification when nothing changes.
                if (Type == value) return;
                TypeString = Enums.AsString(value)!;
                // Raised by hand, as TypeString is excluded from notification and Type is not a
                // stored property.
                RaisePropertyChanged(nameof(Type));
            }
        }
        /// <summary>
        /// Transcribed media content.
        /// </summary>
        [DoNotNotify]
        public string? Transcription { get; set; }
        /// <summary>
        /// The summaries generated for the media.
        /// </summary>
        public IList<string> Summaries { get; } = null!;
    }
}
