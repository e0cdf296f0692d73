using System.Collections.Generic;
using AlnoZa.DialogForms;

namespace AlnoZa.Utils
{
    /// <summary>Where a file's cover picture came from.</summary>
    public enum ArtworkType
    {
        Original,
        FromYoutube,
        FrameAsArtwork,
    }

    /// <summary>The cover pictures found for a file (a file path per source) and the one to write.</summary>
    public class ArtworkCollection
    {
        private readonly SortedList<ArtworkType, string> items = new SortedList<ArtworkType, string>();

        public SortedList<ArtworkType, string> Items
        {
            get { return items; }
        }

        public ArtworkType UsableArtwork { get; set; }

        /// <summary>The file of the picture to write (UsableArtwork's); null when there is none.</summary>
        public string GetUsableArtworkFile()
        {
            string path;
            return items.TryGetValue(UsableArtwork, out path) ? path : null;
        }

        /// <summary>Adds or replaces the picture of that source.</summary>
        public void Add(ArtworkType type, string path)
        {
            items[type] = path;
        }
    }

    /// <summary>The tags written into a media file.</summary>
    public class TagsInfo
    {
        private ArtworkCollection artworks = new ArtworkCollection();

        public TagsInfo()
        {
        }

        public TagsInfo(string title, string artist, int track, string album, string genre, string year, string comment)
        {
            Title = title;
            Artist = artist;
            Track = track;
            Album = album;
            Genre = genre;
            Year = year;
            Comment = comment;
        }

        /// <summary>A copy; the pictures are copied too.</summary>
        public TagsInfo(TagsInfo other)
            : this(other.Title, other.Artist, other.Track, other.Album, other.Genre, other.Year, other.Comment)
        {
            AttachPicture = other.AttachPicture;
            ArtworkFileName = other.ArtworkFileName;
            foreach (KeyValuePair<ArtworkType, string> artwork in other.Artworks.Items)
                artworks.Add(artwork.Key, artwork.Value);
            artworks.UsableArtwork = other.Artworks.UsableArtwork;
        }

        public string Title { get; set; }
        public string Artist { get; set; }
        public string Album { get; set; }
        public string Genre { get; set; }
        public string Year { get; set; }
        public string Comment { get; set; }
        public int Track { get; set; }
        /// <summary>The cover picture is written with the tags.</summary>
        public bool AttachPicture { get; set; }
        public string ArtworkFileName { get; set; }

        public ArtworkCollection Artworks
        {
            get { return artworks; }
        }
    }

    /// <summary>The tags of a file to convert.</summary>
    public class ConversionInfo : TagsInfo
    {
        public ConversionInfo()
        {
        }

        public ConversionInfo(TagsInfo tags)
            : base(tags)
        {
        }
    }

    /// <summary>The audio and subtitle tracks a conversion picks (none picked: all).</summary>
    public class TrackSet
    {
    }

    /// <summary>A file to convert: its source, the file written, its tags and the tag form's choices.</summary>
    public class ConversionItem
    {
        public ConversionItem(string inFileName, string outFileName, TagsInfo info, TrackSet tracks)
            : this(inFileName, outFileName, info, tracks, null)
        {
        }

        public ConversionItem(string inFileName, string outFileName, TagsInfo info, TrackSet tracks, TagsFormStateData stateData)
        {
            InFileName = inFileName;
            OutFileName = outFileName;
            Info = info;
            Tracks = tracks;
            StateData = stateData;
        }

        public string InFileName { get; set; }
        public string OutFileName { get; set; }
        public TagsInfo Info { get; set; }
        public TrackSet Tracks { get; set; }
        public TagsFormStateData StateData { get; set; }

        public string OutFilePath
        {
            get { return OutFileName; }
            set { OutFileName = value; }
        }
    }
}
